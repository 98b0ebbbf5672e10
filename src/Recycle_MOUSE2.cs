/*
 * Draws the mouse-pointer texture and moves it to the pointer on every draw, keeping its local X/Y
 * and world wX/wY consistent with the parent; the 10-pixel offset centres the 20x20 size its
 * callers give it.
 */
using UnityEngine;

public class Recycle_MOUSE2 : TextureWindow
{
    public Recycle_MOUSE2(int x, int y, int w, int h, string name) : base(x, y, w, h, name)
    {
        guiTexture.texture = WA.S.mousePointerAsset;
    }

    protected override bool HandleDraw(EventData eventData)
    {
        X = (int)eventData.pos.x - parent.wX;
        Y = (int)eventData.pos.y - parent.wY;

        wX = X + parent.wX;
        wY = Y + parent.wY;

        guiTexture.pixelInset = new Rect(eventData.pos.x - 10, eventData.pos.y - 10, W, H);

        return true;
    }
}
