using UnityEngine;

/// <summary>
/// The mailbox that a MessageExchanger exposes. No file of the game uses any member of it.
/// </summary>
public class StateController
{
}
