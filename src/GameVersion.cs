/*
 * Writes build text into the UILabel on the same object; if both flags are set, the build info
 * wins because it is assigned last.
 */
using UnityEngine;

[System.Serializable]
public class GameVersion : MonoBehaviour {

	private UILabel label;
	public bool gameVer;
	public bool gameInfo;

	public virtual void Awake () {
#pragma warning disable 618
		label = (UILabel)GetComponent(typeof(UILabel));
#pragma warning restore 618
		if (gameVer) label.text = GlobalData._BuildVersion;
		if (gameInfo) label.text = GlobalData._BuildInfo;
	}

	public virtual void Update () {}
}
