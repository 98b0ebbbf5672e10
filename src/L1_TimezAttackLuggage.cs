/*
 * Bundles camera, game session and scratch fields into one struct value.
 */
using UnityEngine;

internal struct L1_TimezAttackLuggage {
	public L1_Camera camera;
	public L1_GameSession gameSession;
	public L1_Scratch scratch;
}
