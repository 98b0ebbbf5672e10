using UnityEngine;
using System.Collections;

/// <summary>
/// Top light of the falling blocks: the blocks it shades are added as they start to fall.
/// </summary>
public class BlockTopShadow_script : MonoBehaviour
{
	protected ArrayList blocks = new ArrayList();

	public void AddGO(GameObject block)
	{
		blocks.Add(block);
	}
}
