namespace Grand_Class_Melee
{
    /// <summary>
    /// The various states a Screen can assume.
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// A screen goes from TransitionOn to Active and then to TransitionOff and Hidden.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }
}
