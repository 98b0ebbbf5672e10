using UnityEngine;

/// <summary>
/// Clip registry of the sounds every world shares, set in the inspector; Awake publishes this
/// instance through SndC.C.
/// </summary>
public class SoundAssets_Common_script : MonoBehaviour
{
	public	AudioClip		hint;
	public	AudioClip		ouch;
	public	AudioClip		jumpLandMtl;
	public	AudioClip		energyBall;
	public	AudioClip		backspace;
	public	AudioClip		resultsPanelFade;
	public	AudioClip		resultsPassedOff1;
	public	AudioClip		resultsPractice1;
	public	AudioClip		keepPracticing1;
	public	AudioClip		mediaApplause;
	public	AudioClip		pickup2;
	public	AudioClip		enoughPickups;
	public	AudioClip		ballSwoosh;
	public	AudioClip		cursorPing;
	public	AudioClip		hit1;
	public	AudioClip		correctMiniFinal;
	public	AudioClip		wrong2;
	public	AudioClip		countdown;
	public	AudioClip		countdownEnd;
	
	public void Awake()
	{
		SndC.C = this;
	}
}
