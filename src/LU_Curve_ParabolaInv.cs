/*
 * Upside-down parabola 1 - (2x - 1)^2: 0 at both ends, 1 at x = 0.5.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LU_Curve_ParabolaInv : LU_CurveBase
{
	public LU_Curve_ParabolaInv()
	{
	}

	public override float Sample(float sx)
	{
		float x;
		x = MapX(sx);
		
		float df = 1 - (x * 2 - 1) * (x * 2 - 1);
		
		return MapY(df);
	}
}
