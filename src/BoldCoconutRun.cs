using UnityEngine;

/// <summary>
/// The bold run of the last Ruins room: coconuts roll down the hall's locators and boulders down
/// their own hall locators at the same time, each as in CoconutRun. runIdx (0 to 2) is hall and
/// gazebo A to C; flash is the hit flash the level hands over.
/// </summary>
public class BoldCoconutRun
{
	public int runIdx;
	public Texture2D flash;

	protected CoconutRun coconutRun;
	protected CoconutRun boulderRun;

	public BoldCoconutRun(int _runIdx, GameObject[] coconuts, GameObject[] boulders, GameObject[] hallLocs, GameObject[] boulderHallLocs)
	{
		runIdx = _runIdx;
		coconutRun = new CoconutRun(runIdx, coconuts, hallLocs, SndR.R.coconutHit);
		boulderRun = new CoconutRun(runIdx, boulders, boulderHallLocs, SndR.R.boulderHitScratch);
	}

	public void DoFrame()
	{
		coconutRun.DoFrame();
		boulderRun.DoFrame();
	}

	public void TurnOff()
	{
		coconutRun.TurnOff();
		boulderRun.TurnOff();
	}
}
