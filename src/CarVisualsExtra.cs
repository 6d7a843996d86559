/*
 * Each frame, reads brake and throttle input from the CarControl on the same object and maps them
 * onto a shared material, brake lights, brake renderers and exhaust particles. StroboOn starts the
 * strobe, and turning it off zeroes both strobe lights.
 */
using System;
using UnityEngine;

[Serializable]
public class CarVisualsExtra : MonoBehaviour
{
	public Light[] BrakeLights;
	public MeshRenderer[] BrakePics;
	public Light[] StroboLights;
	public Material StopMaterial;
	public ParticleSystem[] Exhaust;
	private CarControl m_Car;
	public bool lightsOn;

	public virtual void Start() 
	{
		// Update reads m_Car every frame, so this lookup must succeed before the first Update.
		m_Car = (CarControl) GetComponent(typeof(CarControl));
	}
	
	public virtual void Update() 
	{
		if (StroboOn && !StroboLaunched){
			StroboLaunched = true;
		}
		if (StroboLaunched && !StroboOn) {
			CancelInvoke("LaunchProjectile");
			Light StroboTemp = StroboLights[0];
			Light StroboTemp2 = StroboLights[1];
			StroboTemp2.intensity = 0;
			StroboTemp.intensity = 0;
			StroboLaunched = false;
		}
		
		if (StopMaterial && StopMaterial.HasProperty("_AddFactor"))
			StopMaterial.SetFloat("_AddFactor", m_Car.brakeInput);

		foreach (ParticleSystem E in Exhaust)
		{
			E.playbackSpeed = m_Car.motorInput;

			// Zero throttle stops and clears the particles so no smoke lingers; any other value
			// restarts them.
			if (E.playbackSpeed == 0)
			{
				E.Stop();
				E.Clear();
			}
			else
			{
				if (!E.isPlaying)
				{
					E.Play();
				}
			}
		}
		
		foreach(Light bl in BrakeLights) {
			bl.intensity = m_Car.brakeInput;
			if (lightsOn) {
				// With headlights on, brake lights keep a floor of 0.5: brakeInput 0.2 gives 0.5,
				// and 0.8 gives 0.8.
				bl.intensity = Mathf.Max (0.5f, m_Car.brakeInput);
			}
		}
		
		foreach(MeshRenderer mr in BrakePics) {
			// Brake input becomes the alpha, so the pictures fade in as braking increases.
			mr.material.color = new Color(1.0f,1.0f,1.0f, m_Car.brakeInput);
		}
		
		if (StroboLaunched){
			StroboLights[0].intensity = Mathf.PingPong(Time.time * 5, 1.0f);
			// The +1 offset is half a PingPong period, so one light is bright while the other is
			// dark.
			StroboLights[1].intensity = Mathf.PingPong(Time.time * 5 + 1, 1.0f);
		}
	
	}

	public virtual void LaunchProjectile() 
	{
		StroboLaunched = true;
		if (StroboLights.Length == 0 || !StroboOn) return;
		Light StroboTemp = StroboLights[0];
		Light StroboTemp2 = StroboLights[1];

		if(strobostate)
		{
			StroboTemp.intensity = 2;
			StroboTemp2.intensity = 0;
		}
		else
		{
			StroboTemp.intensity = 0;
			StroboTemp2.intensity = 2;
		}
		// Flipping the flag swaps which light is lit on the next call.
		strobostate = !strobostate;
	}

	public bool StroboOn;
	private bool strobostate;
	private bool StroboLaunched;

	public virtual void Main() 
	{
	}
}
