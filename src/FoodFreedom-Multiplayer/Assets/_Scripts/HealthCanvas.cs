/*
 * Empty MonoBehaviour with no fields or methods; it adds no behaviour.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class HealthCanvas : MonoBehaviour
{
}
