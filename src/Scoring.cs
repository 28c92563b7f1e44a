/*
 * Keeps per-round and running match statistics for up to four players in eight teams, and turns
 * them into weighted scores. CalculateScore reads each playing player's stats, rebuilds the
 * round's team values, adds to the running totals and computes each player's round score.
 * GetScoreInt, GetScoreString and Places read that state afterwards, and ScoreWeights supplies the
 * weights from the scoring presets. All state is static and lasts until ResetScore. A player's
 * team is PlayerManager.IsPlaying minus one, and zero means not playing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
    public class Scoring
    {
        /// <summary>
        /// Team arrays have eight slots indexed by team, player arrays four indexed by player. The
        /// team_ arrays and score hold only the last round, while the _total arrays and score_total
        /// grow across rounds.
        /// </summary>
        static int[] team_survived = { 0, 0, 0, 0, 0, 0, 0, 0 };
        static int[] team_most_damage = { 0, 0, 0, 0, 0, 0, 0, 0 };
        static int[] team_kills = { 0, 0, 0, 0, 0, 0, 0, 0 };
        static int[] team_deaths = { 0, 0, 0, 0, 0, 0, 0, 0 };
        static int[] survived_total = { 0, 0, 0, 0 };
        static int[] damage_done_total = { 0, 0, 0, 0 };
        static int[] damage_done_total_team = { 0, 0, 0, 0, 0, 0, 0, 0 };
        static int[] kills_total = { 0, 0, 0, 0 };
        static int[] kills_total_team = { 0, 0, 0, 0, 0, 0, 0, 0 };
        static int[] deaths_total = { 0, 0, 0, 0 };
        static int[] score = { 0, 0, 0, 0 };
        static int[] score_total = { 0, 0, 0, 0 };

        public static int ScoreWeights(ScoringType scoringType)
        {
            int ret = 0;

            // The preset table is filled from GetPresets on first use if nothing has set it yet.
            if (!CustomScoringMenuScreen.initialized)
            {
                CustomScoringMenuScreen.initialized = true;
                CustomScoringMenuScreen.presetScores = CustomScoringMenuScreen.GetPresets;
            }
            if (battleMode != BattleMode.Battle)
            {
                // Stored weights are offset by 10, so a stored 10 means weight 0 and a stored 15
                // means +5. The ranked modes always use the fixed Tournament preset; a Local
                // Battle uses the preset chosen in Options > Scoring.
                ret = CustomScoringMenuScreen.presetScores[(int)ScoringPreset.Tournament, (int)scoringType] - 10;
            }
            else
            {
                ret = CustomScoringMenuScreen.presetScores[(int)CustomScoringMenuScreen.currentPreset, (int)scoringType] - 10;
            }

            return ret;
        }

        public static void ResetScore()
        {
            // Clears both the round values and the running totals; CalculateScore clears only the
            // round values.
            team_survived = new int[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            team_most_damage = new int[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            team_kills = new int[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            team_deaths = new int[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            survived_total = new int[] { 0, 0, 0, 0 };
            damage_done_total = new int[] { 0, 0, 0, 0 };
            damage_done_total_team = new int[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            kills_total = new int[] { 0, 0, 0, 0 };
            kills_total_team = new int[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            deaths_total = new int[] { 0, 0, 0, 0 };
            score = new int[] { 0, 0, 0, 0 };
            score_total = new int[] { 0, 0, 0, 0 };
        }

        /// <summary>
        /// Ranks playing players by endgame score, with 0 for first. Equal scores share the better
        /// place: scores 5, 8, 8, 2 sort to 8, 8, 5, 2 and give places 2, 0, 0, 3. Players who are
        /// not playing also get 0, so their entry alone cannot be told from first place. If nobody
        /// plays, top_score stays Int32.MinValue and bottom_score stays Int32.MaxValue.
        /// </summary>
        public static int[] Places(out int top_score, out int bottom_score)
        {
            List<int> orderedPlayerScores = new List<int>();
            int[] playerScore = { 0, 0, 0, 0 };
            top_score = Int32.MinValue;
            bottom_score = Int32.MaxValue;
            for (int i = 0; i < 4; ++i)
            {
                if (PlayerManager.IsPlaying[i] > 0)
                {
                    playerScore[i] = Scoring.GetScoreInt(ScoringType.endgame, i);
                    
                    orderedPlayerScores.Add(playerScore[i]);
                    top_score = Math.Max(top_score, playerScore[i]);
                    bottom_score = Math.Min(bottom_score, playerScore[i]);
                }
            }

            // Sorting ascending and then reversing gives descending order.
            orderedPlayerScores.Sort();
            orderedPlayerScores.Reverse();

            int[] places = { 0, 0, 0, 0 };
            for (int i = 0; i < 4; ++i)
            {
                if (PlayerManager.IsPlaying[i] > 0)
                {
                    for (int j = 0; j < orderedPlayerScores.Count; ++j)
                    {
                        // The first match wins, so tied players take the lowest index, the best
                        // place.
                        if (playerScore[i] == orderedPlayerScores[j])
                        {
                            places[i] = j;
                            break;
                        }
                    }
                }
            }
            return places;
        }

        public static int GetScoreInt(ScoringType scoringType, int player_index = 0)
        {
            // For a player who is not playing this is −1, every case is skipped and −10000 is
            // returned.
            int team_index = PlayerManager.IsPlaying[player_index] - 1;
            if (team_index >= 0)
            {
                switch (scoringType)
                {
                    // These four cases return last round's team values, so teammates get the same
                    // result.
                    case ScoringType.TopDamage:
                        {
                            return team_most_damage[team_index];
                        }
                    case ScoringType.PerKill:
                        {
                            return team_kills[team_index];
                        }
                    case ScoringType.PerDeath:
                        {
                            return team_deaths[team_index];
                        }
                    case ScoringType.Survived:
                        {
                            return team_survived[team_index];
                        }
                    case ScoringType.TopDamageEndGame:
                        {
                            // Returns 1 for every team whose match-long damage total equals the
                            // highest, so ties all score. Empty team slots count as 0, so when no
                            // team has dealt damage every team gets 1.
                            int max_damage = -10000;
                            for (int i = 0; i < 8; ++i)
                            {
                                max_damage = Math.Max(damage_done_total_team[i], max_damage);
                            }
                            if (damage_done_total_team[team_index] == max_damage)
                            {
                                return 1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    case ScoringType.TopKillsEndGame:
                        {

                            int max_kills = -10000;
                            for (int i = 0; i < 8; ++i)
                            {
                                max_kills = Math.Max(kills_total_team[i], max_kills);
                            }
                            if (kills_total_team[team_index] == max_kills)
                            {
                                return 1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    case ScoringType.Round:
                        {
                            return score[player_index];
                        }
                    case ScoringType.Total:
                        {
                            return score_total[player_index];
                        }
                    case ScoringType.endgame:
                        {
                            // Running total plus the weighted end-of-match bonuses. Example: a
                            // total of 20, with most kills at weight 3 and not most damage, gives
                            // 20 + 1×3 + 0 = 23.
                            return score_total[player_index] + (GetScoreInt(ScoringType.TopKillsEndGame, player_index) * ScoreWeights(ScoringType.TopKillsEndGame)) + (GetScoreInt(ScoringType.TopDamageEndGame, player_index) * ScoreWeights(ScoringType.TopDamageEndGame));
                        }
                }
            }
            return -10000;
        }

        /// <summary>
        /// Formats one scoring row as the value, then " x", then the weight. player_index must
        /// belong to a playing player, because the team cases use its team index directly and −1 is
        /// out of range.
        /// </summary>
        public static string GetScoreString(ScoringType scoringType, int player_index)
        {
            int checkValue = 0;
            int team_index = PlayerManager.IsPlaying[player_index] - 1;
            switch (scoringType)
            {
                case ScoringType.TopDamage:
                    {
                        // TopDamage and Survived are shown as Yes or No, so their values are
                        // reduced to 1 or 0 first.
                        checkValue = (team_most_damage[team_index] >= 1) ? 1 : 0;
                    } break;
                case ScoringType.PerKill:
                    {
                        checkValue = team_kills[team_index];
                    } break;
                case ScoringType.PerDeath:
                    {
                        checkValue = team_deaths[team_index];
                    } break;
                case ScoringType.Survived:
                    {
                        checkValue = team_survived[team_index] >= 1 ? 1 : 0;
                    } break;
                case ScoringType.TopDamageEndGame:
                    {
                        checkValue = GetScoreInt(ScoringType.TopDamageEndGame, player_index);
                    } break;
                case ScoringType.TopKillsEndGame:
                    {
                        checkValue = GetScoreInt(ScoringType.TopKillsEndGame, player_index);
                    } break;
                case ScoringType.Round:
                    {
                        return "" + score[player_index];
                    }
                case ScoringType.Total:
                    {
                        return "" + score_total[player_index];
                    }
            }
            string checkString = "";

            // Kill and death counts are shown as numbers; every other type reaching this point is
            // shown as a yes/no flag.
            if (scoringType != ScoringType.PerDeath && scoringType != ScoringType.PerKill)
            {
                if (checkValue == 1)
                {
                    checkString += "Yes";
                }
                else
                {
                    checkString += "No";
                }
            }
            else
            {
                checkString += checkValue;
            }

            // The value is right-aligned to three characters: 7 kills gives "  7", and "Yes" stays
            // as it is.
            if (checkString.Length == 0)
            {
                checkString = "   " + checkString;
            }
            else if (checkString.Length == 1)
            {
                checkString = "  " + checkString;
            }
            else if (checkString.Length == 2)
            {
                checkString = " " + checkString;
            }

            int w = ScoreWeights(scoringType);
            string[] weight = (w + "").Split(' ');

            // The weight is padded to three characters as well: 5 becomes "  5" and −5 becomes "
            // -5".
            if (weight[0].Length == 0)
            {
                weight[0] = "   " + weight[0];
            }
            else if (weight[0].Length == 1)
            {
                weight[0] = "  " + weight[0];
            }
            else if (weight[0].Length == 2)
            {
                weight[0] = " " + weight[0];
            }

            string[] totalScore = ((checkValue * w) + "").Split(' ');

            if (totalScore[0].Length == 0)
            {
                totalScore[0] = "   " + totalScore[0];
            }
            else if (totalScore[0].Length == 1)
            {
                totalScore[0] = "  " + totalScore[0];
            }
            else if (totalScore[0].Length == 2)
            {
                totalScore[0] = " " + totalScore[0];
            }

            // Example: two kills at weight 5 give "  2 x  5".
            checkString += " x" + weight[0];
            return checkString;
        }

        public static int GetMetrics(ScoringMetric scoringMetric, int player_index)
        {
            switch (scoringMetric)
            {
                case ScoringMetric.damage_done:
                    {
                        // Damage is reported as half the stored total, with integer division: 7
                        // becomes 3.
                        return damage_done_total[player_index] / 2;
                    }
                case ScoringMetric.deaths:
                    {
                        return deaths_total[player_index];
                    }
                case ScoringMetric.kills:
                    {
                        return kills_total[player_index];
                    }
                case ScoringMetric.survived:
                    {
                        return survived_total[player_index];
                    }
            }
            // Any other metric gives 0.
            return 0;
        }

        public static void CalculateScore()
        {
            // Round values are cleared on each call, but the totals below keep accumulating, so
            // calling this twice for one round counts that round's stats twice.
            team_survived = new int[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            team_most_damage = new int[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            team_kills = new int[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            team_deaths = new int[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            score = new int[] { 0, 0, 0, 0 };

            int[] damage_done_round = { 0, 0, 0, 0 };
            int[] mostdamageteam_done_round = { 0, 0, 0, 0, 0, 0, 0, 0 };
            for (int i = 0; i < 4; i++)
            {
                if (PlayerManager.IsPlaying[i] > 0)
                {
                    int team_index = PlayerManager.IsPlaying[i] - 1;
                    // Stats layout as used here: [0] survived, [1] kills, [2] deaths, [3] damage.
                    int[] stats_of_person = PlayerManager.Player((PlayerIndex)i).score;
                    // A team counts as survived when any of its players has a survived value of 1
                    // or more.
                    if (stats_of_person[0] >= 1)
                    {
                        team_survived[team_index] = 1;
                    }
                    damage_done_round[i] = stats_of_person[3];
                    // A team's round damage is that of its best single player, not the sum; the
                    // match totals below use the sum instead.
                    mostdamageteam_done_round[team_index] = Math.Max(mostdamageteam_done_round[team_index], damage_done_round[i]);
                    team_kills[team_index] += stats_of_person[1];
                    team_deaths[team_index] += stats_of_person[2];

                    kills_total[i] += stats_of_person[1];
                    kills_total_team[team_index] += stats_of_person[1];

                    deaths_total[i] += stats_of_person[2];
                    survived_total[i] += stats_of_person[0];
                    damage_done_total[i] += stats_of_person[3];
                    damage_done_total_team[team_index] += stats_of_person[3];
                }
            }

            // Example: best damages of 40, 70 and 70 flag both teams at 70. Unused team slots stay
            // 0, so when no one deals damage all eight slots are flagged.
            int mostdamage = -1;
            for (int i = 0; i < 8; ++i)
            {
                mostdamage = Math.Max(mostdamageteam_done_round[i], mostdamage);
            }

            for (int i = 0; i < 8; ++i)
            {
                if (mostdamageteam_done_round[i] == mostdamage)
                {
                    team_most_damage[i] = 1;
                }
            }

            for (int i = 0; i < 4; ++i)
            {
                if (PlayerManager.IsPlaying[i] > 0)
                {
                    int result = 0;
                    for (int j = 0; j < 4; ++j)
                    {
                        // Only ScoringType values 0 to 3 enter the round score, each as
                        // GetScoreInt times its weight. Example: a type with weight 3 whose
                        // GetScoreInt is 2 adds 6.
                        result += GetScoreInt((ScoringType)j, i) * ScoreWeights((ScoringType)j);
                    }
                    score[i] = result;
                    // The round score is also added to the running total that endgame scoring
                    // starts from.
                    score_total[i] += result;
                }
            }

        }

        /// <summary>
        /// Selects which weights ScoreWeights reads; only Battle uses the chosen preset.
        /// </summary>
        public static BattleMode battleMode = BattleMode.RankedFFA;
    }
}
