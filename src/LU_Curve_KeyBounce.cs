/*
 * The first half follows a sine from 0 up to 1 at x = 1/3 and down to 0.707 at x = 0.5; the second
 * half adds three squared, shrinking bounces onto that 0.707 level.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LU_Curve_KeyBounce : LU_CurveBase
{
	public LU_Curve_KeyBounce()
	{
	}
	
	
	public override float Sample(float sx)
	{
		float x;
		x = MapX(sx);



		float df = 0;

		float pK = Mathf.Sin(3.0f * Mathf.Deg2Rad * 45.0f); 

		if (x < 0.5f)
		{
			df = Mathf.Sin(3.0f * Mathf.Deg2Rad * 45.0f * x * 2); // 0.0 to 0.707

		}
		else 
		{
			x -= 0.5f;
			x *= 2.0f; // x = 0.0 to 1.0
			float x1 = x;

			x *= 3.0f;

			x *= Mathf.Deg2Rad * 180.0f;

			df = Mathf.Sin(x);
			df = Mathf.Abs(df);
			df *= 0.5f;
			df *= (1 - x1);
			df *= df;
			df += pK;
		}



		return MapY(df);
	}
}
