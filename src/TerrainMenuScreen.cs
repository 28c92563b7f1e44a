/*
 * Runs a terrain settings menu with a live Terrain preview behind it. Two rows pick the match's
 * starting biome and which biome is being edited, and twelve rows set object counts for that
 * biome. Left/Right input reaches the row handlers through each option's events. A handler writes
 * the new value into the static Options or Terrain settings and, for count rows, regenerates the
 * preview; SetBiome switches the edited biome and reloads the count rows from Terrain. Only five
 * count rows show at once: HandleInput moves the top/bottom window, and Update hides rows outside
 * it and moves the visible ones into the stored slot positions.
 */
namespace Grand_Class_Melee
{
	using System;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;

	internal class TerrainMenuScreen : MenuScreen
	{
		/// <summary>
		/// The handlers use a Biome value directly as an index into this array, so its order must
		/// match the Biome values, with Random at index 0.
		/// </summary>
		private static string[] biomes = new string[] { Biome.Random.ToString(), Biome.Wood.ToString(), Biome.Dune.ToString(), Biome.Mire.ToString(), Biome.Ruin.ToString() };
		/// <summary>
		/// Static, so the biome being edited survives between instances of this screen. Values 1 to
		/// 4 select one biome; 0 and 5 both mean "All", matching nextBiomes.
		/// </summary>
		private static int currentBiome = 1;
		/// <summary>
		/// "All" appears at both ends so it sits between Ruin and Wood in either scroll direction.
		/// Going right wraps 5 to 1, and going left wraps 0 to 4, so Ruin, All, Wood is the
		/// sequence both ways.
		/// </summary>
		private static string[] nextBiomes = new string[] { "All", Biome.Wood.ToString(), Biome.Dune.ToString(), Biome.Mire.ToString(), Biome.Ruin.ToString(), "All" };
		/// <summary>
		/// Seven entries, indexed by ObjectCount values; the count handlers wrap at 0 and at this
		/// length.
		/// </summary>
		private static string[] objectCount = new string[] { ObjectCount.None.ToString(), ObjectCount.Few.ToString(), ObjectCount.Some.ToString(), ObjectCount.Several.ToString(), ObjectCount.Plenty.ToString(), ObjectCount.Lots.ToString(), ObjectCount.Tons.ToString() };

		/// <summary>
		/// The twelve count rows in display order; an entry's index is its menuObjects index minus
		/// 2.
		/// </summary>
		private System.Collections.Generic.List<MenuObject_option> options;

		/// <summary>
		/// Positions recorded for the count rows at construction. Only the first five are reused as
		/// screen slots, because Update places the visible row i at positions[i - top].
		/// </summary>
		private System.Collections.Generic.List<Vector2> positions;

		/// <summary>
		/// Inclusive window of visible count rows, always five wide (bottom = top + 4).
		/// </summary>
		private int top,bottom;

		private MenuObject_option startingBiome,biomeToChange,RiverCount,LakeCount,PathCount,GrassCount,FlowerCount,FlavourCount,PatchCount,RockCount,LogCount,StumpCount,TreeCount,MiscCount;

		/// <summary>
		/// Preview instance; its static settings (CurrentBiome and the counts) are what the
		/// handlers read and write.
		/// </summary>
		private Terrain terrain;

		private Texture2D backgroundTexture1,backgroundTexture2,leftSpot,rightSpot;

		/// <summary>
		/// Milliseconds into the 6000 ms spotlight pulse cycle.
		/// </summary>
		private int transitionTime;

		/// <summary>
		/// Pulses between 200 and 240 over 6 seconds: at 1500 ms sin is 1, giving 240; at 4500 ms
		/// it is -1, giving 200.
		/// </summary>
		private byte alpha { get { return (byte)(220f + 20f * (float)Math.Sin((double)transitionTime / 6000f * 2f * Math.PI)); } }

		public TerrainMenuScreen() : base("Terrain", true)
		{
			terrain = new Terrain();
			// Points Terrain's static count properties at the edited biome before the count rows
			// read their starting values below.
			Terrain.CurrentBiome = currentBiome;

			options = new System.Collections.Generic.List<MenuObject_option>();
			positions = new System.Collections.Generic.List<Vector2>();

			top = 0;
			// The first five count rows (indexes 0 to 4) start visible.
			bottom = top + 4;

			buffer = 8;

			Vector2 smallSize = new Vector2(200f, 32f);
			Vector2 biggerSize = new Vector2(280f, 48f);
			// Rows are laid out from here; currentHeight comes from the base class.
			Vector2 basePosition = new Vector2(Window.Width / 2, 160);

			float scale = Fonts.scale_OptionsMenu;

			Vector2 position;

			position = basePosition + currentHeight;
			// Starts on the stored starting biome, cast to an index into biomes.
			startingBiome = new MenuObject_option("Start Biome", position, scale, biggerSize, (int)Options.StartingBiome, Options.IsDemoMode, biomes);
			// In demo mode no handlers are attached, so Left/Right on this row change nothing
			// here; the dark font marks it as fixed.
			if (!Options.IsDemoMode)
			{
				startingBiome.Left += biomeLeftSelect;
				startingBiome.Right += biomeRightSelect;
			}
			else
				startingBiome.Font = Fonts.Font_Dark;
			menuObjects.Add(startingBiome);

			position = basePosition + currentHeight;
			// Opens on the static currentBiome, which may be 0 or 5 if the screen was last left on
			// "All".
			biomeToChange = new MenuObject_option("Change Biome", position, scale, biggerSize, currentBiome, Options.IsDemoMode, nextBiomes);
			if (!Options.IsDemoMode)
			{
				biomeToChange.Left += nextBiomeLeftSelect;
				biomeToChange.Right += nextBiomeRightSelect;
			}
			else
				biomeToChange.Font = Fonts.Font_Dark;
			menuObjects.Add(biomeToChange);


			position = basePosition + currentHeight;
			// Each count row starts from Terrain's value for the biome set at the top of the
			// constructor.
			RiverCount = new MenuObject_option("Rivers", position, scale, smallSize, (int)Terrain.RiverCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				RiverCount.Left += RiversLeftSelect;
				RiverCount.Right += RiversRightSelect;
			}
			else
				RiverCount.Font = Fonts.Font_Dark;
			menuObjects.Add(RiverCount);
			// The position and row are added to the scroll lists together, which keeps the options
			// and positions indexes in step.
			positions.Add(position);
			options.Add(RiverCount);

			position = basePosition + currentHeight;
			LakeCount = new MenuObject_option("Lakes", position, scale, smallSize, (int)Terrain.LakeCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				LakeCount.Left += LakesLeftSelect;
				LakeCount.Right += LakesRightSelect;
			}
			else
				LakeCount.Font = Fonts.Font_Dark;
			menuObjects.Add(LakeCount);
			positions.Add(position);
			options.Add(LakeCount);

			position = basePosition + currentHeight;
			PathCount = new MenuObject_option("Paths", position, scale, smallSize, (int)Terrain.PathCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				PathCount.Left += PathsLeftSelect;
				PathCount.Right += PathsRightSelect;
			}
			else
				PathCount.Font = Fonts.Font_Dark;
			menuObjects.Add(PathCount);
			positions.Add(position);
			options.Add(PathCount);

			position = basePosition + currentHeight;
			GrassCount = new MenuObject_option("Grass", position, scale, smallSize, (int)Terrain.GrassCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				GrassCount.Left += GrasssLeftSelect;
				GrassCount.Right += GrasssRightSelect;
			}
			else
				GrassCount.Font = Fonts.Font_Dark;
			menuObjects.Add(GrassCount);
			positions.Add(position);
			options.Add(GrassCount);

			position = basePosition + currentHeight;
			FlowerCount = new MenuObject_option("Flowers", position, scale, smallSize, (int)Terrain.FlowerCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				FlowerCount.Left += FlowersLeftSelect;
				FlowerCount.Right += FlowersRightSelect;
			}
			else
				FlowerCount.Font = Fonts.Font_Dark;
			menuObjects.Add(FlowerCount);
			positions.Add(position);
			options.Add(FlowerCount);

			position = basePosition + currentHeight;
			FlavourCount = new MenuObject_option("Flavour", position, scale, smallSize, (int)Terrain.FlavourCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				FlavourCount.Left += FlavoursLeftSelect;
				FlavourCount.Right += FlavoursRightSelect;
			}
			else
				FlavourCount.Font = Fonts.Font_Dark;
			menuObjects.Add(FlavourCount);
			positions.Add(position);
			options.Add(FlavourCount);

			position = basePosition + currentHeight;
			PatchCount = new MenuObject_option("Patches", position, scale, smallSize, (int)Terrain.PatchCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				PatchCount.Left += PatchsLeftSelect;
				PatchCount.Right += PatchsRightSelect;
			}
			else
				PatchCount.Font = Fonts.Font_Dark;
			menuObjects.Add(PatchCount);
			positions.Add(position);
			options.Add(PatchCount);

			position = basePosition + currentHeight;
			RockCount = new MenuObject_option("Rocks", position, scale, smallSize, (int)Terrain.RockCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				RockCount.Left += RocksLeftSelect;
				RockCount.Right += RocksRightSelect;
			}
			else
				RockCount.Font = Fonts.Font_Dark;
			menuObjects.Add(RockCount);
			positions.Add(position);
			options.Add(RockCount);

			position = basePosition + currentHeight;
			LogCount = new MenuObject_option("Logs", position, scale, smallSize, (int)Terrain.LogCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				LogCount.Left += LogsLeftSelect;
				LogCount.Right += LogsRightSelect;
			}
			else
				LogCount.Font = Fonts.Font_Dark;
			menuObjects.Add(LogCount);
			positions.Add(position);
			options.Add(LogCount);

			position = basePosition + currentHeight;
			StumpCount = new MenuObject_option("Stumps", position, scale, smallSize, (int)Terrain.StumpCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				StumpCount.Left += StumpsLeftSelect;
				StumpCount.Right += StumpsRightSelect;
			}
			else
				StumpCount.Font = Fonts.Font_Dark;
			menuObjects.Add(StumpCount);
			positions.Add(position);
			options.Add(StumpCount);

			position = basePosition + currentHeight;
			TreeCount = new MenuObject_option("Trees", position, scale, smallSize, (int)Terrain.TreeCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				TreeCount.Left += TreesLeftSelect;
				TreeCount.Right += TreesRightSelect;
			}
			else
				TreeCount.Font = Fonts.Font_Dark;
			menuObjects.Add(TreeCount);
			positions.Add(position);
			options.Add(TreeCount);

			position = basePosition + currentHeight;
			MiscCount = new MenuObject_option("Misc", position, scale, smallSize, (int)Terrain.MiscCount, Options.IsDemoMode, objectCount);
			if (!Options.IsDemoMode)
			{
				MiscCount.Left += MiscsLeftSelect;
				MiscCount.Right += MiscsRightSelect;
			}
			else
				MiscCount.Font = Fonts.Font_Dark;
			menuObjects.Add(MiscCount);
			positions.Add(position);
			options.Add(MiscCount);

			// The Back button is not in options, so it never scrolls or hides.
			position = new Vector2(Window.Width / 2, Window.Height - 110);
			MenuObject_button back = new MenuObject_button(ButtonStyle.Pinkbrick, position, scale, Vector2.Zero, new string[] { "Back" });
			back.Confirm += OnCancel;
			menuObjects.Add(back);

			// Exactly one object, the first row, starts selected.
			menuObjects[0].OnSelect();
			for (int i = 1; i < menuObjects.Count; i++)
			{
				menuObjects[i].OnDeselect();
			}
		}

		/// <summary>
		/// Loads the four frame and spotlight textures through TextureManager, then the preview's
		/// content.
		/// </summary>
		public override void LoadContent(ContentManager content)
		{
			TextureManager.GetTexture(MenuTexture.frame_title_left, out backgroundTexture1);
			TextureManager.GetTexture(MenuTexture.frame_title_right, out backgroundTexture2);
			TextureManager.GetTexture(MenuTexture.spotlight_left, out leftSpot);
			TextureManager.GetTexture(MenuTexture.spotlight_right, out rightSpot);
			terrain.LoadContent(content);
			// Must follow terrain.LoadContent, which generates for the last match's biome: this
			// points the counts and the preview back at the biome being edited.
			GenerateNewTerrain();
			// The base call comes last, after the preview is ready.
			base.LoadContent(content);
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			// The base update runs first, so TransitionAlpha below is this frame's screen fade
			// value.
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			// Rows outside [top, bottom] get alpha 0 and keep their old position. Rows inside
			// follow the screen fade and move into slot i - top.
			for (int i = 0; i < options.Count; i++)
			{
				// Either fully opaque or fully hidden; there is no partial fade at the window
				// edges.
				byte transAlpha = (byte)(255f * (i >= top && i <= bottom ? 1f : 0f));
				options[i].TransitionAlpha = Math.Min(TransitionAlpha, transAlpha);
				if (i >= top && i <= bottom)
					options[i].Position = positions[i - top];
			}

			// Advances the preview with this frame's elapsed milliseconds.
			terrain.Update(gameTime.ElapsedGameTime.Milliseconds, true);

			// Reset to 0 rather than subtracting 6000, so any overshoot in the last frame is
			// dropped.
			transitionTime += gameTime.ElapsedGameTime.Milliseconds;
			if (transitionTime >= 6000)
				transitionTime = 0;
		}

		public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
			// Clamping turns "All" into a real biome for the preview: 0 draws as Wood (1) and 5 as
			// Ruin (4).
			terrain.Draw(gameTime, spriteBatch, new Rectangle(0, 0, Window.Width, Window.Height), (Biome)MathHelper.Clamp(currentBiome, 1, 4));

			Vector2 uiplace1 = new Vector2(Window.Width / 4, Window.Height / 2);
			Vector2 uiplace2 = new Vector2(Window.Width / 4 * 3, Window.Height / 2);

			spriteBatch.End();
			// A second batch in deferred order draws the spotlights under the frames.
			// NonPremultiplied blending makes the white colour's alpha byte act as plain opacity.
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			Color color = Color.White;
			color.A = alpha;
			// The origin (640, 720) at half scale anchors each texture by that point on the
			// quarter and three-quarter screen marks.
			spriteBatch.Draw(leftSpot, uiplace1, null, color, 0, new Vector2(640, 720), .5f, SpriteEffects.None, 0);
			spriteBatch.Draw(rightSpot, uiplace2, null, color, 0, new Vector2(640, 720), .5f, SpriteEffects.None, 0);

			// Frames use full white and are drawn after the spotlights, so they cover them.
			spriteBatch.Draw(backgroundTexture1, uiplace1, null, Color.White, 0, new Vector2(640, 720), .5f, SpriteEffects.None, 0);
			spriteBatch.Draw(backgroundTexture2, uiplace2, null, Color.White, 0, new Vector2(640, 720), .5f, SpriteEffects.None, 0);
			spriteBatch.End();

			// Menu rows are drawn last, on top of the preview and the frames.
			base.Draw(gameTime, spriteBatch);
		}

		public override void HandleInput()
		{
			// Up/Down only change this local index; Left/Right go to the selected option only when
			// no vertical move happened in the same frame.
			int newMenuItemIndex = SelectedIndex;
			if (InputManager.IsActionTriggered(InputAction.Down))
			{
				newMenuItemIndex++;
			}
			else if (InputManager.IsActionTriggered(InputAction.Up))
			{
				newMenuItemIndex--;
			}
			else if (SelectedObject is MenuObject_option)
			{
				// OnLeft/OnRight raise the option's events, which reach the handlers attached in
				// the constructor.
				if (InputManager.IsActionTriggered(InputAction.Left))
					(SelectedObject as MenuObject_option).OnLeft(true);
				else if (InputManager.IsActionTriggered(InputAction.Right))
					(SelectedObject as MenuObject_option).OnRight(true);
			}

			// The scroll window moves only when the selection actually changes.
			if (newMenuItemIndex != SelectedIndex)
			{
				SelectedIndex = newMenuItemIndex;

				// Only count rows (menuObjects 2 to Count - 2) move the window; the two biome rows
				// and Back leave it alone.
				if (SelectedIndex >= 2 && SelectedIndex < menuObjects.Count - 1)
					if (SelectedIndex - 2 >= bottom)
					{
						// Moving down past the bottom drags the window. With top 0 and bottom 4,
						// selecting row 5 (SelectedIndex 7) gives bottom 5 and top 1.
						bottom = SelectedIndex - 2;
						top = bottom - 4;
					}
					else if (SelectedIndex - 2 <= top)
					{
						// Moving up to or above the top drags the window. With top 1, selecting
						// row 0 (SelectedIndex 2) gives top 0 and bottom 4.
						top = SelectedIndex - 2;
						bottom = top + 4;
					}
			}

			base.HandleInput();
		}

		#region Selection Functions

		/// <summary>
		/// Steps the starting biome back through the five biomes entries, wrapping from Random (0)
		/// to the last entry.
		/// </summary>
		private void biomeLeftSelect(object sender, EventArgs e)
		{
			Biome startingBiome = Options.StartingBiome;
			Biome index = startingBiome;
			// The step is done on the enum, and the sign is checked on its int value.
			startingBiome--;
			if ((int)startingBiome < 0)
				startingBiome = (Biome)(biomes.Length - 1);

			// The sound, the row display and Options change only if the value moved.
			if (index != startingBiome)
			{
				SoundManager.PlaySound(GameSound.Select);
				this.startingBiome.SelectLeft((int)startingBiome);
				Options.StartingBiome = startingBiome;
			}
		}

		/// <summary>
		/// Steps forward, wrapping from the last entry back to Random. This row does not regenerate
		/// the preview; only the edited biome drives it.
		/// </summary>
		private void biomeRightSelect(object sender, EventArgs e)
		{
			Biome startingBiome = Options.StartingBiome;
			Biome index = startingBiome;
			startingBiome++;
			if ((int)startingBiome >= biomes.Length)
				startingBiome = Biome.Random;

			if (index != startingBiome)
			{
				SoundManager.PlaySound(GameSound.Select);
				this.startingBiome.SelectRight((int)startingBiome);
				Options.StartingBiome = startingBiome;
			}
		}

		/// <summary>
		/// Moves the edited biome left. From 0 ("All") it wraps to 4 (Ruin) rather than to 5, so
		/// the second "All" is skipped in this direction.
		/// </summary>
		private void nextBiomeLeftSelect(object sender, EventArgs e)
		{
			int nextBiome = currentBiome;
			int index = nextBiome;
			nextBiome--;
			if (nextBiome < 0)
				nextBiome = nextBiomes.Length - 2;

			if (index != nextBiome)
			{
				SoundManager.PlaySound(GameSound.Select);
				biomeToChange.SelectLeft(nextBiome);
				// SetBiome updates both statics and refreshes the count rows.
				SetBiome(nextBiome);
			}
		}

		/// <summary>
		/// Moves the edited biome right. Past 5 ("All") it wraps to 1 (Wood), skipping index 0.
		/// </summary>
		private void nextBiomeRightSelect(object sender, EventArgs e)
		{
			int nextBiome = currentBiome;
			int index = nextBiome;
			nextBiome++;
			if (nextBiome >= nextBiomes.Length)
				nextBiome = 1;

			if (index != nextBiome)
			{
				SoundManager.PlaySound(GameSound.Select);
				biomeToChange.SelectRight(nextBiome);
				SetBiome(nextBiome);
			}
		}

		/// <summary>
		/// Lowers the river count one step, wrapping None to Tons. The current value is read
		/// through Terrain.CurrentBiome.
		/// </summary>
		private void RiversLeftSelect(object sender, EventArgs e)
		{
			ObjectCount riverCount = Terrain.RiverCount;
			ObjectCount index = riverCount;
			riverCount--;
			if ((int)riverCount < 0)
				riverCount = (ObjectCount)(objectCount.Length - 1);

			if (index != riverCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				RiverCount.SelectLeft((int)riverCount);
				// On "All" (0 or 5) the new value is written into each of biomes 1 to 4 in turn.
				// This leaves Terrain.CurrentBiome at 4, so later reads of a count go through that
				// setting.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.RiverCount = riverCount;
					}
				else
					Terrain.RiverCount = riverCount;
				// Regenerates the preview so the new count shows at once.
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Raises the river count one step, wrapping Tons (6) back to None.
		/// </summary>
		private void RiversRightSelect(object sender, EventArgs e)
		{
			ObjectCount riverCount = Terrain.RiverCount;
			ObjectCount index = riverCount;
			riverCount++;
			if ((int)riverCount >= objectCount.Length)
				riverCount = ObjectCount.None;

			if (index != riverCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				RiverCount.SelectRight((int)riverCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.RiverCount = riverCount;
					}
				else
					Terrain.RiverCount = riverCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Same pattern as the river handlers: step the lake count left and wrap to the last
		/// objectCount entry.
		/// </summary>
		private void LakesLeftSelect(object sender, EventArgs e)
		{
			ObjectCount lakeCount = Terrain.LakeCount;
			ObjectCount index = lakeCount;
			lakeCount--;
			if ((int)lakeCount < 0)
				lakeCount = (ObjectCount)(objectCount.Length - 1);

			if (index != lakeCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				LakeCount.SelectLeft((int)lakeCount);
				// "All" spreads the value over biomes 1 to 4; otherwise only the edited biome
				// changes.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.LakeCount = lakeCount;
					}
				else
					Terrain.LakeCount = lakeCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the lake count right, wrapping at objectCount.Length to None.
		/// </summary>
		private void LakesRightSelect(object sender, EventArgs e)
		{
			ObjectCount lakeCount = Terrain.LakeCount;
			ObjectCount index = lakeCount;
			lakeCount++;
			if ((int)lakeCount >= objectCount.Length)
				lakeCount = ObjectCount.None;

			if (index != lakeCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				LakeCount.SelectRight((int)lakeCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.LakeCount = lakeCount;
					}
				else
					Terrain.LakeCount = lakeCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the path count left with wrap.
		/// </summary>
		private void PathsLeftSelect(object sender, EventArgs e)
		{
			ObjectCount pathCount = Terrain.PathCount;
			ObjectCount index = pathCount;
			pathCount--;
			if ((int)pathCount < 0)
				pathCount = (ObjectCount)(objectCount.Length - 1);

			if (index != pathCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				PathCount.SelectLeft((int)pathCount);
				// The "All" loop writes to all four biomes and ends with Terrain.CurrentBiome at
				// 4.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.PathCount = pathCount;
					}
				else
					Terrain.PathCount = pathCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the path count right with wrap.
		/// </summary>
		private void PathsRightSelect(object sender, EventArgs e)
		{
			ObjectCount pathCount = Terrain.PathCount;
			ObjectCount index = pathCount;
			pathCount++;
			if ((int)pathCount >= objectCount.Length)
				pathCount = ObjectCount.None;

			if (index != pathCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				PathCount.SelectRight((int)pathCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.PathCount = pathCount;
					}
				else
					Terrain.PathCount = pathCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the grass count left with wrap.
		/// </summary>
		private void GrasssLeftSelect(object sender, EventArgs e)
		{
			ObjectCount grassCount = Terrain.GrassCount;
			ObjectCount index = grassCount;
			grassCount--;
			if ((int)grassCount < 0)
				grassCount = (ObjectCount)(objectCount.Length - 1);

			if (index != grassCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				GrassCount.SelectLeft((int)grassCount);
				// On "All", each of biomes 1 to 4 receives the same grass count.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.GrassCount = grassCount;
					}
				else
					Terrain.GrassCount = grassCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the grass count right with wrap.
		/// </summary>
		private void GrasssRightSelect(object sender, EventArgs e)
		{
			ObjectCount grassCount = Terrain.GrassCount;
			ObjectCount index = grassCount;
			grassCount++;
			if ((int)grassCount >= objectCount.Length)
				grassCount = ObjectCount.None;

			if (index != grassCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				GrassCount.SelectRight((int)grassCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.GrassCount = grassCount;
					}
				else
					Terrain.GrassCount = grassCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the flower count left with wrap.
		/// </summary>
		private void FlowersLeftSelect(object sender, EventArgs e)
		{
			ObjectCount flowerCount = Terrain.FlowerCount;
			ObjectCount index = flowerCount;
			flowerCount--;
			if ((int)flowerCount < 0)
				flowerCount = (ObjectCount)(objectCount.Length - 1);

			if (index != flowerCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				FlowerCount.SelectLeft((int)flowerCount);
				// "All" fan-out, as in the other count handlers.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.FlowerCount = flowerCount;
					}
				else
					Terrain.FlowerCount = flowerCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the flower count right with wrap.
		/// </summary>
		private void FlowersRightSelect(object sender, EventArgs e)
		{
			ObjectCount flowerCount = Terrain.FlowerCount;
			ObjectCount index = flowerCount;
			flowerCount++;
			if ((int)flowerCount >= objectCount.Length)
				flowerCount = ObjectCount.None;

			if (index != flowerCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				FlowerCount.SelectRight((int)flowerCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.FlowerCount = flowerCount;
					}
				else
					Terrain.FlowerCount = flowerCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the flavour count left with wrap.
		/// </summary>
		private void FlavoursLeftSelect(object sender, EventArgs e)
		{
			ObjectCount flavourCount = Terrain.FlavourCount;
			ObjectCount index = flavourCount;
			flavourCount--;
			if ((int)flavourCount < 0)
				flavourCount = (ObjectCount)(objectCount.Length - 1);

			if (index != flavourCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				FlavourCount.SelectLeft((int)flavourCount);
				// On "All", all four biomes get the value and the preview then regenerates for
				// currentBiome.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.FlavourCount = flavourCount;
					}
				else
					Terrain.FlavourCount = flavourCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the flavour count right with wrap.
		/// </summary>
		private void FlavoursRightSelect(object sender, EventArgs e)
		{
			ObjectCount flavourCount = Terrain.FlavourCount;
			ObjectCount index = flavourCount;
			flavourCount++;
			if ((int)flavourCount >= objectCount.Length)
				flavourCount = ObjectCount.None;

			if (index != flavourCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				FlavourCount.SelectRight((int)flavourCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.FlavourCount = flavourCount;
					}
				else
					Terrain.FlavourCount = flavourCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the patch count left with wrap.
		/// </summary>
		private void PatchsLeftSelect(object sender, EventArgs e)
		{
			ObjectCount patchCount = Terrain.PatchCount;
			ObjectCount index = patchCount;
			patchCount--;
			if ((int)patchCount < 0)
				patchCount = (ObjectCount)(objectCount.Length - 1);

			if (index != patchCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				PatchCount.SelectLeft((int)patchCount);
				// "All" fan-out to biomes 1 to 4.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.PatchCount = patchCount;
					}
				else
					Terrain.PatchCount = patchCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the patch count right with wrap.
		/// </summary>
		private void PatchsRightSelect(object sender, EventArgs e)
		{
			ObjectCount patchCount = Terrain.PatchCount;
			ObjectCount index = patchCount;
			patchCount++;
			if ((int)patchCount >= objectCount.Length)
				patchCount = ObjectCount.None;

			if (index != patchCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				PatchCount.SelectRight((int)patchCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.PatchCount = patchCount;
					}
				else
					Terrain.PatchCount = patchCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the rock count left with wrap.
		/// </summary>
		private void RocksLeftSelect(object sender, EventArgs e)
		{
			ObjectCount rockCount = Terrain.RockCount;
			ObjectCount index = rockCount;
			rockCount--;
			if ((int)rockCount < 0)
				rockCount = (ObjectCount)(objectCount.Length - 1);

			if (index != rockCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				RockCount.SelectLeft((int)rockCount);
				// "All" fan-out to biomes 1 to 4.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.RockCount = rockCount;
					}
				else
					Terrain.RockCount = rockCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the rock count right with wrap.
		/// </summary>
		private void RocksRightSelect(object sender, EventArgs e)
		{
			ObjectCount rockCount = Terrain.RockCount;
			ObjectCount index = rockCount;
			rockCount++;
			if ((int)rockCount >= objectCount.Length)
				rockCount = ObjectCount.None;

			if (index != rockCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				RockCount.SelectRight((int)rockCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.RockCount = rockCount;
					}
				else
					Terrain.RockCount = rockCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the log count left with wrap.
		/// </summary>
		private void LogsLeftSelect(object sender, EventArgs e)
		{
			ObjectCount logCount = Terrain.LogCount;
			ObjectCount index = logCount;
			logCount--;
			if ((int)logCount < 0)
				logCount = (ObjectCount)(objectCount.Length - 1);

			if (index != logCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				LogCount.SelectLeft((int)logCount);
				// "All" fan-out to biomes 1 to 4.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.LogCount = logCount;
					}
				else
					Terrain.LogCount = logCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the log count right with wrap.
		/// </summary>
		private void LogsRightSelect(object sender, EventArgs e)
		{
			ObjectCount logCount = Terrain.LogCount;
			ObjectCount index = logCount;
			logCount++;
			if ((int)logCount >= objectCount.Length)
				logCount = ObjectCount.None;

			if (index != logCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				LogCount.SelectRight((int)logCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.LogCount = logCount;
					}
				else
					Terrain.LogCount = logCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the stump count left with wrap.
		/// </summary>
		private void StumpsLeftSelect(object sender, EventArgs e)
		{
			ObjectCount stumpCount = Terrain.StumpCount;
			ObjectCount index = stumpCount;
			stumpCount--;
			if ((int)stumpCount < 0)
				stumpCount = (ObjectCount)(objectCount.Length - 1);

			if (index != stumpCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				StumpCount.SelectLeft((int)stumpCount);
				// "All" fan-out to biomes 1 to 4.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.StumpCount = stumpCount;
					}
				else
					Terrain.StumpCount = stumpCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the stump count right with wrap.
		/// </summary>
		private void StumpsRightSelect(object sender, EventArgs e)
		{
			ObjectCount stumpCount = Terrain.StumpCount;
			ObjectCount index = stumpCount;
			stumpCount++;
			if ((int)stumpCount >= objectCount.Length)
				stumpCount = ObjectCount.None;

			if (index != stumpCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				StumpCount.SelectRight((int)stumpCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.StumpCount = stumpCount;
					}
				else
					Terrain.StumpCount = stumpCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the tree count left with wrap.
		/// </summary>
		private void TreesLeftSelect(object sender, EventArgs e)
		{
			ObjectCount treeCount = Terrain.TreeCount;
			ObjectCount index = treeCount;
			treeCount--;
			if ((int)treeCount < 0)
				treeCount = (ObjectCount)(objectCount.Length - 1);

			if (index != treeCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				TreeCount.SelectLeft((int)treeCount);
				// "All" fan-out to biomes 1 to 4.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.TreeCount = treeCount;
					}
				else
					Terrain.TreeCount = treeCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the tree count right with wrap.
		/// </summary>
		private void TreesRightSelect(object sender, EventArgs e)
		{
			ObjectCount treeCount = Terrain.TreeCount;
			ObjectCount index = treeCount;
			treeCount++;
			if ((int)treeCount >= objectCount.Length)
				treeCount = ObjectCount.None;

			if (index != treeCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				TreeCount.SelectRight((int)treeCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.TreeCount = treeCount;
					}
				else
					Terrain.TreeCount = treeCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the misc count left with wrap.
		/// </summary>
		private void MiscsLeftSelect(object sender, EventArgs e)
		{
			ObjectCount miscCount = Terrain.MiscCount;
			ObjectCount index = miscCount;
			miscCount--;
			if ((int)miscCount < 0)
				miscCount = (ObjectCount)(objectCount.Length - 1);

			if (index != miscCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				MiscCount.SelectLeft((int)miscCount);
				// "All" fan-out to biomes 1 to 4.
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.MiscCount = miscCount;
					}
				else
					Terrain.MiscCount = miscCount;
				GenerateNewTerrain();
			}
		}

		/// <summary>
		/// Steps the misc count right with wrap.
		/// </summary>
		private void MiscsRightSelect(object sender, EventArgs e)
		{
			ObjectCount miscCount = Terrain.MiscCount;
			ObjectCount index = miscCount;
			miscCount++;
			if ((int)miscCount >= objectCount.Length)
				miscCount = ObjectCount.None;

			if (index != miscCount)
			{
				SoundManager.PlaySound(GameSound.Select);
				MiscCount.SelectRight((int)miscCount);
				if (currentBiome == 0 || currentBiome == 5)
					for (int i = 1; i <= 4; i++)
					{
						Terrain.CurrentBiome = i;
						Terrain.MiscCount = miscCount;
					}
				else
					Terrain.MiscCount = miscCount;
				GenerateNewTerrain();
			}
		}
		#endregion

		/// <summary>
		/// Rebuilds the preview for currentBiome. The camera pan timer is saved first and written
		/// back afterwards, so any change Generate or SetTerrain make to it is undone and the pan
		/// keeps its place.
		/// </summary>
		private void GenerateNewTerrain()
		{
			int cameraPanTimer = terrain.cameraPanTimer;
			terrain.Generate(currentBiome);
			terrain.SetTerrain(currentBiome);
			terrain.cameraPanTimer = cameraPanTimer;
		}

		/// <summary>
		/// Switches the edited biome and keeps both statics in step. For a single biome it reloads
		/// all twelve rows from Terrain and regenerates; on "All" it only changes the statics and
		/// the terrain.
		/// </summary>
		private void SetBiome(int biome)
		{
			int oldBiome = currentBiome;
			currentBiome = biome;
			Terrain.CurrentBiome = biome;

			switch (biome)
			{
				// On "All" the rows keep showing their current values, and nothing is regenerated.
				case 0:
					break;

				case 5:
					break;

				default:

					// Leaving "All" for Wood (0 to 1) or for Ruin (5 to 4) skips the reload. Draw
					// already previewed 0 as Wood and 5 as Ruin, so the preview biome does not
					// change on these moves.
					if (!(oldBiome == 0 && currentBiome == 1) && !(oldBiome == 5 && currentBiome == 4))
					{
						// Each row is set straight to Terrain's value for the new biome; unlike
						// the handlers, no sound is played.
						RiverCount.SelectIndex((int)Terrain.RiverCount);
						LakeCount.SelectIndex((int)Terrain.LakeCount);
						PathCount.SelectIndex((int)Terrain.PathCount);
						GrassCount.SelectIndex((int)Terrain.GrassCount);
						FlowerCount.SelectIndex((int)Terrain.FlowerCount);
						FlavourCount.SelectIndex((int)Terrain.FlavourCount);
						PatchCount.SelectIndex((int)Terrain.PatchCount);
						RockCount.SelectIndex((int)Terrain.RockCount);
						LogCount.SelectIndex((int)Terrain.LogCount);
						StumpCount.SelectIndex((int)Terrain.StumpCount);
						TreeCount.SelectIndex((int)Terrain.TreeCount);
						MiscCount.SelectIndex((int)Terrain.MiscCount);

						GenerateNewTerrain();
					}

					break;
			}

			// Runs on every path, including "All" and the skipped case, so the terrain always
			// follows the chosen biome.
			terrain.SetTerrain(biome);
		}
	}
}
