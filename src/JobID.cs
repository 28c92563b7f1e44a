namespace Grand_Class_Melee
{
    /// <summary>
    /// The listing of existing and potential Jobs. Anything that uses the numerical value
    /// of an enum should be ordered by it's index and have a ".ToString()" added onto the
    /// end for parsing.
    /// </summary>
    public enum JobID
    {
        /// <summary>
        /// Values are given outright because saved data and parsing use the numbers; None is 0 and
        /// Count, 67, is one past the last job.
        /// </summary>
        None = 0,
        Squire = 1,
        Apprentice = 2,
        Bowyer = 3,
        Savant = 4,
        Pikeman = 5,
        Swordsman = 6,
        Militia = 7,
        Scout = 8,
        Acolyte = 9,
        Scribe = 10,
        Halberdier = 11,
        Soldier = 12,
        Fencer = 13,
        Gallant = 14,
        Guardian = 15,
        Archer = 16,
        Friar = 17,
        Disciple = 18,
        Apothecary = 19,
        Sorcerer = 20,
        Cavalier = 21,
        Hoplite = 22,
        Paladin = 23,
        Samurai = 24,
        Lancer = 25,
        Marksman = 26,
        Monk = 27,
        Seer = 28,
        Chemist = 29,
        Mage = 30,
        Champion = 31,
        Phalanx = 32,
        HolyKnight = 33,
        Sensei = 34,
        Sentinel = 35,
        Ranger = 36,
        Mystic = 37,
        Sage = 38,
        Alchemist = 39,
        Magus = 40,
        Crusader = 41,
        Praetorian = 42,
        TempleKnight = 43,
        Transcendent = 44,
        Dragoon = 45,
        Valewalker = 46,
        Priest = 47,
        TimeMage = 48,
        Transmuter = 49,
        Elementalist = 50,
        Angel = 51,
        Praefectus = 52,
        Templar = 53,
        Myrmidon = 54,
        Kaiser = 55,
        Vinewalker = 56,
        Preserver = 57,
        Vicar = 58,
        Archmage = 59,
        Wizard = 60,
        Celestial = 61,
        Archangel = 62,
        Lightblade = 63,
        Diviner = 64,
        Devout = 65,
        Archmagus = 66,

        /// <summary>
        /// Count must stay one more than the highest job value.
        /// </summary>
        Count = 67
    }
}
