namespace GameCore
{
    /// <summary>
    /// Static, so one value is shared by every caller in the process.
    /// </summary>
    public static class GameFrame
    {
        // false until the game's map camera is up
        public static bool hasMapCamera = false;
    }
}
