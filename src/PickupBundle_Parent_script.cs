using UnityEngine;

/// <summary>
/// A pickup bundle: the wrapper of the creature that the player picks up by walking into it.
/// mode is 0 until the creature is put out, 1 while it is out and 2 once it is picked up. The
/// creature (or the player's walk) sets pickedUp when touched, which hides it and counts it in
/// GameHUD_Pickups; the creature sets relaunchPickup when it is stuck or has wandered too long,
/// which puts it out again at the bundle. The subclass's Awake finds the parts and fills the card
/// layouts (entry i of the XN/YN pair places card i of N, cardScales[N-1] scales them); the ball,
/// the card and the number billboard stay hidden here.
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
}
