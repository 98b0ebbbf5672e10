using System.Xml.Serialization;
using UnityEngine;


/// <summary>
/// The changed flags are valid only until the next DoFrame, so DoFrame must be called exactly once
/// per frame before they are read.
/// </summary>
public class LU_BiState
{
	// What is this class for? 
	// This class is useful if you have a BOOL value that may only change on 
	// a few isolated frames, but you need to be very careful to know WHICH 
	// frames the state changed! Use this to keep track of all of those things.
	
	
	public LU_BiState()
	{
		_LU_BiState();
	}
	
	
	
	// variables
	
	
	protected bool state;
	protected bool changedToTrueThisFrame;
	protected bool changedToFalseThisFrame;

	
	
	public void DoFrame(bool _state)
	{
		_DoFrame(_state);
	}
	
	public bool Get()
	{
		return state;
	}
	
	// state was changed this frame
	public bool ChangedThisFrame()
	{
		return changedToTrueThisFrame || changedToFalseThisFrame;
	}
	
	public bool ChangedToTrueThisFrame()
	{
		return changedToTrueThisFrame;
	}
	
	public bool ChangedToFalseThisFrame()
	{
		return changedToFalseThisFrame;
	}
	
	
	
	
	
	protected void _LU_BiState()
	{
		state = false;
		changedToTrueThisFrame = false;
		changedToFalseThisFrame = false;
	}
	
	/// <summary>
	/// Both flags are cleared first so that a change is reported for one frame only; an unchanged
	/// input leaves both false.
	/// </summary>
	protected void _DoFrame(bool _state)
	{		
		changedToTrueThisFrame = false;
		changedToFalseThisFrame = false;
		
		if (state == false)
		{
			if (_state == true)
			{
				changedToTrueThisFrame = true;
			}
		}
		
		if (state == true)
		{
			if (_state == false)
			{
				changedToFalseThisFrame = true;
			}
		}
		
		state = _state;
	}
}
