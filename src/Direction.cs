namespace Grand_Class_Melee
{
    /// <summary>
    /// The four unitary cartesian directions.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// Declared in the order left, down, right, up.
        /// </summary>
        Left,
        Down,
        Right,
        Up,
    }
}
