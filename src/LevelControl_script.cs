/*
 * Maps saved progress to scene names and encounter choices. GetBasketName reads the current world
 * and checkpoint from FileIO_script, applies the GB debug and skip flags, the jumpToWorld and
 * jumpToLevel overrides, and then a repeat-play override. It builds a name such as "Machine3",
 * sets currentBasket and flushes the save. GetWorldName repeats only the world part, while
 * GetTimeser and GetTimesee return replay values when repeating, otherwise values from saved
 * progress or the basket table.
 */
using UnityEngine;

public class LevelControl_script : MonoBehaviour
{
    // Names of various levels...
    public static string nameNull    = "Null";
    public static string nameShell   = "Shell";
    public static string nameCell    = "Cell";
    public static string nameDungeon = "Dungeon";
    public static string nameMachine = "Machine";
    public static string nameLava    = "Lava";
    public static string nameRuins   = "Ruins";
    public static string nameRock   = "RockTower";
    
    /// <summary>
    /// An empty string means no override; when set, it replaces the world in both GetBasketName and
    /// GetWorldName.
    /// </summary>
    public static string jumpToWorld = "";
    /// <summary>
    /// Only values above 0 apply, and only when the saved checkpoint is not 0.
    /// </summary>
    public static int    jumpToLevel = 0;

    public void Awake()
    {
        // Changes the static cell name for the rest of the run, so every later GetBasketName
        // returns "XCell" for checkpoint 0.
        if (GB.newCell)
        {
            nameCell = "XCell";
        }
    }

    // which level is loaded...
    public static int currentBasket;

    // order is same as GB.BoolArrayTimeseeFoundIdx...
    public static int[] timeseeOrder =
    {
        4, 10, 2,
        6, 5, 11,
        8, 7, 1,
        9, 12, 3
    };

    /// <summary>
    /// The row is basket minus 1 and the column is battle room 0 to 2; GetTimesee clamps both into
    /// range.
    /// </summary>
    public static int[,] timeseeOrderbyBasket =
    {
        { 4, 10, 2 },
        { 6, 5, 11 },
        { 8, 7, 1 },
        { 9, 12, 3 }
    };

    public static string GetBasketName()
    {
        // check if its debug build and force start world
        if (GB.debugBuild)
        {
            // A debug start world bypasses the save entirely and returns before the save is
            // flushed.
            if (GB.startWorld != "")
            {
                currentBasket = GB.GBCurrentBasket;
                return GB.startWorld;
            }
        }


        // which checkpoint?
        int whichCheckpoint = FileIO_script.GetWhichCheckpointReached();

        // which world?
        string name = LevelControl_script.nameCell;

        string worldName = LevelControl_script.nameCell;

        // Saved world indices 0 to 4 map to Dungeon, Machine, Lava, Ruins and RockTower; any other
        // value falls back to Dungeon.
        switch (FileIO_script.GetCurrentWorld())
        {
            case 0:
                name = LevelControl_script.nameDungeon;
                break;
            case 1:
                name = LevelControl_script.nameMachine;
                break;
            case 2:
                name = LevelControl_script.nameLava;
                break;
            case 3:
                name = LevelControl_script.nameRuins;
                break;
            case 4:
                name = LevelControl_script.nameRock;
                break;
            default:
                name = LevelControl_script.nameDungeon;
                break;
        }

        // if no ruins, send to lava...
        if (!GB.useRuins)
        {
            if (name == LevelControl_script.nameRuins)
            {
                name = LevelControl_script.nameLava;
            }
        }

        // shortcut to ruins
        if (GB.skipToRuins)
        {
            name = LevelControl_script.nameRuins;
        }

        // shortcut to rock tower
        if (GB.skipToRockTower)
        {
            name = LevelControl_script.nameRock;
        }

        // tools jukebox jump
        if (jumpToWorld != "")
        {
            // Applied last, so it wins over both skip flags.
            name = jumpToWorld;
        }


        // if checkpoint is 0 it means load cell
        if (whichCheckpoint == 0)
        {
            // Checkpoint 0 loads the cell scene (Cell or XCell) as basket 1, ignoring the world
            // and jumpToLevel; a repeat below can still replace it.
            worldName = LevelControl_script.nameCell;
            currentBasket = 1;
        }
        else
        {
            // sometimes GB.cs checkpoint is hardcoded and you need to load a different world and timeser...
            if (jumpToLevel > 0)
            {
                whichCheckpoint = jumpToLevel;
            }

            // create current level name...
            worldName = name + whichCheckpoint.ToString();
            // Example: world Machine and checkpoint 3 give "Machine3" and basket 3. Ruins uses
            // room letters, so checkpoint 2 gives "Ruins_RmB", and RockTower ignores the number.
            currentBasket = whichCheckpoint;
            if (name == LevelControl_script.nameRuins)
            {
                if (whichCheckpoint == 1) { worldName = name + "_RmA"; }
                if (whichCheckpoint == 2) { worldName = name + "_RmB"; }
                if (whichCheckpoint == 3) { worldName = name + "_RmC"; }
                if (whichCheckpoint == 4) { worldName = name + "_RmD"; }
                if (whichCheckpoint == 5) { worldName = name + "_RmE"; }
            }
            else if (name == LevelControl_script.nameRock)
            {
                // should always just be one level
                worldName = name;
            }
        }

        // check for repeat
        if (FileIO_script.IsRepeat())
        {
            // Replay overrides the checkpoint even when it was 0, using the same naming rules with
            // the repeat basket marker.
            int whichCheckpoint2 = FileIO_script.GetRepeatBasketMarker();
            worldName = name + whichCheckpoint2.ToString();
            currentBasket = whichCheckpoint2;
            if (name == LevelControl_script.nameRuins)
            {
                if (whichCheckpoint2 == 1) { worldName = name + "_RmA"; }
                if (whichCheckpoint2 == 2) { worldName = name + "_RmB"; }
                if (whichCheckpoint2 == 3) { worldName = name + "_RmC"; }
                if (whichCheckpoint2 == 4) { worldName = name + "_RmD"; }
                if (whichCheckpoint2 == 5) { worldName = name + "_RmE"; }
            }
            else if (name == LevelControl_script.nameRock)
            {
                // should always just be one level
                worldName = name;
            }
        }

        // turn mirror camera back on after cell
        FollowScratch_script.updateMirrorCamera = false;
        // These are literal scene names, so the mirror camera runs only in these three scenes and
        // is off in any other.
        if ((worldName == "XCell") ||
            (worldName == "Dungeon1") || 
            (worldName == "Cell"))
        { 
            FollowScratch_script.updateMirrorCamera = true; 
        }


        // flush changes
        FileIO_script.FlushCurrentGame();

        // Baskets outside 1 to 5 are reported through GB.Err, but the name is still returned.
        if ((currentBasket <= 0) || (currentBasket > 5))
        {
            GB.Err(1, "currentBasket = " + currentBasket.ToString());
        }

        return worldName;
    }

    public static string GetWorldName()
    {
        // Same world selection and overrides as GetBasketName, without checkpoint handling, repeat
        // handling or the save flush.
        string name = LevelControl_script.nameCell;

        switch (FileIO_script.GetCurrentWorld())
        {
            case 0:
                name = LevelControl_script.nameDungeon;
                break;
            case 1:
                name = LevelControl_script.nameMachine;
                break;
            case 2:
                name = LevelControl_script.nameLava;
                break;
            case 3:
                name = LevelControl_script.nameRuins;
                break;
            case 4:
                name = LevelControl_script.nameRock;
                break;
            default:
                name = LevelControl_script.nameDungeon;
                break;
        }

        // if no ruins, send to lava...
        if (!GB.useRuins)
        {
            if (name == LevelControl_script.nameRuins)
            {
                name = LevelControl_script.nameLava;
            }
        }

        if (GB.skipToRuins)
        {
            name = LevelControl_script.nameRuins;
        }

        if (GB.skipToRockTower)
        {
            name = LevelControl_script.nameRock;
        }

        // tools jukebox jump
        if (jumpToWorld != "")
        {
            name = jumpToWorld;
        }

        return name;
    }

    public static int GetTimeser()
    {
        if (FileIO_script.IsRepeat())
        {
            return FileIO_script.GetRepeatTimeser();
        }

        return (FileIO_script.GetLowestIncompleteTimeser() );
    }

    public static int GetTimesee(int battleRoomIdx)
    {
        if (battleRoomIdx < 0) { battleRoomIdx = 0; }
        if (battleRoomIdx > 2) { battleRoomIdx = 2; }

        // Checkpoints are clamped to 1 to 4 because the table has four rows, so basket 5 reads row
        // 4.
        int whichCheckpoint = FileIO_script.GetWhichCheckpointReached();
        if (whichCheckpoint < 1) { whichCheckpoint = 1; }
        if (whichCheckpoint > 4) { whichCheckpoint = 4; }

        // Replay returns the stored choice, still using the clamped room index.
        if (FileIO_script.IsRepeat())
        {
            return FileIO_script.GetRepeatTimesee(battleRoomIdx);
        }

        // Example: checkpoint 3 and room 1 read row 2, column 1, giving 7.
        return (timeseeOrderbyBasket[whichCheckpoint - 1, battleRoomIdx]);
    }
}
