/*
 * S-curve built from a half-parabola on [0, shape], a straight line in the middle and a mirrored
 * half-parabola on [1 - shape, 1], then divided by 1 - shape so the end reaches 1.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LU_Curve_Sigmoid : LU_CurveBase
{
	public float shape;     // 0.0 - 0.5 range, 0.0 = straight line, 0.5 = very strong 'S'
	
	public LU_Curve_Sigmoid()
	{
		shape = 0;
	}

	public override float Sample(float sx)
	{
		float x;
		x = MapX(sx);
		
		if (shape < 0)
		{
			shape = 0;
		}
		
		if (shape > .5f)
		{
			shape = .5f;
		}
		
		float df;

		if (x < shape)
		{
			df = HalfParab(x / shape) * shape;
		}
		else if (x > (1.0f - shape))
		{
			df = HalfParab_Inv(
				(x - (1.0f - shape)) / shape
				) * shape + (1.0f - shape) - shape / 2.0f;
		}
		else
		{
			// For shape 0.2 and x 0.5: (0.5 - 0.1) / 0.8 = 0.5.
			df = x - shape / 2.0f;
		}
		
		df /= (1.0f - shape);
		
		return MapY(df);
	}
	
	static protected float HalfParab(float x)
	{
		// good on x = 0 to x = 1
		
		x /= 2.0f;
		
		return (x * x * 2.0f);
	}

	
	static protected float HalfParab_Inv(float x)
	{
		// good on x = 0 to x = 1
		
		x = (1.0f - x) / 2.0f;
		
		return ((1.0f - x * x - 0.75f) * 2.0f);
	}
}
