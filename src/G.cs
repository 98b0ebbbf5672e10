using UnityEngine;

/// <summary>
/// Globals of the older "TA" layer. Only the constants that L1_Camera reads are here.
/// </summary>
internal class G
{
	/// <summary>
	/// The layer of the aiming reticle, which camera rays skip. A user layer that no script
	/// puts scenery on (walls and numerals use 11, torches 12, falling blocks 13).
	/// </summary>
	public const int RETICLE_LAYER = 10;

	// Character states for the camera. Exploring is the plain state, 0.
	public const int TALK_EXPLORE = 0;
	public const int TALK_PROJECT = 1;
	public const int TALK_FULSCREEN = 2;
}
