namespace Grand_Class_Melee
{
    /// <summary>
    /// Fixed player and controller limits shared by the player and computer select screens.
    /// </summary>
    static class Constants
    {
        /// <summary>
        /// Teams and players in one game, laid out four by two.
        /// </summary>
        public const int maxPlayerCount = 8;

        /// <summary>
        /// Controller slots that can join, each a PlayerIndex.
        /// </summary>
        public const int maxControllerCount = 4;
    }
}
