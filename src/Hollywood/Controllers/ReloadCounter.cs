namespace Hollywood.Controllers
{
    /// <summary>
    /// Counts how often the game has been (re)started in this process: once per first scene load.
    /// </summary>
    public static class ReloadCounter
    {
        public static int Count { get; private set; }

        public static void Reloaded()
        {
            Count++;
        }
    }
}
