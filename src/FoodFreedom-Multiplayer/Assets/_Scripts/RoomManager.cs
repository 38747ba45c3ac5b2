/*
 * Publishes the most recently awakened RoomManager through its static Instance field.
 */
using UnityEngine;

public class RoomManager : MonoBehaviour
{
    public static RoomManager Instance;

    private void Awake()
    {
        Instance = this;
    }
}
