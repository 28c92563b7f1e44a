/*
 * Numbers the sound cues in declaration order, starting with Afterlife at 0. The main block
 * through Pillaroflight runs 0 to 71, and halogone through rbRuin follow at 72 to 77. Count, at
 * 78, equals the number of real sounds, and None sits after it at 79, so None never falls inside
 * the 0 to Count-1 range.
 */
namespace Grand_Class_Melee
{
    /// <summary>
    /// The currently supportive sounds in our game's SoundManager. All SoundCues baked
    /// in the .xgs are identified here.
    /// </summary>
    public enum GameSound
    {
        Afterlife,
        Arcanemind,
        Arrow,
        Back,
        Bigblow1,
        Bigspeed,
        Bigwhirlwind,
        Blackfire,
        Castlong,
        Castshort,
        Death,
        Defensebuff1,
        Deflect,
        Dreamsoul,
        Eternalwarrior,
        Eyeforaneye,
        Fireblast,
        Flare,
        Fortitudepotion,
        Grass,
        Hallowedblow,
        Holyhit,
        Immunityting,
        Kaibeam,
        Land,
        Move,
        Parry,
        Phase,
        Pillarheal,
        Projectilefizzle,
        Resurrect,
        Scorch,
        Select,
        Shadowblast,
        Shout,
        Shatter,
        Smallspeed,
        Snap,
        Spear1,
        Spear2,
        Spear3,
        Specialparry,
        Speeddebuff,
        Speedpotion,
        Staff1,
        Staff2,
        Staff3,
        Strengthpotion,
        Struck1,
        Struck2,
        Sword1,
        Sword2,
        Sword3,
        Toss,
        Trigleam,
        Virtue,
        Water,
        Whirlwind,
        Whitefire,
        Wispflame,
        Dukkha,
        Whitespark,
        Cure,
        Wispsummon,
        Wispdie,
        Soulstrike,
        Pitchboom,
        Livingfire,
        Tangle,
        Kaibomb,
        Kaiboom,
        Pillaroflight,

        halogone,
        extraimpact,
        rbWood,
        rbDune,
        rbMire,
        rbRuin,

        /// <summary>
        /// Add new sounds above Count; inserting one mid-list also shifts every later value by one.
        /// </summary>
        Count,
        None
    }
}
