/*
 * Nine values, numbered Name 0 through AbilityID 8 in declaration order.
 */
namespace Grand_Class_Melee
{
    public enum JobSplitType
    {
        Name,
        CostumeType,
        Personality,
        Stamina,
        Speed,
        WeaponType,
        NextJobs,
        DefaultNext,
        AbilityID
    }
}
