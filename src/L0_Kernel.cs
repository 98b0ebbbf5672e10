/*
 * Unity entry component: Start builds the shared camera, and L1_TimezAttack is created lazily on
 * the first post-render, so Update skips its per-frame work until a frame has rendered.
 */
using UnityEngine;

class L0_Kernel : MonoBehaviour
{
    protected L1_TimezAttack timezAttack;

    //
    // MonoBehavior
    //
    public void Start()
    {
        timezAttack = null;

        LM_Global.camera = new L1_Camera();
    }
    
    public void Update()
    {
		if (timezAttack != null) timezAttack.DoUpdateFrame();
    }

    public void FixedUpdate()
    {
    }

    public void LateUpdate()
    {
    }


    public void OnPostRender()
    {
		if (timezAttack == null)
		{
			timezAttack = new L1_TimezAttack();
		}
		
		timezAttack.DoFrame();
    }

    public void OnApplicationQuit()
    {
        Screen.fullScreen = false;
    }
}
