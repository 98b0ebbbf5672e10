/*
 * Averages 1 - x^e and (1 - x)^(1/e), where e is 1 - shape clamped to 0..1; shape 0 gives a line
 * falling from 1 to 0.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LU_Curve_ElbowLL : LU_CurveBase
{
	// shape: 0.0 = linear, 1.0 = elbow
	public float shape;
	
	public LU_Curve_ElbowLL()
	{
		shape = 0;
	}
	
	
	public override float Sample(float sx)
	{
		float x;
		x = MapX(sx);
		
		float exp = 1.0f - shape;
		if (exp < 0)
		{
			exp = 0;
		}
		if (exp > 1)
		{
			exp = 1;
		}

		float a, b, df;
		a = 1 - Mathf.Pow(x, exp);
		b = Mathf.Pow(1 - x, 1.0f / exp);
		df = (a + b) * 0.5f;
		
		return MapY(df);
	}
}
