/*
 * Picks a random clip from sfxlist and plays it at a slightly varied pitch.
 */
using UnityEngine;

[System.Serializable]
public class RandomSound : MonoBehaviour
{	public AudioClip[] sfxlist;
	public void  PlayRandom (){
		audio.clip = sfxlist[Random.Range(0,sfxlist.Length)];
		audio.pitch = Random.Range(0.9f ,1.1f);
		if(audio.clip)	audio.Play();
		
	}
}
