using System.Collections;

/// <summary>
/// Retention fact chooser. A room holds the facts of one retention level, level n being the n
/// times table (n x 1 to n x 12). The first fact of the room is the next one asked; a right answer
/// takes it out of the room, a wrong one puts it back at the end to be asked again. A fact's id is
/// (timeser-1)*12 + (timesee-1).
/// </summary>
class RFC
{
    protected static int level = 0;
    protected static ArrayList room = new ArrayList();

    static RFC()
    {
        StartNewRetentionLevel();
    }

    public static int GetNextFact(out int timeser, out int timesee)
    {
        int id = (int)room[0];
        timeser = id / 12 + 1;
        timesee = id % 12 + 1;
        return id;
    }

    public static void SetFactResult(int id, bool correct)
    {
        room.Remove(id);
        if (!correct) room.Add(id);
    }

    public static int GetNumLeftInRoom()
    {
        return room.Count;
    }

    /// <summary>
    /// Fills the room with the next times table; after the 12 times table it starts again at 1.
    /// </summary>
    public static void StartNewRetentionLevel()
    {
        level = level % 12 + 1;
        room.Clear();
        for (int timesee = 1; timesee <= 12; timesee++)
        {
            room.Add((level - 1) * 12 + (timesee - 1));
        }
    }
}
