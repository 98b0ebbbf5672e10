using UnityEngine;

/******************************************************/
/// All data that are saved in the the save/resume game.
/******************************************************/

internal struct L1_SessionDataType {
	
	// Session Data

	// Game options
	public L1_SessionOptionsType options;

	/// <summary>
	/// Fact pair stats. The entry [0,0] is not used.
	/// </summary>
	public L1_FactPairStatsType[,] factPairs;
	
	// Timeser stats. The entry [0] is not used.
	public L1_TimeserStatsType[] timeserStats;
	
	// Check point data
	public int whichCheckpointReached; 	// 0: 00% - Intro 
	// 1: 25% - 4 Fact Pair
	// 2: 50% - FP Transfer
	// 3: 75% - 8/9 Fact Pair
	// 4: 87% - Timeser Transfer
	// 5: 100% - Post Test
	
	public bool lockedDungeon;
	/// <summary>
	/// Each world has its own lock flag, and a default struct leaves all of them false.
	/// </summary>
	public bool lockedMachine;
	public bool lockedLava;
	public bool lockedRuins;
	public bool lockedDesert;
	public bool lockedAtlantis;
	public bool lockedSwamp;
	public bool lockedTech;
	public bool lockedSkeet;
	public bool lockedArena;

	/// <summary>
	/// CELL is 0, so a default currentWorld is CELL, the one world without a lock flag above.
	/// </summary>
	public enum GameWorldsEnum {CELL, DUNGEON, MACHINE, LAVA, RUINS, DESERT, ATLANTIS, SWAMP, TECH, SKEET, ARENA};

	public GameWorldsEnum currentWorld;

	public bool repeat; 	// true, if the timeser has to be repeated; false, otherwise.
	public int repeatTimeser;
	/// <summary>
	/// Arrays are references, so copying this struct shares repeatTimesee and timeserOrder instead
	/// of duplicating them.
	/// </summary>
	public int[] repeatTimesee;

	public int[] timeserOrder; // part of counter balancing; index is the SessionID

	public float baseAnswerTime; //each initial answer is based on this time and then altered by difficulty at other levels

}
