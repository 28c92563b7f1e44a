/*
 * Keeps the player's Steam achievements and stats in step with play. Game code queues unlocks and
 * reports round results through static methods, and an instance polls Steam and pushes the
 * changes. The constructor registers the Steam callbacks. Update must then run regularly: it first
 * requests the current stats, and once OnUserStatsReceived has marked them valid, it unlocks
 * queued achievements and stores changed stats. Static fields are shared by the static entry
 * points and the instance, so round results are dropped until stats are valid, while queued
 * achievements wait in a list. The per-class survival flags go to Steam packed into three 32-bit
 * integer stats.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

using Steamworks;

namespace Grand_Class_Melee
{
    public class AchievementHelper
    {
        /// <summary>
        /// Local record for one achievement. Its Steam API name is the enum value's name, which
        /// every Steam call here gets through ToString.
        /// </summary>
        private class Achievement_t
        {
            public Achievement m_eAchievementID;
            public string m_strName;
            public string m_strDescription;
            public bool m_bAchieved;

            public Achievement_t(Achievement achievementID)
            {
                m_eAchievementID = achievementID;
                m_bAchieved = false;
            }
        }

        private static bool[] newCheevos = new bool[(int)Achievement.count];

        /// <summary>
        /// Holds one entry per Achievement value, indexed by the enum's integer value. It stays
        /// null when Steam was not initialized at construction.
        /// </summary>
        private Achievement_t[] m_Achievements;
        private CGameID m_GameID;

        /// <summary>
        /// AchivementUnlocked fills this queue and Update drains it, but Update only does so once
        /// stats are valid, so earlier unlocks wait here.
        /// </summary>
        private static List<Achievement> recentlyAchieved = new List<Achievement>();

        private bool m_bRequestedStats;
        /// <summary>
        /// OnUserStatsReceived sets this after a successful load. While it is false, Update stops
        /// before touching achievements or stats, and OnRoundOver records nothing.
        /// </summary>
        private static bool m_bStatsValid;
        /// <summary>
        /// Dirty flag. OnRoundOver and UnlockAchievement set it, and Update clears it only after
        /// StoreStats returns true.
        /// </summary>
        private static bool m_bStoreStats;

        private static int m_nKills;
        private static int m_nWins;
        private static int m_nSpectatorCount;

        /// <summary>
        /// One flag per job index, unpacked from the three SurvivedAs stats. It is null until stats
        /// have been received.
        /// </summary>
        private static bool[] m_SurvivedAs;

        protected Callback<UserStatsReceived_t> m_UserStatsReceived;
        protected Callback<UserStatsStored_t> m_UserStatsStored;
        protected Callback<UserAchievementStored_t> m_UserAchievementStored;

        public AchievementHelper()
        {
            // Without Steam the helper keeps no callbacks and no achievement array, and Update
            // also returns at once.
            if (!GrandClassGame.SteamInitialized) return;
            m_GameID = new CGameID(SteamUtils.GetAppID());

            // Keeping the Callback objects in fields keeps them alive for as long as this helper
            // exists.
            m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
            m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

            // These need to be reset to get the stats.
            m_bRequestedStats = false;
            // This flag is static, so building a new helper makes stats invalid for the static
            // entry points until the new request completes.
            m_bStatsValid = false;

            m_Achievements = new Achievement_t[(int)Achievement.count];
            for (int i = 0; i < (int)Achievement.count; i++)
            {
                m_Achievements[i] = new Achievement_t((Achievement)i);
            }
        }

        public void Update()
        {
            if (!GrandClassGame.SteamInitialized) return;
            // The request is made once per helper. Its results arrive later in
            // OnUserStatsReceived, not from this call.
            if (!m_bRequestedStats)
            {
                // Is Steam Loaded? if no, can't get stats, done
                if (!SteamAPI.IsSteamRunning())
                {
                    // With Steam not running, the flag is still set, so no request is made and
                    // stats never become valid for this helper.
                    m_bRequestedStats = true;
                    return;
                }

                // If yes, request our stats
                bool bSuccess = SteamUserStats.RequestCurrentStats();

                // This function should only return false if we weren't logged in, and we already checked that.
                // But handle it being false again anyway, just ask again later.
                m_bRequestedStats = bSuccess;
            }

            if (!m_bStatsValid)
                return;

            // Entries that are already achieved are skipped, such as CIRCUIT_SURVIVOR, which is
            // queued again after every qualifying round.
            if (recentlyAchieved.Count > 0)
            {
                foreach (Achievement achievement in recentlyAchieved)
                {
                    if (!m_Achievements[(int)achievement].m_bAchieved)
                    {
                        UnlockAchievement(m_Achievements[(int)achievement]);
                    }
                }
                recentlyAchieved = new List<Achievement>();
            }

            // This block runs in the same call after the unlocks above, so achievements set by
            // UnlockAchievement go out in this StoreStats.
            if (m_bStoreStats)
            {
                SteamUserStats.SetStat("Kills", m_nKills);
                SteamUserStats.SetStat("Wins", m_nWins);
                SteamUserStats.SetStat("SpectatorCount", m_nSpectatorCount);

                int survivedAs1;
                int survivedAs2;
                int survivedAs3 = 0;
                // Packs the flags into three ints: job index i goes to word i / 32 at bit i % 32,
                // the same layout the three-int GetSurvivedAs reads back.
                GetSurvivedAs(m_SurvivedAs, out survivedAs1, out survivedAs2, out survivedAs3);
                SteamUserStats.SetStat("SurvivedAs1", survivedAs1);
                SteamUserStats.SetStat("SurvivedAs2", survivedAs2);
                SteamUserStats.SetStat("SurvivedAs3", survivedAs3);

                bool bSuccess = SteamUserStats.StoreStats();
                // If this failed, we never sent anything to the server, try
                // again later.
                m_bStoreStats = !bSuccess;
            }
        }

        /// <summary>
        /// Game code can call this without an instance. The achievement waits in recentlyAchieved
        /// until an Update with valid stats applies it.
        /// </summary>
        public static void AchivementUnlocked(Achievement achivement)
        {
            // Never track achivements while in demo mode!
            if (!Options.IsDemoMode)
                recentlyAchieved.Add(achivement);
        }

        /// <summary>
        /// Unpacks three 32-bit stats into 96 flags, where flag i comes from bit i % 32 of word i /
        /// 32. For example, one = 5 (binary 101) sets flags 0 and 2, and two = 1 sets flag 32.
        /// </summary>
        private bool[] GetSurvivedAs(int one, int two, int three)
        {
            bool[] survivedAs = new bool[96];

            for (int i = 0; i < survivedAs.Length; i++)
            {
                int addition = (i % 32);
                double pow = Math.Pow(2, addition);
                if (i < 32)
                    survivedAs[i] = (one & (int)pow) != 0;
                else if (i < 64)
                    survivedAs[i] = (two & (int)pow) != 0;
                else
                    survivedAs[i] = (three & (int)pow) != 0;
            }

            return survivedAs;
        }

        /// <summary>
        /// Reverses the unpacking overload: each true flag i sets bit i % 32 of one, two or three,
        /// for i below 32, below 64, and from 64 up. For example, flags 1 and 33 give one = 2 and
        /// two = 2.
        /// </summary>
        private void GetSurvivedAs(bool[] survivedAs, out int one, out int two, out int three)
        {
            one = 0;
            two = 0;
            three = 0;

            for (int i = 0; i < survivedAs.Length; i++)
            {
                if (survivedAs[i])
                {
                    int addition = (i % 32);
                    double pow = Math.Pow(2, addition);
                    if (i < 32)
                        one |= (int)pow;
                    else if (i < 64)
                        two |= (int)pow;
                    else
                        three |= (int)pow;
                }
            }
        }

        /// <summary>
        /// Call this method whenever a player completes a round. It sets up
        /// the bool of whether or not he beat the game as the given class,
        /// and adds/sets his stats as well.
        /// </summary>
        /// <param name="kills">The total amount of kills he has accumulated.</param>
        /// <param name="wins">The total amount of wins he has accumulated.</param>
        /// <param name="spectatorCount">The amount of spectating he has accumulated.</param>
        /// <param name="survivedAs">The last class that the player survived as.</param>
        public static void OnRoundOver(int kills, int wins, int spectatorCount, string survivedAs) 
        {
            // Nothing is recorded before Steam stats are loaded, in demo mode, or for a round with
            // zero kills, wins and spectating, even when a class name is given.
            if (!m_bStatsValid || ((kills == 0) && (wins == 0) && (spectatorCount == 0)) || Options.IsDemoMode) return;

            // The arguments are added to the totals loaded from Steam. For example, 120 stored
            // kills plus kills = 3 leaves 123.
            m_nKills += kills;
            m_nWins += wins;
            m_nSpectatorCount += spectatorCount;
            if (survivedAs != "")
            {
                // An empty name skips marking, and a job index outside the flag array is ignored.
                int jobIndex = JobManager.GetJobID(survivedAs);
                if ((jobIndex >= 0) && (jobIndex < m_SurvivedAs.Length)) m_SurvivedAs[jobIndex] = true;
            }
            // The nth entry of JobManager.DefaultJobs is checked against flag n, and only jobs
            // inside the flag array count. An empty job list leaves circuitSurvivor true.
            bool circuitSurvivor = true;
            int index = -1;
            foreach (var job in JobManager.DefaultJobs)
            {
                index++;
                if ((index < m_SurvivedAs.Length) && (!m_SurvivedAs[index]))
                {
                    circuitSurvivor = false;
                    break;
                }
            }
            if (circuitSurvivor)
            {
                // The achievement is queued rather than unlocked here, so it reaches Steam on a
                // later Update.
                AchivementUnlocked(Achievement.CIRCUIT_SURVIVOR);
            }

            m_bStoreStats = true;
        }

        private void UnlockAchievement(Achievement_t achievement)
        {
            // The local flag is set first, so later queued copies of the same achievement are
            // skipped by Update.
            achievement.m_bAchieved = true;

            // mark it down
            SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

            // Store stats end of frame
            m_bStoreStats = true;
        }

        //-----------------------------------------------------------------------------
        // Purpose: We have stats data from Steam. It is authoritative, so update
        //			our data with those results now.
        //-----------------------------------------------------------------------------
        private void OnUserStatsReceived(UserStatsReceived_t pCallback)
        {
            // Steam calls this after RequestCurrentStats, and OnUserStatsStored calls it directly.
            // Server values overwrite the local counters, flags and achievement states.
            if (!GrandClassGame.SteamInitialized) return;
            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong)m_GameID == pCallback.m_nGameID)
            {
                if (EResult.k_EResultOK == pCallback.m_eResult)
                {
                    System.Console.WriteLine("Received stats and achievements from Steam\n");

                    m_bStatsValid = true;

                    // load achievements
                    foreach (Achievement_t ach in m_Achievements)
                    {
                        // GetAchievement writes the achieved state straight into the record. The
                        // display name and description are read only when that call succeeds.
                        bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                        if (ret)
                        {
                            ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                            ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                        }
                        else
                        {
                            System.Console.WriteLine("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID +
                                                     "\nIs it registered in the Steam Partner site?");
                        }
                    }

                    // load stats
                    SteamUserStats.GetStat("Kills", out m_nKills);
                    SteamUserStats.GetStat("Wins", out m_nWins);
                    SteamUserStats.GetStat("SpectatorCount", out m_nSpectatorCount);

                    int survivedAs1;
                    int survivedAs2;
                    int survivedAs3 = 0;
                    SteamUserStats.GetStat("SurvivedAs1", out survivedAs1);
                    SteamUserStats.GetStat("SurvivedAs2", out survivedAs2);
                    SteamUserStats.GetStat("SurvivedAs3", out survivedAs3);
                    m_SurvivedAs = GetSurvivedAs(survivedAs1, survivedAs2, survivedAs3);

                    System.Console.WriteLine("Kills: " + m_nKills);
                    System.Console.WriteLine("Wins: " + m_nWins);
                    System.Console.WriteLine("SpectatorCount: " + m_nSpectatorCount);
                    System.Console.WriteLine("SurvivedAs1: " + Convert.ToString(survivedAs1, 2));
                    System.Console.WriteLine("SurvivedAs2: " + Convert.ToString(survivedAs2, 2));
                    System.Console.WriteLine("SurvivedAs3: " + Convert.ToString(survivedAs3, 2));
                }
                else
                {
                    System.Console.WriteLine("RequestStats - failed, " + pCallback.m_eResult);
                }
            }
        }

        //-----------------------------------------------------------------------------
        // Purpose: Our stats data was stored!
        //-----------------------------------------------------------------------------
        private void OnUserStatsStored(UserStatsStored_t pCallback)
        {
            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong)m_GameID == pCallback.m_nGameID)
            {
                if (EResult.k_EResultOK == pCallback.m_eResult)
                {
                    System.Console.WriteLine("StoreStats - success");
                    System.Console.WriteLine("Kills: " + m_nKills);
                    System.Console.WriteLine("Wins: " + m_nWins);
                    System.Console.WriteLine("SpectatorCount: " + m_nSpectatorCount);
                    int survivedAs1;
                    int survivedAs2;
                    int survivedAs3 = 0;
                    GetSurvivedAs(m_SurvivedAs, out survivedAs1, out survivedAs2, out survivedAs3);
                    System.Console.WriteLine("SurvivedAs1: " + Convert.ToString(survivedAs1, 2));
                    System.Console.WriteLine("SurvivedAs2: " + Convert.ToString(survivedAs2, 2));
                    System.Console.WriteLine("SurvivedAs3: " + Convert.ToString(survivedAs3, 2));
                }
                else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
                {
                    // One or more stats we set broke a constraint. They've been reverted,
                    // and we should re-iterate the values now to keep in sync.
                    System.Console.WriteLine("StoreStats - some failed to validate");
                    // Fake up a callback here so that we re-load the values.
                    UserStatsReceived_t callback = new UserStatsReceived_t();
                    // The synthetic callback carries this game's ID and an OK result, so it passes
                    // both checks in OnUserStatsReceived and reloads the server values.
                    callback.m_eResult = EResult.k_EResultOK;
                    callback.m_nGameID = (ulong)m_GameID;
                    OnUserStatsReceived(callback);
                }
                else
                {
                    System.Console.WriteLine("StoreStats - failed, " + pCallback.m_eResult);
                }
            }
        }

        //-----------------------------------------------------------------------------
        // Purpose: An achievement was stored
        //-----------------------------------------------------------------------------
        private void OnAchievementStored(UserAchievementStored_t pCallback)
        {
            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong)m_GameID == pCallback.m_nGameID)
            {
                // A zero maximum progress is logged as a full unlock; any other value is logged as
                // progress toward the achievement.
                if (0 == pCallback.m_nMaxProgress)
                {
                    System.Console.WriteLine("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
                }
                else
                {
                    System.Console.WriteLine("Achievement '" + pCallback.m_rgchAchievementName +
                                             "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
                }
            }
        }
    }
}
