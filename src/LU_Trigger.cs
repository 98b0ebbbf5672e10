/*
 * Holds an axis-aligned box taken from a GameObject's renderer bounds at construction and answers
 * overlap tests against it: with another box, with a point in 3D, with a point while ignoring one
 * axis, and with the bounds reported by LM_Global.scratch. Bounds is a struct copy, so the box
 * stays fixed unless the public bounds field is reassigned.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;


public partial class LU_Trigger
{
	public LU_Trigger(GameObject triggerGameObject)
	{
		_Trigger(triggerGameObject);
	}

	// The trigger is the box of the object's renderer.
	protected void _Trigger(GameObject triggerGameObject)
	{
		bounds = triggerGameObject.renderer.bounds;
	}



	// return: TRUE if they are in contact
	public static bool DoTheseBoundsIntersect(Bounds b1, Bounds b2)
	{
		// Separating-axis test: any axis on which one box ends before the other begins rules out
		// contact; touching faces count as intersecting because the comparisons are strict.
		if (b1.max.x < b2.min.x)
		{
			return false;
		}
		
		if (b1.min.x > b2.max.x)
		{
			return false;
		}
		
		
		if (b1.max.y < b2.min.y)
		{
			return false;
		}
		
		if (b1.min.y > b2.max.y)
		{
			return false;
		}
		
		
		if (b1.max.z < b2.min.z)
		{
			return false;
		}
		
		if (b1.min.z > b2.max.z)
		{
			return false;
		}
		
		
		return true;
	}


	// return: TRUE if a point is inside this trigger
	public bool IsPointInTrigger(Vector3 point, int ignoreAxis)
	{
		return _IsPointInTrigger(point, ignoreAxis);
	}
	public bool IsPointInTrigger(Vector3 point)
	{
		return _IsPointInTrigger(point);
	}


	// return: TRUE if a bounding box overlaps this trigger at all
	public bool IsBBoxInTrigger(Bounds _bounds)
	{
		return _IsBBoxInTrigger(_bounds);
	}

	public bool IsScratchInTrigger()
	{
		return _IsScratchInTrigger();
	}


	public Bounds GetBounds()
	{
		return bounds;
	}



	protected bool _IsScratchInTrigger()
	{
		return (DoTheseBoundsIntersect(bounds, LM_Global.scratch.GetBounds()));
	}
	
	protected bool _IsBBoxInTrigger(Bounds _bounds)
	{
		return DoTheseBoundsIntersect(bounds, _bounds);
	}
	

	protected bool _IsPointInTrigger(Vector3 point)
	{
		return bounds.Contains(point);
	}

	/// <summary>
	/// ignoreAxis picks the axis left out, e.g. 1 tests only x and z, so a point above or below the
	/// box still counts as inside; any value other than 0, 1 or 2 skips every check and returns
	/// true.
	/// </summary>
	protected bool _IsPointInTrigger(Vector3 point, int ignoreAxis)
	{
		// ignoreAxis ---> 0 = x, 1 = y, 2 = z

		if (ignoreAxis == 0)
		{
			if (point.y < bounds.min.y)
			{
				return false;
			}
			
			if (point.y > bounds.max.y)
			{
				return false;
			}
			
			if (point.z < bounds.min.z)
			{
				return false;
			}
			
			if (point.z > bounds.max.z)
			{
				return false;
			}
		}
		else if (ignoreAxis == 1)
		{
			if (point.x < bounds.min.x)
			{
				return false;
			}
			
			if (point.x > bounds.max.x)
			{
				return false;
			}
			
			if (point.z < bounds.min.z)
			{
				return false;
			}
			
			if (point.z > bounds.max.z)
			{
				return false;
			}
		}
		else if (ignoreAxis == 2)
		{
			if (point.x < bounds.min.x)
			{
				return false;
			}
			
			if (point.x > bounds.max.x)
			{
				return false;
			}
			
			if (point.y < bounds.min.y)
			{
				return false;
			}
			
			if (point.y > bounds.max.y)
			{
				return false;
			}
		}

		return true;
	}



	// variables
	public Bounds bounds;
}
