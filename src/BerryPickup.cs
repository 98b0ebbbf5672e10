/*
 * Draws a short flash at a point. Each post-render call draws a textured square that grows from
 * len to len + growth and fades out over duration seconds, and returns 1 once that time has
 * passed. All instances share one material, built on first use.
 */
using UnityEngine;

public class BerryPickup
{
    protected Vector3 location;

    protected float startTime;
    protected float duration=0.2f;
    protected Vector3 up;
    protected Vector3 right;
    protected Vector3 middle;

    protected Texture2D flash;
    protected float len=1;
    protected float growth=3;
    protected Color color;

    private static Material sharedFlashMaterial;
    protected Material FlashMaterial = GetSharedFlashMaterial();

    /// <summary>
    /// The material is created lazily and kept in a static field, so all instances share one
    /// shader.
    /// </summary>
    private static Material GetSharedFlashMaterial()
    {
        if(sharedFlashMaterial == null)
        {
            sharedFlashMaterial = new Material("Shader \"Hidden/BerryPickupMaterial\" {SubShader {    Pass {        Blend SrcAlpha OneMinusSrcAlpha        ZWrite Off\t\t Cull Off\t\t Lighting Off\t\t BindChannels\t\t {\t\t\t Bind \"Vertex\", vertex\t\t\t Bind \"TexCoord\", texcoord\t\t\t Bind \"Color\", color\t\t }        SetTexture [_BerryPickupMaterialTexture] { combine texture * primary}    }}}");
        }
        return sharedFlashMaterial;
    }


    public BerryPickup(Vector3 _location,Texture2D _flash)
    {
        startTime = Time.time;
        location = _location;
        flash = _flash;

        Vector3 btwn;
        btwn = Camera.main.transform.position - location;
        Vector3 diff;
        diff = btwn.normalized;

        up = Vector3.up;
        // right is perpendicular to world up and the direction to the camera at creation, so the
        // quad turns toward the camera only around the vertical axis.
        right = Vector3.Cross(up,diff).normalized;
        middle = location;
        color = Color.white;

    }
    // returns 1 if done, 0 if not
    public int DoPostRenderFrame()
    {
        // The shader reads this global texture name in its SetTexture stage.
        Shader.SetGlobalTexture("_BerryPickupMaterialTexture",flash);
        if(FlashMaterial.SetPass(0))
        {
        GL.PushMatrix();
        GL.Begin(GL.TRIANGLE_STRIP);
        float t;
        // For example, at 0.1 s t is 0.5, so the square is 2.5 units wide and half transparent.
        t = Mathf.Clamp01((Time.time - startTime)/duration); //0.0f -> 1.0f
        float h;
        h = len + t*growth;
        Vector3 one;
        Vector3 two;
        Vector3 three;
        Vector3 four;
        one = middle + right*h/2.0f - up*h/2.0f;
            two = one + up*h;
        three = two - right*h;
            four = three - up*h;
        color.a = 1 - t;
        GL.Color(color);
        GL.TexCoord2(1,1);       
        GL.Vertex(two);
        GL.TexCoord2(0,1);      
        GL.Vertex(three);
        GL.TexCoord2(1,0);      
        GL.Vertex(one);
        GL.TexCoord2(0,0);
        GL.Vertex(four);

        GL.End();
        GL.PopMatrix();
        }

        // The result depends only on elapsed time, so 1 is returned even when SetPass fails and
        // nothing is drawn.
        if(Time.time-startTime>=duration)
        {
            return(1);
        }
        return(0);
    }

}
