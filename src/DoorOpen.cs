/*
 * Slides a pair of level doors open. The constructor picks the door objects and marker positions
 * by LevelControl_script.currentBasket (1 to 5). Open stamps the start time, and Update then moves
 * both doors from a shared start point to their own end points over 5 seconds, reporting true once
 * open.
 */
using System.Xml.Serialization;
using UnityEngine;

public class DoorOpen_script
{
}

public class DoorOpen
{
    protected bool isOpen;
    protected float doorStartTime;
    protected GameObject doorLeft;
    protected GameObject doorRight;
    protected Vector3 doorStart;
    protected Vector3 doorLeftEnd;
    protected Vector3 doorRightEnd;

    /// <summary>
    /// For any basket value outside 1 to 5 the constructor only logs, leaving the door objects
    /// unset.
    /// </summary>
    public DoorOpen()
    {
        isOpen = false;
        if(LevelControl_script.currentBasket == 1){
            doorLeft = GameObject.Find("Lt_doorA_c_");
            doorRight = GameObject.Find("Rt_doorA_c_");
            doorStart = GameObject.Find("DoorA_Start").transform.position;
            doorLeftEnd = GameObject.Find("Lt_DoorA_End").transform.position;
            doorRightEnd = GameObject.Find("Rt_DoorA_End").transform.position;
        }else if(LevelControl_script.currentBasket == 2){
            doorLeft = GameObject.Find("Lt_doorB_c_");
            doorRight = GameObject.Find("Rt_doorB_c_");
            doorStart = GameObject.Find("DoorB_Start").transform.position;
            doorLeftEnd = GameObject.Find("Lt_DoorB_End").transform.position;
            doorRightEnd = GameObject.Find("Rt_DoorB_End").transform.position;
        }else if(LevelControl_script.currentBasket == 3){
            doorLeft = GameObject.Find("Lt_doorC_c_");
            doorRight = GameObject.Find("Rt_doorC_c_");
            doorStart = GameObject.Find("DoorC_Start").transform.position;
            doorLeftEnd = GameObject.Find("Lt_DoorC_End").transform.position;
            doorRightEnd = GameObject.Find("Rt_DoorC_End").transform.position;
        }else if(LevelControl_script.currentBasket == 4){
            doorLeft = GameObject.Find("Lt_doorD_c_");
            doorRight = GameObject.Find("Rt_doorD_c_");
            doorStart = GameObject.Find("DoorD_Start").transform.position;
            doorLeftEnd = GameObject.Find("Lt_DoorD_End").transform.position;
            doorRightEnd = GameObject.Find("Rt_DoorD_End").transform.position;
        } else if (LevelControl_script.currentBasket == 5)
        {
            doorLeft = GameObject.Find("Lt_doorE_c_");
            doorRight = GameObject.Find("Rt_doorE_c_");
            doorStart = GameObject.Find("DoorE_Start").transform.position;
            doorLeftEnd = GameObject.Find("Lt_DoorE_End").transform.position;
            doorRightEnd = GameObject.Find("Rt_DoorE_End").transform.position;
        }
        else
        {
            Debug.Log("DoorOpen_script -- LevelControl_script.currentBasket is Invalid: " + LevelControl_script.currentBasket);
        }
    }

    /// <summary>
    /// Progress is the time since Open over 5, clamped to 0..1, so at 2 s both doors are 40% of the
    /// way. At 1 the doors snap to their end points, and later calls return true without moving
    /// them. Progress is measured from doorStartTime, so Open must come first; without it the start
    /// time is 0.
    /// </summary>
    public bool Update()
    {
        if (isOpen)
        {
            return isOpen;
        }
        float slidePercent = (Time.time - doorStartTime) / 5f;
        if (slidePercent < 0f)
        {
            slidePercent = 0f;
        }
        if (slidePercent > 1f)
        {
            slidePercent = 1f;
        }
        if (slidePercent == 1f)
        {
            doorLeft.transform.position = doorLeftEnd;
            doorRight.transform.position = doorRightEnd;
            isOpen = true;
        }
        else
        {
            doorLeft.transform.position = Vector3.Lerp(doorStart, doorLeftEnd, slidePercent);
            doorRight.transform.position = Vector3.Lerp(doorStart, doorRightEnd, slidePercent);
        }
        return isOpen;
    }

    public void Open()
    {
        doorStartTime = Time.time;
    }

    /// <summary>
    /// Clearing isOpen lets the next Update move the doors again. Call Open afterwards so the 5
    /// second slide is timed from the new start.
    /// </summary>
    public void Reset()
    {
        doorLeft.transform.position = doorStart;
        doorRight.transform.position = doorStart;
        isOpen = false;
    }
}
