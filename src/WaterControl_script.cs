/*
 * Scales five named child waterfall emitters in ten emission steps, driven by the static
 * changeLOD. Awake fills the static emitter references and per-emitter caps, so it must run before
 * any changeLOD call. Because these fields are static, the last instance to wake owns them. At
 * each level, emission is the level divided by 10 times each cap. Below level 1 the emitters are
 * cleared and disabled.
 */
using UnityEngine;

public class WaterControl_script : MonoBehaviour
{
	protected static float[] minEmissionCap; ///Scale depending on...
	protected static float[] maxEmissionCap;
	protected static ParticleEmitter[] emitters;
	protected static int currLODLevel;


	// Use this for initialization
	void Awake ()
	{
		///Set intital reference ptrs
		emitters = new ParticleEmitter[5];
		emitters[0] = (ParticleEmitter) base.transform.Find("Waterfall Particles").gameObject.particleEmitter;
		emitters[1] = (ParticleEmitter) base.transform.Find("Waterfall Base Mist").gameObject.particleEmitter;
		emitters[2] = (ParticleEmitter) base.transform.Find("Waterfall Foam").gameObject.particleEmitter;
		emitters[3] = (ParticleEmitter) base.transform.Find("Waterfall Particles Small").gameObject.particleEmitter;
		emitters[4] = (ParticleEmitter) base.transform.Find("Waterfall Bubbler").gameObject.particleEmitter;
		
		///Set emission caps
		minEmissionCap = new float[5];
		maxEmissionCap = new float[5];
		minEmissionCap[0] = 35.0f; maxEmissionCap[0]=50.0f;
		minEmissionCap[1] = 100.0f; maxEmissionCap[1]=200.0f;
		minEmissionCap[2] = 10.0f; maxEmissionCap[2]=15.0f;
		minEmissionCap[3] = 200.0f; maxEmissionCap[3]=250.0f;
		minEmissionCap[4] = 500.0f; maxEmissionCap[4]=1000.0f;
		
		// Starts at the top level without writing emission rates, so the emitters keep their own
		// rates until the first step down.
		currLODLevel = 10;

	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	
	///////////////
	///    Static Functions
	///////////////
	public static bool changeLOD(bool increase) {
		bool volumeChanged = true;
		if(increase) {
			// Re-enabling does not change currLODLevel, so after a full shutdown the emitters
			// resume at the level-1 rates last set.
			if(!emitters[0].enabled) {
				for(int i = 0; i < 5; ++i) {
					emitters[i].enabled = true; }
					return true;
			}
			///Abort if we're full
			if(currLODLevel >= 10) {
				return false;
			}
			else {
				currLODLevel++;
				// For example, level 6 gives a scale of 0.6, so emitter 1 emits between 60 and
				// 120.
				float scale = ((float)(currLODLevel)) / 10;
				for(int i = 0; i < 5; ++i) {
					emitters[i].minEmission =  minEmissionCap[i]*scale;
					emitters[i].maxEmission = maxEmissionCap[i]*scale;
				}
			}
		}
		else {
			///Turn off entirely
			if(currLODLevel <= 1) {
				// At level 1 a further decrease turns everything off, and it returns true only if
				// the emitters were still on.
				if(emitters[0].enabled) {
					for(int i = 0; i < 5; ++i) {
						emitters[i].ClearParticles();
						emitters[i].enabled = false;
					}
					return true;
				}
				else {
					return false;
				}
			}
			else {
				currLODLevel--;
				float scale = currLODLevel * 0.1f;
				for(int i = 0; i < 5; ++i) {
					emitters[i].minEmission =  minEmissionCap[i]*scale;
					emitters[i].maxEmission = maxEmissionCap[i]*scale;
				}
			}
		}

		return volumeChanged;
	}
}
