/*
 * Copies a texture into the lower-left corner of a new ARGB32 texture whose sides are rounded up
 * to powers of two, keeping the original and padded sizes in public fields.
 */
using UnityEngine;
using System.Xml.Serialization;


internal class LU_SmartTexture
{
	public Texture2D texture;
	public int innerWid, innerHgt;
	public int outerWid, outerHgt;

	
	public LU_SmartTexture(Texture2D inTexture)
	{
		innerWid = inTexture.width;
		innerHgt = inTexture.height;
		outerWid = GetNextHighestPOT(innerWid);
		outerHgt = GetNextHighestPOT(innerHgt);
		
		texture = new Texture2D(outerWid, outerHgt, TextureFormat.ARGB32, false);

		for (int i = 0; i < innerHgt; ++i)
		{
			for (int j = 0; j < innerWid; ++j)
			{
				texture.SetPixel(j, i, inTexture.GetPixel(j, i));
			}
		}
		
		texture.Apply(false);
	}


	
	/// <summary>
	/// Returns the smallest power of two not below n within 1 to 4096, e.g. 600 gives 1024 and 512
	/// stays 512; zero or less gives 1.
	/// </summary>
	protected int GetNextHighestPOT(int n)
	{
		// correctly aligned, for max arguments of 1-4096

		if (n > 2048)
		{
			return 4096;
		}
		else if (n > 1024)
		{
			return 2048;
		}
		else if (n > 512)
		{
			return 1024;
		}
		else if (n > 256)
		{
			return 512;
		}
		else if (n > 128)
		{
			return 256;
		}
		else if (n > 64)
		{
			return 128;
		}
		else if (n > 32)
		{
			return 64;
		}
		else if (n > 16)
		{
			return 32;
		}
		else if (n > 8)
		{
			return 16;
		}
		else if (n > 4)
		{
			return 8;
		}
		else if (n > 2)
		{
			return 4;
		}
		else if (n > 1)
		{
			return 2;
		}

		return 1;
	}
}
