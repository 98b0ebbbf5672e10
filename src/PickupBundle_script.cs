/*
 * The Awake override sets up a pickup bundle using fields inherited from
 * PickupBundle_Parent_script. It looks up child objects by path, hides them, and records the
 * pickup's starting scale. It also fills lookup tables of card offsets for layouts of one to
 * twelve cards. It then clears the mode and the relaunchPickup and pickedUp flags;
 * SnailAI_Dungeon_script later sets those flags through its parentScript reference.
 */
using UnityEngine;

public class PickupBundle_script : PickupBundle_Parent_script
{
	public void Awake()
	{
		// Every lookup assumes the child path exists. A missing child makes FindChild return null,
		// and the .gameObject access then throws.
		pickupWrapper = transform.FindChild("PickupWrapper").gameObject;
		pickupMeshObject = pickupWrapper.transform.FindChild("Snail/SnailMesh").gameObject;
		ballWrapper = transform.FindChild("BallWrapper").gameObject;
		ball = ballWrapper.transform.FindChild("ball_56").gameObject;
		topLight = ballWrapper.transform.FindChild("TopLight").gameObject;
		explosion = ballWrapper.transform.FindChild("explosion").gameObject;
		card = transform.FindChild("Card").gameObject;
		numberBillboard = transform.FindChild("NumberBillboard").gameObject;
		digit1 = numberBillboard.transform.FindChild("Digit1").gameObject;
		digit2 = numberBillboard.transform.FindChild("Digit2").gameObject;
		digit3 = numberBillboard.transform.FindChild("Digit3").gameObject;
		
		// This multiplies whatever scale the billboard already has, so its final size is the
		// scene's value times 0.75.
		numberBillboard.transform.localScale *= .75f;
		
		// Only the x component of the wrapper's scale is recorded.
		pickupOriginalScale = pickupWrapper.transform.localScale.x;
		
		pickupWrapper.SetActiveRecursively(false);
		ballWrapper.SetActiveRecursively(false);
		card.SetActiveRecursively(false);
		numberBillboard.SetActiveRecursively(false);
		
		answer3 = GameObject.Find("Answer3");
		
		// Table N holds one X offset per card when N cards are shown, and the matching Y table has
		// the same length. For example, three cards start at (0,30), (20,-10) and (-20,-10).
		cardOffsetsX1 = new float[] { 0 };
		cardOffsetsX2 = new float[] { 0, 0 };
		cardOffsetsX3 = new float[] { 0, 20, -20 };
		cardOffsetsX4 = new float[] { 20, -20, 20, -20 };
		cardOffsetsX5 = new float[] { 28, -28, 0, 28, -28 };
		cardOffsetsX6 = new float[] { 20, -20, 20, -20, 20, -20 };
		cardOffsetsX7 = new float[] { 0, 28, 0, -28, 28, 0, -28 };
		cardOffsetsX8 = new float[] { 16, -16, 16, -16, 16, -16, 16, -16 };
		cardOffsetsX9 = new float[] { 28, 0, -28, 28, 0, -28, 28, 0, -28 };
		cardOffsetsX10 = new float[] { 20, 0, -20, 20, -20, 20, 0, -20, 20, -20 };
		cardOffsetsX11 = new float[] { 28, 0, -28, 28, 0, -28, 28, -28, 28, 0, -28 };
		cardOffsetsX12 = new float[] { 28, 0, -28, 28, 0, -28, 28, 0, -28, 28, 0, -28 };
		
		cardOffsetsY1 = new float[] { 0 };
		cardOffsetsY2 = new float[] { 24, -24 };
		cardOffsetsY3 = new float[] { 30, -10, -10 };
		cardOffsetsY4 = new float[] { 30, 30, -10, -10 };
		cardOffsetsY5 = new float[] { 36, 36, 8, -20, -20 };
		cardOffsetsY6 = new float[] { 36, 36, 0, 0, -36, -36 };
		cardOffsetsY7 = new float[] { 36, 8, 8, 8, -20, -20, -20 };
		cardOffsetsY8 = new float[] { 40, 40, 12, 12, -16, -16, -44, -44 };
		cardOffsetsY9 = new float[] { 36, 36, 36, 8, 8, 8, -20, -20, -20 };
		cardOffsetsY10 = new float[] { 44, 32, 44, 20, 20, -20, -32, -20, -44, -44 };
		cardOffsetsY11 = new float[] { 40, 40, 40, 12, 0, 12, -16, -16, -44, -44, -44 };
		cardOffsetsY12 = new float[] { 40, 40, 40, 12, 12, 12, -16, -16, -16, -44, -44, -44 };
		
		// These twelve entries follow the twelve offset tables in order.
		cardScales = new float[] { 1.5f, 1.5f, 1.5f, 1.5f, 1.35f, 1.5f, 1.25f, 1.25f, 1.25f, 1, 1.25f, 1.25f };
		
		int i;
		// Each loop scales one X table and one Y table in place by 0.05, so the raw values become
		// world units; 28 becomes 1.4, and the three-card layout becomes (0,1.5), (1,-0.5),
		// (-1,-0.5). The Y table is indexed with the X table's length, so each pair must keep
		// equal lengths.
		float offsetMod = .05f;
		for (i = 0; i < cardOffsetsX1.Length; i++)
		{
			cardOffsetsX1[i] *= offsetMod;
			cardOffsetsY1[i] *= offsetMod;
		}
		for (i = 0; i < cardOffsetsX2.Length; i++)
		{
			cardOffsetsX2[i] *= offsetMod;
			cardOffsetsY2[i] *= offsetMod;
		}
		for (i = 0; i < cardOffsetsX3.Length; i++)
		{
			cardOffsetsX3[i] *= offsetMod;
			cardOffsetsY3[i] *= offsetMod;
		}
		for (i = 0; i < cardOffsetsX4.Length; i++)
		{
			cardOffsetsX4[i] *= offsetMod;
			cardOffsetsY4[i] *= offsetMod;
		}
		for (i = 0; i < cardOffsetsX5.Length; i++)
		{
			cardOffsetsX5[i] *= offsetMod;
			cardOffsetsY5[i] *= offsetMod;
		}
		for (i = 0; i < cardOffsetsX6.Length; i++)
		{
			cardOffsetsX6[i] *= offsetMod;
			cardOffsetsY6[i] *= offsetMod;
		}
		for (i = 0; i < cardOffsetsX7.Length; i++)
		{
			cardOffsetsX7[i] *= offsetMod;
			cardOffsetsY7[i] *= offsetMod;
		}
		for (i = 0; i < cardOffsetsX8.Length; i++)
		{
			cardOffsetsX8[i] *= offsetMod;
			cardOffsetsY8[i] *= offsetMod;
		}
		for (i = 0; i < cardOffsetsX9.Length; i++)
		{
			cardOffsetsX9[i] *= offsetMod;
			cardOffsetsY9[i] *= offsetMod;
		}
		for (i = 0; i < cardOffsetsX10.Length; i++)
		{
			cardOffsetsX10[i] *= offsetMod;
			cardOffsetsY10[i] *= offsetMod;
		}
		for (i = 0; i < cardOffsetsX11.Length; i++)
		{
			cardOffsetsX11[i] *= offsetMod;
			cardOffsetsY11[i] *= offsetMod;
		}
		for (i = 0; i < cardOffsetsX12.Length; i++)
		{
			cardOffsetsX12[i] *= offsetMod;
			cardOffsetsY12[i] *= offsetMod;
		}
		
		mode = 0;
		relaunchPickup = false;
		pickedUp = false;
	}
}
