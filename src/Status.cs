/*
 * Numbers each status in declaration order, from Wildsnare at 0. There is no Count member. None
 * comes last at 35, so its value equals the number of real statuses, and a loop from 0 to below
 * None visits each one.
 */
namespace Grand_Class_Melee
{
    /// <summary>
    /// The full set of active buffs and debuffs.
    /// </summary>
    public enum Status
    {
        Wildsnare,
        HalfKnockback,
        SlowAura,
        SlowedByAura,
        DamaingAura,
        Subduction,
        Cooldownfinish,
        Shift,
        KnockbackImmune,
        Deflect,
        PhysicalImmune,
        Stun,
        Selfstun,
        Dukkha,
        ReflectDamage,
        SlowImmune,
        DoubleAttackSpeed,
        DamageQuarterMagical,
        WeatherImmune,
        PoisonImmune,
        Resurrect,
        FastAttack,
        WildWalker,
        OneAttackImmune,
        Halftime,
        Cantturn,
        NoDamage,
        Heroism,
        HealingAura,
        Lifeground,
        WildAegis,
        ArrowImmune,
        ThrustImmune,
        ClockShock,
        CrazyComputer,
        None
    }
}
