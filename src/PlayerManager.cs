/*
 * Tracks up to four player slots and their teams as shared static state for the whole game.
 * Initialize must run first to create the two parallel arrays, playerList and IsPlaying, both
 * indexed by the int value of a PlayerIndex. AddPlayer fills a slot and sets its team. The query
 * members then filter slots by that stored team value to count humans, list living, enemy or
 * friendly players, decide when the match is over and pick the winners. Team names and colours are
 * looked up from the same stored value.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;


namespace Grand_Class_Melee
{
    public static class PlayerManager
    {
        /// <summary>
        /// One object per PlayerIndex slot; a slot holds a Player even when nobody is playing in
        /// it.
        /// </summary>
        public static Player[] playerList;
        /// <summary>
        /// Per slot, 0 means the slot is not playing; any other value is the team number plus one
        /// as given to AddPlayer, so values 1 to 8 line up with GetTeamName and GetTeamColor.
        /// </summary>
        public static int[] IsPlaying;
        /// <summary>
        /// Counts slots that are playing and whose object is not a CPUPlayer.
        /// </summary>
        public static int HumanCount
        {
            get
            {
                int n = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (IsHuman(i))
                        n++;
                }
                return n;
            }
        }
        public static int PlayerCount
        {
            get
            {
                int n = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (IsPlaying[i] > 0)
                        n++;
                }
                return n;
            }
        }

        /// <summary>
        /// Builds a new list on each read from the playing slots whose Player reports NotDead, in
        /// slot order.
        /// </summary>
        public static List<Player> LivingPlayer
        {
            get
            {
                List<Player> output = new List<Player>();
                for (int i = 0; i < 4; i++)
                {
                    if (IsPlaying[i] > 0 && playerList[i].NotDead)
                        output.Add(playerList[i]);
                }
                return output;
            }
        }
        public static bool IsHuman(int playerIndex)
        {
            return (IsPlaying[playerIndex] > 0 && !(playerList[playerIndex] is CPUPlayer));
        }
        public static List<Player> EveryPlayer
        {
            get
            {
                List<Player> output = new List<Player>();
                for (int i = 0; i < 4; i++)
                {
                    if (IsPlaying[i] > 0)
                        output.Add(playerList[i]);
                }
                return output;
            }
        }
        /// <summary>
        /// A playing slot that IsHuman rejects can only hold a CPUPlayer, which is what the cast
        /// relies on.
        /// </summary>
        public static List<CPUPlayer> EveryCPU
        {
            get
            {
                List<CPUPlayer> output = new List<CPUPlayer>();
                for (int i = 0; i < 4; i++)
                {
                    if (IsPlaying[i] > 0 && !IsHuman(i))
                        output.Add((CPUPlayer)playerList[i]);
                }
                return output;
            }
        }
        public static bool GameOver
        {
            get
            {
                // One flag per team value 1 to 8, stored at the value minus one. A team counts as
                // alive if any member is not Dead or still carries the Resurrect status, so a
                // pending resurrection keeps the match going.
                int[] team = new int[8];
                for (int i = 0; i < 4; i++)
                {
                    if (IsPlaying[i] > 0)
                    {
                        if (playerList[i].PlayerState != PlayerState.Dead ||
                            playerList[i].StatusList.Contains(Status.Resurrect))
                            team[IsPlaying[i] - 1] = 1;
                    }
                }
                int sum = team[0] + team[1] + team[2] + team[3] + team[4] + team[5] + team[6] + team[7];
                // True when at most one team is alive, including when none is. For example, with
                // Blue and Red playing and every Red player dead without Resurrect, the sum is 1.
                return (sum <= 1);
            }
        }
        public static List<Microsoft.Xna.Framework.PlayerIndex> Winner
        {
            get
            {
                List<Microsoft.Xna.Framework.PlayerIndex> winner = new List<Microsoft.Xna.Framework.PlayerIndex>();
                foreach (Player player in LivingPlayer)
                    winner.Add(player.PlayerIndex);
                // testCase ends as the team value of the last living player in slot order. With no
                // living players it stays 0, and the != 0 check below then adds nobody.
                int testCase = 0;
                foreach (PlayerIndex index in winner)
                    testCase = IsPlaying[(int)index];
                // Adds fallen teammates of that team. Example: slots One and Three share team
                // value 3 and only Three is alive, which gives [Three, One].
                foreach (Player player in EveryPlayer)
                {
                    if (IsPlaying[(int)player.PlayerIndex] != 0 && IsPlaying[(int)player.PlayerIndex] == testCase &&
                        !winner.Contains(player.PlayerIndex))
                        winner.Add(player.PlayerIndex);
                }
                return winner;
            }
        }

        /// <summary>
        /// Replaces both arrays, so every slot goes back to not playing with a fresh Player; until
        /// this runs, the arrays are null.
        /// </summary>
        public static void Initialize(Microsoft.Xna.Framework.Game game)
        {
            playerList = new Player[4];
            IsPlaying = new int[4];
            for (int i = 0; i < 4; i++)
            {
                playerList[i] = new Player();
            }
        }

        /// <summary>
        /// Same reset as the overload above, for callers without a Game.
        /// </summary>
        public static void Initialize()
        {
            playerList = new Player[4];
            IsPlaying = new int[4];
            for (int i = 0; i < 4; i++)
            {
                playerList[i] = new Player();
            }
        }

        /// <summary>
        /// Draws random values from 1 to Constants.maxPlayerCount until one matches no IsPlaying
        /// entry among the first Constants.maxControllerCount slots. It returns that value minus
        /// one so it fits AddPlayer's team argument, and it keeps retrying until a free value turns
        /// up.
        /// </summary>
        public static int GetUniqueTeam()
        {
            int testValue;
            bool taken = false;
            do
            {
                taken = false;
                testValue = ScreenManager.Random.Next(Constants.maxPlayerCount) + 1;
                for (int i = 0; i < Constants.maxControllerCount; i++)
                {
                    if (testValue == IsPlaying[i])
                    {
                        taken = true;
                    }
                }
            } while (taken == true);

            return testValue - 1;
        }

        /// <summary>
        /// The slot comes from the player's own PlayerIndex and replaces whatever was there. The
        /// team is stored plus one so that 0 keeps meaning not playing; team 0 becomes 1, Blue.
        /// </summary>
        public static void AddPlayer(Player player, int team)
        {
            playerList[(int)player.PlayerIndex] = player;
            IsPlaying[(int)player.PlayerIndex] = team + 1;
        }

        /// <summary>
        /// Returns the slot's object whether or not that slot is playing.
        /// </summary>
        public static Player Player(PlayerIndex playerIndex)
        {
            return playerList[(int)playerIndex];
        }

        /// <summary>
        /// Enemies are the playing players whose stored team value differs from the given player's.
        /// </summary>
        public static List<Player> EnemyPlayers(PlayerIndex playerIndex)
        {
            List<Player> players = new List<Player>();

            foreach (Player player in EveryPlayer)
            {
                if (IsPlaying[(int)player.PlayerIndex] != IsPlaying[(int)Player(playerIndex).PlayerIndex])
                    players.Add(player);
            }

            return players;
        }

        /// <summary>
        /// Expects the stored value 1 to 8, not the zero-based team passed to AddPlayer.
        /// </summary>
        public static string GetTeamName(int team)
        {
            switch (team)
            {
                case 1:
                    return "Blue";
                case 2:
                    return "Red";
                case 3:
                    return "Green";
                case 4:
                    return "Yellow";
                case 5:
                    return "Cyan";
                case 6:
                    return "Magenta";
                case 7:
                    return "Black";
                case 8:
                    return "White";
            }

            return "";
        }

        /// <summary>
        /// Moves each channel halfway toward 255 using integer division and leaves alpha as it was;
        /// Red (255, 50, 50) becomes (255, 152, 152).
        /// </summary>
        public static Color GetSoftTeamColor(PlayerIndex playerIndex)
        {
            Color original = GetTeamColor(IsPlaying[(int)playerIndex]);
            original.R = (byte)((original.R + 255) / 2);
            original.G = (byte)((original.G + 255) / 2);
            original.B = (byte)((original.B + 255) / 2);
            return original;
        }

        public static Color GetTeamColor(PlayerIndex playerIndex)
        {
            return GetTeamColor(IsPlaying[(int)playerIndex]);
        }

        /// <summary>
        /// Any value outside 1 to 8, such as the 0 of a slot that is not playing, falls back to
        /// white, the same colour as team 8.
        /// </summary>
        public static Color GetTeamColor(int team)
        {
            switch (team)
            {
                case 1:
                    return new Color(50, 170, 255);
                case 2:
                    return new Color(255, 50, 50);
                case 3:
                    return new Color(50, 255, 50);
                case 4:
                    return new Color(255, 240, 20);
                case 5:
                    return new Color(100, 255, 200);
                case 6:
                    return new Color(255, 100, 255);
                case 7:
                    return new Color(100, 100, 100);
                case 8:
                    return new Color(255, 255, 255);
            }

            return Color.White;
        }

        /// <summary>
        /// The result includes the given player itself, since its own team value matches.
        /// </summary>
        public static List<Player> FriendlyPlayers(PlayerIndex playerIndex)
        {
            List<Player> players = new List<Player>();

            foreach (Player player in EveryPlayer)
            {
                if (IsPlaying[(int)player.PlayerIndex] == IsPlaying[(int)Player(playerIndex).PlayerIndex])
                    players.Add(player);
            }

            return players;
        }
    }
}
