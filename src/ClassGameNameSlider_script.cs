using UnityEngine;

public class ClassGameNameSlider_script : MonoBehaviour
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
		// Only tracks while the button is held; the thumb moves whenever the cursor is inside the
		// track, even without a drag from the thumb.
		if(Input.GetMouseButton(0)) {
			Vector3 mousePos = Input.mousePosition;
			///Centered 640x480 offset screen>360
			Vector3 off = new Vector3(10, -10, 0);
			mousePos = mousePos - off;
			// Turns screen coordinates into coordinates of the centered 640x480 layout, after a
			// fixed (10,-10) nudge.
			Vector3 offsetScreen = new Vector3((Screen.width - 640)/2 , (Screen.height - 480)/2, 0);
			Vector3 normPos = mousePos - offsetScreen;

			///if contains slider button
			Rect wf = GB.GUIT(ShellControl_script.SavedGamesFrame_SelectClassGame).pixelInset;
			Rect scr = new Rect(wf.xMin + 216, wf.yMin + 36, 48, 216);
			if(scr.Contains(normPos)) {
				///then slider picked up
				moving = true;
				Rect r = GB.GUIT(ShellControl_script.SliderHorz_ClassGameNames).pixelInset;
				r.yMin = normPos.y - 8;
				r.yMax = normPos.y + 8;
				// Clamps the 16-pixel thumb between 47 and 216 above the frame bottom.
				if(r.yMin < wf.yMin + 47) {
					r.yMin = wf.yMin + 47;
					r.yMax = wf.yMin + 47 + 16;
				}
				if(r.yMin > wf.yMin + 216 - 16) {
					r.yMin = wf.yMin + 216 - 16;
					r.yMax = wf.yMin + 216;
				}
				
				GB.GUIT(ShellControl_script.SliderHorz_ClassGameNames).pixelInset = r;

				///call positioning schoolClasslist
				float ratio = (GB.GUIT(ShellControl_script.SliderHorz_ClassGameNames).pixelInset.yMin - wf.yMin - 47) / (216 - 47 - 16);
				// Bottom is the last page and top the first; for example 20 names with 5 shown at
				// ratio 0.5 gives 7.
				int loc = (int) ((ShellControl_script.classGameNameList.Count - ShellControl_script.maxNumClassGameNamesShown) * (1 - ratio));
				ShellControl_script.PositionSchoolClassGameList(loc);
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
