using UnityEngine;

/// <summary>
/// Sits beside the Whack on its GameObject. Once the goober room's facts run out, Whack sets
/// trooperTime, and the trooper room takes over from the goober room.
/// </summary>
class TrooperRoom : MonoBehaviour
{
    public bool trooperTime;

    public void Update()
    {
        if (trooperTime)
        {
            Whack whack = (Whack)GetComponent(typeof(Whack));
            whack.gooberRoom.SetActiveRecursively(false);
            whack.trooperRoom.SetActiveRecursively(true);
            trooperTime = false;
        }
    }
}
