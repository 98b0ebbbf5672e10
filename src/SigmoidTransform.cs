/*
 * Turns a Transform between two rotations over duration seconds with an eased slerp. The
 * constructor snaps the Transform to the start rotation. StartForward or StartBackward records the
 * current time, and DoFrame must then be called each frame to apply the rotation and update the
 * end flags. The two start methods clear each other's flag, so only one direction runs at a time.
 */
using UnityEngine;

public class SigmoidTransform
{
    public Transform transform;
    protected Quaternion startQuaternion;
    protected Quaternion stopQuaternion;
    protected float duration;
    protected float startTime;
    protected bool atBeginning;
    protected bool atEnd;
    protected bool goingForward;
    protected bool goingBackward;
    
    public SigmoidTransform (Transform _transform, Quaternion _startQuaternion, Quaternion _stopQuaternion, float _duration)
    {
        transform = _transform;
        startQuaternion = _startQuaternion;
        stopQuaternion = _stopQuaternion;
        duration = _duration;
        
        transform.rotation = startQuaternion;
        
        atBeginning = true;
        atEnd = false;
        
        goingForward = false;
        goingBackward = false;
    }
    
    public void StartForward ()
    {
        startTime = Time.time;
        goingForward = true;
        goingBackward = false;
    }
    
    public void StartBackward ()
    {
        startTime = Time.time;
        goingForward = false;
        goingBackward = true;
    }
    
    public bool IsAtBeginning ()
    {
        return atBeginning;
    }
    
    public bool IsAtEnd ()
    {
        return atEnd;
    }
    
    public bool IsMoving ()
    {
        return goingForward || goingBackward;
    }
    
    public float DoFrame ()
    {
        // Before any start call startTime is 0, so t is clamped to 1 and an idle transform reports
        // 1 without moving.
        float t = (Time.time - startTime) / duration;
        if (t < 0) {
            t = 0;
        }
        if (t > 1) {
            t = 1;
        }
        t = Sigmoid (t);
        
        if (goingForward) {
            transform.rotation = Quaternion.Slerp (startQuaternion, stopQuaternion, t);
            // The exact comparison holds because t is clamped to 1 and Sigmoid(1) works out to
            // exactly 1.
            if (t == 1) {
                goingForward = false;
                goingBackward = false;
                atBeginning = false;
                atEnd = true;
            }
        }
        
        if (goingBackward) {
            transform.rotation = Quaternion.Slerp (stopQuaternion, startQuaternion, t);
            if (t == 1) {
                goingForward = false;
                goingBackward = false;
                atBeginning = true;
                atEnd = false;
            }
        }
        
        return t;
    }
    
    // This is more like a SmoothInterpolation than a sigmoid, because the plateaus are really tiny.
    protected float Sigmoid (float x)
    {
        float retVal = 0;
        
        // About how long to plateau during beginning or end
        float PLATEAU = 0.5f;
        // The curve is 2x² below 0.5 and 1 − 2(1 − x)² above it: 0.25 gives 0.125, 0.5 gives 0.5
        // and 0.75 gives 0.875.
        if (x < 0.5f) {
            // Left hand side, the descending tangent
            float t = x / PLATEAU;
            t /= 2;
            t = t * t * 2;
            retVal = t * PLATEAU;
        } else if (x > 0.5f) {
            // Right hand side, the ascending tangent
            float t = (1 - (x - (1 - PLATEAU)) * 2) / 2;
            t = t * t;
            t = (1-t - 0.75f) * 2;
            retVal = t * PLATEAU + (1 - PLATEAU) - PLATEAU / 2;
        } else {
            // middle
            retVal = x - PLATEAU * 0.5f;	
        }
        
        return retVal / (1 - PLATEAU);
    }
}
