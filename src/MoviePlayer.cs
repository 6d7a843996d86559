/*
 * Plays a movie with its sound on this object's AudioSource, fading in from black over 2 s and
 * drawing the movie texture in each OnGUI call. Escape or the movie ending starts one 2 s fade to
 * black. When CameraFade reports that fade complete, playback stops and loadLevelAfterPlay loads.
 */
using System;
using UnityEngine;

[Serializable]
public class MoviePlayer : MonoBehaviour {

	public MovieTexture movie;
	public AudioClip movieAudio;
	
	public string loadLevelAfterPlay;
	
	private bool end = false;
	private bool showgui = false;
	
	public virtual void Start ()
	{
		Debug.Log("Play Movie");
		
			
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0,0,0,1));
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0,0,0,0),2.0f);
		
		audio.clip = movieAudio;
		audio.Play();
		
		movie.Play();

		showgui = true;
		
		Debug.Log("Play Movie Init Done");
	}
	
	public virtual void Update ()
	{
		if(Input.GetKeyDown("escape") || !movie.isPlaying)					
			if(!end){
				end = true;
				((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0,0,0,0));
				((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0,0,0,1),2.0f);
			}
		

		// Checking end stops the completed opening fade-in from loading the level early.
		if(((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).FadeComplete
			&& end){
			showgui = false;
			movie.Stop();
			audio.Stop();

			Application.LoadLevel(loadLevelAfterPlay);
		}
		
		
	}
	
	public virtual void OnGUI ()
	{
		if(!showgui) return;
		GUI.DrawTexture(HelpClass.ScrRect(0,0,1,1), movie, ScaleMode.ScaleToFit);
	}
}
