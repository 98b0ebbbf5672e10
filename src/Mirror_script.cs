/*
 * Renders a reflection onto one target object. A child camera sits at the main camera's position
 * mirrored through the target's plane and renders into a render texture, and a projector on the
 * same child adds that texture onto the target. Start builds the camera and projector, LateUpdate
 * lazily creates the texture and hands it to both, and PositionMirrorCamera re-aims the pair at
 * the target's bounds when called. The enabled flag, camera and projector are static, so the
 * static toggles act on whichever pair the latest Start created.
 */
using UnityEngine;

public class Mirror_script : MonoBehaviour {

	RenderTexture mirrorMap;
	GameObject target;
		
	public GameObject MirrorObject;
	
	
	GameObject child;
	/// <summary>
	/// Static and shared by every instance; each Start overwrites these with its own child's
	/// components.
	/// </summary>
	static Camera mirrorCam;
	static Projector mirrorProj;

	int savedPixelLightCount;
	int targetLayer;
	
	int textureSize = 1024;
	
	static bool mirrorEnabled = false;
	
	/* return mirror state */
	public static bool IsMirrorEnabled() {
		return mirrorEnabled;
	}
	
	/* enable mirror */
	public static void EnableMirror() {
		mirrorEnabled = true;
		
		// Before any Start has run the camera is null, so only the flag is stored and Start
		// applies it later.
		if (mirrorCam != null) {
			mirrorCam.enabled = true;
			mirrorProj.enabled = true;
		}
	}
	
	/* disable mirror */
	public static void DisableMirror() {
		mirrorEnabled = false;
		
		if (mirrorCam != null) {
			mirrorCam.enabled = false;
			mirrorProj.enabled = false;
		} 
	}
		
	// turned to string to make XCode link with simulator
	static string projectorMatString =
	"\tShader \"Hidden/ShadowProjectorMultiply\" { \n" +
	"\tProperties {\n" +
	"\t\t_MirrorTex (\"Cookie\", 2D) = \"white\" { TexGen ObjectLinear }\n" +
	"\t\t_FalloffTex (\"FallOff\", 2D) = \"white\" { TexGen ObjectLinear\t}\n" +
	"\t}\n" +
	"\tSubshader {\n" +
	"\t\tPass {\n" +
	"\t\t\tZWrite off\n" +
	"//\t\t\tOffset -1, -1\n" +
	"\n" +
	"\t\t\tFog { Color (1, 1, 1) } // orig\n" +
	"//\t\t\tAlphaTest Greater 0 // orig\n" +
	"\t\t\tColorMask RGB\n" +
	"//\t\t\tBlend DstColor Zero // orig\n" +
	"\t\t\tBlend One One\n" +
	"\t\t\tSetTexture [_MirrorTex] {\n" +
	"\t\t\t\tcombine texture\n" +
	"\t\t\t\tMatrix [_Projector]\n" +
	"\t\t\t}\n" +
	"\t\t}\n" +
	"\t}\n" +
	"}";
		
	/// <summary>
	/// The shader samples _MirrorTex through the projector matrix and adds it to the surface with
	/// Blend One One and depth writes off, so the reflection brightens the target rather than
	/// replacing it.
	/// </summary>
	Material projectorMaterial = new Material(projectorMatString);
		
	void Start () {
		target = MirrorObject;
		
		if (!target) {
			GB.Err(GBError.UserError, "cannot find mirror GameObject");
		}
		if (!target) {
			return;
		}
		
		// retrieve target layer
		targetLayer = target.layer;
		if (targetLayer == 0) {
			Debug.Log("Warning: target object should use a separate layer");
		}
		
		// create new child object containing the camera
		child = new GameObject("ChildCamProjector");
		
		// create camera
		mirrorCam = child.AddComponent("Camera") as Camera;
		// create projector
		mirrorProj = child.AddComponent("Projector") as Projector;
		
		mirrorCam.clearFlags = CameraClearFlags.Color;
		mirrorCam.backgroundColor = Color.black;
		// The camera renders every layer except the target's, so the mirror never appears in its
		// own reflection. The projector's ignoreLayers below uses the same mask, which leaves the
		// target's layer as the only one it draws on.
		mirrorCam.cullingMask = ~(1 << targetLayer); // everything but these layers
		mirrorCam.fieldOfView = Camera.main.fieldOfView;
		mirrorCam.isOrthoGraphic = false;
		mirrorCam.rect = new Rect (0f, 0f, 1f, 1f);
		mirrorCam.farClipPlane = 20.0f;
		
		mirrorProj.isOrthoGraphic = false;
		mirrorProj.aspectRatio = Camera.main.aspect;
		mirrorProj.ignoreLayers = ~(1 << targetLayer);
		mirrorProj.material = projectorMaterial;
		
		child.transform.parent = transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
				
		if (mirrorEnabled) {
			EnableMirror();
		}
		else {
			DisableMirror();
		}
	}
		
	void LateUpdate () {
		if (!target) {
			return;
		}

		// This runs once per instance on the first LateUpdate with a valid target. It creates a
		// 1024 by 1024 texture with a 16-bit depth buffer and sets it as both the camera output
		// and _MirrorTex.
		if (!mirrorMap) {
			mirrorMap = new RenderTexture (textureSize, textureSize, 16);
			mirrorMap.isPowerOfTwo = true;
		
			mirrorCam.targetTexture = mirrorMap;
			mirrorProj.material.SetTexture("_MirrorTex", mirrorMap);
		}
	}
			
	void OnDisable () {
	}
	
	public void OnPreRender () {
	}
	
	public void OnPostRender () {
	}
	
	public void PositionMirrorCamera () {
		if (!mirrorCam.enabled) {
			return;
		}

		// set camera orientation
		Vector3 targetNormal = target.transform.TransformDirection(Vector3.up);
		Vector3 cameraViewVector = Camera.main.transform.position - target.transform.position;
		Vector3 right = Vector3.Cross(cameraViewVector, targetNormal).normalized;
		Vector3 orthoNormal = Vector3.Cross(targetNormal, right).normalized;
		// This reflects the camera offset through the plane whose normal is the target's up axis:
		// it keeps the in-plane part and negates the normal part. Example: with the target at the
		// origin, normal (0,1,0) and the camera at (0,2,3), right is (-1,0,0), orthoNormal is
		// (0,0,1) and orthoEye is (0,-2,3).
		Vector3 orthoEye = (orthoNormal * Vector3.Dot(orthoNormal, cameraViewVector)) * 2.0f - cameraViewVector;

		
		
		child.transform.position = target.transform.position + orthoEye;
		
		Bounds nb = target.renderer.bounds;
		Vector3 center = nb.center;
		
		child.transform.LookAt(center);
		
		// Putting the near plane at the nearest mirror corner keeps geometry closer than the
		// mirror out of the reflection.
		mirrorCam.nearClipPlane = GetMirrorCornerDistance(child.transform.position);
		mirrorCam.farClipPlane = Camera.main.farClipPlane;
		
		mirrorProj.nearClipPlane = Mathf.Max(Vector3.Distance(center, child.transform.position) - nb.extents.magnitude, 0.1f);
		mirrorProj.farClipPlane = Vector3.Distance(center, child.transform.position) + nb.extents.magnitude;
		mirrorProj.material.SetTexture("_MirrorTex", mirrorMap);

		// This is three times the angle that the bounds' half-diagonal subtends; extents magnitude
		// 1 at distance 1 gives 45 × 3 = 135 degrees. The camera and projector share this angle
		// and a square aspect, so the texture maps back onto the same area.
		float FOV = Mathf.Atan2(nb.extents.magnitude, Vector3.Distance(center, child.transform.position)) * Mathf.Rad2Deg * 3;

		mirrorCam.fieldOfView = FOV;
		mirrorProj.fieldOfView = FOV;
		
		mirrorCam.aspect = 1.0f;
		mirrorProj.aspectRatio = 1.0f;
	}
	
	/// <summary>
	/// The target mesh is read as a row-major grid of 11 by 11 vertices, so its corners are indices
	/// 0, 10, 110 and 120, and it needs at least 121 vertices. The method returns the smallest
	/// world-space distance from these corners to the given position.
	/// </summary>
	float GetMirrorCornerDistance(Vector3 mirrorCamPosition) {
		int xSize = 11;
		int ySize = 11;

		Mesh mesh = (target.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;

		// check which of the corners of the inside wall is closest to the mirror camera
		int index;
		
		index = 0;
		Vector3 inner00 = mesh.vertices[index];
		index = xSize - 1;
		Vector3 inner10 = mesh.vertices[index];
		index = (ySize - 1) * xSize;
		Vector3 inner01 = mesh.vertices[index];
		index = (ySize - 1) * xSize + xSize - 1;
		Vector3 inner11 = mesh.vertices[index];
		
		// convert to world coordinates
		inner00 = target.transform.TransformPoint(inner00);
		inner10 = target.transform.TransformPoint(inner10);
		inner01 = target.transform.TransformPoint(inner01);
		inner11 = target.transform.TransformPoint(inner11);
		
		// check which is closest to the mirror camera, take distance
		float d1 = (mirrorCamPosition - inner00).magnitude;
		float d2 = (mirrorCamPosition - inner10).magnitude;
		float d3 = (mirrorCamPosition - inner01).magnitude;
		float d4 = (mirrorCamPosition - inner11).magnitude;
		
		float d = Mathf.Min(Mathf.Min(d1, d2), Mathf.Min(d3, d4));

		return d;
	}
}
