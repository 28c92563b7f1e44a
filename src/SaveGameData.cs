namespace Grand_Class_Melee
{
    /// <summary>
    /// The configuration data that will be saved to disk to persist between game sessions.
    /// </summary>
    public struct SaveGameData
    {
        /// <summary>
        /// Stored as plain integers; their meaning is given by whatever reads them back.
        /// </summary>
        public int MasterVolume;
        public int MusicVolume;
        public int SoundVolume;
        public int currentFullscreen;
        public int currentResolution;
    }
}
