/*
 * Runs one collectable sphere through its life: launched from a parent, falling to a hover height,
 * picked up when it overlaps GB.scratchWrapper, then thrown either freely under physics or along a
 * Bezier curve at a target. DoFrame is the per-frame driver. It advances a mode state machine and
 * returns a code the caller acts on: 3 asks for a relaunch, 1 means held and throwable, 2 means
 * finished or hiding, and 4 marks a 30 second timeout. LaunchSphere and the two ThrowSphere
 * overloads set the mode and timing fields that DoFrame later reads. The counts in GameHUD_Pickups
 * are shared by every sphere and set the number each sphere voices.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class CollectableSphere
{
    protected GameObject originalSphere;
    protected GameObject sphere;
    protected int timesee;
    /// <summary>
    /// Modes used in this class: -1 is idle and hidden, 1 is hiding after a pickup, 2 is held, 3 is
    /// a free throw, 4 is a Bezier throw, 5 means the target was hit and the object destroyed, and
    /// 6 is hiding after a timeout.
    /// </summary>
    protected int mode; //0 = floating
    protected FactFloater factFloater;
    protected FactFloater factFloater2;
    protected float launchTime;
    protected float startTime;
    protected float throwTime;
    protected bool ignoreCollision;
    protected int numberToVoice;
    protected GameObject numberBillboard;
    protected AudioUtils_script audioUtilsScript;
    protected TABezier bezier;
    protected Vector3[] cps;
    protected float throwStopEarlyTime;
    protected FactTiles factTiles;
    protected BerrySplat berrySplat;
    protected Vector3 throwStartLocation;
    protected Vector3 throwStopLocation;
    protected float throwDuration;
    protected Vector3 height;
    protected float yHeight;
    protected bool hovering;
    protected float hoverStartTime;
    /// <summary>
    /// Copied from LevelControl_script.currentBasket at construction; the values 2, 3 and 4 pick a
    /// per-level hook that runs while hovering.
    /// </summary>
    protected int sphereType;
    protected float rotationFactor;
    protected float hoverFactor;

    /// <summary>
    /// Works on its own hidden instance of orig, and mode -1 makes the first DoFrame return 3 so
    /// the caller launches it. The y of _height is the level at or below which a falling sphere
    /// starts to hover.
    /// </summary>
    public CollectableSphere(GameObject orig, int _timesee, GameObject _numberBillboard, Vector3 _height)
    {
        numberBillboard = _numberBillboard;
        originalSphere = orig;
        sphere = (GameObject)UnityEngine.Object.Instantiate(originalSphere);
        sphere.SetActiveRecursively(false);
        hovering = false;
        height = _height;
        yHeight = height.y;
        timesee = _timesee;
        mode = -1;
        ignoreCollision = false;
        audioUtilsScript = sphere.GetComponent<AudioUtils_script>();
        sphereType = LevelControl_script.currentBasket;
        CalculateHoverVariables();
    }

    public int DoFrame()
    {
        if (mode == -1)
        {
            return 3;
        }
        int retVal = 0;
        if (mode == 0)
        {
            // For two seconds after launch the sphere grows, and its collision with
            // GB.scratchWrapper's collider is switched off once. ignoreCollision is cleared again
            // only when a timed-out sphere finishes hiding.
            if (Time.time - launchTime < 2f)
            {
                ScaleUp();
                if (!ignoreCollision)
                {
                    Physics.IgnoreCollision(sphere.GetComponent<SphereCollider>(), GB.scratchWrapper.collider);
                    ignoreCollision = true;
                }
            }
            if (!hovering)
            {
                // Hovering starts only while the sphere is falling and no more than 0.1 above the
                // hover height. The body becomes kinematic and the current y is kept as the centre
                // of the bob.
                if (CheckHeight())
                {
                    hovering = true;
                    sphere.rigidbody.isKinematic = true;
                    yHeight = sphere.transform.position.y;
                    hoverStartTime = Time.time;
                }
            }
            else
            {
                // The sphere bobs up to 0.1 around the stored height, with a period of hoverFactor
                // seconds. Example: with hoverFactor 1.2, 0.3 s into the hover hoverPercent is
                // 0.25, so the offset is sin(π/2)·0.1 = 0.1 below the centre.
                float hoverPercent = (Time.time - hoverStartTime) / hoverFactor;
                float yOffset = Mathf.Sin(6.2831855f * hoverPercent) * 0.1f;
                sphere.transform.Rotate(0, rotationFactor * Time.deltaTime, 0);
                Vector3 v = sphere.transform.position;
                v.y = yHeight;
                v.y -= yOffset;
                sphere.transform.position = v;
                if (sphereType == 2)
                {
                    Level2AI();
                }
                else if (sphereType == 3)
                {
                    Level3AI();
                }
                else if (sphereType == 4)
                {
                    Level4AI();
                }
            }
            // A pickup raises the shared count first, so the voiced number is timesee times the
            // new count; with timesee 4 the third pickup gives 12. With no pickup, the sphere
            // times out 30 s after launch, returns 4 on that one frame and moves to mode 6.
            if (CheckForSphereScratchCollision())
            {
                mode = 1;
                startTime = Time.time;
                GameHUD_Pickups.numPickedUp++;
                numberToVoice = timesee * GameHUD_Pickups.numPickedUp;
                factFloater = new FactFloater(numberToVoice, numberBillboard, sphere.transform.position + Vector3.up * 1f, 5f);
                AudioSource.PlayClipAtPoint(SndC.C.pickup2, Camera.main.transform.position);
                retVal = 1;
                if (GameHUD_Pickups.AllPickupUp())
                {
                    AudioSource.PlayClipAtPoint(SndC.C.enoughPickups, Camera.main.transform.position);
                }
            }
            else if (Time.time - launchTime > 30f)
            {
                retVal = 4;
                mode = 6;
                startTime = Time.time;
            }
        }
        else if (mode == 1)
        {
            // In mode 1, DoFrame returns 0 until the sphere is hidden, so the sphere is not
            // reported as throwable before then. Mode 2 then returns 1 on every frame until a
            // throw changes the mode.
            if (FadeOut() == 1)
            {
                mode = 2;
                retVal = 1;
                audioUtilsScript.PlayNumber(numberToVoice);
                AudioSource.PlayClipAtPoint(SndR.R.eyePickup, sphere.transform.position);
            }
        }
        else if (mode == 2)
        {
            retVal = 1;
        }
        else if (mode == 3)
        {
            // A free throw stays in mode 3, and after two seconds it returns 3 on every frame
            // until the caller relaunches it.
            if (Time.time - throwTime > 2f)
            {
                retVal = 3;
            }
            else
            {
                retVal = 0;
            }
        }
        else if (mode == 4)
        {
            // Progress along the curve is the elapsed time over throwDuration, clamped to 0..1.
            // The throw ends once progress reaches throwStopEarlyTime, which comes before the
            // curve's end point when that value is below 1.
            float percent = (Time.time - throwTime) / throwDuration;
            if (percent < 0f)
            {
                percent = 0f;
            }
            if (percent > 1f)
            {
                percent = 1f;
            }
            sphere.transform.position = bezier.Eval(cps, percent);
            if (percent >= throwStopEarlyTime)
            {
                sphere.active = false;
                // numPickedUp is raised here to undo the decrement in ThrowSphere, and numThrown
                // sets the voiced number; with timesee 4 the second hit gives 8. A floater that is
                // still animating moves to factFloater2 so both keep running. Once the object is
                // destroyed, mode 5 returns 2 from then on.
                GameHUD_Pickups.numPickedUp++;
                GameHUD_Pickups.numThrown++;
                if (factFloater != null)
                {
                    factFloater2 = factFloater;
                }
                numberToVoice = timesee * GameHUD_Pickups.numThrown;
                factFloater = new FactFloater(numberToVoice, numberBillboard, sphere.transform.position, 3f);
                audioUtilsScript.PlayNumber(numberToVoice);
                factTiles.SetHit();
                mode = 5;
                retVal = 2;
                bezier = null;
                berrySplat = new BerrySplat(sphere.transform.position);
                AudioSource.PlayClipAtPoint(SndR.R.snakeHit, sphere.transform.position);
                UnityEngine.Object.Destroy(sphere);
            }
        }
        else if (mode == 5)
        {
            retVal = 2;
        }
        else if (mode == 6)
        {
            // A timed-out sphere returns 2 while hiding, then returns 3 with mode back at -1 so
            // the caller relaunches it.
            if (FadeOut() == 1)
            {
                retVal = 3;
                mode = -1;
                ignoreCollision = false;
            }
            else
            {
                retVal = 2;
            }
        }
        // Floaters are stepped in every mode and dropped once their DoFrame returns a positive
        // value.
        if (factFloater != null)
        {
            if (factFloater.DoFrame() > 0)
            {
                factFloater = null;
            }
        }
        if (factFloater2 != null)
        {
            if (factFloater2.DoFrame() > 0)
            {
                factFloater2 = null;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Hides the sphere and returns 1 once 0.05 s have passed since startTime. Before that it
    /// returns 0 and changes nothing.
    /// </summary>
    protected int FadeOut()
    {
        float percent = (Time.time - startTime) / 0.05f;
        if (percent < 0f)
        {
            percent = 0f;
        }
        if (percent > 1f)
        {
            percent = 1f;
        }
        if (percent >= 1f)
        {
            sphere.SetActiveRecursively(false);
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// The scale grows linearly from 0.25 to full size over the first second after launch and then
    /// holds; at 0.5 s it is 0.625.
    /// </summary>
    protected void ScaleUp()
    {
        float t = Time.time - launchTime;
        if (t < 0f)
        {
            t = 0f;
        }
        if (t > 1f)
        {
            t = 1f;
        }
        float scale = 0.25f + 0.75f * t;
        sphere.transform.localScale = new Vector3(1f, 1f, 1f) * scale;
    }

    /// <summary>
    /// Places the sphere 2 above the parent with a random yaw and ignores collision with the
    /// parent's collider. It then pushes the sphere with forward and up parts of 0.8 to 1.8 each,
    /// scaled by 500 to 1000. The hover period and spin are re-rolled, and the 0.25 scale matches
    /// the start of ScaleUp.
    /// </summary>
    public void LaunchSphere(Transform parentTransform)
    {
        sphere.transform.position = parentTransform.position + Vector3.up * 2f;
        sphere.transform.rotation = Quaternion.identity;
        sphere.transform.Rotate(0, (float)UnityEngine.Random.Range(0, 360), 0);
        sphere.SetActiveRecursively(true);
        hovering = false;
        yHeight = height.y;
        GameObject obj = parentTransform.gameObject;
        Physics.IgnoreCollision(obj.collider, sphere.collider);
        Vector3 v = sphere.transform.TransformDirection(Vector3.forward * (0.8f + UnityEngine.Random.value)) + Vector3.up * (0.8f + UnityEngine.Random.value);
        sphere.rigidbody.isKinematic = false;
        sphere.rigidbody.freezeRotation = true;
        sphere.rigidbody.velocity = Vector3.zero;
        sphere.rigidbody.AddForce(v * (500f + 500f * UnityEngine.Random.value));
        launchTime = Time.time;
        CalculateHoverVariables();
        sphere.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        mode = 0;
        AudioSource.PlayClipAtPoint(SndR.R.eyeLaunch, Camera.main.transform.position);
    }

    /// <summary>
    /// Sends the sphere off from an offset of (1.5, 1.75, -1) in GB.scratchWrapper's local space,
    /// with local velocity (20, 20, 0). A collider and rigidbody are added first if the object
    /// lacks them, and numPickedUp drops because the sphere leaves the hold.
    /// </summary>
    public void ThrowSphere()
    {
        if (sphere.collider == null)
        {
            sphere.AddComponent(typeof(SphereCollider));
        }
        if (sphere.rigidbody == null)
        {
            sphere.AddComponent(typeof(Rigidbody));
        }
        sphere.SetActiveRecursively(true);
        hovering = false;
        sphere.rigidbody.isKinematic = false;
        sphere.transform.position = GB.scratchWrapper.transform.position + GB.scratchWrapper.transform.TransformDirection(new Vector3(1.5f, 1.75f, -1f));
        sphere.transform.rotation = GB.scratchWrapper.transform.rotation;
        sphere.rigidbody.velocity = GB.scratchWrapper.transform.TransformDirection(new Vector3(20, 20, 0));
        sphere.rigidbody.useGravity = true;
        sphere.rigidbody.drag = 0;
        throwTime = Time.time;
        GameHUD_Pickups.numPickedUp--;
        mode = 3;
        sphere.audio.PlayOneShot(SndC.C.ballSwoosh);
    }

    /// <summary>
    /// Reuses the free throw for position and counters, then makes the body kinematic so only the
    /// curve moves it.
    /// </summary>
    public void ThrowSphere(GameObject _target, FactTiles _factTiles)
    {
        throwStopLocation = _target.transform.position;
        factTiles = _factTiles;
        ThrowSphere();
        sphere.rigidbody.isKinematic = true;
        throwStartLocation = sphere.transform.position;
        float throwDistance = (throwStartLocation - throwStopLocation).magnitude;
        // The duration is the distance over 20, and the stop point moves later as the distance
        // grows, capped at 1. It is 0.65 at 10 units, 0.75 at 15, and 1 at 30 or more.
        throwDuration = throwDistance / 20f;
        throwStopEarlyTime = 0.65f + (throwDistance - 10f) / 10f * 0.2f;
        if (throwStopEarlyTime > 1f)
        {
            throwStopEarlyTime = 1f;
        }
        mode = 4;
        bezier = new TABezier();
        // a and d are the end points. b sits 85% of the way along the line and c sits above d,
        // each raised by a quarter of the distance along the vertical perpendicular to the throw
        // direction, so the path arcs up and drops onto the target.
        Vector3 a = throwStartLocation;
        Vector3 d = throwStopLocation;
        float parabolaHeight = (d - a).magnitude;
        Vector3 towards = (d - a).normalized;
        Vector3 right = Vector3.Cross(Vector3.up, towards).normalized;
        Vector3 up = Vector3.Cross(towards, right).normalized;
        Vector3 b = Vector3.Lerp(a, d, 0.85f) + up * parabolaHeight / 4f;
        Vector3 c = d + up * parabolaHeight / 4f;
        cps = new Vector3[] { a, b, c, d };
    }

    /// <summary>
    /// Tests the sphere against three volumes set above GB.scratchWrapper's position. They are a
    /// cylinder of radius 0.8 and height 1.4 centred 1.5 up (covering 0.8 to 2.2), and spheres of
    /// radius 0.8 centred 0.8 and 2.2 up. The sphere's own radius comes from its SphereCollider.
    /// </summary>
    protected bool CheckForSphereScratchCollision()
    {
        //Simplified collision detection for hitting the head, body, and tail
        Vector3 a = sphere.transform.position;
        Vector3 b = GB.scratchWrapper.transform.position + Vector3.up * 2.2f;
        Vector3 c = GB.scratchWrapper.transform.position + Vector3.up * 0.8f;
        Vector3 d = GB.scratchWrapper.transform.position + Vector3.up * 1.5f;
        float radius = 0.8f;

        float radius2 = ((SphereCollider)sphere.collider).radius;
        if (SphereCylinderCollision(a, radius2, d, 1.4f, radius))
        {
            return true;
        }
        if (SphereSphereCollision(a, radius2, c, radius))
        {
            return true;
        }
        if (SphereSphereCollision(a, radius2, b, radius))
        {
            return true;
        }

        return false;
    }

    protected bool SphereSphereCollision(Vector3 s1, float r1, Vector3 s2, float r2)
    {
        float distance = (s1 - s2).magnitude;
        if (distance <= r1 + r2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// First rejects the sphere when its vertical span misses the cylinder's span, then compares
    /// the horizontal distance between centres with the summed radii. Example: a cylinder at y 1.5
    /// with height 1.4 has its top at 2.2, so a sphere of radius 0.5 at y 2.8 has its bottom at 2.3
    /// and misses.
    /// </summary>
    protected bool SphereCylinderCollision(Vector3 s1, float r1, Vector3 cyl, float cylHgt, float cylRad)
    {
        if (s1.y - r1 > cyl.y + cylHgt / 2)
        {
            return false;
        }
        if (s1.y + r1 < cyl.y - cylHgt / 2)
        {
            return false;
        }
        Vector3 s2 = s1 - cyl;
        s2.y = 0;
        if (s2.magnitude <= r1 + cylRad)
        {
            return true;
        }
        return false;
    }

    protected bool CheckHeight()
    {
        Vector3 vel = sphere.rigidbody.velocity;
        if (vel.y < 0f)
        {
            if (sphere.transform.position.y < height.y + 0.1f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// hoverFactor falls between 1 and 1.4 seconds, and the spin is 45 to 90 degrees per second in
    /// a randomly chosen direction.
    /// </summary>
    protected void CalculateHoverVariables()
    {
        hoverFactor = 1f + 0.4f * UnityEngine.Random.value;
        if (UnityEngine.Random.value > 0.5f)
        {
            rotationFactor = 45f + 45f * UnityEngine.Random.value;
        }
        else
        {
            rotationFactor = -45f + -45f * UnityEngine.Random.value;
        }
    }

    protected void Level2AI()
    {
    }

    protected void Level3AI()
    {
    }

    protected void Level4AI()
    {
    }
}
