namespace Grand_Class_Melee
{
    /// <summary>
    /// The unique actions Players can associate controls with.
    /// </summary>
    public enum InputAction
    {
        /// <summary>
        /// Count is the number of bindable actions and can size a binding table.
        /// </summary>
        Up,
        Down,
        Left,
        Right,
        LookUp,
        LookDown,
        LookLeft,
        LookRight,
        Slash,
        Thrust,
        Primary,
        Secondary,
        Ok,
        Cancel,
        Menu,
        ExitGame,
        Left_DR,
        Right_DR,
        Count
    }
}
