/*
 * Adds a HighlightableObject to its own GameObject and maps Tab, Q and Z key presses to its switch
 * calls.
 */
using UnityEngine;

// Attach this script to any GameObject to manipulate its material properties:

public class JSHighlightingController : MonoBehaviour {

	protected HighlightableObject ho;

	void Awake () {
		// Added in Awake so the reference is set before the first Update.
		ho = (HighlightableObject)gameObject.AddComponent(typeof(HighlightableObject));
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Tab)) 			// High intensity slow transition:
			ho.ConstantSwitch();
		else if (Input.GetKeyDown(KeyCode.Q))		// High intensity fast transition:
			ho.ConstantSwitchImmediate();
		// This is tested apart from Tab and Q, so pressing Z in the same frame calls Off after
		// them.
		if (Input.GetKeyDown(KeyCode.Z))			// Turn off by keystroke:
			ho.Off();

	}
}
