namespace Gameplay {
    using GameWorld.Islands;

    /// <summary>
    /// State of the running tutorial.
    /// </summary>
    public static class tutorial {
        /// <summary>
        /// Island of the part the build tutorial points at.
        /// </summary>
        public static Island focusIsland;
    }
}
