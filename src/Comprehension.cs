using UnityEngine;
using System.Collections;

/// <summary>
/// Handles all Comprehension game stuff.
/// So far, this includes: creating game objects (card, tiles, berries, snakes);
/// responding to player throws, raising and lowering the spikes and jaw, controlling music
/// </summary>
public class Comprehension
{
	public int timeser, timesee, battleIdx;

	// Bridge stuff
	public GameObject spikes, spikesStart, spikesEnd, spikesBarrier;
	public GameObject mouth, mouthStart, mouthEnd;

	// Card stuff
	public GameObject cardLocator, cardGameObject;
	public GameObject battleCardRoot;
    public Texture2D[] cardTextures = new Texture2D[12];
	
	public Texture2D answerGreen, answerBlue, answerRed;

	public GameObject berry;
	public GameObject[] snakeGameObjects;
	public GameObject[] snakeLocators;
	public GameObject numberBillboard;

	public ArrayList ignoreColliderListForBerries;
	public Texture2D berryFlash;
	
	public GameObject[] berryColliderObjs;

	public Material[] snakeTex;

	protected int mode;
	protected bool launchMode;
	protected int currentBerryLaunchIdx;
	protected int currentBerryThrowIdx;
	protected int currentTileShrinkIdx;
	protected bool almostDone;
	protected bool done;

	protected FactCard factCard;
	protected FactTiles factTiles;
	protected Berry[] berryList;

	protected float startTime;

	protected SnakeHatchery snake;
	protected bool raisingSpikes, loweringSpikes, loweringJaw;
	protected float startTime_LowerSpikes, startTime_LowerJaw;

	protected int currSeed;
	protected float lastThrow;
	
	public Comprehension()
	{
		_Comprehension();
	}
	
	public int DoFrame()
	{
		return _DoFrame();
	}
	
	public void DoPostRenderFrame()
	{
		_DoPostRenderFrame();
	}
	
		
	protected void _Comprehension()
	{
		mode = 0;
		launchMode = false;
		done = false;
		almostDone = false;

		factCard = null;
		factTiles = null;
		berryList = null;
		
		currentBerryLaunchIdx = -1;
		currentBerryThrowIdx = -1;
		currentTileShrinkIdx = -1;
		
		loweringSpikes = false;
		loweringJaw = false;
		raisingSpikes = true;
		startTime_LowerSpikes = Time.time;

		lastThrow = Time.time;

		Random.seed = Random.Range(0, 10000);

		
		TAWindowBase.SetHints(2); // hide score and ammo
		GB.CurrentGameModeMusic = GB.GameModeMusicEnum.COLLECTING;
	}
	
		
	// Returns integer indicating next mode
	// 0: stay in Comprehension mode (keep going)
	// 1: switch to Walking mode
	protected int _DoFrame()
	{
		// Once the card is finished this keeps returning 1, so a caller that keeps ticking the
		// object never rebuilds the card.
		if(done)
			return 1;
		
		// initialize FactCard, FactTiles, and berries
		if(factCard == null || factTiles == null || berryList == null)
		{
			// After a correct answer the card and tiles are set to null but almostDone blocks this
			// branch, so they are not recreated.
			if(!almostDone)
			{
				factCard = new FactCard(timeser, timesee, battleCardRoot);
				factCard.SetTransform(cardLocator.transform);
				factCard.answerGreen = answerGreen;
				factCard.answerBlue = answerBlue;
				factCard.answerRed = answerRed;
				factCard.DisableInput();

				// Direction taken from the locator's rotation; the same vector is passed to
				// FactTiles so the tiles line up with the shifted card.
				Vector3 right = cardLocator.transform.rotation * -Vector3.right;
				// The locator is moved in place, so building a second card from the same locator
				// would offset it again.
				cardLocator.transform.position += right * 12.6f + Vector3.up * 2.5f;
				
				// timesee indexes cardTextures from 1, so it must be 1 to 12 for the 12-slot
				// array.
				factTiles = new FactTiles(timeser, cardTextures[timesee - 1], cardGameObject, cardLocator.transform, right);
				// One berry per tile: timeser sets both the berry count and the tile count.
				berryList = new Berry[timeser];
				for(int i = 0 ; i < timeser ; i++)
				{
					berryList[i] = new Berry(berry, ignoreColliderListForBerries, timesee, numberBillboard, berryColliderObjs);
					berryList[i].berryFlash = berryFlash;
				}
			
				// In basket 4, battles 1 and 2 use a smaller arena for the berries.
				if(LevelControl_script.currentBasket == 4)
				{
					if(battleIdx == 1 || battleIdx == 2)
					{
						for(int i = 0 ; i < timeser ; i++)
							berryList[i].smallArena = true;
					}
				}

				// snake is created only here, yet snake.DoFrame runs every frame, so this branch
				// must run on the first frame.
				snake = new SnakeHatchery(snakeGameObjects, snakeLocators, battleIdx);
				snake.snakeTex = snakeTex;
				snake.timeser = timeser;
				snake.GenerateSnakes();
				snake.Hatch();

				startTime = Time.time;
				
				TAWindowBase.RaiseGameHUD(0);
				
				mode = 0;
			}
		}

		// update snakes, even for the first frame when we created them
		snake.DoFrame();
		
		if(factTiles != null)
			factTiles.DoFrame();

		int factCardFrameResult = 0;
		if(factCard != null)
			factCardFrameResult = factCard.DoFrame();

		// determine if spikes should be raised
		if(raisingSpikes) 
		{
			// figure out how far down we are from 1
			float t = (Time.time - startTime_LowerSpikes) / 0.5f;
			if(t < 0.0f) t = 0.0f;
			if(t > 1.0f) t = 1.0f;
			
			// The AudioSource is added once and reused later for the spikes-down clip, until
			// lowering finishes and destroys it.
			if(t < 1.0f && spikes.audio == null)
			{
				spikes.AddComponent(typeof(AudioSource));
				spikes.audio.loop = true;
				spikes.audio.clip = SndR.R.spikes;
				spikes.audio.Play();
			}

			spikes.transform.position = Vector3.Lerp(spikesStart.transform.position, spikesEnd.transform.position, 1.0f - t);
			
			if(t == 1.0f)
			{
				raisingSpikes = false;
				spikes.audio.Stop();
			}
		}

		// update currently active mode
		if(mode == 0) // wait 1 second for card to appear
		{
			// Berries are not updated during the first second, so no throw can register while the
			// card appears.
			if(Time.time - startTime > 1.0f)
				mode = 1;
		}
		if(mode == 1) // allow berries to be thrown, keep track of card info, etc.
		{
			// allow berries to be put into gathering state
			for(int i = 0 ; i < berryList.Length ; i++)
			{
				int frameResult = berryList[i].DoFrame();
				
				// berry is in free range state
				if(frameResult == 1) 
				{
					// A throw needs the throw input to have been active for more than 0.2957
					// seconds, no berry already being thrown, and at least 1 second since the last
					// throw.
					if(WalkScratch_script.throwingForRuins &&
						Time.time - WalkScratch_script.startThrowTime > 0.2957f &&
						currentBerryThrowIdx == -1 && Time.time - lastThrow > 1f)
					{
						// Only the first free berry in index order takes the throw; the rest wait
						// until this index is cleared.
						currentBerryThrowIdx = i;
						lastThrow = Time.time;

						if(snake.IsSnakeTargetable())
							berryList[currentBerryThrowIdx].Throw(snake, factTiles);
						else
							berryList[currentBerryThrowIdx].Throw();
					}
				}
				
				// berry is in launch state
				else if(frameResult == 3) 
				{
					// berry has just entered launch state
					if(launchMode == false)
					{
						currentBerryLaunchIdx = i;
						// A return of -1 means no tile is free, so launchMode stays false and the
						// next frame in launch state tries again.
						currentTileShrinkIdx = factTiles.GetNextAvailableTile();
						
						// there is a next available tile to shrink
						if(currentTileShrinkIdx > -1)
						{
							launchMode = true;
							factTiles.StartShrink(currentTileShrinkIdx);
						}
					}
					// berry has already been in launch state, and is waiting for tile to shrink
					else if(currentBerryLaunchIdx == i && factTiles.GetShrinkState(currentTileShrinkIdx) == 2)
					{
						// Launch is called only once the tile's shrink state reports 2, and only
						// for the berry that claimed the tile.
						berryList[currentBerryLaunchIdx].Launch(factTiles.GetTileCenter(currentTileShrinkIdx), factTiles.GetTileWorldSpaceNormal(currentTileShrinkIdx));
					}
				}
				
				// berry has been reset to idle state
				else if(frameResult == 0)
				{
					// Launch mode is released only after the claimed tile reaches shrink state 4,
					// so one berry and one tile are handled at a time.
					if(launchMode && currentBerryLaunchIdx == i && factTiles.GetShrinkState(currentTileShrinkIdx) == 4)
						launchMode = false;
					
					// The throw slot stays held while the throw input is still active, so one
					// press cannot throw two berries.
					if(currentBerryThrowIdx == i && !WalkScratch_script.throwingForRuins)
						currentBerryThrowIdx = -1;
				}
				
				// berry has been reset to idle state (by a launch + correct answer)
				else if(frameResult == 2)
				{
					if(currentBerryThrowIdx == i && !WalkScratch_script.throwingForRuins)
						currentBerryThrowIdx = -1;
				}
			}
			
			// Clearing spikesBarrier.active makes this run only once; answering the card is
			// enabled only after every tile has been hit.
			if(spikesBarrier.active && factTiles.AreAllHit())
			{
				spikesBarrier.active = false;
				factCard.EnableInput();
                WalkScratch_script.startThinking = true;
				loweringSpikes = true;
				startTime_LowerSpikes = Time.time;
				
				// This reuses the AudioSource made while raising, so raising must finish before
				// all tiles can be hit.
				spikes.audio.clip = SndR.R.spikesDown;
				spikes.audio.Play();
			}
				
			// animate spikes returning to ground
			if(loweringSpikes)
			{
				// Lowering takes 2 seconds, from spikesStart to spikesEnd.
				float t = (Time.time - startTime_LowerSpikes)/2.0f;
				if(t < 0.0f) t = 0.0f;
				if(t > 1.0f) t = 1.0f;
				
				spikes.transform.position = Vector3.Lerp(spikesStart.transform.position, spikesEnd.transform.position, t);
				
				if(t == 1.0f)
				{
					spikes.audio.Stop();
					loweringSpikes = false;
					Object.Destroy(spikes.audio);
					GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
				}
			}

			// animate jaw moving
			if(loweringJaw)
			{
				// The jaw moves from mouthEnd to mouthStart over 2 seconds after a correct answer.
				float t = (Time.time - startTime_LowerJaw)/2.0f;
				if(t < 0.0f) t = 0.0f;
				if(t > 1.0f) t = 1.0f;
				
				if(t < 1.0f)
				{
					if(mouth.audio == null)
					{
						mouth.AddComponent(typeof(AudioSource));
						mouth.audio.loop = true;
						mouth.audio.playOnAwake = false;
						mouth.audio.clip = SndR.R.jaguarJaw;
						mouth.audio.Play();
					}
				}
				else
				{
					// The null check lets the end sound play only once, since the AudioSource is
					// destroyed right after.
					if(mouth.audio != null)
					{
						mouth.audio.Stop();
						AudioSource.PlayClipAtPoint(SndR.R.jaguarJawDone, mouth.transform.position);
						Object.Destroy(mouth.audio);
					}
				}
				mouth.transform.position =  Vector3.Lerp(mouthEnd.transform.position, mouthStart.transform.position, t);
			}
			
			
			// NOW PLAY SOME ENDING MUSIC !
			if(factCardFrameResult == 1)
			{
				// Result 1 is a correct answer; almostDone stops the card being rebuilt once it is
				// torn down on result 3.
				factCard.DisplayCorrectAnswerGreen(2.0f);
				// The final sound starts 0.125 seconds after the green answer shows.
				AudioUtils_script.PlayDelayed(ScoreControl_script.s_audio, SndC.C.correctMiniFinal, Time.time + 0.125f);
				WalkScratch_script.stopThinkingYeah = true;
				startTime_LowerJaw = Time.time;
				loweringJaw = true;
				GameHUD_Pickups.numPickedUp = 0;
				GameHUD_Pickups.numThrown = 0;
				GameHUD_Pickups.lowerPickupFrame = true;
				almostDone = true;
			}
			if(factCardFrameResult == 2)
			{
				factCard.DisplayWrongAnswerRed(2.0f);
				WalkScratch_script.sadThinking = true;
				ScoreControl_script.s_audio.PlayOneShot(SndC.C.wrong2);
			}
			
			// card finished, return to walking
			if(factCardFrameResult == 3)
			{
				// Result 3 returns before the other result checks, and only the card and tiles are
				// destroyed here.
				if(factCard != null) factCard.Destroy();
				if(factTiles != null) factTiles.Destroy();
				factCard = null;
				factTiles = null;
				WalkScratch_script.stopThinking = true;
				done = true;
				TAWindowBase.SetHints(1); // restore score and ammo	
				GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;
				return 1;
			}
			
			// just yell correct, but don't disable the card yet (off-screen badguy timeout)
			if(factCardFrameResult == 4)
			{
				factCard.DisplayCorrectAnswerGreen(2.0f, true);
			}

			// reset card, in case there's no one to answer it
			if(factCardFrameResult == 5)
			{
				factCard.Reset();
                WalkScratch_script.startThinking = true;
			}
		}
		
		// if we make it this far, return value of 0 - stay in Comprehension mode (keep playing)
		return 0;
	}
	
	protected void _DoPostRenderFrame()
	{
		// Runs after rendering; each part is checked for null because this can be called before
		// the first DoFrame builds them.
		if(berryList != null)
			for(int i = 0 ; i < berryList.Length ; i++)
				if(berryList[i] != null)
					berryList[i].DoPostRenderFrame();
		
		if(snake != null)
			snake.DoPostRenderFrame();
	}
}
