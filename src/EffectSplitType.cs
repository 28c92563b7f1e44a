namespace Grand_Class_Melee
{
    public enum EffectSplitType
    {
        /// <summary>
        /// Each value is the index of one field in an effect record, so the order must match the
        /// data layout.
        /// </summary>
        Name,
        Texture,
        FrameSize,
        SheetSize,
        IntroSize,
        IsLoop,
        AnimationSpeed,
        Directional,
        Duration,
        CreateInFront,
        DepthType,
        MovementType,
        MaxSpeed,
        Acceleration,
        HomingTarget,
        Benign,
        OutroType,
        OutroSound,
        DropTime,
        DropType,
        DropSound,
        Persistant,
        CanBeSlashed,
        Deflectable,
        IsWeak,
        IsStrong,
    }
}
