/*
 * Declares a component with no fields or behavior of its own.
 */
using UnityEngine;

[System.Serializable]
public class SetCameraQuality : MonoBehaviour
{
}
