/*
 * Builds the music players at startup. Awake creates one persistent GameObject per music mode,
 * each with a looping AudioSource and a JukeboxChild_script set to that mode, and hands it the
 * clips assigned in the inspector. The children then run on their own, reacting to
 * GB.CurrentGameModeMusic, and this component does nothing after Awake.
 */
using UnityEngine;

public class Jukebox_script : MonoBehaviour
{
	public AudioClip ShellMusic;
	
	public AudioClip WalkingMusicDungeon1;
	public AudioClip WalkingMusicDungeon2;

	public AudioClip WalkingMusicMachine1;
	public AudioClip WalkingMusicMachine2;

	public AudioClip WalkingMusicRuins1;
	public AudioClip WalkingMusicRuins2;

	public AudioClip CollectingMusic;
	public AudioClip CollectingMusicRuins;

	public AudioClip BossBattleMusic1;
	public AudioClip BossBattleMusic2;
	public AudioClip BossBattleMusic3;
	public AudioClip BossBattleMusic4;

	public AudioClip BossBattleRuins1;
	public AudioClip BossBattleRuins2;
	public AudioClip BossBattleRuins3;

	public AudioClip FinalBossPrepDungeonMusic;
	public AudioClip FinalBossPrepMachineMusic;
	public AudioClip FinalBossPrepRuinsMusic;

	public AudioClip FinalBossBattleDungeonMusic;
	public AudioClip FinalBossBattleMachineMusic;
	public AudioClip FinalBossBattleRuinsMusic;

	/// <summary>
	/// Used only as each AudioSource's starting volume; JukeboxChild_script sets volume to 0 before
	/// each play and fades toward its own MyVolume.
	/// </summary>
	public float masterMusicVolume = 1.0f;
	public void Awake()
	{
		GameObject go = new GameObject("Jukebox:Shell");
		go.AddComponent(typeof(AudioSource));
		go.audio.loop = true;
		go.audio.volume = masterMusicVolume;
		JukeboxChild_script c = (JukeboxChild_script)go.AddComponent(typeof(JukeboxChild_script));
		c.enabled = true;
		c.MyGameModeMusic = GB.GameModeMusicEnum.SHELL;
		c.MyTotalClips = 1;
		c.Music1 = ShellMusic;
		// DontDestroyOnLoad keeps each player alive across scene loads, so a fade can continue
		// through a level change.
		DontDestroyOnLoad(go);
		
		go = new GameObject("Jukebox:Walking");
		go.AddComponent(typeof(AudioSource));
		go.audio.loop = true;
		go.audio.volume = masterMusicVolume;
		c = (JukeboxChild_script)go.AddComponent(typeof(JukeboxChild_script));
		c.enabled = true;
		// ForceSwitch sets MyVolume per world before a walking track plays, replacing this value.
		c.MyVolume = 0.35f;
		
		c.MyGameModeMusic = GB.GameModeMusicEnum.WALKING;
		c.MyTotalClips = 4;
		// Walking slots hold Dungeon, Machine and Ruins pairs because ForceSwitch chooses the pair
		// by world name. MyTotalClips only bounds the random pick that runs before that override.
		c.Music1 = WalkingMusicDungeon1;
		c.Music2 = WalkingMusicDungeon2;
		c.Music3 = WalkingMusicMachine1;
		c.Music4 = WalkingMusicMachine2;
		c.Music5 = WalkingMusicRuins1;
		c.Music6 = WalkingMusicRuins2;
		DontDestroyOnLoad(go);
		
		go = new GameObject("Jukebox:Collecting");
		go.AddComponent(typeof(AudioSource));
		go.audio.loop = true;
		go.audio.volume = masterMusicVolume;
		c = (JukeboxChild_script)go.AddComponent(typeof(JukeboxChild_script));
		c.enabled = true;
		c.MyGameModeMusic = GB.GameModeMusicEnum.COLLECTING;
		c.MyTotalClips = 1;
		c.Music1 = CollectingMusic;
		c.Music2 = CollectingMusicRuins;
		DontDestroyOnLoad(go);
		
		go = new GameObject("Jukebox:BossBattle");
		go.AddComponent(typeof(AudioSource));
		go.audio.loop = true;
		go.audio.volume = masterMusicVolume;
		c = (JukeboxChild_script)go.AddComponent(typeof(JukeboxChild_script));
		c.enabled = true;
		c.MyGameModeMusic = GB.GameModeMusicEnum.BOSSBATTLE;
		c.MyTotalClips = 4;
		c.Music1 = BossBattleMusic1;
		c.Music2 = BossBattleMusic2;
		c.Music3 = BossBattleMusic3;
		c.Music4 = BossBattleMusic4;
		// Slots 5 to 7 hold the Ruins boss clips. ForceSwitch uses them only when the world is
		// Ruins, and slot 7 only when GB.ruinsBasketBoss is set.
		c.Music5 = BossBattleRuins1;
		c.Music6 = BossBattleRuins2;
		c.Music7 = BossBattleRuins3;
		DontDestroyOnLoad(go);
		
		go = new GameObject("Jukebox:FinalBossPrep");
		go.AddComponent(typeof(AudioSource));
		go.audio.loop = true;
		go.audio.volume = masterMusicVolume;
		c = (JukeboxChild_script)go.AddComponent(typeof(JukeboxChild_script));
		c.enabled = true;
		c.MyGameModeMusic = GB.GameModeMusicEnum.FINALBOSSPREP;
		c.MyTotalClips = 2;
		// The slot order Dungeon, Machine, Ruins matches ForceSwitch, which picks clip 1, 2 or 3
		// by world name; any world other than Machine or Ruins gets clip 1.
		c.Music1 = FinalBossPrepDungeonMusic;
		c.Music2 = FinalBossPrepMachineMusic;
		c.Music3 = FinalBossPrepRuinsMusic;
		DontDestroyOnLoad(go);
		
		go = new GameObject("Jukebox:FinalBoss");
		go.AddComponent(typeof(AudioSource));
		go.audio.loop = true;
		go.audio.volume = masterMusicVolume;
		c = (JukeboxChild_script)go.AddComponent(typeof(JukeboxChild_script));
		c.enabled = true;
		c.MyGameModeMusic = GB.GameModeMusicEnum.FINALBOSSBATTLE;
		c.MyTotalClips = 2;
		c.Music1 = FinalBossBattleDungeonMusic;
		c.Music2 = FinalBossBattleMachineMusic;
		c.Music3 = FinalBossBattleRuinsMusic;
		DontDestroyOnLoad(go);
		
	}
}
