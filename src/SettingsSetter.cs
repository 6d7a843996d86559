/*
 * Sets the shadow distance from the graphics preset while this object exists, and clears it on
 * destroy.
 */
using UnityEngine;

[System.Serializable]
public class SettingsSetter : MonoBehaviour
{
	public bool enableRealTimeShadow;

	public void Start (){
		  // For example, preset 2 gives a shadow distance of 66.
		  if (enableRealTimeShadow) QualitySettings.shadowDistance = GameSettings.gfxPreset*33;
	}

	public void OnDestroy (){
		  if (enableRealTimeShadow) QualitySettings.shadowDistance = 0;
	}
}
