/*
 * Manages a group of cards: it makes an empty parent object at a given pose, builds one FactTile
 * per card under it, and forwards per-card calls by zero-based index. A cursor walks down the card
 * indices to hand out the next card not yet hit, and hit marking uses that cursor first.
 * Destroying the parent removes the whole group.
 */
using UnityEngine;

/// <summary>
/// Holds no state; its only member is an empty constructor.
/// </summary>
public class FactTiles_script 
{		
	
	
	public FactTiles_script( )
	{
	}
	
	
}

public class FactTiles 
{		
	
	protected int mode;
	/// <summary>
	/// Cursor for the walk in _GetNextAvailableTile; starting at the card count makes the first
	/// call return the last index.
	/// </summary>
	protected int nextAvailableTile;
	protected int timeser;
	protected GameObject parent;
	protected FactTile[] tiles;
	
	public FactTiles( int _timeser, Texture2D timeseeTexture, GameObject cardGameObject, Transform transform, Vector3 normalizedRightVector)
	{
		_FactTiles( _timeser, timeseeTexture, cardGameObject, transform, normalizedRightVector) ;
	}
	
	public int DoFrame() 
	{
		return _DoFrame() ;
	}		
	
	public void SetHit() 
	{
		_SetHit() ;
	}		
	
	public bool AreAllHit() 
	{
		return _AreAllHit() ;
	}			
	
	public int GetNextAvailableTile() 
	{
		return _GetNextAvailableTile() ;
	}			
	
	/// <summary>
	/// These index calls throw IndexOutOfRangeException outside 0 to count minus 1.
	/// </summary>
	public void StartShrink( int zeroBasedIdx) 
	{
		tiles[zeroBasedIdx].StartShrink() ;
	}			
	
	public int GetShrinkState( int zeroBasedIdx) 
	{
		return tiles[zeroBasedIdx].GetShrinkState() ;
	}			
	
	
	public Vector3 GetTileCenter( int zeroBasedIdx) 
	{
		return tiles[zeroBasedIdx].GetTileCenter();
	}			
	public Vector3 GetTileWorldSpaceNormal( int zeroBasedIdx) 
	{
		return tiles[zeroBasedIdx].GetTileWorldSpaceNormal();
	}			
	
	public void Destroy() 
	{
		_Destroy() ;
	}		
		
		
	// Protected: 
		
	protected void _FactTiles( int _timeser, Texture2D timeseeTexture, GameObject cardGameObject, Transform transform, Vector3 normalizedRightVector)
	{				
		mode = 0;
		timeser = _timeser;
		nextAvailableTile = timeser;
	
		parent = new GameObject();
		// The new parent has no parent of its own, so its local values are world values; it copies
		// the transform's world position and rotation but its local scale.
		parent.transform.localPosition = transform.position;
		parent.transform.localRotation = transform.rotation;
		parent.transform.localScale = transform.localScale;
				
		tiles = new FactTile[timeser];
		for ( int i = 0; i < timeser; ++i) 
		{
			tiles[i] = new FactTile( timeser, i, timeseeTexture, cardGameObject, parent, normalizedRightVector);
		}				
	}
	

	protected void _Destroy() 
	{
		// Unity's object test is false for a destroyed object, and nulling afterwards makes repeat
		// calls do nothing; the cards go with the parent as its children.
		if (parent) 
		{
			Object.Destroy(parent);
		}
		parent = null;
	}			
	
	protected int _DoFrame() 
	{
		// Each card's returned state is ignored, and the group always returns 0.
		for ( int i = 0; i < tiles.Length; ++i) 
		{
			tiles[i].DoFrame();
		}				
		return 0 ;
	}		
	
	protected int _GetNextAvailableTile() 
	{
		// Steps the cursor down, wrapping from 0 to the last index, and skips hit cards; a hit
		// card met after the second wrap ends the search with -1. With three cards all hit and the
		// cursor at 3, it visits 2, 1, 0, then 2, 1, 0 again, then wraps to 2 and returns -1,
		// leaving the cursor at 2.
		int count=0;
		while(true)
		{
			nextAvailableTile--;
			if (nextAvailableTile < 0)
			{
				nextAvailableTile = tiles.Length-1;
				count++;
			}
			
			if (tiles[nextAvailableTile].IsHit())
			{
				if (count >= 2)
					return -1;
				
				continue;
			}
			else
				break;
		}
		
		return nextAvailableTile;
	}			
	
	protected void _SetHit() 
	{
		// The tile last handed out by the walk above is marked as hit; when there is none, the search
		// goes from the highest index down.
		if ( nextAvailableTile >= 0 && nextAvailableTile < tiles.Length && ! tiles[nextAvailableTile].IsHit() )
		{
			tiles[nextAvailableTile].SetHit() ;
			return ;
		}
		for ( int i = tiles.Length-1; i >= 0; --i) 
		{
			if ( ! tiles[i].IsHit() ) 
			{
				tiles[i].SetHit() ;
				return ;
			}
		}		
		
	}		
	
	protected bool _AreAllHit() 
	{
		// An empty group counts as all hit.
		for ( int i = 0; i < tiles.Length; ++i) 
		{
			if ( ! tiles[i].IsHit() ) 
			{
				return false ;
			}
		}		
		
		return true ;
	}			
	
	public void SetTransform( Vector3 pos, Quaternion rot)
	{
		parent.transform.position = pos;
		parent.transform.rotation = rot;
	}
	
	
}
