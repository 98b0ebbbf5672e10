/*
 * Plays one music mode on its own looping AudioSource. Each frame it fades its track in while
 * GB.CurrentGameModeMusic equals that mode, and fades it out and stops it otherwise, so changing
 * the global mode cross-fades between instances. ForceSwitch picks the clip and the target volume
 * MyVolume from the mode and the current world.
 */
using UnityEngine;
using System;

public class JukeboxChild_script : MonoBehaviour
{
	public GB.GameModeMusicEnum MyGameModeMusic;
	public int MyTotalClips;
	public float MyVolume = 0.3f;
	protected float MyXFadeSpeed = 0.5f;
	
	public AudioClip Music1;
	public AudioClip Music2;
	public AudioClip Music3;
	public AudioClip Music4;
	public AudioClip Music5;
	public AudioClip Music6;
	public AudioClip Music7;
	
	/// <summary>
	/// Static, so setting it mutes every instance at once; Awake resets it to false.
	/// </summary>
	public static bool turnOffMusic = false;
	
	// Use this for initialization
	public void Awake()
	{
		turnOffMusic = false;
	}
	
	// Update is called once per frame
	public void Update()
	{
		if (!audio)
		{
			return;
		}
		
		if (GB.CurrentGameModeMusic == MyGameModeMusic)
		{
			if (!audio.isPlaying)
			{
				ForceSwitch(MyTotalClips);
				// Starts from silence so the fade-in below ramps the newly chosen clip up.
				audio.volume = 0.0f;
				audio.Play();
			}
			else
			{
				if (turnOffMusic == true)
				{
					audio.volume = 0.0f;
				}
				else
				{
					if (audio.volume < MyVolume)
					{
						// The step is capped at 0.01 per frame. At 0.5 per second and 60 frames
						// per second the step is about 0.0083, so the cap only acts on long
						// frames.
						float f = MyXFadeSpeed * Time.deltaTime;
						if (f > 0.01f) { f = 0.01f; }
						audio.volume += f;
					}
				}
			}
		}
		else
		{
			if (audio.isPlaying)  // need to fade it out
			{
				// The final step snaps volume to 0 and stops playback instead of going below zero.
				if (audio.volume > (MyXFadeSpeed * Time.deltaTime))
				{
					audio.volume -= (MyXFadeSpeed * Time.deltaTime);
				}
				else
				{
					audio.volume = 0.0f;
					audio.Stop();
				}
			}
		}
	}

	public void ForceSwitch(GB.GameModeMusicEnum mode, int n)
	{
		if (mode == MyGameModeMusic)
		{
			ForceSwitch(n);
		}
	}

	public void ForceSwitch(int n)
	{
		// Random.Range with ints excludes the upper bound, so n = 4 picks 1 to 4; the
		// mode-specific blocks below may then replace that pick.
		switch (UnityEngine.Random.Range(1, n + 1))
		{
		case 1:
			audio.clip = Music1;
			break;
		case 2:
			audio.clip = Music2;
			break;
		case 3:
			audio.clip = Music3;
			break;
		case 4:
			audio.clip = Music4;
			break;
		case 5:
			audio.clip = Music5;
			break;
		case 6:
			audio.clip = Music6;
			break;
		default:
			audio.clip = Music1;
			break;
		}
		
		
		if (MyGameModeMusic == GB.GameModeMusicEnum.WALKING)
		{
			AudioClip Non1 = Music1;
			AudioClip Non2 = Music2;
			
			MyVolume = 0.3f;
			// Machine uses clips 3 and 4 at volume 0.5, Ruins uses 5 and 6 at 0.8, and any other
			// world uses 1 and 2 at 0.3.
			if (LevelControl_script.GetWorldName() == "Machine")
			{
				Non1 = Music3; Non2 = Music4;
				MyVolume = 0.5f;
			}
			if (LevelControl_script.GetWorldName() == "Ruins")
			{
				Non1 = Music5; Non2 = Music6;
				MyVolume = 0.8f;
			}
			
			audio.clip = Non1;
			if (UnityEngine.Random.value >= 0.5f)
			{
				audio.clip = Non2;
			}
		}	
		
		if (MyGameModeMusic == GB.GameModeMusicEnum.FINALBOSSPREP)
		{
			audio.clip = Music1;
			MyVolume = 0.3f;
			if (LevelControl_script.GetWorldName() == "Machine")
			{
				audio.clip = Music2;
			}
			if (LevelControl_script.GetWorldName() == "Ruins")
			{
				audio.clip = Music3;
				MyVolume = 0.5f;
			}
		}

		if (MyGameModeMusic == GB.GameModeMusicEnum.FINALBOSSBATTLE)
		{
			audio.clip = Music1;
			MyVolume = 0.3f;
			if (LevelControl_script.GetWorldName() == "Machine")
			{
				audio.clip = Music2;
			}
			if (LevelControl_script.GetWorldName() == "Ruins")
			{
				audio.clip = Music3;
				MyVolume = 0.5f;
			}
		}
		
		if (MyGameModeMusic == GB.GameModeMusicEnum.COLLECTING)
		{
			MyVolume = 0.3f;
			audio.clip = Music1;
		}
		
		if (MyGameModeMusic == GB.GameModeMusicEnum.BOSSBATTLE)
		{
			MyVolume = 0.3f;
			
			if (LevelControl_script.GetWorldName() == "Ruins")
			{
				AudioClip Non1 = Music5;
				AudioClip Non2 = Music6;
				
				MyVolume = 1.0f;
				
				if (GB.ruinsBasketBoss)
				{
					audio.clip = Music7;
				}
				else
				{				   
					audio.clip = Non1;
					if (UnityEngine.Random.value >= 0.5f)
					{
						audio.clip = Non2;
					}
				}
			}
		}		
	}
}
