/*
 * Holds the audio clips the ruins code plays, as public fields that Unity serializes and that are
 * assigned on the component in the editor. On Awake, the component stores itself in SndR.R, which
 * is how RuinsWater, Snake and other code reach the clips. Code that reads SndR.R must therefore
 * run after this Awake. If more than one instance exists, the last one to wake replaces the
 * reference.
 */
using UnityEngine;

public class SoundAssets_Ruins_script : MonoBehaviour {

	void Awake() {
		SndR.R = this;
	}

	public AudioClip ambient;



	public AudioClip ammoFlight;
	public AudioClip ammoHit;
	public AudioClip ammoSpawn;
	
	public AudioClip boulderBounce;
	public AudioClip boulderHitScratch;
	public AudioClip boulderRoll;

	public AudioClip coconutBounce;
	public AudioClip coconutHit;
	public AudioClip coconutRoll;

	public AudioClip doorOpening;
	public AudioClip doorOpeningDone;
	
	public AudioClip explosionBig;
	public AudioClip explosionSmall;
	
	public AudioClip eyeLand;
	public AudioClip eyePickup;
	public AudioClip eyeRolling;

	public AudioClip eyeLaunch;
	public AudioClip eyeThrow;

	public AudioClip fenceMovement;
	
	public AudioClip flowingWater;

	public AudioClip gazeboJaw;
	public AudioClip gazeboJawDone;
	
	public AudioClip jaguarJaw;
	public AudioClip jaguarJawDone;

	public AudioClip miniBossCLock;
	public AudioClip miniBossCPlatform;
	
	public AudioClip miniBossDStairs;
	public AudioClip miniBossDStairsDone;

	public AudioClip platformDown;
	public AudioClip platformUp;
	
	
	/// <summary>
	/// Starts as four empty slots; the serialized value set on the component replaces this default.
	/// </summary>
	public AudioClip[] qMusic = new AudioClip[4];
	
	
	public AudioClip reticleLock;
	public AudioClip reticleOn;
	
	public AudioClip rockyAssemble;
	public AudioClip rockyAssembleHit;
	public AudioClip rockyAttackHit;
	public AudioClip rockyBreakout;
	public AudioClip rockyMenace;
	public AudioClip rockyStep;
	public AudioClip rockyThrow;


	public AudioClip shieldRotate;
	public AudioClip shieldSlide;
	public AudioClip snakeHit;
	public AudioClip snakeHiss;
	public AudioClip snakeSpawn;
	
	public AudioClip spikes;
	public AudioClip spikesDown;
	
	
	
	

	public AudioClip thoughtCloudFadeIn;
	public AudioClip thoughtCloudOn;
	public AudioClip tripleDoor;
	public AudioClip waterFall;
	public AudioClip waterFallStereo;
}
