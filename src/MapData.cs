using System.Collections.Generic;

/// <summary>
/// The levels. Each row lists the bubble IDs of its 10 columns, 0 for none: 1-6 colours, 49
/// see-through, 50 creature (an item in bonus levels after the first), 52 ice, 53 egg, 54-59 magic,
/// 60 black hole. Bonus level n is stored at n + 100.
/// </summary>
public class MapData
{
    public static bool isStartWithLeft = true;

    public static Dictionary<int, int> moveData = new Dictionary<int, int>
    {
        { 1, 15 },
        { 2, 20 },
        { 3, 25 },
    };

    public static Dictionary<int, List<int[]>> levelData = new Dictionary<int, List<int[]>>
    {
        { 1, Level(
            "1 1 2 2 3 3 4 4 5 5",
            "1 2 2 3 50 3 4 5 5 6",
            "6 6 1 0 0 0 2 3 3 4",
            "3 3 4 0 0 0 6 6 1 1") },
        { 2, Level(
            "1 1 2 2 52 52 3 3 4 4",
            "5 5 49 6 6 1 1 49 2 2",
            "3 53 3 4 4 50 5 5 53 6",
            "0 1 1 0 0 0 0 2 2 0") },
        { 3, Level(
            "1 2 3 4 5 6 1 2 3 4",
            "54 55 56 57 58 59 5 6 1 2",
            "3 3 60 4 4 50 5 5 6 6") },
        { 101, Level(
            "1 1 2 2 3 3 4 4 5 5",
            "50 6 6 50 1 1 50 2 2 50",
            "3 3 4 4 50 5 5 6 6 1") },
    };

    /// <summary>
    /// Turns rows of IDs into the {column, row, bubble ID} list that BubbleBoard loads.
    /// </summary>
    public static List<int[]> Level(params string[] rows)
    {
        List<int[]> level = new List<int[]>();
        for (int row = 0; row < rows.Length; row++)
        {
            string[] ids = rows[row].Split(' ');
            for (int column = 0; column < ids.Length; column++)
            {
                int id = int.Parse(ids[column]);
                if (id != 0)
                    level.Add(new int[] { column, row, id });
            }
        }
        return level;
    }
}
