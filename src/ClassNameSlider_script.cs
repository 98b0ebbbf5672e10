using UnityEngine;

public class ClassNameSlider_script : MonoBehaviour
{
	private bool moving;
	
	// Use this for initialization
	public void Awake()
	{
		///cache refs
		moving = false;
	}
	
	/////////////////
	///   Buttons will be buttons and get manipulated via script-
	///   SCREEN is 640x480 and is centered accordingly
	/////////////////
	
	public void Update() {
		if(Input.GetMouseButton(0)) {
			Vector3 mousePos = Input.mousePosition;
			///Centered 640x480 offset screen>360
			Vector3 off = new Vector3(10, -10, 0);
			mousePos = mousePos - off;
			Vector3 offsetScreen = new Vector3((Screen.width - 640)/2 , (Screen.height - 480)/2, 0);
			Vector3 normPos = mousePos - offsetScreen;
			
			///if contains slider button
			Rect wf = GB.GUIT(ShellControl_script.SavedGamesFrame_SelectClass).pixelInset;
			// Track is 58 to 215 above the frame bottom, with a 16-pixel thumb.
			Rect scr = new Rect(wf.xMin + 213, wf.yMin + 58, 28, 157);
			if(scr.Contains(normPos)) {
				///then slider picked up
				moving = true;
				Rect r = GB.GUIT(ShellControl_script.SliderHorz_ClassNames).pixelInset;
				r.yMin = normPos.y - 8;
				r.yMax = normPos.y + 8;
				if(r.yMin < wf.yMin + 58) {
					r.yMin = wf.yMin + 58;
					r.yMax = wf.yMin + 58 + 16;
				}
				if(r.yMin > wf.yMin + 215 - 16) {
					r.yMin = wf.yMin + 215 - 16;
					r.yMax = wf.yMin + 215;
				}
				
				GB.GUIT(ShellControl_script.SliderHorz_ClassNames).pixelInset = r;
				
				///call positioning schoolClasslist
				float ratio = (GB.GUIT(ShellControl_script.SliderHorz_ClassNames).pixelInset.yMin - wf.yMin - 58) / (215 - 58 - 16);
				// Inverted so the top of the track shows the list start; an empty or short list
				// gives a negative index.
				int loc = (int) ((ShellControl_script.classNameList.Count - ShellControl_script.maxNumClassNamesShown) * (1 - ratio));
				ShellControl_script.PositionSchoolClassList(loc);
			}
		}
		else {
			if(moving) {
				moving = false;
				///might want to move a tad... that's already handled
			}
		}
	}
}
