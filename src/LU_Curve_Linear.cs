/*
 * Identity curve: the normalized x goes straight to MapY as the output.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LU_Curve_Linear : LU_CurveBase
{
	public LU_Curve_Linear()
	{
	}

	public override float Sample(float sx)
	{
		float x;
		
		x = MapX(sx);
		
		float df = x;
		
		return MapY(df);
	}
}
