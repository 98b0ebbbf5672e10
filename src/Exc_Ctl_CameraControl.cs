using UnityEngine;

/// <summary>
/// Marks the camera that the explorer prototype (GB_Explore_script) drives through TACamera.
/// </summary>
public class Exc_Ctl_CameraControl : MonoBehaviour
{
}
