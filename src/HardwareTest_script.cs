/*
 * Benchmarks rendering by adding planes under Root in growing stages and storing each stage's
 * ten-frame average frame rate in fpsList. When done it sets doneWithHardwareTest and destroys
 * Root. If GB.testHardware is false, it is marked done at Start.
 */
using UnityEngine;

public class HardwareTest_script : MonoBehaviour
{
	public static int[] fpsList = new int[numTrials];
	public static bool doneWithHardwareTest = false;
	

	/// <summary>
	/// fpsList is sized from numTrials, so numTrials must match trialSize's length.
	/// </summary>
	protected const int numTrials = 17;
	protected int[] trialSize = {1, 2, 4, 6, 8, 10, 12, 14, 16, 18, 20, 25, 30, 35, 40, 45, 50};
	protected GameObject Root;
	protected int step;
	protected int mode;
	protected int count;
	protected float acc;
	
	// Use this for initialization
	public void Start ()
	{
		Root = new GameObject();
		if(GB.testHardware == false) doneWithHardwareTest = true;
	}
	
	// Update is called once per frame
	public void Update ()
	{
		if(doneWithHardwareTest == false){
			if(mode == 0){
				if(step == 0){
					AddNK(trialSize[0]);
				} else {
					// Only the difference from the previous stage is added. For example, stage 3
					// adds 6-4=2 batches of five planes to reach 6 in total.
					AddNK(trialSize[step]-trialSize[step-1]);
				}				
				mode = 1;
				count = 0;
				acc = 0.0f;
			} else {
				acc += (1.0f/Time.smoothDeltaTime);
				count++;
				if(count >= 10){
					fpsList[step] = (int)(acc/10.0f);
					step++;
					mode = 0;
					if(step >= numTrials){
						doneWithHardwareTest = true;
						Destroy(Root);
					}
				}
			}
		}
		return;
	}
	
	protected void AddNK(int numK)
	{
		for(int i=0; i<numK; i++) Add1K();
	}
	protected void Add1K()
	{
		for(int i=0; i<5; i++){
			GameObject gob = GameObject.CreatePrimitive(PrimitiveType.Plane);
			gob.transform.parent = Root.transform;
			gob.transform.Translate(0.0f, 0.0f, 10.0f);
			gob.transform.Rotate(-90.0f, 0.0f, 0.0f);
		}
	}
}
