/*
 * Scrolls the main texture of this object's material over time, with the offset on each axis kept
 * in the range 0 to 1.
 */
using UnityEngine;

public class TextureSlider_script : MonoBehaviour {
    public float XSpeed;
    public float YSpeed = -0.25f;
	
	public void Update(){
		// When GB.noUpdate is set, the offset stays where it was.
		if (GB.noUpdate) return;
		
        float time = Time.time;
        float OffsetX = time * XSpeed;
        float OffsetY = time * YSpeed;

        // Keeping only the fractional part makes negative speeds wrap too: with time 5 and YSpeed
        // -0.25, the offset is -1.25, the floor is -2, and the fraction is 0.75.
        float fracX = OffsetX - Mathf.Floor(OffsetX);
        float fracY = OffsetY - Mathf.Floor(OffsetY);

        Vector2 OffsetVector = new Vector2(fracX, fracY);

        renderer.material.SetTextureOffset("_MainTex", OffsetVector);
    }
	
	public void Awake(){
		renderer.material.SetTextureScale("_MainTex",new Vector2(1.0f,1.0f));
	}
}
