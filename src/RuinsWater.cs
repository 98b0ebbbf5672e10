/*
 * Animates six water surfaces by scrolling their texture coordinates, looping a flowing-water
 * sound on each, and switching each surface's shader between a high and a low detail version. The
 * constructor finds the six scene objects by name, using a different set when the current basket
 * is 4, and adds a looping AudioSource to each. It reads SndR.R, so SoundAssets_Ruins_script.Awake
 * must have run first. SetShader only records the requested detail level in `high`. DoFrame
 * applies that level to each active surface whose entry in `state` differs, then scrolls its UVs
 * and restarts its sound if stopped.
 */
using UnityEngine;

public class RuinsWater {
// Private Variables
	protected GameObject waterALft;
	protected GameObject waterARgt;
	protected GameObject waterBLft;
	protected GameObject waterBRgt;
	protected GameObject waterCLft;
	protected GameObject waterCRgt;

	protected Mesh waterALft_Mesh;
	protected Mesh waterARgt_Mesh;
	protected Mesh waterBLft_Mesh;
	protected Mesh waterBRgt_Mesh;
	protected Mesh waterCLft_Mesh;
	protected Mesh waterCRgt_Mesh;

	protected Texture2D[] waterParticleTextures;
	protected bool firstFrame;
	protected Vector3 waterParticlePosition;
	protected Vector3 waterParticlePosition_Prev;
	protected RuinsWaterParticle[] particles;
	protected WaterMarkers waterMarkers;

	protected Shader highLODShader;
	protected Shader lowLODShader;

	/// <summary>
	/// Holds the shader each surface currently uses, true meaning high detail, indexed 0..5 in the
	/// order A left, A right, B left, B right, C left, C right; DoFrame compares it with `high` so
	/// a material is touched only when the level changes.
	/// </summary>
	protected bool[] state;

	/// <summary>
	/// Requested detail level, written by SetShader and applied lazily by the next DoFrame.
	/// </summary>
	protected bool high;
//Construction/Destruction
	public RuinsWater(){_RuinsWater();}

	public void DoFrame(){_DoFrame();}
	public void DoPostRenderFrame(){_DoPostRenderFrame();}

//Internal functions
	protected void _RuinsWater() {
		// Basket 4 binds the same six fields to other scene objects; a missing object is only
		// logged here, and the mesh lookup below then dereferences null and throws.
		if (LevelControl_script.currentBasket != 4 ) {
			waterALft = GameObject.Find( "water_stAL");
			waterARgt = GameObject.Find( "water_stAR");
			waterBLft = GameObject.Find( "water_stBL");
			waterBRgt = GameObject.Find( "water_stBR");
			waterCLft = GameObject.Find( "water_stCL");
			waterCRgt = GameObject.Find( "water_stCR");
			if (waterALft == null) {Debug.Log("waterALftUp not found");}
			if (waterARgt == null) {Debug.Log("waterARgtUp not found");}
			if (waterBLft == null) {Debug.Log("waterBLftUp not found");}
			if (waterBRgt == null) {Debug.Log("waterBRgtUp not found");}
			if (waterCLft == null) {Debug.Log("waterCLftUp not found");}
			if (waterCRgt == null) {Debug.Log("waterCRgtUp not found");}

			// The MeshFilter.mesh accessor gives each object its own mesh instance, so the UV
			// scrolling in DoFrame changes only that surface.
			waterALft_Mesh = ((MeshFilter)(waterALft.GetComponent(typeof(MeshFilter)))).mesh;
			waterARgt_Mesh = ((MeshFilter)(waterARgt.GetComponent(typeof(MeshFilter)))).mesh;
			waterBLft_Mesh = ((MeshFilter)(waterBLft.GetComponent(typeof(MeshFilter)))).mesh;
			waterBRgt_Mesh = ((MeshFilter)(waterBRgt.GetComponent(typeof(MeshFilter)))).mesh;
			waterCLft_Mesh = ((MeshFilter)(waterCLft.GetComponent(typeof(MeshFilter)))).mesh;
			waterCRgt_Mesh = ((MeshFilter)(waterCRgt.GetComponent(typeof(MeshFilter)))).mesh;
		}
		else {
			waterALft = GameObject.Find( "water_arB");
			waterARgt = GameObject.Find( "water_stCR");
			waterBLft = GameObject.Find( "water_stBL");
			waterBRgt = GameObject.Find( "water_stBR");
			waterCLft = GameObject.Find( "water_stCL");
			waterCRgt = GameObject.Find( "water_stCR 1");
			if (waterALft == null) {Debug.Log("waterALftUp not found");}
			if (waterARgt == null) {Debug.Log("waterARgtUp not found");}
			if (waterBLft == null) {Debug.Log("waterBLftUp not found");}
			if (waterBRgt == null) {Debug.Log("waterBRgtUp not found");}
			if (waterCLft == null) {Debug.Log("waterCLftUp not found");}
			if (waterCRgt == null) {Debug.Log("waterCRgtUp not found");}

			waterALft_Mesh = ((MeshFilter)(waterALft.GetComponent(typeof(MeshFilter)))).mesh;
			waterARgt_Mesh = ((MeshFilter)(waterARgt.GetComponent(typeof(MeshFilter)))).mesh;
			waterBLft_Mesh = ((MeshFilter)(waterBLft.GetComponent(typeof(MeshFilter)))).mesh;
			waterBRgt_Mesh = ((MeshFilter)(waterBRgt.GetComponent(typeof(MeshFilter)))).mesh;
			waterCLft_Mesh = ((MeshFilter)(waterCLft.GetComponent(typeof(MeshFilter)))).mesh;
			waterCRgt_Mesh = ((MeshFilter)(waterCRgt.GetComponent(typeof(MeshFilter)))).mesh;
		}
		
	
		// The AudioSource is added at runtime, so the `audio` shortcut used below and in DoFrame
		// finds a component on every surface.
		waterALft.AddComponent(typeof(AudioSource));
		waterARgt.AddComponent(typeof(AudioSource));
		waterBLft.AddComponent(typeof(AudioSource));
		waterBRgt.AddComponent(typeof(AudioSource));
		waterCLft.AddComponent(typeof(AudioSource));
		waterCRgt.AddComponent(typeof(AudioSource));		
		
		waterALft.audio.loop = true;
		waterARgt.audio.loop = true;
		waterBLft.audio.loop = true;
		waterBRgt.audio.loop = true;
		waterCLft.audio.loop = true;
		waterCRgt.audio.loop = true;

		waterALft.audio.clip = SndR.R.flowingWater;
		waterARgt.audio.clip = SndR.R.flowingWater;
		waterBLft.audio.clip = SndR.R.flowingWater;
		waterBRgt.audio.clip = SndR.R.flowingWater;
		waterCLft.audio.clip = SndR.R.flowingWater;
		waterCRgt.audio.clip = SndR.R.flowingWater;

		waterALft.audio.playOnAwake = true;
		waterARgt.audio.playOnAwake = true;
		waterBLft.audio.playOnAwake = true;
		waterBRgt.audio.playOnAwake = true;
		waterCLft.audio.playOnAwake = true;
		waterCRgt.audio.playOnAwake = true;

		waterALft.audio.rolloffFactor = 0.8f;
		waterARgt.audio.rolloffFactor = 0.8f;
		waterBLft.audio.rolloffFactor = 0.8f;
		waterBRgt.audio.rolloffFactor = 0.8f;
		waterCLft.audio.rolloffFactor = 0.8f;
		waterCRgt.audio.rolloffFactor = 0.8f;

		waterALft.audio.volume = 1f;
		waterARgt.audio.volume = 1f;
		waterBLft.audio.volume = 1f;
		waterBRgt.audio.volume = 1f;
		waterCLft.audio.volume = 1f;
		waterCRgt.audio.volume = 1f;

		
		firstFrame = true;
		// The high-detail shader is taken from surface A left's material alone, and all six
		// surfaces get it back when `high` returns to true.
		highLODShader = waterALft.renderer.material.shader;
		lowLODShader = Shader.Find( "My Shaders/ConstantTextureAlphaRunningWater" );

		// Every entry starts true, matching `high`, so the first DoFrame changes no shader until
		// SetShader(false) is called.
		state = new bool[6];
		for ( int i = 0; i < 6; i++ ) {
			state[i] = true;
		}
		high = true;

	}
	protected void _DoFrame() {
		// An inactive surface is skipped entirely: its shader, UVs and sound stay as they are, and
		// its `state` entry catches up on the first frame it is active again.
		if (waterALft.active) {
			if ( state[0] != high ) {
				state[0] = high;
				if ( high ) {
					waterALft.renderer.material.shader = highLODShader;
				}
				else {
					waterALft.renderer.material.shader = lowLODShader;
				}
			}
			UpdateWaterUVs(waterALft_Mesh, 0.5f);
			// Restarting here resumes the loop on a surface whose sound has stopped, for example
			// after it was inactive.
			if (!waterALft.audio.isPlaying) {waterALft.audio.Play();}
		}
		if (waterARgt.active) {
			if ( state[1] != high ) {
				state[1] = high;
				if ( high ) {
					waterARgt.renderer.material.shader = highLODShader;
				}
				else {
					waterARgt.renderer.material.shader = lowLODShader;
				}
			}
			UpdateWaterUVs(waterARgt_Mesh, 0.5f);
			if (!waterARgt.audio.isPlaying) {waterARgt.audio.Play();}
		}
		if (waterBLft.active) {
			if ( state[2] != high ) {
				state[2] = high;
				if ( high ) {
					waterBLft.renderer.material.shader = highLODShader;
				}
				else {
					waterBLft.renderer.material.shader = lowLODShader;
				}
			}
			UpdateWaterUVs(waterBLft_Mesh, 0.5f);
			if (!waterBLft.audio.isPlaying) {waterBLft.audio.Play();}
		}
		if (waterBRgt.active) {
			if ( state[3] != high ) {
				state[3] = high;
				if ( high ) {
					waterBRgt.renderer.material.shader = highLODShader;
				}
				else {
					waterBRgt.renderer.material.shader = lowLODShader;
				}
			}
			UpdateWaterUVs(waterBRgt_Mesh, 0.5f);
			if (!waterBRgt.audio.isPlaying) {waterBRgt.audio.Play();}
		}
		if (waterCLft.active) {
			if ( state[4] != high ) {
				state[4] = high;
				if ( high ) {
					waterCLft.renderer.material.shader = highLODShader;
				}
				else {
					waterCLft.renderer.material.shader = lowLODShader;
				}
			}
			UpdateWaterUVs(waterCLft_Mesh, 0.5f);
			if (!waterCLft.audio.isPlaying) {waterCLft.audio.Play();}
		}
		if (waterCRgt.active) {
			if ( state[5] != high ) {
				state[5] = high;
				if ( high ) {
					waterCRgt.renderer.material.shader = highLODShader;
				}
				else {
					waterCRgt.renderer.material.shader = lowLODShader;
				}
			}
			UpdateWaterUVs(waterCRgt_Mesh, 0.5f);
			if (!waterCRgt.audio.isPlaying) {waterCRgt.audio.Play();}
		}
		firstFrame = false;
	}
	/// <summary>
	/// Shifts every vertex's v coordinate by rate units per second; at 60 fps with rate 0.5, each
	/// frame adds about 0.0167 × 0.5 ≈ 0.0083, and one second adds 0.5.
	/// </summary>
	protected void UpdateWaterUVs( Mesh mesh, float rate ) {
		// Mesh.uv returns a copy of the array, so the edits below only take effect through the
		// assignment back to mesh.uv.
		Vector2[] uv = mesh.uv;

		for (int i = 0; i < uv.Length; i++) {
			// A ref local lets the struct element be changed in place instead of being modified as
			// a copy.
			ref Vector2 texCoord = ref uv[i];
			texCoord.y += Time.deltaTime * rate;
		}
		mesh.uv = uv;
	}
	protected void _DoPostRenderFrame() {

	}

//Reflection
	public void SetShader( bool up ) {
		// Takes effect on the next DoFrame; true selects the material's original shader and false
		// the constant-texture shader.
		high = up;
	}

}
