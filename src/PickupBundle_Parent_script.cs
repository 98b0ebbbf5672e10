using UnityEngine;

/// <summary>
/// A pickup bundle: the wrapper of the creature that the player picks up by walking into it.
/// mode is 0 until the creature is put out, 1 while it is out and 2 once it is picked up. The
/// creature (or the player's walk) sets pickedUp when touched, which hides it and counts it in
/// GameHUD_Pickups; the creature sets relaunchPickup when it is stuck or has wandered too long,
/// which puts it out again at the bundle. The subclass's Awake finds the parts and fills the card
/// layouts (entry i of the XN/YN pair places card i of N, cardScales[N-1] scales them). The
/// battle sets timesee: the nth creature picked up shows n times it on the number billboard where
/// it was caught, and its card takes place n of the layout for the timeser's cards, along the x
/// and y of the battle card's Answer3 (answer3). The ball stays hidden.
/// </summary>
public class PickupBundle_Parent_script : MonoBehaviour
{
	public GameObject pickupWrapper;
	public GameObject pickupMeshObject;
	public GameObject ballWrapper;
	public GameObject ball;
	public GameObject topLight;
	public GameObject explosion;
	public GameObject card;
	public GameObject numberBillboard;
	public GameObject digit1;
	public GameObject digit2;
	public GameObject digit3;
	public GameObject answer3;
	
	public float pickupOriginalScale;
	
	public float[] cardOffsetsX1, cardOffsetsX2, cardOffsetsX3, cardOffsetsX4, cardOffsetsX5, cardOffsetsX6;
	public float[] cardOffsetsX7, cardOffsetsX8, cardOffsetsX9, cardOffsetsX10, cardOffsetsX11, cardOffsetsX12;
	public float[] cardOffsetsY1, cardOffsetsY2, cardOffsetsY3, cardOffsetsY4, cardOffsetsY5, cardOffsetsY6;
	public float[] cardOffsetsY7, cardOffsetsY8, cardOffsetsY9, cardOffsetsY10, cardOffsetsY11, cardOffsetsY12;
	public float[] cardScales;
	
	public int mode;
	public int timesee;
	public bool relaunchPickup;
	public bool pickedUp;
	
	public void Update()
	{
		if (mode == 0)
		{
			LaunchPickup();
			mode = 1;
		}
		else if (mode == 1)
		{
			if (pickedUp)
			{
				pickupWrapper.SetActiveRecursively(false);
				GameHUD_Pickups.numPickedUp++;
				ShowPickedUp(GameHUD_Pickups.numPickedUp);
				mode = 2;
			}
			else if (relaunchPickup)
			{
				// Switched off and on again, so the creature takes its start place and time anew.
				pickupWrapper.SetActiveRecursively(false);
				LaunchPickup();
			}
		}
	}
	
	protected void LaunchPickup()
	{
		relaunchPickup = false;
		pickupWrapper.transform.position = transform.position;
		pickupWrapper.SetActiveRecursively(true);
	}
	
	protected void ShowPickedUp(int n)
	{
		numberBillboard.transform.position = pickupWrapper.transform.position;
		numberBillboard.SetActiveRecursively(true);
		AnswerInput_script.PlaceDigits(timesee * n, digit1, digit2, digit3);
		
		int count = LevelControl_script.GetTimeser();
		float[][] offsetsX = { cardOffsetsX1, cardOffsetsX2, cardOffsetsX3, cardOffsetsX4, cardOffsetsX5, cardOffsetsX6,
			cardOffsetsX7, cardOffsetsX8, cardOffsetsX9, cardOffsetsX10, cardOffsetsX11, cardOffsetsX12 };
		float[][] offsetsY = { cardOffsetsY1, cardOffsetsY2, cardOffsetsY3, cardOffsetsY4, cardOffsetsY5, cardOffsetsY6,
			cardOffsetsY7, cardOffsetsY8, cardOffsetsY9, cardOffsetsY10, cardOffsetsY11, cardOffsetsY12 };
		Transform at = answer3.transform;
		card.transform.position = at.position + at.TransformDirection(new Vector3(offsetsX[count - 1][n - 1], offsetsY[count - 1][n - 1], 0));
		card.transform.rotation = at.rotation;
		card.transform.localScale *= cardScales[count - 1];
		card.SetActiveRecursively(true);
	}
}
