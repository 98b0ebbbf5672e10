/*
 * Casts a shadow from the parent object. A child orthographic camera renders the parent's
 * hierarchy, moved to layer 13, into a small texture cleared to white. A projector on the same
 * child multiplies that texture onto the other layers. Start sets up layers, camera, projector,
 * helper and shadow map in that order. Each Update, unless GB.noUpdate is set, re-aims the child
 * at the target's bounds and fits both frusta to them.
 */
using UnityEngine;

/// <summary>
/// Unity sends OnPreCull, OnPreRender and OnPostRender only to components on a camera's object.
/// This helper is therefore added to the shadow camera's child, and it forwards those calls to the
/// owning shadow script.
/// </summary>
[AddComponentMenu("")]
public class MiscTopShadowHelper_script : MonoBehaviour {
	public MiscTopShadow_script shadow;
	
	public void OnPreCull () {
		shadow.OnPreCull();
	}
	
	void OnPreRender () {
		shadow.OnPreRender();
	}
	
	void OnPostRender () {
		shadow.OnPostRender();
	}
}


public class MiscTopShadow_script : MonoBehaviour {
	RenderTexture shadowmap;
	public GameObject target;
	
	GameObject child;
	Camera shadowCam;
	Projector shadowProj;

	public float castingDistance = 10.0f;
	public int textureSize = 64;
	public float radiusMultiplier = 1.05f; // enlarge shadow slightly

	int savedPixelLightCount;
	int targetLayer;
	
	Renderer targetRenderer;
	
	// turned to string to make XCode link with simulator
	static string projectorMatString =
	"\tShader \"Hidden/ShadowProjectorMultiply\" { \n" +
	"\tProperties {\n" +
	"\t\t_ShadowTex (\"Cookie\", 2D) = \"white\" { TexGen ObjectLinear }\n" +
	"\t\t_ShadowColor (\"Shadow Color\", Color) = (1, 1, 1, 0)\n" +
	"\t\t_FalloffTex (\"FallOff\", 2D) = \"white\" { TexGen ObjectLinear\t}\n" +
	"\t}\n" +
	"\tSubshader {\n" +
	"\t\tPass {\n" +
	"\t\t\tZWrite off\n" +
	"//\t\t\tOffset -1, -1\n" +
	"\n" +
	"\t\t\tFog { Color (1, 1, 1) } // orig\n" +
	"//\t\t\tFog { Color (0, 0, 0) }\n" +
	"\t\t\tAlphaTest Greater 0 // orig\n" +
	"\t\t\tColorMask RGB\n" +
	"\t\t\tBlend DstColor Zero // orig\n" +
	"//\t\t\tBlend DstColor SrcAlpha\n" +
	"\t\t\tSetTexture [_ShadowTex] {\n" +
	"//\t\t\t\tcombine texture, texture\n" +
	"//\t\t\t\tcombine texture, ONE - texture // orig\n" +
	"//\t\t\t\tconstantColor (.75, .75, .75, 0)\n" +
	"\t\t\t\tconstantColor [_ShadowColor]\n" +
	"\t\t\t\tcombine texture + constant\n" +
	"\t\t\t\tMatrix [_Projector]\n" +
	"\t\t\t}\n" +
	"//\t\t\tSetTexture [_FalloffTex] {\n" +
	"//\t\t\t\tconstantColor (1,1,1,0)\n" +
	"//\t\t\t\tcombine previous lerp (texture) constant\n" +
	"//\t\t\t\tMatrix [_ProjectorClip]\n" +
	"//\t\t\t}\n" +
	"\t\t}\n" +
	"\t}\n" +
	"}";

	/// <summary>
	/// The shader multiplies the receiver by the shadow texel plus _ShadowColor (Blend DstColor
	/// Zero), with depth writes off.
	/// </summary>
	Material projectorMaterial = new Material(projectorMatString);
	
	void Start () {
		// A parent is required; the parent and its whole hierarchy become the caster.
		target = transform.parent.gameObject;
		
		// move all child GameObjects to the caster layer so the shadow camera renders them and the projector skips them
		targetLayer = 13;
		SetLayerRecursively(target.transform,targetLayer);
		
		// create new child object containing the camera
		child = new GameObject("ChildCamProjector");
		
		// create camera
		shadowCam = child.AddComponent("Camera") as Camera;
		// create projector
		shadowProj = child.AddComponent("Projector") as Projector;
		MiscTopShadowHelper_script shadowHelper = child.AddComponent("MiscTopShadowHelper_script") as MiscTopShadowHelper_script;
		shadowHelper.shadow = this;
		
		shadowCam.clearFlags = CameraClearFlags.Color;
		shadowCam.backgroundColor = Color.white;
		shadowCam.cullingMask = 1 << targetLayer;
		shadowCam.isOrthoGraphic = true;

		shadowProj.isOrthoGraphic = true;
		// 2048 is 1 << 11, so the projector skips layer 11 as well as the caster layer, and the
		// casters never receive their own shadow.
		shadowProj.ignoreLayers = 1 << targetLayer | 2048;
		shadowProj.material = projectorMaterial;
		
		child.transform.parent = transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		
		targetRenderer = target.GetComponentInChildren(typeof(Renderer)) as Renderer;
		
		// create shadow map
		shadowmap = new RenderTexture (textureSize, textureSize, 16);
		shadowmap.isPowerOfTwo = true;
	
		shadowCam.targetTexture = shadowmap;
		projectorMaterial.SetTexture("_ShadowTex", shadowmap);
	}
	
	void SetLayerRecursively(Transform t,int l) {
        t.gameObject.layer = l;
        foreach (Transform tr in t)
        	SetLayerRecursively (tr,l);
    }
	
	void Update () {
		if (GB.noUpdate) {
			return;
		}
		OrientToEncloseTarget();
		// After this grey is added, the white background saturates and leaves receivers unchanged,
		// while a black texel becomes 0.5 and halves the receiver's color.
		shadowProj.material.SetColor("_ShadowColor", new Color(0.5f, 0.5f, 0.5f, 0.0f));
	}
			
	void OnDisable () {
	}
	
	public void OnPreCull () {
	}
	
	/// <summary>
	/// This is reached only for the shadow camera, through the helper. _ShadowFac is 0 while the
	/// map is drawn and goes back to 1 afterwards.
	/// </summary>
	public void OnPreRender () {
		if (targetRenderer) {
			targetRenderer.material.SetFloat("_ShadowFac", 0.0f);
		}
	}
	
	public void OnPostRender () {
		if (targetRenderer) {
			targetRenderer.material.SetFloat("_ShadowFac", 1.0f);
		}
	}
	
	void OrientToEncloseTarget () {
		
		// increase aabb so total shadow encloses target, makes sure shadow is wider than target in width and length
		Vector3 center = target.transform.position;
		float radius = 2.0f;
		if (target.renderer) {
			Bounds nb = target.renderer.bounds;
			center = nb.center;
			radius = nb.extents.magnitude;
		}
		
		// The radius is the bounds' half-diagonal, or 2 when the target itself has no renderer,
		// enlarged by radiusMultiplier.
		radius *= radiusMultiplier;
		
		float d = Vector3.Distance((center), child.transform.position);

		child.transform.LookAt((center));

		shadowCam.orthographicSize = radius;
		// The camera slab encloses the sphere: with radius 1.05 and d 10 it spans 8.95 to 11.05.
		// The projector starts at the center and reaches castingDistance past it.
		shadowCam.nearClipPlane = d - radius;
		shadowCam.farClipPlane = d + radius;
		
		shadowProj.orthoGraphicSize = radius;
		shadowProj.nearClipPlane = d;
		shadowProj.farClipPlane = d + castingDistance;
	}
	
	
}
