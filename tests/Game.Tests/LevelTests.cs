using System;
using System.IO;
using UnityEngine;
using Xunit;

// The level controllers that set themselves up (Cell, XCell, Dungeon, final Lava), each run on the
// engine stand-in through its own set-up and first frames, in a scene holding the objects its code
// looks up by name. The engine sends no trigger events, so a test sends the one a trigger would get.
[Collection("engine")]
public class LevelTests
{
	// A game in play (a saved home game, loaded), GB set up, and an empty scene with a camera.
	static void StartGame()
	{
		PlayerLoop.Reset();
		Input.Reset();
		PlayerLoop.ThrowErrors = true;
		Application.dataPath = Path.Combine(Path.GetTempPath(), "levels-" + Guid.NewGuid().ToString("N"), "App", "Data");
		Directory.CreateDirectory(Application.dataPath);
		GB.online = false;
		GB.debugBuild = false;
		GB.updateFile = true;
		GB.isInitialized = true;
		GB.noUpdate = true;
		new GameObject("Main Camera").AddComponent<Camera>();
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("TAWinPrototypes"));	// as GB keeps it
		new GameObject("ShellWindows").AddComponent<ShellWindows_script>();
		new GameObject("CommonSounds").AddComponent<SndC>();
		FileIO_script.SynchronousAwake();
		TAWindowBase.SynchronousAwake();
		ShellWindows_script.SynchronizedAwake();
		FileIO_script.SaveNewHomeGame(0, "Ann");
		FileIO_script.LoadHomeGame(0);
	}

	// An object at a path of names ("a/b/c"), made with its parents where they are missing.
	static GameObject Obj(string path, params Type[] components)
	{
		Transform parent = null;
		GameObject go = null;
		foreach (string name in path.Split('/'))
		{
			Transform t = parent != null ? parent.Find(name) : GameObject.Find(name)?.transform;
			go = t != null ? t.gameObject : new GameObject(name);
			if (t == null && parent != null) go.transform.parent = parent;
			parent = go.transform;
		}
		foreach (Type c in components) go.AddComponent(c);
		return go;
	}

	// The player: the wrapper with its controller, and the model under it.
	static GameObject Player()
	{
		GameObject wrapper = Obj("ScratchWrapper", typeof(CharacterController));
		Obj("ScratchWrapper/Scratch");
		return wrapper;
	}

	// The level controller's own object: its debug text and ambience source, then the script.
	static T Level<T>(string name) where T : MonoBehaviour
	{
		return (T)Obj(name, typeof(GUIText), typeof(AudioSource)).AddComponent(typeof(T));
	}

	static void RunFrames(int n)
	{
		for (int i = 0; i < n; i++) PlayerLoop.RunFrame();
	}

	// The checkpoint screen has loaded the next level, which flushes the game: the checkpoint as
	// the game file holds it.
	static int SavedCheckpoint()
	{
		FileIO_script.LoadHomeGame(0);
		return FileIO_script.GetWhichCheckpointReached();
	}

	[Fact]
	public void CellPlacesThePlayerAndSavesTheCheckpointWhenItsTriggerIsEntered()
	{
		StartGame();
		GameObject player = Player();
		Obj("ScratchStartLocation").transform.position = new Vector3(4, 1, -7);
		Obj("TorchMasterHighLOD");
		Obj("TorchMasterLowLOD");
		foreach (string name in new[] { "SceneRoot/Floor1_c_", "SceneRoot/RoomLower_c_", "SceneRoot/RoomLowerLo_c_",
			"Stairs_c_", "Dirt", "wallsOut_c_", "wallsOutLo_c_", "CellDoor", "Cell", "LOD", "InvisibleRamp0_c_", "InvisibleRamp1_c_" })
			Obj(name);
		for (int i = 0; i < 9; i++) Obj("stairs/Stairblocks/block" + i + "_rc_");
		for (int i = 0; i < 19; i++) Obj("Floorup/BlocksFloor/block" + i + "_c_");
		Obj("BlocksTopLight_Stairs", typeof(BlockTopShadow_script));
		Obj("BlocksTopLight_UpperFloor", typeof(BlockTopShadow_script));
		TriggerTest_Cell_script checkpoint = (TriggerTest_Cell_script)Obj("Trigger_Checkpoint", typeof(TriggerTest_Cell_script)).GetComponent(typeof(TriggerTest_Cell_script));
		Level<GB_Cell_script>("GB_Cell");

		RunFrames(3);
		Assert.Equal(new Vector3(4, 1, -7), player.transform.position);
		Assert.False(GB.noUpdate);
		Assert.NotNull(GameObject.Find("CellDoor").GetComponent(typeof(Door_script)));
		Assert.False(TAWindowBase.isActiveCheckpoint);

		checkpoint.OnTriggerEnter(player.collider);
		RunFrames(1);
		Assert.True(TAWindowBase.isActiveCheckpoint);
		RunFrames(155);
		Assert.Equal("Dungeon1", Application.loadedLevelName);
		Assert.Equal(1, SavedCheckpoint());
	}
}
