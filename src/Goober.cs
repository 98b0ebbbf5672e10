using UnityEngine;

/// <summary>
/// A goober of the whack ring, living in the hole under its start location. DoBorn raises it,
/// DoWhack squashes it, DoSpitDie sinks it and DoDie drops it straight back into its hole. DoFrame
/// moves it and returns 1 on the frame its sinking finishes, 2 on the frame its whack finishes, and
/// 0 otherwise.
/// </summary>
class Goober
{
    protected const float HOLE_DEPTH = 3.0f;
    protected const float MOVE_TIME = 0.5f;

    protected GameObject gooberGameObject;
    protected Vector3 upPosition;
    protected Vector3 downPosition;
    protected Vector3 sinkFrom;

    protected int mode;
    /*
    0 in the hole
    1 rising
    2 up
    3 being whacked
    4 sinking
    5 whacked
    */
    protected float modeStartTime;

    public Goober(GameObject startLocation, int idx)
    {
        upPosition = startLocation.transform.position;
        downPosition = upPosition - new Vector3(0.0f, HOLE_DEPTH, 0.0f);

        gooberGameObject = GameObject.CreatePrimitive(PrimitiveType.Capsule);
        gooberGameObject.name = "Goober" + idx;
        gooberGameObject.active = false;
        DoDie();
    }

    public void Activate()
    {
        gooberGameObject.active = true;
    }

    public void Deactivate()
    {
        gooberGameObject.active = false;
    }

    public bool IsActive()
    {
        return gooberGameObject.active;
    }

    public void DoBorn()
    {
        SetMode(1);
    }

    public void DoWhack()
    {
        SetMode(3);
    }

    public void DoSpitDie()
    {
        sinkFrom = gooberGameObject.transform.position;
        SetMode(4);
    }

    public void DoDie()
    {
        SetMode(0);
        gooberGameObject.transform.position = downPosition;
        gooberGameObject.transform.localScale = Vector3.one;
    }

    public int DoFrame()
    {
        float frac = Mathf.Clamp01((Time.time - modeStartTime) / MOVE_TIME);
        Transform t = gooberGameObject.transform;

        if (mode == 1)
        {
            t.position = Vector3.Lerp(downPosition, upPosition, frac);
            if (frac == 1.0f) mode = 2;
        }
        else if (mode == 3)
        {
            // Squashed to half its height.
            t.localScale = new Vector3(1.0f, 1.0f - 0.5f * frac, 1.0f);
            if (frac == 1.0f)
            {
                mode = 5;
                return 2;
            }
        }
        else if (mode == 4)
        {
            t.position = Vector3.Lerp(sinkFrom, downPosition, frac);
            if (frac == 1.0f)
            {
                mode = 0;
                return 1;
            }
        }
        return 0;
    }

    protected void SetMode(int _mode)
    {
        mode = _mode;
        modeStartTime = Time.time;
    }
}
