using System.Collections;
using UnityEngine;

public class CameraFollowOffline : MonoBehaviour
{
    // day camera theo huong trong mot luc roi tra ve cho cu
    public void Shake(Vector3 direction, float strength, float time)
    {
        StartCoroutine(ShakeRoutine(direction * strength, time));
    }

    IEnumerator ShakeRoutine(Vector3 offset, float time)
    {
        transform.position += offset;
        yield return new WaitForSeconds(time);
        transform.position -= offset;
    }
}
