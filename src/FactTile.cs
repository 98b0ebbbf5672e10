/*
 * Builds one card from a template object: it copies the template under a shared parent, gives the
 * copy a texture, and shifts it to a slot taken from fixed layout tables by card count and card
 * index. After that, each frame call steps a small state machine. The machine shrinks the card,
 * waits one frame, grows it back to its earlier size and sets a darkening colour on its material,
 * dimmer unless the card was marked hit. StartShrink must run before the animation, since it
 * records the size to grow back to.
 */
using UnityEngine;

public class FactTile 
{		
	
	/// <summary>
	/// Animation state: 0 idle, 1 shrinking, 2 one-frame pause, 3 growing, 4 finished; the next
	/// frame call moves 4 back to 0.
	/// </summary>
	protected int mode;
	/// <summary>
	/// Scale recorded when a shrink starts; the grow phase stops at its x component.
	/// </summary>
	protected Vector3 tileScale;
	protected bool hit;
	protected GameObject tile;
	
	/// <summary>
	/// Layout tables: the X array with suffix n holds the horizontal offsets for n cards, one entry
	/// per card index, and the Y array with the same suffix holds the matching vertical offsets.
	/// Values are written in layout units and scaled once in the constructor.
	/// </summary>
	protected float[] cardOffsetsX1;
	protected float[] cardOffsetsX2;
	protected float[] cardOffsetsX3;
	protected float[] cardOffsetsX4;
	protected float[] cardOffsetsX5;
	protected float[] cardOffsetsX6;
	protected float[] cardOffsetsX7;
	protected float[] cardOffsetsX8;
	protected float[] cardOffsetsX9;
	protected float[] cardOffsetsX10;
	protected float[] cardOffsetsX11;
	protected float[] cardOffsetsX12;
	protected float[] cardOffsetsY1;
	protected float[] cardOffsetsY2;
	protected float[] cardOffsetsY3;
	protected float[] cardOffsetsY4;
	protected float[] cardOffsetsY5;
	protected float[] cardOffsetsY6;
	protected float[] cardOffsetsY7;
	protected float[] cardOffsetsY8;
	protected float[] cardOffsetsY9;
	protected float[] cardOffsetsY10;
	protected float[] cardOffsetsY11;
	protected float[] cardOffsetsY12;
	protected float[] cardScales;
				
	
	/// <summary>
	/// For counts 1 to 12 the index must be below the count, or the table lookup throws
	/// IndexOutOfRangeException; other counts leave the card at the parent's position.
	/// </summary>
	public FactTile( int timeser, int timeserIdx, Texture2D timeseeTexture, GameObject cardGameObject, GameObject parent, Vector3 normalizedRightVector)
	{
		_FactTile(  timeser, timeserIdx, timeseeTexture, cardGameObject, parent, normalizedRightVector ) ;
	}
	
	
	
	/// <summary>
	/// Advances the animation by one frame and returns the mode after the step, so a caller sees 0
	/// again once a full shrink-and-grow has ended.
	/// </summary>
	public int DoFrame() 
	{
		return _DoFrame() ;
	}		
	
	public void StartShrink() 
	{
		_StartShrink() ;
	}			
	
	public int GetShrinkState() 
	{
		return _GetShrinkState() ;
	}			
	
	public bool IsHit() {
		return hit;
	}
		
	public void SetHit() 
	{
		_SetHit() ;
	}			
	
	public Vector3 GetTileCenter() 
	{
		return tile.transform.position;
	}			
	
	/// <summary>
	/// Rotating world up by the tile's rotation gives the tile's own up axis in world space.
	/// </summary>
	public Vector3 GetTileWorldSpaceNormal()
	{
		return tile.transform.rotation * Vector3.up;
	}


	protected void _FactTile( int timeser, int timeserIdx,  Texture2D timeseeTexture, GameObject cardGameObject, GameObject parent, Vector3 normalizedRightVector)
	{
		mode = 0;
		hit = false;
		
		cardOffsetsX1 = new float[] { 0 };
		cardOffsetsX2 = new float[] { 0,  0 };
		cardOffsetsX3 = new float[] { 0,  20,  -20 };
		cardOffsetsX4 = new float[] { 16, -16, 16, -16 };
		cardOffsetsX5 = new float[] { 24, -24, 0, 24, -24 };
		cardOffsetsX6 = new float[] { 16, -16, 16, -16, 16, -16 };
		cardOffsetsX7 = new float[] { 0, 28, 0, -28, 28, 0, -28 };
		cardOffsetsX8 = new float[] { 16, -16, 16, -16, 16, -16, 16, -16 };
		cardOffsetsX9 = new float[] { 28, 0, -28, 28, 0, -28, 28, 0, -28 };
		cardOffsetsX10 = new float[] { 24, 0, -24, 24, -24, 24, 0, -24, 24, -24 };
		cardOffsetsX11 = new float[] { 28, 0, -28, 28, 0, -28, 28, -28, 28, 0, -28 };
		cardOffsetsX12 = new float[] { 28, 0, -28, 28, 0, -28, 28, 0, -28, 28, 0, -28 };
		
		cardOffsetsY1 = new float[] { -12 };
		cardOffsetsY2 = new float[] { 12,  -24};
		cardOffsetsY3 = new float[] { 8, -28,  -28 };
		cardOffsetsY4 = new float[] { 8,  8,  -24, -24 };
		cardOffsetsY5 = new float[] { 20,  20,  -4, -28, -28 };
		cardOffsetsY6 = new float[] { 28,  28,  -4, -4, -36, -36 };
		cardOffsetsY7 = new float[] { 28,  0,  0, 0, -28, -28, -28 };
		cardOffsetsY8 = new float[] { 40, 40, 12, 12, -16, -16, -44, -44 };
		cardOffsetsY9 = new float[] { 28,  28,  28, 0, 0, 0, -28, -28, -28 };
		cardOffsetsY10 = new float[] { 46, 32, 46, 18, 18, -18, -32, -18, -46, -46 };
		cardOffsetsY11 = new float[] { 40, 40, 40, 12, 0,  12, -16, -16, -44, -44, -44 };
		cardOffsetsY12 = new float[] { 40, 40, 40, 12, 12, 12, -16, -16, -16, -44, -44, -44 };
		
		cardScales = new float[] {1.5f, 1.5f, 1.5f, 1.5f, 1.35f, 1.5f, 1.25f, 1.25f, 1.25f, 1.0f, 1.25f, 1.25f};
		
		int i;
		// Offsets are multiplied by 0.0625 * 0.65 = 0.040625, so for three cards the second card's
		// raw (20, -28) becomes about (0.81, -1.14).
		float cardScale = 0.0625f;
		cardScale *= 0.65f;
		
		// Each loop runs over the X array's length and scales the Y array of the same count in the
		// same pass, which works because each pair has equal length.
		for (i = 0; i < cardOffsetsX1.Length; ++i) {
			cardOffsetsX1[i] *= cardScale;
			cardOffsetsY1[i] *= cardScale;
		}
	
		for (i = 0; i < cardOffsetsX2.Length; ++i) {
			cardOffsetsX2[i] *= cardScale;
			cardOffsetsY2[i] *= cardScale;
		}
		
		for (i = 0; i < cardOffsetsX3.Length; ++i) {
			cardOffsetsX3[i] *= cardScale;
			cardOffsetsY3[i] *= cardScale;
		}
	
		for (i = 0; i < cardOffsetsX4.Length; ++i) {
			cardOffsetsX4[i] *= cardScale;
			cardOffsetsY4[i] *= cardScale;
		}
		
		for (i = 0; i < cardOffsetsX5.Length; ++i) {
			cardOffsetsX5[i] *= cardScale;
			cardOffsetsY5[i] *= cardScale;
		}
		
		for (i = 0; i < cardOffsetsX6.Length; ++i) {
			cardOffsetsX6[i] *= cardScale;
			cardOffsetsY6[i] *= cardScale;
		}
	
		for (i = 0; i < cardOffsetsX7.Length; ++i) {
			cardOffsetsX7[i] *= cardScale;
			cardOffsetsY7[i] *= cardScale;
		}
		
		for (i = 0; i < cardOffsetsX8.Length; ++i) {
			cardOffsetsX8[i] *= cardScale;
			cardOffsetsY8[i] *= cardScale;
		}
		
		for (i = 0; i < cardOffsetsX9.Length; ++i) {
			cardOffsetsX9[i] *= cardScale;
			cardOffsetsY9[i] *= cardScale;
		}
	
		for (i = 0; i < cardOffsetsX10.Length; ++i) {
			cardOffsetsX10[i] *= cardScale;
			cardOffsetsY10[i] *= cardScale;
		}
		
		for (i = 0; i < cardOffsetsX11.Length; ++i) {
			cardOffsetsX11[i] *= cardScale;
			cardOffsetsY11[i] *= cardScale;
		}
		
		for (i = 0; i < cardOffsetsX12.Length; ++i) {
			cardOffsetsX12[i] *= cardScale;
			cardOffsetsY12[i] *= cardScale;
		}
		
		
		
		tile = (GameObject) Object.Instantiate(cardGameObject);
		tile.SetActiveRecursively(true);
		// Parenting first and then resetting the local rotation makes the card take the parent's
		// orientation.
		tile.transform.parent = parent.transform;
		tile.transform.localRotation = Quaternion.identity;
		tile.renderer.material.mainTexture = timeseeTexture;
		
		// The card starts at the parent's world position; the offset is added along the given
		// right vector and world up, not the parent's own up axis, so a tilted parent does not
		// tilt the vertical spacing.
		tile.transform.position = parent.transform.position;
		
		int id = timeserIdx;
		
		// Counts outside 1 to 12 match no case, and the card stays at the parent's centre.
		switch(timeser) 
		{
			case 1:
				tile.transform.position += normalizedRightVector * cardOffsetsX1[id] + Vector3.up * cardOffsetsY1[id];
				break;
			case 2:
				tile.transform.position += normalizedRightVector * cardOffsetsX2[id] + Vector3.up * cardOffsetsY2[id];
				break;
			case 3:
				tile.transform.position += normalizedRightVector * cardOffsetsX3[id] + Vector3.up * cardOffsetsY3[id];
				break;
			case 4:
				tile.transform.position += normalizedRightVector * cardOffsetsX4[id] + Vector3.up * cardOffsetsY4[id];
				break;
			case 5:
				tile.transform.position += normalizedRightVector * cardOffsetsX5[id] + Vector3.up * cardOffsetsY5[id];
				break;
			case 6:
				tile.transform.position += normalizedRightVector * cardOffsetsX6[id] + Vector3.up * cardOffsetsY6[id];
				break;
			case 7:
				tile.transform.position += normalizedRightVector * cardOffsetsX7[id] + Vector3.up * cardOffsetsY7[id];
				break;
			case 8:
				tile.transform.position += normalizedRightVector * cardOffsetsX8[id] + Vector3.up * cardOffsetsY8[id];
				break;
			case 9:
				tile.transform.position += normalizedRightVector * cardOffsetsX9[id] + Vector3.up * cardOffsetsY9[id];
				break;
			case 10:
				tile.transform.position += normalizedRightVector * cardOffsetsX10[id] + Vector3.up * cardOffsetsY10[id];
				break;
			case 11:
				tile.transform.position += normalizedRightVector * cardOffsetsX11[id] + Vector3.up * cardOffsetsY11[id];
				break;
			case 12:
				tile.transform.position += normalizedRightVector * cardOffsetsX12[id] + Vector3.up * cardOffsetsY12[id];
				break;
		}
		
		// The template is turned off after it has been copied; each copy is switched on when it is
		// made, so later tiles built from it are still shown.
		cardGameObject.SetActiveRecursively(false);		// We're done dreaming about the card, go back to bed, card.
		
	}
	
	
	/// <summary>
	/// Records the current scale so the grow phase knows where to stop; calling it mid-animation
	/// records the partly shrunk size instead.
	/// </summary>
	protected void _StartShrink() 
	{
		tileScale = tile.transform.localScale;
		mode = 1;
	}				
	
	protected int _DoFrame() 
	{
		if (mode == 1) 
		{			
			// Uniform scale is read from x and lowered by 2 per second, so a card at scale 1
			// reaches the 0.01 floor after about half a second; the floor keeps the scale above
			// zero.
			float newScale = tile.transform.localScale.x;
			newScale -= Time.deltaTime * 2;
			if (newScale < 0.01f)
			{
				newScale = 0.01f;
				mode = 2;
			}
			tile.transform.localScale = new Vector3(newScale, newScale, newScale);
			// Full brightness while shrinking, whatever the hit state.
			tile.renderer.material.SetColor("_Darkening", new Color(1,1,1,1) );
		}	
		
		else if (mode == 2) // skip a frame while scale updates
		{
			mode = 3;
		}
		
		else if (mode == 3) {
			// Growth runs at 30 per second, fifteen times the shrink rate, so going from 0.01 back
			// to 1 takes about a thirtieth of a second; it clamps at the recorded x scale.
			float newScale = tile.transform.localScale.x;
			newScale += Time.deltaTime * 30;
			if (newScale > tileScale.x)
			{
				newScale = tileScale.x;
				mode = 4;
			}
			tile.transform.localScale = new Vector3(newScale, newScale, newScale);
			// Once regrown, the card is dimmed to 0.35 unless it was marked hit, in which case it
			// stays at full brightness.
			float brightness = 0.35f;
			if (hit)
				brightness = 1.0f;
			tile.renderer.material.SetColor("_Darkening", new Color(brightness,brightness,brightness,1) );
		}	
		
		else if (mode == 4) 
		{			
			// The finished state is returned for exactly one frame before idle, so a caller
			// polling the result can see 4 once.
			mode = 0;
		}
		
		return mode;
	}			

	protected int _GetShrinkState() 
	{
		return mode;
	}			
	
	protected void _SetHit() 
	{
		// Marking a card hit lights it at once, and the flag also keeps it bright after the next
		// regrow.
		hit = true;
		tile.renderer.material.SetColor("_Darkening", new Color(1,1,1,1) );
	}				
	


}
