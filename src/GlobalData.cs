/// <summary>
/// Holds the current level, raised by each win, and the game mode that decides move counting.
/// </summary>
public static class GlobalData
{
    public enum GameMode
    {
        MOVE_MODE = 0,
        STORY_MODE,
        BONUS_MODE,
    }

    public static int currentLevel = 1;
    public static GameMode gameMode = GameMode.MOVE_MODE;

    public static int GetCurrentLevel()
    {
        return currentLevel;
    }
}
