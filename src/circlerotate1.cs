/*
 * Spins the object about its Y axis at 15 degrees per second.
 */
using UnityEngine;

public class CircleRotate1 : MonoBehaviour {

void Update()
{
	transform.Rotate(Vector3.up * Time.deltaTime * 15);
}
}
