/*
 * Base for menu screens whose platform panel slides in when the screen starts and slides out
 * before the screen runs a chosen action. Start plays the in sound and stamps the clock.
 * GetAnimationValue turns the elapsed time into progress, and GetPlatformRect uses that progress
 * to place the platform. StartOutAnimation restarts the clock, reverses the progress, runs the
 * action after animationSlideTime and then destroys this object.
 */
using System.Collections;
using UnityEngine;

public class PlatformScreenManager : MonoBehaviour
{			
	public float animationSlideTime;
	public AudioCrumb UIClick;
	public AudioCrumb panelIn;
	public AudioCrumb panelOut;
	
	public Rect platformGroupSlide;
	public Rect platformGroupRectWide;
	public Rect platformGroupRectNarrow;
	public Texture platform;
	public Rect platformRect;
	public Texture platformLightLarge;
	public Texture platformLightSmallFront;
	public Texture platformLightSmallBack;
	public Rect platformLightLargeRect;
	public Rect platformLightSmallFrontRect;
	public Rect platformLightSmallBackRect;
	public Rect platformTextRect;

///////////////////////////////////////////////////////////////////////////////////////
// Fields

	protected float time;
	/// <summary>
	/// Set by StartOutAnimation, which turns the progress from 0→1 (slide in) into 1→0 (slide out).
	/// </summary>
	public bool animationFlip = false;

///////////////////////////////////////////////////////////////////////////////////////
// Properties

	public Rect platformGroup
	{
		get
		{
			return Screenx.AdjustPosition(platformGroupRectWide, platformGroupRectNarrow);
		}
	}

///////////////////////////////////////////////////////////////////////////////////////
// Methods

	public void Start()
	{
		panelIn.Play();
		time = Time.time;
	}

	/// <summary>
	/// The action runs while this object still exists, so it can read platformGroup to hand this
	/// screen's position to the next one. Destroy follows only after the action.
	/// </summary>
	protected IEnumerator CallActionAfterWait(ButtonAction action)
	{
		yield return new WaitForSeconds(animationSlideTime);
		action();	
		Destroy(gameObject);
	}

	protected void StartOutAnimation(ButtonAction action)
	{
		time = Time.time;
		animationFlip = true;
		panelOut.Play();
		StartCoroutine(CallActionAfterWait(action));
	}

	protected float GetAnimationValue()
	{
		//Calculate Time Value
		float animationValue = Mathf.Clamp01((Time.time - time)/animationSlideTime);	
		// Example: with animationSlideTime 0.5, progress is 0.4 at 0.2 s; when flipped it becomes
		// 0.6.
		if(animationFlip)
			animationValue = 1-animationValue;
		return animationValue;
	}

	protected Rect GetPlatformRect(float animationValue)
	{
		//Calculate Movement
		Rect rect = Screenx.AdjustPosition(platformGroupRectWide, platformGroupRectNarrow);	
		// At full progress the resting rect is used as is. Below that it is blended toward
		// platformGroupSlide.
		if(animationValue < 1)
		{	
			// Progress 0 feeds 0.5 into the curve and progress 1 feeds 1, so only the upper half
			// of the curve's input range is used.
			float hermiteValue = Mathfx.Hermite(1f,0f,animationValue*0.5f+0.5f);	
			rect = Screenx.LerpRect(rect, platformGroupSlide, hermiteValue);
		}
		return rect;
	}			

///////////////////////////////////////////////////////////////////////////////////////
// Delegates

	protected delegate void ButtonAction();
}
