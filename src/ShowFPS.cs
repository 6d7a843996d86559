/*
 * Averages the instantaneous frame rate over updateInterval seconds and writes it to the attached
 * GUIText. The delta readings are included when showDelta is set.
 */
using UnityEngine;

[System.Serializable]
public class ShowFPS : MonoBehaviour
{
	public float updateInterval;
	public bool showDelta;
    public bool enable;
	private float accum;
	private int frames;
	private float timeleft; 
	
	public ShowFPS()  {
		updateInterval = 0.5f;
	}
	
	public void  Start (){
		if( ! guiText)	{
			print ("FramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval; 
	}
	
	public void  Update (){
		
   if(!enable) return;
                
		timeleft -= Time.deltaTime;
		// For example, 30 frames at 1/60 s with timeScale 1 add up to 1800, which gives 1800/30 =
		// 60.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		if( timeleft <= 0.0 ){
			if(showDelta) guiText.text = "" + (accum/frames).ToString("f2") +" delta :"+Time.deltaTime.ToString() + " deltaSM :"+Time.smoothDeltaTime.ToString();
			if(!showDelta) guiText.text = "" + (accum/frames).ToString("f0");
			// The counters reset after each display, so each average covers only the latest
			// interval.
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
