/*
 * Numbers the ability icons in declaration order, starting with None at 0. The rest are numbered
 * variants grouped by kind, such as Arrow1 to Arrow4 at 1 to 4, ending with Summon2 at 55. There
 * is no Count member, so Summon2 is the highest value.
 */
namespace Grand_Class_Melee
{
    /// <summary>
    /// The icon for how an Ability would cast or be used.
    /// </summary>
    public enum AbilityIcon
    {
        /// <summary>
        /// None is 0, so it is also the default for any icon field that was never assigned.
        /// </summary>
        None,
        Arrow1,
        Arrow2,
        Arrow3,
        Arrow4,
        Beam1,
        Beam2,
        Beam3,
        Nature1,
        Nature2,
        Nature3,
        Defense1,
        Defense2,
        Defense3,
        Defense4,
        Defense5,
        Defense6,
        Defense7,
        Health1,
        Health2,
        Health3,
        Speed1,
        Speed2,
        Aura1,
        Aura2,
        Aura3,
        AOE1,
        AOE2,
        AOE3,
        Time1,
        Time2,
        Melee1,
        Melee2,
        Melee3,
        Melee4,
        Melee5,
        Melee6,
        Air1,
        Warp1,
        Misc1,
        Misc2,
        Parry1,
        Parry2,
        Parry3,
        Parry4,
        Projectile1,
        Projectile2,
        Projectile3,
        Projectile4,
        Projectile5,
        Projectile6,
        Potion1,
        Potion2,
        Potion3,
        Summon1,
        Summon2
    }
}
