/*
 * Base type whose virtual asset hooks do nothing; the asset check returns false.
 */
using UnityEngine;
using System.Xml.Serialization;

internal class DropBox0_Base
{
	public DropBox0_Base()
	{
	}
	
	
	
	public virtual bool AssertAllAssets()
	{
		return false;
	}

	public virtual void DeactivateGameObjects()
	{
	}

	public virtual void DestroyAllAssets()
	{
	}
}
