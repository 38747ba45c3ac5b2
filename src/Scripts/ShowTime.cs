/*
 * Deactivates its GameObject once TimeToShow, lowered every frame, reaches zero.
 */
using UnityEngine;

public class ShowTime : MonoBehaviour
{
    public float TimeToShow = 1f;

    void Start()
    {

    }

    void Update()
    {
        // The step is per frame, not per second, so the default of 1 lasts about 100 frames at any
        // frame rate.
        TimeToShow -= 0.01f;
        if (TimeToShow <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
