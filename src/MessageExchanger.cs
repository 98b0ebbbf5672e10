/*
 * Requires implementers to expose a StateController through a get-only mailbox property.
 */
using UnityEngine;

public interface MessageExchanger {

	StateController mailbox { get;}
}
