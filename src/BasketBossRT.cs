/*
 * Runs a boss fight frame by frame. A door opens, the dogBoy object wakes and walks out, and then
 * the player answers multiplication facts until it is beaten. DoFrame steps a top-level mode: 0
 * for door and walk-in, 1 for battle, 2 for door sound, 3 for the rock mover, and 4 for finished,
 * which returns 1. Inside mode 1, subMode_Battle tracks the fact and answer and subMode_DogBoy
 * tracks animations, and each reads and sets the other. A BasketBossAnswerRT built per fact
 * supplies the codes that move them, and ScoreControl_script is told of each answer. Its
 * GotBlasted result and won flag pick death or victory. DoLateUpdateFrame reads the animated foot
 * positions to pin the planted foot, and DoPostRenderFrame draws the factor cards and cloud only
 * in mode 1.
 */
using UnityEngine;

public class BasketBossRT
{
	// ---------
	// Public References
	// ---------

	// ruins level drawn
	public GameObject basketBossDoor;
	public GameObject basketBossDoorStart;
	public GameObject basketBossDoorEnd;
	public GameObject dogBoy;
	public GameObject dogBoyLftFoot;
	public GameObject dogBoyRgtFoot;
	public GameObject timeserCard;
	public GameObject timeseeCard;
	public MeshCollider barrierCollider;
	public GameObject ball;
	public GameObject dogBoyAttack;
	public GameObject timesSymbol;
	
	// Objects driven by this class
	public RockMover rockMover;

	// Objects that drive this class
	public DoorOpen bossDoor;

	// Who i really am
	public int ruinsLevel;
	public int walkCycles = 2;  // times dog walks and scratch tiptoes
	public Texture2D answerGreen = null;
	public Texture2D answerBlue = null;
	public Texture2D answerRed = null;
	
	// ---------
	// Modes, Basket Boss Door Top Level
	// ---------
	
	protected int mode;
	// 0, Opening door, play dog, playback, 
	// 1, attack your face
	// 2, close door
	// 3, play rock moving animation
	// 4, clean up and close out
	
	// ---------
	// Modes, Opening the doors
	// ---------
	protected int subMode_Startup;
	// 0, scratch hurries forward
	
	// ---------
	// Modes, the actual battle
	// ---------
	protected int subMode_Battle;
	
	// ---------
	// Modes, Dogboy
	// 0, idle on pillar
	// 1, do your thing
	// ---------
	protected int subMode_DogBoy;
	
	protected int decisionMode;

	// ---------
	// Walking
	// ---------
	protected bool walkIn;
	/// <summary>
	/// walking makes DoFrame push Scratch clear each frame; it stays true through the walk out,
	/// which is why DoLateUpdateFrame tests walkingOut first.
	/// </summary>
	protected bool walking;
	protected bool walkingOut;
	
	// ---------
	// Timers
	// ---------
	protected float startTime;
	protected float startTime_Door;
	protected float startTime_Walking;
	/// <summary>
	/// Holds the future time at which the next menace animation starts, not a start time.
	/// </summary>
	protected float startTime_NextMenace;
	protected float startTime_Shoot;

	// ---------
	// Data that's displayed
	// ---------
	protected DrawDigits drawDigitsTimeser = null;
	protected DrawDigits drawDigitsTimesee = null;
	protected DrawThoughtCloudRT drawThoughtCloud = null;
	protected BasketBossAnswerRT basketBossAnswer = null;
	protected bool waitingForScratchToAnswer = false;
		
	// ---------
	// Walking the Dog
	// ---------
	protected Vector3 rgtFootPos;
	protected Vector3 lftFootPos;
	protected bool usingLftFoot;
	protected bool usingRgtFoot;
	protected bool usedRgtFootThisCycle;
	protected float usedRgtFootThisCycle_StartTime;
	protected bool usedLftFootThisCycle;
	protected float usedLftFootThisCycle_StartTime;
	protected CharacterController controller;
	protected Vector3 startSlide;
	protected Vector3 stopSlide;
	/// <summary>
	/// Counts how many times walk cycle has been started, compared against walkCycles.
	/// </summary>
	protected int numSteps;
	
	// ---------
	// Strings being attacked with rocks
	// ---------
	protected float displayTime;
	protected int numTimes;	

	// ---------
	// Scratch Counter Attack
	// ---------
	protected Transform01 transAttack;
	/// <summary>
	/// While true, the end of DoFrame lifts dogBoyAttack along an arc.
	/// </summary>
	protected bool shooting;
	protected float flightSeconds;

	// ---------
	// Hit and miss
	// ---------
	protected BallControl_script bcont;
	protected BossTopShadow_script bossTopShadow;  // flickers blue or red
	/// <summary>
	/// 0 throws the cloud to the dog's right and plays hit right, 1 does both to the left; each
	/// comes up about half the time per right answer.
	/// </summary>
	protected int hitType;

	// ---------
	// Throw
	// ---------
	protected bool rockThrown;
	
	// ---------
	// Walking the Dog
	// ---------

	protected int dogBoyVal;  // 0 - 2, 0 wait, 1 playback start, 2 playback end
	protected Vector3 offsetForward;

	// ---------
	// Blocks
	// ---------

	protected int currTimesee;
	protected int currTimeser;
	protected bool modifyTimeser;

	// ---------
	// Door
	// ---------
	protected bool opening;
	protected bool firstFrame;
	protected float doorWaitTime;
	
	// ---------
	// Dog boy functions
	// ---------
	
	public BasketBossRT()
	{
		_BasketBossRT();
	}
	
	// Returns 1 if we are done
	public int DoFrame()
	{
		return _DoFrame();
	}

	public void DoLateUpdateFrame()
	{
		_DoLateUpdateFrame();
	}

	public void DoPostRenderFrame()
	{
		_DoPostRenderFrame();
	}
	
	// ---------
	// Protected
	// ---------
	
	protected void _BasketBossRT()
	{
		mode = 0;
		subMode_Startup = -1;  // needed to start door
		subMode_Battle = 0;
		subMode_DogBoy = 0;

		// ---------
		// Walking
		// ---------
		numSteps = 0;
		numTimes = 0;
		walkIn = false;
		walking = false;
		walkingOut = false;
		
		// ---------
		// Attack, hit, miss, throw
		// ---------
		shooting = false;
		hitType = 0;

		// Cleared so a win flag left from earlier is not read at the first code 3.
		ScoreControl_script.won = false;

		drawDigitsTimeser = null;
		drawDigitsTimesee = null;
		drawThoughtCloud = null;
		basketBossAnswer = null;
		
		// Main dog affects / modifies, all others just read
	    modifyTimeser = true;
		
		// Find looks the object up by name; if none is named BossLight, GetComponent is called on
		// null and throws.
		bossTopShadow = (BossTopShadow_script) GameObject.Find("BossLight").GetComponent(typeof(BossTopShadow_script));

		// State
		rockThrown = false;
		opening = false;
		firstFrame = true;
		doorWaitTime = 0.0f;

		GB.ruinsBasketBoss = true;
		GB.CurrentGameModeMusic = GB.GameModeMusicEnum.BOSSBATTLE;
	}

	// Figure out how to play back the humongous door
	protected int _DoFrame()
	{
		// One-time setup; the firstFrame guard keeps AddColliders from adding a second collider to
		// each mesh.
		if (firstFrame)
		{
			firstFrame = false;
			AddColliders(dogBoy.transform);
		}

		// Dog stepping
		if (walking)
		{
			// keep scratch out of the way
			CloseToScratch();
		}

		if (mode == 0)
		{
			// playback or we're just in init
			
			if (bossDoor != null)
			{
				if (opening)
				{
					// door integration
					bossDoor.Update();
				}
			}
			
			// door open
			if (subMode_Startup == -1)
			{
				// The first pass starts the door and notes the time; later passes wait over 2 s
				// before waking the dog.
				if (!opening)
				{
					bossDoor.Reset();
					bossDoor.Open();
					doorWaitTime = Time.time;
					opening = true;
				}
				else
				if (Time.time - doorWaitTime > 2.0f)
				{
					subMode_Startup = 0;
				}
			}

			if (subMode_Startup == 0)
			{
				// basket boss mode
				// play door animation!
				controller = (CharacterController) dogBoy.GetComponent(typeof(CharacterController));

				dogBoy.animation.wrapMode = WrapMode.Once;
				dogBoy.animation.Play("wake up");
				subMode_Startup++;
				// Startup steps run -1, 0, 10, 1, 2, 3, 4; step 10 waits for wake up to finish
				// while the breakout sound plays.
				subMode_Startup = 10;
				
				bcont = (BallControl_script) ball.GetComponent(typeof(BallControl_script));
				
				// This AudioSource is reused for the step sound in DoLateUpdateFrame and for the
				// menace and throw sounds.
				dogBoy.AddComponent(typeof(AudioSource));
				dogBoy.audio.loop = false;
				dogBoy.audio.playOnAwake = false;
				dogBoy.audio.clip = SndR.R.rockyBreakout;
				dogBoy.audio.Play();
			}
			else
			if (subMode_Startup == 10)
			{
				if (dogBoy.animation.isPlaying)
				{
					// still breaking out
				}
				else
				{
					subMode_Startup = 1;
					dogBoy.audio.Stop();
					dogBoy.audio.clip = SndR.R.rockyStep;
					dogBoy.audio.loop = false;
				}
			}
			else
			if (subMode_Startup == 1)
			{
				if (dogBoy.animation.isPlaying == false)
				{
					dogBoy.animation.wrapMode = WrapMode.Once;
					dogBoy.animation.CrossFade("walk in");
	
					// Will depend a lot on how orign are used
					rgtFootPos = dogBoyRgtFoot.transform.position;
					lftFootPos = dogBoyLftFoot.transform.position;
					
					usedRgtFootThisCycle = false;
					usedLftFootThisCycle = false;
					
					usingRgtFoot = false;
					usingLftFoot = true;
					
					walkIn = true;
	
					startTime_Walking = Time.time;
	
					subMode_Startup++;
				}
			}
			else
			if (subMode_Startup == 2)
			{
				// within a couple of frames, we're off	
				if (dogBoy.animation.isPlaying == false)
				{
					walkIn = false;
					walking = true;

					dogBoy.animation.wrapMode = WrapMode.Once;;
					dogBoy.animation.CrossFade("walk cycle");

					// Each time an animation ends another walk cycle starts: with walkCycles 2,
					// the end of walk in starts cycle one (numSteps 1), its end starts cycle two
					// (numSteps 2) and moves on, so the cycle plays walkCycles times.
					numSteps++;
					if (numSteps >= walkCycles)
					{
						subMode_Startup++;
					}
				}
			}
			else
			if (subMode_Startup == 3)
			{
				// off it goes with the dog
				if (dogBoy.animation.isPlaying == false)
				{
					// All aboard WHOOPY!
					ScoreControl_script.StartBasketBossBattle();
					dogBoy.animation.wrapMode = WrapMode.Once;;
					dogBoy.animation.CrossFade("walk out");
					walkingOut = true;
					subMode_Startup++;
					startTime_Walking = Time.time;
				}
			}
			else
			if (subMode_Startup == 4)
			{
				// bye
				if (dogBoy.animation.isPlaying == false)
				{
					dogBoy.animation.wrapMode = WrapMode.Once;
					dogBoy.animation.Play("idle");
					walking = false;
					walkingOut = false;
					
					// Both battle sub-states start at 0, so mode 1 first fetches a fact and idles
					// the dog. Battle steps are 0 fetch factors, 1 build the display, 2 take the
					// answer, 3 show a wrong answer, 4 wait out a hit animation, and 7 wait for
					// Scratch to recover or park after a win. Steps 4 and 7 have no branch of
					// their own and are left by subMode_DogBoy 2.
					subMode_Battle = 0;
					subMode_DogBoy = 0;
					
					mode = 1;
				}
			}
		}
		else
		if (mode == 1)
		{
			// attack, collision check
			// 0, initial, check variable pointers
			if (subMode_Battle == 0)
			{
				// help scratch by setting values
				currTimesee = ScoreControl_script.GetBasketBattleTimesee();
				currTimeser = ScoreControl_script.GetBasketBattleTimeser();
				subMode_Battle++;
			}
			else
			if (subMode_Battle == 1)
			{
				// 1, Scratch displays fact and gets ready to answer
				if (drawDigitsTimeser == null)
				{
					// These null checks create objects only after a previous round has set them
					// back to null.
					drawDigitsTimeser = new DrawDigits(answerRed, answerGreen, answerBlue);
					drawDigitsTimeser.number = currTimeser;
				}

				if (drawDigitsTimesee == null)
				{
					drawDigitsTimesee = new DrawDigits(answerRed, answerGreen, answerBlue);
					drawDigitsTimesee.number = currTimesee;
				}
				
				if (drawThoughtCloud == null)
				{
					drawThoughtCloud = new DrawThoughtCloudRT(ball);
				}
	
				if (basketBossAnswer == null)
				{
					basketBossAnswer = new BasketBossAnswerRT(currTimeser, currTimesee, drawThoughtCloud, ball);
					basketBossAnswer.EnableInput();
				}
				
				drawDigitsTimeser.alignment = 1;
				drawDigitsTimesee.alignment = 1;

				drawDigitsTimeser.height = 0.9f;
				drawDigitsTimesee.height = 0.9f;
				
				// StartFact receives the product, for instance 42 for 6 and 7.
				ScoreControl_script.StartFact(currTimeser * currTimesee);
				
				WalkScratch_script.startThinking = true;
				subMode_Battle++;
			}
			else
			if (subMode_Battle == 2)
			{
				// 2, BasketBossAnswer.DoFrame
				// watch for basket attack!
				int result = basketBossAnswer.DoFrame();

				if (result == 1)
				{
					// correct answer
					basketBossAnswer.DisplayCorrectAnswerGreen(1.0f);

					ScoreControl_script.GotAnswerRight();
					WalkScratch_script.stopThinkingYeah = true;
					
				    subMode_DogBoy = 3;  // got hit!

					// coolin rando
					float val = Random.value;
					if (val < 0.5f)
					{
						hitType = 0;
					}
					else
					{
						hitType = 1;
					}

					if (hitType == 1)
					{
					    // throw left
						drawThoughtCloud.Throw(dogBoy.transform.position, dogBoy.transform.TransformDirection(Vector3.left));
					}
					else
					{
					    // throw right
						drawThoughtCloud.Throw(dogBoy.transform.position, dogBoy.transform.TransformDirection(Vector3.right));
					}
				}
				else 
				if (result == 2)
				{
					// red, wrong answer
				    basketBossAnswer.DisplayWrongAnswerRed(2.0f);
					ScoreControl_script.GotAnswerWrong();

					// When GotBlasted returns true the fight ends in death: fact and battles are
					// ended and a restart is raised 2 s later, yet the states below are still set.
					bool check = ScoreControl_script.GotBlasted();
					if (check == true)
					{
						WalkScratch_script.lyingDownTime = 2.0f;
						// Bad
						ScoreControl_script.EndFact();
						ScoreControl_script.EndMiniBossBattleDied();
						ScoreControl_script.EndBasketBossBattle();
						TAWindowBase.RaiseRestartDied(true, 2.0f);			
					}
					WalkScratch_script.sadThinking = true;
					subMode_DogBoy = 4;  // get up and throw
					displayTime = Time.time; // what time do we want to display answer
					// Step 3 keeps calling the answer's DoFrame so the red display runs;
					// subMode_DogBoy 5 clears it.
					subMode_Battle = 3; // just display for a bit
				}
				
				if (result == 3)
				{
					ScoreControl_script.EndFact();
					
					basketBossAnswer = null;
					drawThoughtCloud = null;
					drawDigitsTimeser = null;
					drawDigitsTimesee = null;
					
					timesSymbol.active = false;
					
					if (ScoreControl_script.won == true)
					{
						ScoreControl_script.EndBasketBossBattle();

						// dog boy goes to die
					    subMode_DogBoy = 7;
					    subMode_Battle = 7;  // no minibattle, just a hit
					}
					else
					if (subMode_DogBoy == 3 || subMode_DogBoy == 2)
					{
				    	// Dog state 3 or 2 means the hit animation is still to come or may be
				    	// playing; step 4 waits, and dog state 2 sets step 0 once its animation
				    	// ends.
				    	subMode_Battle = 4;  // time to choose attack or attack
					}
					else
					{
						subMode_Battle = 0;  // new problem
					}
					
				}	
				
				if (result == 4)
				{
					ScoreControl_script.EndFact();
					
					basketBossAnswer = null;
					drawThoughtCloud = null;
					drawDigitsTimeser = null;
					drawDigitsTimesee = null;
					
					// Entering at 1 rather than 0 keeps currTimeser and currTimesee, so the same
					// fact is posed again with fresh display objects.
					subMode_Battle = 1;
			
					timesSymbol.active = false;

				}
				
				if (result == 5)
				{
					// Code 5 means the red display ran out; the right answer is then shown green
					// for 2 s in correcting mode, which later yields code 4.
					basketBossAnswer.DisplayCorrectAnswerGreen(2.0f, true);
				}
				
				if (result == 0)
				{
					// A timeout is scored like a wrong answer, but everything is cleared at once
					// and the battle parks at 7 until Scratch is up.
					if (ScoreControl_script.timeRanOut)
					{
						ScoreControl_script.GotAnswerWrong();
						
						bool check = ScoreControl_script.GotBlasted();
						if (check == true)
						{
							WalkScratch_script.lyingDownTime = 2.0f;
							// Bad
							ScoreControl_script.EndFact();
							ScoreControl_script.EndMiniBossBattleDied();
							ScoreControl_script.EndBasketBossBattle();
							TAWindowBase.RaiseRestartDied(true, 2.0f);			
						}
						WalkScratch_script.sadThinking = true;
						ScoreControl_script.EndFact();
						
						basketBossAnswer = null;
						drawThoughtCloud = null;
						drawDigitsTimeser = null;
						drawDigitsTimesee = null;
						
						timesSymbol.active = false;
						
					    subMode_Battle = 7;
						subMode_DogBoy = 4;
					}
				}
				
			}
			else
			if (subMode_Battle == 3)
			{
				// time expired, show for a little bit
				int result = -1;
				
				// subMode_DogBoy 5 can null the answer first, after which result stays -1 and
				// nothing happens here.
				if (basketBossAnswer != null)
				{
					result = basketBossAnswer.DoFrame();
				}
				
				if (result == 5)
				{
				    basketBossAnswer.DisplayCorrectAnswerGreen(2.0f, true);
				}
			}
			
			// dogboy, determine whether or not scratch gets hit
			if (subMode_DogBoy == 0)
			{
				// idle loop, start timer for next animation
				dogBoy.animation.wrapMode = WrapMode.Loop;
				dogBoy.animation.CrossFade("idle");
				// Integer Random.Range excludes its upper bound, so the wait is 1, 2 or 3 seconds.
				startTime_NextMenace = Time.time + (float)Random.Range(1,4);
				subMode_DogBoy = 1;
			}
			else
			if (subMode_DogBoy == 1)
			{
				// wait for time to pass
				if (Time.time >= startTime_NextMenace)
				{
				
				    dogBoy.animation.wrapMode = WrapMode.Once;
					// choose next random scary shot!
					if(Random.Range(0,2) == 0)
						dogBoy.animation.CrossFade("menace0");
					else
						dogBoy.animation.CrossFade("menace1");
					dogBoy.audio.PlayOneShot(SndR.R.rockyMenace);
					subMode_DogBoy = 2;
				}
			}
			else
			if (subMode_DogBoy == 2)
			{
			    // wait for animation to end, but if sad, in mode 7, interrupt
				if (subMode_Battle == 7 || subMode_Battle == 3)
				{
				    // Step 3 or 7 means Scratch was hit; once Scratch is neither lying down nor
				    // blasted, step 1 sets up the same fact again and the dog returns to idle.
				    if (WalkScratch_script.lyingDown == false && WalkScratch_script.blasted == false)
				    {
                        subMode_Battle = 1;  // set up new problem
                        subMode_DogBoy = 0;
				    }
				}
				else
				{
				    if (dogBoy.animation.isPlaying == false)
				    {
					    // reset to idle, wait for next time cycle
					    subMode_DogBoy = 0;
					        if (subMode_Battle == 4)
					        {
					            // if here, back in sad animation without a full block
					            subMode_Battle = 0;
					        }
				    }
				}
			}
			else
			if (subMode_DogBoy == 3)
			{
			    // dog boy hit!!
			    if (bcont.hit == true)
				{
				    // Reached on the first frame bcont.hit is true; until then idle is replayed
				    // whenever another animation ends.
				    dogBoy.animation.wrapMode = WrapMode.Once;
					
					// if right hit, else left hit
					if (hitType == 0)
					{
						dogBoy.animation.CrossFade("hit right");
					}
					else
					{
						dogBoy.animation.CrossFade("hit left");						
					}

					subMode_DogBoy = 2;  // do idle again, this will bring back the sad animation
					AudioSource.PlayClipAtPoint(SndR.R.ammoHit, Camera.main.transform.position);

					// Clearing the card digits stops DoPostRenderFrame from drawing them, since it
					// needs both.
					drawDigitsTimeser = null;
					drawDigitsTimesee = null;
					timesSymbol.active = false;
				}
			    else
				{
				    if (dogBoy.animation.isPlaying == false)
				    {
				        dogBoy.animation.wrapMode = WrapMode.Loop;
					    dogBoy.animation.CrossFade("idle");
				    }
				}
			}
			else
			if (subMode_DogBoy == 4)
			{
			    // dogboy is yelling, who cares
			    dogBoy.animation.wrapMode = WrapMode.Once;
				dogBoy.animation.CrossFade("wrong");
				dogBoy.audio.PlayOneShot(SndR.R.rockyThrow);
				
				startTime_Shoot = Time.time;
				subMode_DogBoy = 5;
			}
			else
			if (subMode_DogBoy == 5)
			{
				// Battle is not at step 3 after a timeout, which has already cleared everything,
				// so state 6 follows at once; after a wrong answer the answer and cards are
				// cleared 1.15 s after the throw starts.
				if (subMode_Battle != 3)
				{
					subMode_DogBoy = 6;
				}
				else
				if (Time.time - startTime_Shoot > 1.15f)
				{
					ScoreControl_script.EndFact();
					
					basketBossAnswer = null;
					drawThoughtCloud = null;
					drawDigitsTimeser = null;
					drawDigitsTimesee = null;
					
					timesSymbol.active = false;

					subMode_DogBoy = 6;
				}
			}
			else
			if (subMode_DogBoy == 6)
			{
			    // dogboy finish victorious arms raising
				if (dogBoy.animation.isPlaying == false)
				{
					// State 2 then holds the next problem until blasted and lyingDown are both
					// false.
					WalkScratch_script.blasted = true;
				    dogBoy.animation.CrossFade("menace2");
				    subMode_DogBoy = 2;  // go to idle before getting next menace animation
					shooting = false;
					rockThrown = false;
				}
			}
			else
			if (subMode_DogBoy == 7)
			{
				// 7, Defeat the dogboy
				dogBoy.animation.CrossFade("die");
				subMode_DogBoy = 8;
				
				// Off you goy!
				CharacterController ctrl = (CharacterController)dogBoy.GetComponent(typeof(CharacterController));
				// Destroying the CharacterController removes its collider from the dead dog.
				GameObject.Destroy(ctrl);
			}
			else
			if (subMode_DogBoy == 8)
			{
				if (dogBoy.animation.isPlaying == false)
				{
					dogBoy.animation.wrapMode = WrapMode.Loop;
					dogBoy.animation.Play("dead idle");
				    subMode_DogBoy = 9;
					
					// this is where the rock gets mover started
					if (rockMover != null)
					{
						// With a rockMover, mode 3 runs it until it reports done; without one the
						// fight ends at once in mode 4.
						rockMover.Start();
						mode = 3;
					}
					else
					{
						mode = 4;
					}
				}
			}
		}
		else
		if (mode == 2)
		{
			// door ending
			// door open
			startTime_Door = Time.time;
			basketBossDoor.AddComponent(typeof(AudioSource));
			basketBossDoor.audio.loop = true;
			basketBossDoor.audio.playOnAwake = false;
			basketBossDoor.audio.clip = SndR.R.doorOpening;
			basketBossDoor.audio.Play();
			
			mode = 3;
			GB.ruinsBasketBoss = false;
			GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;
		}
		else
		if (mode == 3)
		{
			int result = rockMover.Update();
			
			if (result == 1)
			{
				//  rock mover done
				mode = 4;
			}
		}
		else
		if (mode == 4)
		{
			GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;
			// Mode 4 returns 1 on every call, restoring walking music each time.
			return 1;
		}
	
		// ---------
		// attack
		// ---------
		if (shooting == true)
		{
			float amt = transAttack.DoFrame();
			
			// For a value t from DoFrame this computes 1 - (t - 0.5)^2 - 0.75, which is 0 at t 0
			// and 1 and 0.25 at t 0.5.
			amt -= 0.5f;
			amt *= amt;
			amt = (1.0f - amt);
			amt -= 0.75f;
			
			Vector3 diff = transAttack.startVector3 - transAttack.stopVector3;
			float length = diff.magnitude;
			
			// Height peaks at an eighth of the start-stop distance, 2 units for a distance of 16,
			// added on top of the position each frame.
			float height = (amt * length) * 0.5f;
			
			dogBoyAttack.transform.position += height * Vector3.up;
		}
		
		return 0;
	}
						  
	// All mighty arc shot
	protected void ShootScratch()
	{
		// The target is 2.5 units above Scratch; the attack is placed at vec, the dog's forward
		// direction.
		Vector3 start = GB.scratchWrapper.transform.position + 2.5f * Vector3.up;
		Vector3 offset;
		offset = dogBoy.transform.TransformDirection(Vector3.forward);
		
		Vector3 vec = offset;
		float speed = 30.0f;
		
		float diff = (start - vec).magnitude;
		// Flight time is distance over 30 units per second, so 15 units take 0.5 s.
		flightSeconds = diff / speed;
		dogBoyAttack.transform.position = vec;
		transAttack = new Transform01(dogBoyAttack.transform, vec, start, flightSeconds);
	}
	
	// late updates
	protected void _DoLateUpdateFrame()
	{
	    if (walkingOut)
	    {
	        float amt = dogBoy.animation["walk out"].normalizedTime;
	        // Keeps only the fractional part so each loop reads 0 to 1 again; 2.4 becomes 0.4.
	        float loopAmt = amt - Mathf.Floor(amt);
			
			if (usingLftFoot == false)
			{
				// In walk out the left foot plants in the middle third of a loop and the right
				// foot after 0.9667; each plant calls StartShake and plays the step sound.
				if (loopAmt > 0.33333334f && loopAmt < 0.66666670f)
				{
				    
					usingLftFoot = true;
					usingRgtFoot = false;
					lftFootPos = dogBoyLftFoot.transform.position;
	                FollowScratch_script.StartShake();
	                dogBoy.audio.Play();
				}
			}
			
			if (usingLftFoot == true)
			{
				// Shifting the body by how far the planted foot drifted keeps that foot still, so
				// the animation carries the body forward without bobbing it.
				Vector3 diff = lftFootPos - dogBoyLftFoot.transform.position;
				// don't allow y change
				diff.y = 0.0f;
				
				if (usingRgtFoot == false)
				{
                    dogBoy.transform.position = dogBoy.transform.position + diff;
				}
			}
			
			if (usingRgtFoot == false)
			{
			    if (loopAmt > 0.96666664f)
				{
					usingLftFoot = false;
					usingRgtFoot = true;
					rgtFootPos = dogBoyRgtFoot.transform.position;
	                FollowScratch_script.StartShake();
	                dogBoy.audio.Play();
				}
			}
			
			if (usingRgtFoot == true)
			{
				Vector3 diff = rgtFootPos - dogBoyRgtFoot.transform.position;
				// don't allow y change
				diff.y = 0.0f;
				
				if (usingLftFoot == false)
				{
                    dogBoy.transform.position = dogBoy.transform.position + diff;
				}
			}
	    }
		else
		// try catching a step early as possible
		if (walking == true)
		{
			float amt = dogBoy.animation["walk cycle"].normalizedTime;
			float loopAmt = amt - Mathf.Floor(amt);
			if (usingLftFoot == false)
			{
				// In walk cycle the left foot plants between 0.25 and 0.725 of a loop and the
				// right foot after 0.75, holding until the next loop passes 0.25.
				if (loopAmt > 0.25f && loopAmt < 0.725f)
				{
				    
					usingLftFoot = true;
					usingRgtFoot = false;
					lftFootPos = dogBoyLftFoot.transform.position;
	                FollowScratch_script.StartShake();
	                dogBoy.audio.Play();
				}
			}
			
			if (usingLftFoot == true)
			{
				Vector3 diff = lftFootPos - dogBoyLftFoot.transform.position;
				// don't allow y chan
				diff.y = 0.0f;
				
				if (usingRgtFoot == false)
				{
                    dogBoy.transform.position = dogBoy.transform.position + diff;
				}
			}
			
			if (usingRgtFoot == false)
			{
			    if (loopAmt > 0.75f)
				{
					usingRgtFoot = true;
					usingLftFoot = false;
					rgtFootPos = dogBoyRgtFoot.transform.position;
	                FollowScratch_script.StartShake();
	                dogBoy.audio.Play();
				}
			}
			
			if (usingRgtFoot == true)
			{
				Vector3 diff = rgtFootPos - dogBoyRgtFoot.transform.position;
				// don't allow y chan
				diff.y = 0.0f;
				
				if (usingLftFoot == false)
				{
                    dogBoy.transform.position = dogBoy.transform.position + diff;
				}
			}
		}
		else
		if (walkIn == true)
		{
			// During walk in only the right foot is pinned, and the flags are left with the right
			// foot planted.
			Vector3 diff = rgtFootPos - dogBoyRgtFoot.transform.position;
			diff.y = 0.0f;
			dogBoy.transform.position = dogBoy.transform.position + diff;
			
			usingRgtFoot = true;
			usingLftFoot = false;
		}
	}
	
	// post render draws numbers, thought cloud over Scratch head
	protected void _DoPostRenderFrame()
	{
		// Cards and cloud are drawn only during the battle mode.
		if (mode != 1)
	    {
	        return;
		}
		if (drawDigitsTimeser != null && drawDigitsTimesee != null)
		{
			drawDigitsTimeser.position = timeserCard.transform.position;
			drawDigitsTimesee.position = timeseeCard.transform.position;
			drawDigitsTimeser.forward = timeserCard.transform.TransformDirection(Vector3.forward);
			drawDigitsTimesee.forward = timeseeCard.transform.TransformDirection(Vector3.forward);
			
			drawDigitsTimeser.up = timeserCard.transform.TransformDirection(Vector3.up);
			drawDigitsTimesee.up = timeseeCard.transform.TransformDirection(Vector3.up);

			// Each card's right vector comes from its up and forward; shifts along minus right
			// move digits sideways on the card.
			Vector3 right = Vector3.Cross(drawDigitsTimeser.up, drawDigitsTimeser.forward);
			Vector3 rightBy = Vector3.Cross(drawDigitsTimesee.up, drawDigitsTimesee.forward);
			
			timesSymbol.transform.localScale = Vector3.one * 0.5f;
			// The times symbol sits at the midpoint of the two cards, raised 0.4 and shifted 0.6
			// along minus right.
			Vector3 center = timeseeCard.transform.position + timeserCard.transform.position;
			center /= 2.0f;
			
			timesSymbol.transform.position = center + timeseeCard.transform.TransformDirection(Vector3.up) * 0.4f + rightBy * -0.6f + drawDigitsTimeser.forward * 0.1f;
			timesSymbol.transform.rotation = timeseeCard.transform.rotation;
			timesSymbol.transform.Rotate(90, 0, 0);
			timesSymbol.layer = 11;  // numeral
			
			timesSymbol.active = true;
			
			timesSymbol.transform.localScale = Vector3.one * 1.2f;
			// centered in x, y better, just moving down
			if (drawDigitsTimeser.number < 10)
			{
				// A one-digit factor uses alignment 1 and a larger shift (1.0 here, 0.9 for the
				// other card) than the 0.4 used for two digits.
				drawDigitsTimeser.alignment = 1;
				drawDigitsTimeser.position += right * -1.0f + drawDigitsTimeser.up * 0.0f + drawDigitsTimeser.forward * 0.1f;
			}
			else
			{
			    drawDigitsTimeser.alignment = 0;
				drawDigitsTimeser.position += right * -0.4f + drawDigitsTimeser.up * 0.0f + drawDigitsTimeser.forward * 0.1f;
			}
			
			if (drawDigitsTimesee.number < 10)
			{
				drawDigitsTimesee.alignment = 1;
				drawDigitsTimesee.position += rightBy * -0.9f + drawDigitsTimesee.up * 0.0f + drawDigitsTimesee.forward * 0.1f;
			}
			else
			{
			    drawDigitsTimesee.alignment = 0;
				drawDigitsTimesee.position += rightBy * -0.4f + drawDigitsTimesee.up * 0.0f + drawDigitsTimesee.forward * 0.1f;
			}
			drawDigitsTimeser.DoPostRenderFrame();
			drawDigitsTimesee.DoPostRenderFrame();
		}
		
		if (drawThoughtCloud != null)
		{
			drawThoughtCloud.position = GB.scratchWrapper.transform.position + Vector3.up * 3.0f;
			drawThoughtCloud.drawNumber = true;
			
			drawThoughtCloud.height = 0.65f;
			drawThoughtCloud.width = 2.0f;
			// Width follows the product's digit count: 7 x 8 = 56 gives 1.5, 12 x 12 = 144 keeps
			// 2.0, and 3 x 3 = 9 gives 1.0.
			if (currTimesee * currTimeser < 100)
			{
				drawThoughtCloud.width = 1.5f;
			}
			if (currTimesee * currTimeser < 10)
			{
				drawThoughtCloud.width = 1.0f;
			}
			
			drawThoughtCloud.DoPostRenderFrame();
		}
	}

	// ---------
	// Keep scratch from being walked over
	// ---------

	protected void CloseToScratch()
	{
		Vector3 diff = GB.scratchWrapper.transform.position - dogBoy.transform.position;
		
		// Squared lengths avoid a square root; Scratch 1 unit away is moved out along the same
		// direction to exactly 2.71 units, and at zero distance Normalize yields a zero vector, so
		// Scratch lands on the dog's position.
		if (diff.sqrMagnitude < 2.71f * 2.71f)
		{
			float length = 2.71f;
			
			diff.Normalize();
			
			GB.scratchWrapper.transform.position = dogBoy.transform.position + diff * length;
		}
	}

	// ---------
	// Helpers
	// ---------
	
	// Recursively add mesh colliders to everything that's got a renderer
	protected void AddColliders(Transform trans)
	{
		// Walks the whole hierarchy depth first, giving every object with a renderer its own
		// MeshCollider; a second call would add another.
		if (trans.gameObject.renderer != null)
		{
			trans.gameObject.AddComponent<MeshCollider>();
		}
		
		foreach (Transform child in trans)
		{
			AddColliders(child);
		}
	}
}
