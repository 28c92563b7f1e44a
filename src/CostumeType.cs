/*
 * Names the player costume spritesheets alphabetically from Acolyte at 0; Count, last, equals 20,
 * the number of costumes.
 */
namespace Grand_Class_Melee
{
    /// <summary>
    /// The collection of Player spritesheets.
    /// </summary>
    public enum CostumeType
    {
        Acolyte,
        Alchemist,
        Apprentice,
        Archangel,
        Archer,
        Archmagus,
        Celestial,
        Devout,
        Diviner,
        Lancer,
        Lightblade,
        Magus,
        Militia,
        Pikeman,
        Priest,
        Samurai,
        Savant,
        Soldier,
        Squire,
        Templar,
        Count
    }
}
