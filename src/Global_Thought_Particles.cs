/*
 * Keeps a fixed pool of 100 thought particles and draws them each frame as one GL triangle strip
 * with a single shared material. The pool starts empty and is filled lazily on the first draw
 * pass. Each frame the system's lowerLft, forward, up and right fields are copied into every
 * particle before drawing. Any particle that reports its run is finished gets a new route and is
 * restarted in place.
 */
using UnityEngine;

public partial class ThoughtParticleSystem
{
	public Texture2D particleTexture;

	///startingLowerLft: if you are doing a cloud on the screen, then it would be an upper corner or (0,0,0)... else maybe it is somewhere within the 3Dview
	public Vector3 lowerLft;
	public Vector3 extents;
	public Vector3 forward;
	public Vector3 up;
	public Vector3 right;

	protected ThoughtParticle[] particles;
	/// <summary>
	/// Static, so it is built once by the first system constructed and then shared by every
	/// instance.
	/// </summary>
	protected static Material ThoughtParticleMaterial;
	protected Color white;
	
	public ThoughtParticleSystem() {
		_ThoughtParticleSystem();
	}
	public void DoPostRenderFrame() {
		_DoPostRenderFrame();
	}

	////////////////////////////////////////////
	///   Protected Methods
	////////////////////////////////////////////
	protected void _ThoughtParticleSystem() {
		particleTexture = null;
		lowerLft = Vector3.zero;
		extents = Vector3.zero;
		forward = Vector3.forward;
		up = Vector3.up;
		right = Vector3.right;
		
		// All 100 slots start null; _DoPostRenderFrame creates each particle the first time it
		// draws.
		particles = new ThoughtParticle[100];
		for(int i = 0; i < particles.Length; ++i){
			particles[i] = null;
		}
		
		if(ThoughtParticleMaterial == null) {
			BuildMaterials();
		}
		
		white = Color.white;
	}
	
	//call after all 3D objects are drawn- Order will all be wrong.
	protected void _DoPostRenderFrame() {
		for(int i = 0; i < particles.Length; ++i) {
			if(particles[i] == null) {
				particles[i] = new ThoughtParticle();
				particles[i].SetExtents(extents);

				particles[i].sizeStart = 1.0f;
				particles[i].sizeEnd = 0.01f;

				//default
				particles[i].duration = 5.0f;
				// Backdating by a random fraction of the duration spreads the particles' phases;
				// for example, a value of 0.4 with duration 5 makes the particle start 2 seconds
				// into its life.
				particles[i].startTime = Time.time - (Random.value * particles[i].duration);

				InitializeParticlePositions( ref particles[i] );
				particles[i].SetNormalizedRotationRoute();
			}

			// Copied every frame, so changes to the system's frame fields move existing particles
			// too.
			particles[i].lowerLft = lowerLft;
			particles[i].forward = forward;
			particles[i].up = up;
			particles[i].right = right;
		}
			
		Shader.SetGlobalTexture("_ThoughtParticleMaterialTexture", particleTexture);
		// If SetPass fails, nothing is drawn this frame and no particle is advanced or restarted.
		if(ThoughtParticleMaterial.SetPass (0)) {
			GL.PushMatrix();
			
			GL.Begin(GL.TRIANGLE_STRIP);
			for(int i = 0; i < particles.Length; ++i) {
				//if done, reposition
				int done = particles[i].DoPostRenderFrame();
				// A result above zero means the particle's time factor reached 1, so it is
				// re-routed and restarted from the current time.
				if (done > 0) {
					InitializeParticlePositions( ref particles[i] );
					particles[i].SetNormalizedRotationRoute();
					particles[i].Restart();
				}
				
			}
			GL.End();
			GL.PopMatrix();
		}
	}
	
	protected void BuildMaterials() {

		//http://docs.unity3d.com/Documentation/Components/SL-BlendOps.html
		ThoughtParticleMaterial = new Material(
"Shader \"Hidden/ThoughtParticleMaterial\" {" +
"SubShader {" +
"    Pass {" +
"        Blend SrcAlpha OneMinusSrcAlpha" +
"        ZWrite Off\t\t Cull Off\t\t Lighting Off\t\t BindChannels\t\t {\t\t\t Bind \"Vertex\", vertex\t\t\t Bind \"TexCoord\", texcoord\t\t\t Bind \"Color\", color\t\t }" +
"        SetTexture [_ThoughtParticleMaterialTexture] { combine texture + primary, texture * primary QUAD }" +
"    }" +
"}" +
"}");
		//http://docs.unity3d.com/Documentation/Components/SL-SubShader.html
		//http://docs.unity3d.com/Documentation/Components/SL-BlendOp.html
	}
}

public class ThoughtParticle_script
{
}
