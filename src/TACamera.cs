using UnityEngine;

/// <summary>
/// The camera of the older explorer prototype. It is L1_Camera (which began as this class and
/// still reads the prototype's G constants), following the player handed to DoFrame.
/// </summary>
public class TACamera : L1_Camera
{
	public TACamera(Exc_Ctl_CameraControl cameraControl) : base()
	{
	}

	public void DoFrame(Scratch player, int talkState)
	{
		LM_Global.scratch = player;
		base.DoFrame();
	}

	public Vector3 GetPosition()
	{
		return camera.transform.position;
	}
}
