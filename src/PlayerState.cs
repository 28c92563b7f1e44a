namespace Grand_Class_Melee
{
    /// <summary>
    /// The action and behavior state of a player.
    /// </summary>
    public enum PlayerState
    {
        Idle,
        Walking,
        Attacking,
        Strafing,
        Parry,
        Struck,
        Casting,
        FinishCast,
        Dying,
        Dead,
        
        /// <summary>
        /// Thrust and PhysicalAbility were added after Dead and keep their values only while the
        /// earlier states stay in place.
        /// </summary>
        Thrust,
        PhysicalAbility,
    }
}
