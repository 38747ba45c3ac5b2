using UnityEngine;

public class KhoiChay : MonoBehaviour
{
    // true: roi phong (thua), false: thang
    public static bool CheckWinOrLose;
}
