/*
 * Holds game-wide match settings as static properties with defaults: demo mode and health drops
 * off, game speed 1, a random starting biome, Next as the biome style and a round length. Each
 * property plainly wraps a private static field with no checks, so any change is seen everywhere.
 */
using System;

namespace Grand_Class_Melee
{
	class Options
	{
		private static bool isDemoMode = false;
		public static bool IsDemoMode
		{
			get { return isDemoMode; }
			set { isDemoMode = value; }
		}

		private static bool isHealthDrops = false;
		public static bool HealthDrops
		{
			get { return isHealthDrops; }
			set { isHealthDrops = value; }
		}

		private static float gameSpeed = 1f;
		public static float GameSpeed
		{
			get { return gameSpeed; }
			set { gameSpeed = value; }
		}

		/// <summary>
		/// No initializer, so this holds the Biome enum's zero value until it is set.
		/// </summary>
		private static Biome currentBiome;
		public static Biome CurrentBiome
		{
			get { return currentBiome; }
			set { currentBiome = value; }
		}

		private static Biome startingBiome = Biome.Random;
		public static Biome StartingBiome
		{
			get { return startingBiome; }
			set { startingBiome = value; }
		}

		private static NextBiomeStyle nextBiomeStyle = NextBiomeStyle.Next;
		public static NextBiomeStyle NextBiomeStyle
		{
			get { return nextBiomeStyle; }
			set { nextBiomeStyle = value; }
		}

		private static int roundLength = 120 * 1000;
		public static int RoundLength
		{
			get { return roundLength; }
			set { roundLength = value; }
		}
	}
}
