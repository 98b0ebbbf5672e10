/*
 * A pickup snail is driven through a CharacterController until it reaches the ScratchWrapper
 * object. Each Update works out a turn rate and a paused state: it wanders with random walk and
 * pause times, stares when the target is more than 20 units away, and turns toward the target
 * after 20 seconds. It avoids walls using a raycast and its collision flags, then moves with a
 * fixed gravity step. Stuck, timeout and blocked cases set parentScript.relaunchPickup, and
 * nearness or contact sets parentScript.pickedUp. OnEnable resets the timers so that each enable
 * starts the timeline at zero.
 */
using UnityEngine;

public class SnailAI_Dungeon_script : MonoBehaviour
{
	protected		CharacterController controller;
	protected		Animation		animationComp;
	public 			GameObject			snailWrapper;
	public 			GameObject			snailObj;
	/// <summary>
	/// This field is static, so every snail shares it, and each Awake overwrites it with the same
	/// Find result.
	/// </summary>
	public static	GameObject			scratchWrapper;
	protected		Vector3	 			moveDirection;
	protected		float				currRotationPerSecond;
	protected		float				startTurnTime;
			public	Vector3				startLoc;
	protected		float				startAITime;
	
	protected		float				nextWalkTime;
	protected		float				nextPauseTime;
	protected		float				hitTime;
	protected		bool				paused;
	protected		bool				staring;
	protected		bool				hitSomething;
	
	public	PickupBundle_script			parentScript;
	
	public void Awake()
	{
		snailWrapper = this.gameObject;
		controller = (CharacterController) GetComponent(typeof(CharacterController));
		snailObj = transform.FindChild("Snail").gameObject;
		animationComp = (Animation) snailObj.GetComponent(typeof(Animation));
		
		scratchWrapper = GameObject.Find("ScratchWrapper");
		
		// The parent object must carry a PickupBundle_script, because every flag this script sets
		// goes through parentScript.
		parentScript = (PickupBundle_script) transform.parent.gameObject.GetComponent(typeof(PickupBundle_script));
	}
	
	public void OnEnable()
	{
		// This start point feeds the stuck test in Update.
		startLoc = transform.position;
		startAITime = Time.time;
		
		currRotationPerSecond = 0;
		startTurnTime = 0;
		
		nextWalkTime = 0;
		nextPauseTime = 0;
		hitTime = 0;
		
		paused = false;
		staring = false;
		startAITime = Time.time;
		
		hitSomething = false;
	}
	
	public void Update()
	{
		if (snailObj.active == false)
		{
			return;
		}
		
		Vector3 dirVec = transform.TransformDirection(Vector3.forward);
		
		// After one second, ending up less than about 0.032 units (the square root of .001) from
		// the start position counts as stuck.
		if (Time.time - startAITime > 1)
		{
			float sqrMagStuck = (transform.position - startLoc).sqrMagnitude;
			if (sqrMagStuck < .001f)
			{
				parentScript.relaunchPickup = true;
			}
		}
		
		// The timeline runs as follows: from 0 to 20 seconds the snail wanders or stares, from 20
		// to 60 seconds it turns toward the target at twice the angle per second, and after 60
		// seconds it asks for a relaunch.
		if (Time.time - startAITime > 60)
		{
			parentScript.relaunchPickup = true;
		}
		else if (Time.time - startAITime > 20)
		{
			paused = false;
			staring = false;
			
			Vector3 delVec = scratchWrapper.transform.position - snailWrapper.transform.position;
			
			// Vector3.Angle is unsigned, so the sign of the cross product's y picks the side. With
			// forward (0,0,1) and the target at (-1,0,0), the cross product is (0,-1,0), so the
			// angle becomes -90 and the turn rate becomes -180 degrees per second toward the left.
			float deltaDegree = Vector3.Angle(dirVec, delVec);
			Vector3 normalVec = Vector3.Cross(dirVec, delVec);
			if (normalVec.y < 0)
			{
				deltaDegree = -deltaDegree;
			}
			currRotationPerSecond = deltaDegree * 2;
			startTurnTime = Time.time;
		}
		else
		{
			// Beyond 20 units (a squared distance over 400) the snail stops and faces the target
			// at half the angle per second. Once staring is set it stays set until the 20-second
			// branch or OnEnable clears it.
			if (staring == true || (scratchWrapper.transform.position - snailWrapper.transform.position).sqrMagnitude > (20*20))
			{
				paused = true;
				staring = true;
				
				Vector3 delVec = scratchWrapper.transform.position - snailWrapper.transform.position;
				
				float deltaDegree = Vector3.Angle(dirVec, delVec);
				Vector3 normalVec = Vector3.Cross(dirVec, delVec);
				if (normalVec.y < 0)
				{
					deltaDegree = -deltaDegree;
				}
				currRotationPerSecond = deltaDegree / 2;
				startTurnTime = Time.time;
			}
			else if (staring == false)
			{
				if (Time.time > nextWalkTime)
				{
					paused = false;
					// Random.Range with ints excludes the upper bound, so the snail walks 1 to 10
					// seconds and then pauses 1 to 5 seconds.
					nextPauseTime = Time.time + 1 + Random.Range(0,10);
					nextWalkTime = nextPauseTime + 1 + Random.Range(0,5);
				}
				else if (Time.time > nextPauseTime)
				{
					paused = true;
				}
			}
		}
		
		if (paused == true)
		{
			if (animationComp.isPlaying == false || animationComp.IsPlaying("walk") == true)
			{
				// A new idle is picked only when nothing is playing or walk is still playing.
				// WrapMode.Once lets each idle end, so a long pause chains several idles.
				switch (Random.Range(0,5))
				{
					case 0: animationComp.CrossFade("idle1"); break;
					case 1: animationComp.CrossFade("idle2"); break;
					case 2: animationComp.CrossFade("idle3"); break;
					case 3: animationComp.CrossFade("idle4"); break;
					case 4: animationComp.CrossFade("idle5"); break;
					default: animationComp.CrossFade("idle1"); break;
				}
				animationComp.wrapMode = WrapMode.Once;
			}
		}
		else
		{
			audio.clip = SndD.D.snailWalk;
			audio.loop = true;
			if (!audio.isPlaying)
			{
				audio.Play();
			}
			
			if (!animationComp.IsPlaying("walk"))
			{
				animationComp.CrossFade ("walk");
				animationComp.wrapMode = WrapMode.Loop;
			}
		}
		
		moveDirection = Vector3.zero;
		
		// A turn lasts two seconds from startTurnTime unless a collision keeps it going.
		if (Time.time - startTurnTime > 2 && hitSomething == false)
		{
			currRotationPerSecond = 0;
		}
		
		// smash into wall behavior
		if (hitSomething == true)
		{
			// After a side collision, a random turn of 45 degrees per second to either side
			// restarts the two-second window.
			currRotationPerSecond = (45 * (Random.value < .5f ? 1 : -1));
			startTurnTime = Time.time;
		}
		
		// raycast for a wall
		else if (currRotationPerSecond == 0)
		{
			RaycastHit hit;
			
			// The ray starts half a unit up and reaches 4 units ahead. Turning at half the
			// reflection angle for two seconds covers the full angle; a head-on wall reflects by
			// 180 degrees, giving 90 degrees per second.
			if (Physics.Raycast(transform.position + (Vector3.up * .5f), dirVec, out hit, 4))
			{
				Vector3 idealReflection = Vector3.Reflect(dirVec, hit.normal);
				float deltaDegree = Vector3.Angle(dirVec, idealReflection);
				
				if (Vector3.Cross(dirVec, idealReflection).y < 0)
				{
					deltaDegree = -deltaDegree;
				}
				
				// Hits on the target itself do not trigger avoidance.
				if (hit.collider.name != "ScratchWrapper")
				{
					currRotationPerSecond = deltaDegree / 2;
					startTurnTime = Time.time;
				}
			}
		}
		
		if (paused == false || staring == true)
		{
			transform.localRotation *= Quaternion.AngleAxis((currRotationPerSecond * Time.smoothDeltaTime),Vector3.up);
		}
		
		if (paused == false)
		{
			float walkSpeed = 3;
			moveDirection += transform.TransformDirection(Vector3.forward) * Time.deltaTime * walkSpeed;
		}
		
		// moveDirection restarts at zero every frame, so gravity is a constant drop of 10 units
		// per second, not an accelerating fall.
		moveDirection.y -= Time.deltaTime * 10;

		// The flag is cleared before Move so that it reflects only this frame, and it is set only
		// when the snail was not already turning.
		hitSomething = false;
		CollisionFlags collisionFlags = controller.Move(moveDirection);
		
		if (currRotationPerSecond == 0 && (collisionFlags & CollisionFlags.Sides) > 0)
		{
			hitSomething = true;
		}
		
		Vector3 modMoveDir = moveDirection;
		modMoveDir.y = 0;
		// A relaunch is requested when the snail tried to move more than 0.1 units sideways, hit
		// something, is not turning, and the controller reports zero velocity.
		if (	hitSomething == true
			&&	modMoveDir.sqrMagnitude > .01f
			&&	currRotationPerSecond == 0
			&&	controller.velocity == Vector3.zero
		)
		{
			parentScript.relaunchPickup = true;
		}
	}
	
	public void LateUpdate()
	{
		// This runs after the frame's movement; coming within 2.2 units counts as picked up even
		// without contact.
		if ((transform.position - scratchWrapper.transform.position).sqrMagnitude <= (2.2f * 2.2f))
		{
			parentScript.pickedUp = true;
		}
	}
	
	public void OnControllerColliderHit (ControllerColliderHit hit)
	{
		if (hit.collider.name == "ScratchWrapper")
		{
			parentScript.pickedUp = true;
		}
	}
}
