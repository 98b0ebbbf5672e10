/*
 * Swings the cell door about its vertical axis through a four-state cycle. The door first closes
 * up to 270 degrees, then waits closed until the secret-door trigger is entered. It then opens
 * down to 200 degrees, enabling the mirror and playing the secret clip near the start of the
 * swing. Because doorStatus is static, every instance shares one state.
 */
using UnityEngine;

public class Door_script : MonoBehaviour {
	public enum doorStatusEnum {OPENING, OPENED, CLOSING, CLOSED};
	
	public static doorStatusEnum	doorStatus;
	public AudioClip				doorSecretClip;
	
	protected GameObject	door;
	public float			timeToStartClosing;
	protected static float	startSecretDoorOpenTime;


	public void Awake () {
		door = GameObject.Find("CellDoor");
		door.AddComponent(typeof (AudioSource));
		doorStatus = doorStatusEnum.CLOSING;
		timeToStartClosing = 0.0f;
		startSecretDoorOpenTime = 0.0f;
	}
	
	public void Update () {
		if (GB.noUpdate) {
			return;
		}
		
		if (doorStatus == doorStatusEnum.OPENING) { //opening, down to 200
			Vector3	v = door.transform.rotation.eulerAngles;
			
			// The clip starts only within the first 10 degrees of the swing, about 0.57 s at 17.5
			// degrees per second, and only if nothing is already playing.
			if (v.y > 260.0 && !audio.isPlaying) {
				audio.clip = doorSecretClip;
				audio.loop = false;
				audio.Play();
			}
			
			v.y -= 17.5f * Time.deltaTime;
			// A full opening from 270 to 200 takes 70 / 17.5 = 4 seconds.
			if (v.y < 200.0) {
				v.y = 200.0f;
				doorStatus = doorStatusEnum.OPENED;
				timeToStartClosing = Time.time + 30.0f;
			}
			door.transform.rotation = Quaternion.Euler(v);
			
			//Checking time and FPS to decide whether the mirror must be disabled...
			if (Time.time  - startSecretDoorOpenTime >= 2.0f && FPSControl_script.fps <= 15.0f) {
				// This runs on each opening frame after the 2 s grace period, so a low frame rate
				// can turn off the mirror that was enabled when opening began.
				Mirror_script.DisableMirror();
			}
		} else if (doorStatus == doorStatusEnum.CLOSING) { //closing, up to 270
			Vector3	v = door.transform.rotation.eulerAngles;
			
			v.y += 17.5f * Time.deltaTime;
			if (v.y > 270.0)
			{
				v.y = 270.0f;
				doorStatus = doorStatusEnum.CLOSED;
			}
			door.transform.rotation = Quaternion.Euler(v);
		} else if (doorStatus == doorStatusEnum.CLOSED && TriggerTest_Cell_script.inTrigger_SecretDoor) {
			// Recording the start time here gives the mirror its 2 s grace period before the frame
			// rate check can disable it.
			doorStatus = doorStatusEnum.OPENING;
			Mirror_script.EnableMirror();
			startSecretDoorOpenTime = Time.time;
		}
	}
}
