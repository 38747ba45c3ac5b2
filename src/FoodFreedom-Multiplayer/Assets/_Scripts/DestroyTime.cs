using UnityEngine;

public class DestroyTime : MonoBehaviour
{
    public float destroyTime = 3f; // thời gian để xóa bullet
    /// <summary>
    /// The timer counts from each enable, not from creation.
    /// </summary>
    private void OnEnable()
    {
        //destroy bullet không trung mục tiêu sau destroyTime
        Destroy(gameObject, destroyTime);
    }
}
