/*
 * Declares a stateless class whose only member is an empty constructor.
 */
using UnityEngine;

public class FinalBoss_script 
{		
	
	
	public FinalBoss_script( )
	{
	}
	
	
}
