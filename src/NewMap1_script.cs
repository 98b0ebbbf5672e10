/*
 * Shows a full-screen map. New attaches a single instance to the main camera and replaces any
 * earlier one, and Done destroys it. Awake restarts the HUD and starts an in-game purchase flow
 * that OnGUI advances. After each camera render the screen is filled white and the static
 * mapTexture, which must already be set, is drawn centered.
 */
using UnityEngine;

class NewMap1_script : MonoBehaviour {
	
	public static Texture2D mapTexture;

	public static NewMap1_script newMap1 = null;
	protected int state;
	
	protected InGamePurchase inGamePurchase = null;

	public static void New() {
		if (newMap1 != null) {
			Done();
		}
		newMap1 = Camera.main.gameObject.AddComponent(typeof(NewMap1_script)) as NewMap1_script;
	}
	
	public static void Done () {
		if (newMap1 != null) {
			Destroy(newMap1);
		}
		newMap1 = null;
	}
				
	public void Awake () {
		LM_HUDManager.Restart();


		//for in-game purchase
		inGamePurchase = new InGamePurchase();
		inGamePurchase.Start();


		state = 0;
	}
	
	public void Update () {
	}




	
	public void OnGUI() {
		inGamePurchase.DoFrame();
	}



	
	public void OnPostRender () {
		_OnPostRender();
	}
	
	protected void _OnPostRender () {
		LM_HUDManager.DoSolidScreen(Color.white);
		
		float mapTextureWidth = mapTexture.width;
		float mapTextureHeight = mapTexture.height;
		// These centered offsets are truncated to whole pixels; a 512 by 512 map on a 1024 by 768
		// screen lands at (256, 128).
		float x = (int)((Screen.width - mapTextureWidth) / 2.0f);
		float y = (int)((Screen.height - mapTextureHeight) / 2.0f);
		float u0 = 0.0f;
		float v0 = 0.0f;
		float u1 = 1.0f;
		float v1 = 1.0f;
		float tiling = 1;
		Color clr = Color.white;
		
		LM_HUDManager.DoTexture(x, y, mapTextureWidth, mapTextureHeight, u0, v0, u1, v1, mapTexture, tiling, clr);
	}
}
