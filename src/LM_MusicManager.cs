using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Static-only music controller that crossfades between at most two looping tracks, one fading out
/// and one fading in.
/// </summary>
public class LM_MusicManager
{
	public enum MusicEnum
	{
		NONE = 0,
		SHELL
	}
	
	
	/// <summary>
	/// Both IDs use -1 to mean no track; Restart or Stop must run before the first DoFrame, since 0
	/// is not treated as empty.
	/// </summary>
	protected static int currentTrackSoundID = 0;   // the sound currently faded to max
	protected static int newTrackSoundID = 0;       // a track that's fading in
	// there will only be TWO possible tracks playing at once, so that's all we need besides the sound IDs
	protected static float startTime;               // when the new track started fading in, in seconds
	protected static bool switching;                // true = fading in/out
	
	
	
	public static void SwitchTo(LM_MusicManager.MusicEnum track)
	{
		_SwitchTo(track);
	}
	
	public static void Stop()
	{
		_Stop();
	}
	
	public static void Restart()
	{
		_Restart();
	}
	
	public static void DoFrame()
	{
		_DoFrame();
	}

	
	protected static void _Restart()
	{
		currentTrackSoundID = -1;
		newTrackSoundID = -1;
		switching = false;
	}
	
	/// <summary>
	/// A switch during a crossfade drops the fading-out track at once and treats the fading-in one
	/// as current, so no more than two tracks ever play together.
	/// </summary>
	protected static void _SwitchTo(LM_MusicManager.MusicEnum track)
	{
		// handle the case of being in the middle of a switch
		if (switching)
		{
			// stop the OLD current track
			LM_AudioManager.Stop(currentTrackSoundID);
			
			currentTrackSoundID = newTrackSoundID;
			newTrackSoundID = -1;
		}

		// if new track already playing, stop it
		if (newTrackSoundID != -1)
		{
			LM_AudioManager.Stop(newTrackSoundID);
		}

		switching = true;



		// play the new track at volume 0
		newTrackSoundID = LM_AudioManager.PlayLoop(GetAudioClipFromEnum(track));

		startTime = Time.time;

		return;
	}
	
	protected static void _Stop()
	{
		LM_AudioManager.Stop(currentTrackSoundID);
		LM_AudioManager.Stop(newTrackSoundID);
		currentTrackSoundID = -1;
		newTrackSoundID = -1;
	}
	
	protected static void _DoFrame()
	{
		if (currentTrackSoundID != -1)
		{
			LM_AudioManager.ContinueLooping(currentTrackSoundID);
		}
		if (newTrackSoundID != -1)
		{
			LM_AudioManager.ContinueLooping(newTrackSoundID);
		}

		if (switching)
		{
			// Fraction of the two-second fade, for example 0.5 seconds after the switch gives
			// 0.25, so the old track sits at 0.75 and the new one at 0.25.
			float d = ((Time.time - startTime) / 2.0f); // TRANSITION duration of 2 seconds


			if (d < 0)
			{
				d = 0;
			}
			if (d > 1)
			{
				d = 1;
			}
			if (currentTrackSoundID != -1)
			{
				LM_AudioManager.SetVolume(currentTrackSoundID, 1.0f - d);
			}
			if (newTrackSoundID != -1)
			{
				LM_AudioManager.SetVolume(newTrackSoundID, d);
			}
			
			// The clamp above makes d exactly 1 once two seconds have passed, so this equality
			// check does fire.
			if (d == 1)
			{
				LM_AudioManager.Stop(currentTrackSoundID);

				currentTrackSoundID = newTrackSoundID;
				newTrackSoundID = -1;

				switching = false;
			}
		}

		return;
	}

	/// <summary>
	/// Returns null for NONE or when the splash bundle is not loaded, and that null is passed on to
	/// PlayLoop.
	/// </summary>
	protected static AudioClip GetAudioClipFromEnum(LM_MusicManager.MusicEnum track)
	{
		AudioClip retVal = null;
		
		switch (track)
		{
			case LM_MusicManager.MusicEnum.SHELL:
				{
					// grab the music clip from the splash asset bundle
					DropBox1_Splash textBundle = (DropBox1_Splash)LM_AssetBundleList.GetAssetBundleRef(LM_AssetBundleList.AssetBundleEnum.SPLASH);

					if (textBundle != null)
					{
						retVal = textBundle.music_Shell;
					}
					
					break;
				}
				
			default:
				{
					break;
				}
		}
		
		return retVal;
	}
}
