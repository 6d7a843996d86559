/*
 * Vector3.down times -2 points up, so this spins about Y at 2 degrees per second, the same way as
 * CircleRotate1.
 */
using UnityEngine;

public class CircleRotate2 : MonoBehaviour {

void Update ()
{
	transform.Rotate(Vector3.down * Time.deltaTime * -2);
}
}
