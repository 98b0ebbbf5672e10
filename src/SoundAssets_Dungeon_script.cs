/*
 * Dungeon audio clips are held here for assignment in the inspector. In Awake the component
 * publishes itself as SndD.D, so code such as the snail AI reads clips like SndD.D.snailWalk
 * without a scene lookup.
 */
using UnityEngine;

public class SoundAssets_Dungeon_script : MonoBehaviour
{
	public	AudioClip		bulletImpact;
	public	AudioClip		doorHeavyStone1;
	public	AudioClip		doorHeavyStone1Begin;
	public	AudioClip		doorHeavyStone1End;
	public	AudioClip		doorMetal2;
	public	AudioClip		locked1;
	public	AudioClip		ogreBirth;
	public	AudioClip		ogreBreathe;
	public	AudioClip		ogreDie;
	public	AudioClip		ogreGrunt2;
	public	AudioClip		ogreGrunt3;
	public	AudioClip		ogreShoot;
	public	AudioClip		ogreStep;
	public	AudioClip		ogreThud;
	public	AudioClip		river1;
	public	AudioClip		snailBirth;
	public	AudioClip		snailWalk;
	public	AudioClip		jumpLandConc;
	public	AudioClip		level4LiftStart;
	public	AudioClip		level4LiftLoop;
	public	AudioClip		level4LiftEnd;
	public	AudioClip		portalSuck;
	public	AudioClip		ogreSplatGun;
	
	public void Awake()
	{
		// SndD.D stays null until some instance wakes, and if several instances wake, the last
		// Awake wins.
		SndD.D = this;
	}
}
