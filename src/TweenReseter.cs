/*
 * Each time the object is enabled, its scale and alpha tweens restart from the beginning.
 */
using System;
using UnityEngine;

[Serializable]
public class TweenReseter : MonoBehaviour
{
	private TweenScale myTweenScale;
	private TweenAlpha myTweenAlpha;

	public virtual void Awake()
	{
		myTweenScale = (TweenScale)GetComponent(typeof(TweenScale));
		myTweenAlpha = (TweenAlpha)GetComponent(typeof(TweenAlpha));
	}

	public virtual void OnEnable()
	{
		// Either tween may be absent; only the components that are present are reset and played
		// forward.
		if (myTweenScale)
		{
			myTweenScale.Reset();
			myTweenScale.Play(true);
		}
		if (myTweenAlpha)
		{
			myTweenAlpha.Reset();
			myTweenAlpha.Play(true);
		}
	}

	public virtual void Main()
	{
	}
}
