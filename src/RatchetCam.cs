using UnityEngine;

/// <summary>
/// Turns the player on the whack ring's wheel, which the camera follows. While the mouse moves
/// sideways the player turns at the Whack's turnRate; otherwise it ratchets round (at ratchetSpeed)
/// to the nearest of the Whack's ratchetRotations, one per hole, or to the active goober's hole
/// while a goober is being caught. GetCurrentIdx is the hole the player faces most nearly.
/// </summary>
class RatchetCam
{
    protected float yaw;
    protected int currentIdx;

    public RatchetCam()
    {
        currentIdx = -1;
    }

    public void Init(Scratch player)
    {
        yaw = player.GetRotation().eulerAngles.y;
    }

    public void DoFrame(Scratch player, Whack whack, int activeIdx)
    {
        float bestAngle = 360.0f;
        for (int i = 0; i < whack.ratchetRotations.Length; i++)
        {
            float angle = Quaternion.Angle(Quaternion.Euler(0.0f, yaw, 0.0f), whack.ratchetRotations[i].transform.rotation);
            if (angle < bestAngle)
            {
                bestAngle = angle;
                currentIdx = i;
            }
        }

        float input = Input.GetAxis("Mouse X");
        if (activeIdx < 0 && input != 0.0f)
        {
            yaw += input * whack.turnRate * Time.deltaTime;
        }
        else
        {
            int target = (activeIdx < 0) ? currentIdx : activeIdx;
            yaw = Mathf.LerpAngle(yaw, whack.ratchetRotations[target].transform.eulerAngles.y, whack.ratchetSpeed * Time.deltaTime);
        }

        player.SetRotation(Quaternion.Euler(0.0f, yaw, 0.0f));
    }

    public int GetCurrentIdx()
    {
        return currentIdx;
    }
}
