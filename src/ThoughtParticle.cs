using UnityEngine;

//A single Thought can be positioned anywhere on the screen. Like a sine wave, it uses a normalized offset from the cloud u,v axes, and has a size, time, and color.
public partial class ThoughtParticle
{
	//These are in real screen. Determine your own srtarting position from global coordinates.
	public Vector3 lowerLft, forward, up, right;

	//These use [0,1), if done, then reset.
	public Vector3 offsetStart, offsetEnd;
	public float sizeStart;
	public float sizeEnd;

	public float duration;
	public Color color;

	//record when it got drawn
	public float startTime;

	public bool zTest;



	/////////////////////////////////
	///   Protected
	/////////////////////////////////

	protected Vector3 extents;

	//an x,y vector
	protected float nx1, ny1;
	protected float angleInRadians;
	protected float len1, oneOverLen1;

	public ThoughtParticle() { 	_ThoughtParticle(); }
	public int DoPostRenderFrame() { return _DoPostRenderFrame(); }
	public void Restart() { startTime = Time.time; }
	public void SetExtents(Vector3 _extents) { extents = _extents; }
	public void SetNormalizedRotationRoute() { _SetNormalizedRotationRoute(); }
	
	//need rotation from normalizedOffset1 to normalizedOffset2: unnormalized into extents, also rotation values
	//  by using normalized source vectors, you enforce a criteria of 180 degree max rotation. 
	protected int _DoPostRenderFrame(){
		/////Time: End|Change|None
		float factor = (Time.time - startTime) / duration;
		if (factor < 0) { factor = 0; }
		if (factor > 1) { factor = 1; }

		/////Round: Calculate Circular Rotation (x1,y1)*angle
		float cosAngle = Mathf.Cos( -angleInRadians * factor );
		float sinAngle = Mathf.Sin( -angleInRadians * factor );
		float newX = cosAngle*nx1 + sinAngle*ny1;
		float newY = -sinAngle*nx1 + cosAngle*ny1;

		/////Unnormalize: Into extents correct scale
		newX = ((newX + 1.0f) / 2.0f) * extents.x; //[0 - extents.x]
		newY = ((newY + 1.0f) / 2.0f) * extents.y; //[0 - extents.y]

		/////Position: Move pure vector in cloud direction
		Vector3 pos = lowerLft - right*newX + up*newY; //upper motion hopefully
	

		float size = Mathf.Lerp(sizeStart, sizeEnd, factor);

		float alpha = 1;
		// Fades in over the first quarter and out over the last; at factor 0.875 alpha is 0.5, and
		// it is then scaled by the cloud-wide alpha.
		if(factor <= 0.25f) { 
			alpha = factor / 0.25f; 
		} 
		if(factor >= 0.75f){ 
			alpha = 1 - ((factor - 0.75f) / 0.25f);
		}
		if(alpha < 0) alpha = 0; if(alpha > 1) alpha = 1;
		color.a = alpha * DrawThoughtCloud_PS.thoughtCloudAlpha;


		//create textures and depth
		//pos = pointInScreenSpace
		Vector3 lft = pos - up*(size/2) + right*(size/2) - forward*0.1f;
		Vector3 top = lft + up*size;
		Vector3 topRight = top - (right*size);
		Vector3 btm = topRight - (up*size);

		GL.Color(color);
		// The vertex order top, topRight, lft, btm makes the strip two triangles; reordering it
		// twists the quad.
		GL.TexCoord2(0,1); GL.Vertex(top);
		GL.TexCoord2(1,1); GL.Vertex(topRight);
		GL.TexCoord2(0,0); GL.Vertex(lft);
		GL.TexCoord2(1,0); GL.Vertex(btm);

		// Reports completion only once factor is clamped to 1.
		if(factor < 1) 	{ return 0; }
		return 1;
	}

	protected void _SetNormalizedRotationRoute() {
		//convert offset to (-1,1)
		nx1 = offsetStart.x / extents.x; nx1 *= 2; nx1 -= 1;
		ny1 = offsetStart.y / extents.y; ny1 *= 2; ny1 -= 1;
		
		float nx2 = offsetEnd.x / extents.x; nx2 *= 2; nx2 -= 1;
		float ny2 = offsetEnd.y / extents.y; ny2 *= 2; ny2 -= 1;
		
		//normalize
		if(nx1 < -1) nx1 = -1; if(nx1 > 1) nx1 = 1;
		if(ny1 < -1) ny1 = -1; if(ny1 > 1) ny1 = 1;
		
		if(nx2 < -1) nx2 = -1; if(nx2 > 1) nx2 = 1;
		if(ny2 < -1) ny2 = -1; if(ny2 > 1) ny2 = 1;
		
		
		//angle between vector and cross-product, with the z vector
		Vector3 v1 = new Vector3(nx1, ny1, 0);
		Vector3 v2 = new Vector3(nx2, ny2, 0);
		
		len1 = v1.magnitude;
		// Clamped so oneOverLen1 stays finite when the start point sits at the cloud center.
		if(len1 < 0.01f) { len1 = 0.01f; }
		oneOverLen1 = 1.0f / len1;


		Vector3 crossProduct = Vector3.Cross(v1, v2);
		
		//inverted images here
		angleInRadians = Mathf.Atan2(crossProduct.z, Vector3.Dot(v1, v2));
		if(angleInRadians < 0) { angleInRadians += 2*Mathf.PI; }

	}
}
