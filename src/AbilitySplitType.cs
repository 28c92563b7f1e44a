/*
 * Each member's number is fixed explicitly from 8 to 25, so no member here uses 0 to 7. The
 * commented markers show where each group begins; for example, Target starts the Projectile group
 * at 16.
 */
namespace Grand_Class_Melee
{
    public enum AbilitySplitType
    {
        //Status Start = 8,
        Name = 8,
        Description = 9,
        Icon = 10,
        Trigger = 11,
        GameSound = 12,
        CastTime = 13,
        Cooldown = 14,
        CastflashType = 15,
        
        
        //Projectile Start = 16,
        Target = 16,
        Projectile = 17,

        //Behavior Start = 18,
        Technique = 18,

        //Buff Start = 19,
        Stat = 19,
        Amount = 20,
        IsMult = 21,
        StatDuration = 22,
        
        //Attack Start = 23,
        DamageType = 23,
        Status = 24,
        StatusDuration = 25,
    }
}
