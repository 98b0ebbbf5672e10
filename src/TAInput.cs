using UnityEngine;

/// <summary>
/// The older scene scripts' name of the input manager: LM_InputManager is its later form, so
/// TAInput is LM_InputManager, with DoFrame the old name of its per-frame sampling.
/// </summary>
internal class TAInput : LM_InputManager
{
	public static void DoFrame()
	{
		DoUpdateFrame();
	}
}
