using UnityEngine;

/// <summary>
/// The player of the older explorer prototype (GB_Explore_script). It is the same character as
/// L1_Scratch, under the prototype's names: Enable activates it, GetWrapper is its GameObject, and
/// DoFrame returns the talk state that TACamera takes (G.TALK_EXPLORE: the character never talks).
/// </summary>
public class Scratch : L1_Scratch
{
	public Scratch() : base()
	{
		// Picks the character up at once when the GAME bundle is already loaded.
		base.DoFrame();
	}

	public void Enable()
	{
		Activate();
	}

	public GameObject GetWrapper()
	{
		return scratchGameObject;
	}

	public new int DoFrame()
	{
		base.DoFrame();
		return G.TALK_EXPLORE;
	}
}
