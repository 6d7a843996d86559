/*
 * Applies the saved music volume at Awake and, for radio sources, flattens the sound when radio
 * effects are off.
 */
using UnityEngine;

[System.Serializable]
public class SetMusicVolume : MonoBehaviour
{
	public bool radio;
	
	public void  Awake (){
		// Scales the clip's set volume, and a missing preference counts as 1.
		audio.volume = audio.volume * PlayerPrefs.GetFloat("_audioMusic",1);
		
		if(radio && !GameSettings.audioRadioEffects){
			// panLevel 0 removes 3D panning, and the close min and max distances keep attenuation
			// flat.
			audio.panLevel=0;
			audio.bypassEffects = true;
			audio.minDistance = 100;
			audio.maxDistance = 101;
		}
		
	}
}
