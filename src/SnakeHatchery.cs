/*
 * Builds and sequences the snakes for one battle. GenerateSnakes must run after timeser and
 * snakeTex are set and before DoFrame, because it creates snakeList. It makes timeser snakes,
 * cycling through the first nine locators and picking one of three prefabs from each locator's
 * tilt. Hatch wakes the snake at activeSnakeIdx and queues its index in activeSnakes. Thrown moves
 * to the next snake and hatches it until timeser is reached. Hit hits the oldest queued snake, and
 * an empty queue sets mode 4, which DoFrame reports by returning 1.
 */
using UnityEngine;
using System.Collections;

public class SnakeHatchery {
//Public Variables
	public int timeser;
	public Material[] snakeTex;

//Private Variables
	protected int mode;

	protected GameObject[] snakeGameObjects;
	protected GameObject snakeGameObject;

	protected GameObject[] snakeLocators;
	protected GameObject snakeLocator;

	protected float nextBlinkTime;
	protected float nextMenaceTime;
	protected float endTime;

	protected int snakeLocatorIdx;
	protected int snakeOrientation;

	protected int battleIdx;
	protected float snakeScale;

	// NEW EFFICIENT SNAKE SYSTEM
	protected Snake[] snakeList;
	/// <summary>
	/// Indices of hatched snakes not yet hit, stored as boxed ints, oldest first.
	/// </summary>
	protected System.Collections.ArrayList activeSnakes;
	protected int activeSnakeIdx = 0;

//Construction/Destruction
	public SnakeHatchery( GameObject[] _snakeGameObjects, GameObject[] _snakeLocators, int _battleIdx ) {_SnakeHatchery( _snakeGameObjects, _snakeLocators, _battleIdx );}

	public int DoFrame() {return _DoFrame();}
	public void DoPostRenderFrame() {_DoPostRenderFrame();}
	public void Hatch() {_Hatch();}
	public void Hatch( int i ) {_Hatch( i );}
	public bool IsSnakeTargetable() {return _IsSnakeTargetable();}
	public Vector3 GetTarget() {return _GetTarget();}

	public void Hit() {_Hit();}
	public void Thrown() {_Thrown();}

	public void GenerateSnakes() {_GenerateSnakes();}

//Internal Functions
	protected void _SnakeHatchery( GameObject[] _snakeGameObjects, GameObject[] _snakeLocators, int _battleIdx ) {
		mode = 0;
		
		snakeGameObjects = _snakeGameObjects;
		snakeLocators = _snakeLocators;
		
		battleIdx = _battleIdx;

		// Stays -1 until GenerateSnakes overwrites it for each snake it builds.
		snakeLocatorIdx = -1;
		snakeOrientation = 0;

		timeser = 0;

		activeSnakes = new System.Collections.ArrayList();
		activeSnakeIdx = 0;

	}
	protected int _DoFrame() {
		// Every snake is ticked, including unhatched and destroyed ones, which return immediately;
		// their return codes are ignored.
		for ( int i = 0; i < snakeList.Length; i++ ) {
			snakeList[i].DoFrame();
		}
		if ( mode == 4 ) {return 1;}
		return 0;
	}
	protected void _Hatch() {
		snakeList[activeSnakeIdx].Hatch();
		snakeList[activeSnakeIdx].ChooseTex();

		activeSnakes.Add( activeSnakeIdx );
	}
	/// <summary>
	/// Shows the snake clip picked by i on the single snakeGameObject, placed 0.5 units above the
	/// first locator; values outside 1..8 play born1.
	/// </summary>
	protected void _Hatch( int i ) {
		snakeGameObject.SetActiveRecursively(true);
		snakeGameObject.transform.localPosition = snakeLocators[0].transform.position + Vector3.up * 0.5f;
		snakeGameObject.animation.wrapMode = WrapMode.Once;
		snakeGameObject.animation.Stop();
		switch (i) {
			case 1:
				snakeGameObject.animation.CrossFade("born1");
				break;
			case 2:
				snakeGameObject.animation.CrossFade("born2");
				break;
			case 3:
				snakeGameObject.animation.CrossFade("born3");
				break;
			case 4:
				snakeGameObject.animation.CrossFade("die");
				break;
			case 5:
				snakeGameObject.animation.CrossFade("idleBlink");
				break;
			case 6:
				snakeGameObject.animation.CrossFade("menace1");
				break;
			case 7:
				snakeGameObject.animation.CrossFade("menace2");
				break;
			case 8:
				snakeGameObject.animation.CrossFade("hit");
				break;
		
			default:
				snakeGameObject.animation.CrossFade("born1");
				break;
		}
		mode = 1;
	}
	protected bool _IsSnakeTargetable() {
		// Targeting follows the snake at activeSnakeIdx, which can differ from the oldest queued
		// snake that Hit acts on.
		return snakeList[activeSnakeIdx].IsSnakeTargetable();
	}
	protected Vector3 _GetTarget() {
		return snakeList[activeSnakeIdx].GetTarget();
	}
	protected void _Hit() {
		// The queue must hold at least one index; the oldest entry is unboxed, hit and removed.
		snakeList[(int)activeSnakes[0]].Hit();
		activeSnakes.RemoveAt(0);
		if ( activeSnakes.Count == 0 ) {
			mode = 4;
		}
	}
	protected void _Thrown() {
		snakeList[activeSnakeIdx].Thrown();
		// With timeser 3, Hatch wakes snake 0 and each Thrown wakes 1 and then 2; the third Thrown
		// moves the index to 3 and hatches nothing.
		activeSnakeIdx++;
		if ( activeSnakeIdx < timeser ) {Hatch();}
	}
	protected void _GenerateSnakes() {
		snakeList = new Snake[timeser];
		for ( int i = 0; i < timeser; i++ ) {
			// Locators are reused in groups of nine, so snake 10 uses locator 1; snakeLocators
			// needs at least min(timeser, 9) entries.
			int locIdx = i % 9;
			Vector3 forward = snakeLocators[locIdx].transform.TransformDirection(Vector3.forward);
			Vector3 up = snakeLocators[locIdx].transform.TransformDirection(Vector3.up);

			Vector3 right = Vector3.Cross(forward, Vector3.up);

			GameObject temp;
			// A locator whose up axis is within 45 degrees of vertical gets the upright prefab,
			// rolled about world forward by the locator's local z angle.
			float threshhold = 0.707107f; // cos( 45 degrees)
			float angle = snakeLocators[locIdx].transform.localRotation.eulerAngles.z;
			if (up.y > threshhold) {
				temp = (GameObject)Object.Instantiate(snakeGameObjects[0]);
				temp.transform.rotation = Quaternion.AngleAxis(angle,Vector3.forward);
				snakeOrientation = 0;
			} // if up
			else if ((Vector3.Dot(up, right) > 0))
			{
				// if right
				temp = (GameObject)Object.Instantiate(snakeGameObjects[1]);
				snakeOrientation = 1;
			} // if right
			else 
			{
				// if left
				temp = (GameObject)Object.Instantiate(snakeGameObjects[2]);
				snakeOrientation = 2;
			} // if left
			// The size overrides below read this snake's locator index.
			snakeLocatorIdx = locIdx;
			// Snakes are 1.75 by default; the listed basket, battle and locator combinations use
			// 1.0, for example basket 2, battle 1, locator 2.
			snakeScale = 1.75f;
			if (LevelControl_script.currentBasket == 1 ) {
				if (battleIdx==0) {
					if (snakeLocatorIdx==6) {
						snakeScale = 1.0f;
					} // if locatorIndex==6
					if (snakeLocatorIdx==7) {
						snakeScale = 1.0f;
					}//if LocatorIndex==7
				}//if battleIdx==0
				if (battleIdx==1) {
					if (snakeLocatorIdx==6) {
						snakeScale = 1.0f;
					}//if LocatorIndex==6
					if (snakeLocatorIdx==7) {
						snakeScale = 1.0f;
					}
				}//if battle idx==1
				if (battleIdx==2) {
					if (snakeLocatorIdx==6) {
						snakeScale = 1.0f;
					}
					if (snakeLocatorIdx==7) {
						snakeScale = 1.0f;
					}
				}//if battle idx==2
			}//if basket==1
			if (LevelControl_script.currentBasket == 2) {
				if (battleIdx==0) {
					if (snakeLocatorIdx==6) {
						snakeScale = 1.0f;
					}
					if (snakeLocatorIdx==7) {
						snakeScale = 1.0f;
					}
				}//if battle==0
				if (battleIdx==1) {
					if (snakeLocatorIdx==0) {
						snakeScale = 1.0f;
					}
					if (snakeLocatorIdx==2) {
						snakeScale = 1.0f;
					}
				}//if battle==1
				if (battleIdx==2) {
					if (snakeLocatorIdx==6) {
						snakeScale = 1.0f;
					}
					if (snakeLocatorIdx==7) {
						snakeScale = 1.0f;
					}
				}//if battleIdx==2
			}//if Basket==2

// NEW EFFICIENT SNAKE SYSTEM
			snakeList[i] = new Snake( temp, snakeLocators[locIdx], battleIdx );
			snakeList[i].snakeTex = snakeTex;
			snakeList[i].snakeScale = snakeScale;
			snakeList[i].snakeOrientation = snakeOrientation;
			// Each snake stays inactive until its Hatch call.
			temp.SetActiveRecursively(false);
		}

	}
	protected void _DoPostRenderFrame() {
		if ( mode == 4 ) {return;}
// NEW EFFICIENT SNAKE SYSTEM
		if ( activeSnakeIdx < timeser ) {
			snakeList[activeSnakeIdx].DoPostRenderFrame();
		}
	}
}
