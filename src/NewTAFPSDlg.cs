/*
 * A confirmation dialog drawn with Unity's immediate-mode GUI asks whether to switch to a lower
 * screen resolution. Start builds the styles once from shared textures and fonts reached through
 * WA.S and ShellControl_script.MessageFrame. OnGUI then redraws everything on each GUI pass: the
 * framed message, the yes and no buttons and a software mouse pointer. Both buttons call
 * ShellControl_script.LowerFrameRateAdjustDlg, and the yes button first calls
 * OptionsSlider_script.ForceLowestResolution.
 */
using UnityEngine;

public class NewTAFPSDlg : MonoBehaviour
{
	protected	GUIStyle	yesSkin;
	protected	GUIStyle	noSkin;
	public		GUIStyle	fontSkin;
	protected	GUIStyle	boxSkin;
	protected	GUIStyle	mouseSkin;
	
	protected	string		resText;
	
//=========================================================//

	void Start()
	{
		boxSkin = new GUIStyle();
		boxSkin.normal.background = (Texture2D) ShellControl_script.MessageFrame.GetComponent<GUITexture>().texture;
		fontSkin = new GUIStyle();
		fontSkin.font = WA.S.fontArial_NarrowBold32Black;
		fontSkin.alignment = TextAnchor.MiddleCenter;
		yesSkin = new GUIStyle();
		yesSkin.normal.background = WA.S.button_YesAsset;
		yesSkin.hover.background = WA.S.button_YesOverAsset;
		yesSkin.active.background = WA.S.button_YesDownAsset;
		noSkin = new GUIStyle();
		noSkin.normal.background = WA.S.button_NoAsset;
		noSkin.hover.background = WA.S.button_NoOverAsset;
		noSkin.active.background = WA.S.button_NoDownAsset;
		mouseSkin = new GUIStyle();
		mouseSkin.normal.background = WA.S.mousePointerAsset;
		
		resText = "Timez Attack may play better\nwith a lower screen resolution.\n\nDo you want to fix it now?";
	}
	
	void Update()
	{
	}
	
	public void OnGUI()
	{
		// All positions are offsets from the screen centre, so the layout stays centred at any
		// resolution; on 800x600 the buttons centre on (325,320) and (475,320), and the 450x270
		// frame starts at (175,100).
		int mouseItemY = Screen.height / 2 + 20;
		int mouseItemLeftX = Screen.width / 2 - 75;
		int mouseItemRightX = Screen.width / 2 + 75;
		int resTextY = Screen.height / 2 - 200;
		int resTextX = Screen.width / 2 - 225;

		Rect boxRect = new Rect(resTextX,resTextY,450,270);
		GUI.Box(boxRect, "", boxSkin);
		
		Rect resRect = new Rect(resTextX + 25,resTextY,400,200);
		GUI.Label(resRect, resText, fontSkin);
		
		// The button rect is GB.buttonW by GB.buttonH, shifted by half its size so that its centre
		// sits on the left anchor point.
		Rect playAgainClickRect = new Rect(mouseItemLeftX - GB.buttonW/2, mouseItemY - GB.buttonH/2, GB.buttonW, GB.buttonH);
		if (GUI.Button(playAgainClickRect, "", yesSkin))
		{
			OptionsSlider_script.ForceLowestResolution();
			ShellControl_script.LowerFrameRateAdjustDlg();
		}
		
		Rect playNextClickRect = new Rect(mouseItemRightX - GB.buttonW/2, mouseItemY - GB.buttonH/2, GB.buttonW, GB.buttonH);
		if (GUI.Button(playNextClickRect, "", noSkin))
		{
			ShellControl_script.LowerFrameRateAdjustDlg();
		}
		
		Rect mouseRect;
		// Input.mousePosition counts y up from the bottom, while GUI rects count down from the
		// top, so y is flipped. The pointer is drawn last so that it lies over the buttons.
		mouseRect = new Rect(Input.mousePosition.x - 5, (Screen.height - Input.mousePosition.y) - 5, 20, 20);
		GUI.Box(mouseRect, "", mouseSkin);
	}
}
