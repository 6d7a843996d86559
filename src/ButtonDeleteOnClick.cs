/*
 * When it receives an OnClick message, destroys the assigned object if there is one.
 */
using UnityEngine;

public class ButtonDeleteOnClick : MonoBehaviour {
public GameObject obj;
void OnClick() {
	// A Unity object tests false when it is null or already destroyed, so repeated clicks do
	// nothing.
	if(obj)
		Destroy(obj);
}
}
