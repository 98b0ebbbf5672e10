using UnityEngine;

/// <summary>
/// The player of the older explorer prototype (GB_Explore_script). It is the same character as
/// L1_Scratch, under the prototype's names: Enable activates it, GetWrapper is its GameObject, and
/// DoFrame returns the talk state that TACamera takes (G.TALK_EXPLORE: the character never talks).
/// </summary>
public class Scratch : L1_Scratch
{
	// Whack clears these while the player stands in its ring; DoFrame then keeps the player's
	// rotation and position. Scratch neither throws nor jumps, so the other two only record it.
	public bool mouseRotationEnabled = true;
	public bool mouseTranslationEnabled = true;
	public bool throwingEnabled = true;
	public bool jumpingEnabled = true;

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
		Vector3 position = GetPosition();
		Quaternion rotation = GetRotation();
		base.DoFrame();
		if (!mouseTranslationEnabled) SetPosition(position);
		if (!mouseRotationEnabled) SetRotation(rotation);
		return G.TALK_EXPLORE;
	}

	// The player's reactions to a fact, on the flags that the battles set for WalkScratch_script.
	public void StartThinking()
	{
		WalkScratch_script.startThinking = true;
	}

	public void StopThinking()
	{
		WalkScratch_script.stopThinking = true;
	}

	public void StopThinkingYeah()
	{
		WalkScratch_script.stopThinkingYeah = true;
	}

	public void StartSad()
	{
		WalkScratch_script.sadThinking = true;
	}
}
