/*
 * A static D reference is kept here so that scripts such as the snail AI can reach the dungeon
 * sound clips.
 */
using UnityEngine;

public class SndD : SoundAssets_Dungeon_script
{
	public static	SoundAssets_Dungeon_script		D;
}
