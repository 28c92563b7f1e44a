/*
 * Names every achievement in declaration order, from A_MAIDEN_NO_LONGER at 0. The lowercase count
 * at the end equals 36, the number of achievements, so 0 to count-1 covers each one.
 */
using System;

namespace Grand_Class_Melee
{
    /// <summary>
    /// The Enum and functions of all Achievements in-game.
    /// </summary>
    public enum Achievement
    {
        A_MAIDEN_NO_LONGER,
        BLOOD_RUSH,
        YOU_KEEP_PLAYING,
        LAN_PARTY,
        SPECTATOR,
        YOU_MUST_LIKE_THIS_GAME,
        ONE_MAN_ARMY,
        GUNS_CANT_HARM_ME,
        THE_CHOSEN_ONE,
        THE_REAL_CHOSEN_ONE,
        FEARLESS_WARRIOR,
        BIGFOOT,
        CLOSE_SHAVE,
        UNTOUCHABLE,
        ARMS_RACE,
        WISDOM_OF_THE_EAST,
        COMEBACK_KID,
        FULL_SPEED_AHEAD,
        GAME_OF_GROANS,
        WINDCHASER,
        I_SPEAK_FOR_THE_WEEDS,
        THE_COMPLETIONIST,
        ITS_OVER_9,
        PRICKLES_AND_GOO,
        ARROWED,
        CIRCUIT_SURVIVOR,
        SUNBURNER,
        MELANOMANCER,
        STOMPED_THE_COMP,
        STOMPED_BY_COMP,
        MARTYRDOMINATOR,
        MIRROR_OF_SHAME,
        SLASHMASTER,
        THRUSTMEISTER,
        EYE_FOR_A_KAI,
        BREATHING_ROOM,

        /// <summary>
        /// New achievements must go above count, or they fall outside the 0 to count-1 range.
        /// </summary>
        count
    }
}
