namespace Grand_Class_Melee
{
    /// <summary>
    /// The directional depiction of a projectile Effect.
    /// </summary>
    public enum MovementType
    {
        /// <summary>
        /// None is 0, meaning the effect does not move.
        /// </summary>
        None,
        Straight,
        Lobbing,
        Wandering,
        Input,
        Homing,
        Orbiting,
        Following,
        Attached,
        AttachedAbove,
        AttachedInfront,
        AttachedBelow,
        Beam,
    }
}
