/*
 * Builds a menu button or panel out of tiles cut from a texture sheet, and draws a text label on
 * top of it. The constructor picks the texture, the animations and the edge and inner tile sizes
 * for each ButtonStyle. It then measures the label texts and works out how many tile columns and
 * rows to lay out. Size turns that tile count into on-screen dimensions, since tiles are drawn at
 * half their texture size. Update eases Scale toward SetScale and moves finished Select and
 * Confirm animations on to their follow-ups. Draw crops each tile from the current frame and
 * centres the whole button on Position, with the MenuText label sharing that position and scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace Grand_Class_Melee
{
	public class ButtonSprite : Sprite
	{
		/// <summary>
		/// Chosen once in the constructor; it picks the texture and animations there, and the
		/// tile-cropping rules in Draw.
		/// </summary>
		ButtonStyle buttonStyle;

		//Visuals
		public float Depth { get; set; }
		/// <summary>
		/// Requested content size; Vector2.Zero means the button is sized to the widest and tallest
		/// measured label instead.
		/// </summary>
		Vector2 setSize;
		/// <summary>
		/// Scale is the current draw scale and SetScale is its target; each Update moves Scale part
		/// of the way toward SetScale.
		/// </summary>
		public float Scale { get; set; }
		public float SetScale { get; set; }

		MenuText menuText;
		/// <summary>
		/// Number of tile columns (X) and rows (Y) to draw, fixed by the constructor from the
		/// content size and the style's limits.
		/// </summary>
		Point tileCount;
		int textIndex;
		/// <summary>
		/// Edge tile size in texture pixels; inner tiles fill the space between the edges. Both are
		/// drawn at half size, so on screen they cover half these values.
		/// </summary>
		Point outerTileSize;
		Point innerTileSize;

		/// <summary>
		/// Setting wraps the value by the label's text count, so with three texts setting 4 stores
		/// 1.
		/// </summary>
		public int TextIndex
		{
			get { return textIndex; }
			set
			{
				textIndex = value;
				textIndex %= menuText.TextCount;
			}
		}
		/// <summary>
		/// Write-only; it only forwards the font to the label.
		/// </summary>
		public SpriteFont Font { set { menuText.Font = value; } }
		public Vector2 Size
		{
			get
			{
				// Edges contribute at most two tiles and everything else counts as inner tiles,
				// each halved for drawing, using integer division. For a Pinkbrick with 4 columns,
				// the width is 2*64/2 + 2*79/2 = 64 + 79 = 143.
				return new Vector2(Math.Max(tileCount.X - 2, 0) * innerTileSize.X / 2 + Math.Min(2, tileCount.X) * outerTileSize.X / 2, Math.Max(tileCount.Y - 2, 0) * innerTileSize.Y / 2 + Math.Min(2, tileCount.Y) * outerTileSize.Y / 2);
			}
		}

		public override Vector3 Position
		{
			get { return base.Position; }
			set
			{
				// Keeps the label at the same X and Y as the button; Z is dropped because the
				// label only takes a Vector2. This setter requires menuText to already exist.
				menuText.Position = new Vector2(value.X, value.Y);
				base.Position = value;
			}
		}

		float fontScale;
		public float FontScale { get { return fontScale; } set { fontScale = value; } }

		/// <summary>
		/// The shorter overloads default to a text-fitted size (Vector2.Zero), not grayed out; the
		/// first also uses font scale 0 and no texts.
		/// </summary>
		public ButtonSprite(ButtonStyle buttonStyle, Vector2 position) : this(buttonStyle, position, Vector2.Zero, 0, new string[] { }) { }
		public ButtonSprite(ButtonStyle buttonStyle, Vector2 position, float fontScale, params string[] buttonTexts) : this(buttonStyle, position, Vector2.Zero, fontScale, buttonTexts) { }
		public ButtonSprite(ButtonStyle buttonStyle, Vector2 position, Vector2 setSize, float fontScale, params string[] buttonTexts) : this(buttonStyle, position, setSize, fontScale, false, buttonTexts) { }
		public ButtonSprite(ButtonStyle buttonStyle, Vector2 position, Vector2 setSize, float fontScale, bool grayedOut, params string[] buttonTexts)
		{
			// Buttons start at 0.9 scale and grow to 1 through Update; styles that set Scale = 1
			// below skip that grow-in.
			Depth = 1;//default depth for MenuSprites
			this.fontScale = fontScale;
			Scale = .9f;
			SetScale = 1;

			this.setSize = setSize;
			this.buttonStyle = buttonStyle;

			// Pinkbrick labels are upper-cased in place, which also changes an array the caller
			// passed directly.
			if (buttonStyle == ButtonStyle.Pinkbrick
				|| buttonStyle == ButtonStyle.Pinkbrick_greyscale
				|| buttonStyle == ButtonStyle.Pinkbrick_prayscale)
			{
				for (int i = 0; i < buttonTexts.Length; i++)
					buttonTexts[i] = buttonTexts[i].ToUpper();
			}

			Vector2 maxstringlength = Vector2.Zero;
			foreach (String s in buttonTexts)
			{
				// Two trailing spaces pad each measurement, and the result is scaled by fontScale.
				// With no texts the size stays zero.
				Vector2 length = Fonts.Font.MeasureString(s + "  ") * fontScale;
				maxstringlength.X = Math.Max(maxstringlength.X, length.X);
				maxstringlength.Y = Math.Max(maxstringlength.Y, length.Y);
			}
			// The label is created before Position is assigned further down, because the Position
			// setter writes to it.
			menuText = new MenuText(position, fontScale, Color.White, buttonTexts);
			if (grayedOut)
				menuText.Font = Fonts.Font_Dark;

			List<Animation> animations = new List<Animation>();
			// int.MaxValue in maxTiles means no limit; only the Pinkbrick styles cap the rows.
			Point frameSize = Point.Zero, fullTileCount = Point.Zero, maxTiles = new Point(int.MaxValue, int.MaxValue);

			switch (buttonStyle)
			{
				// Styles 1 to 7 and Popup share one layout: a 320-pixel frame holding a 5 by 5
				// grid of 64-pixel slots, with a minimum of 4 by 4 tiles.
				case ButtonStyle.Style1:
					animations.Add(new Animation("Idle"));
					frameSize = new Point(320, 320);
					fullTileCount = new Point(4, 4);
					TextureManager.GetTexture(MenuTexture.board_tiles_01, out Texture);
					outerTileSize = new Point(64, 64);
					innerTileSize = new Point(64, 64);
					Scale = 1;
					break;
				case ButtonStyle.Style2:
					animations.Add(new Animation("Idle"));
					frameSize = new Point(320, 320);
					fullTileCount = new Point(4, 4);
					TextureManager.GetTexture(MenuTexture.board_tiles_02, out Texture);
					outerTileSize = new Point(64, 64);
					innerTileSize = new Point(64, 64);
					Scale = 1;
					break;
				case ButtonStyle.Style3:
					animations.Add(new Animation("Idle"));
					frameSize = new Point(320, 320);
					fullTileCount = new Point(4, 4);
					TextureManager.GetTexture(MenuTexture.board_tiles_03, out Texture);
					outerTileSize = new Point(64, 64);
					innerTileSize = new Point(64, 64);
					Scale = 1;
					break;
				case ButtonStyle.Style4:
					animations.Add(new Animation("Idle"));
					frameSize = new Point(320, 320);
					fullTileCount = new Point(4, 4);
					TextureManager.GetTexture(MenuTexture.board_tiles_04, out Texture);
					outerTileSize = new Point(64, 64);
					innerTileSize = new Point(64, 64);
					Scale = 1;
					break;
				case ButtonStyle.Style5:
					animations.Add(new Animation("Idle"));
					frameSize = new Point(320, 320);
					fullTileCount = new Point(4, 4);
					TextureManager.GetTexture(MenuTexture.board_tiles_05, out Texture);
					outerTileSize = new Point(64, 64);
					innerTileSize = new Point(64, 64);
					Scale = 1;
					break;
				case ButtonStyle.Style6:
					animations.Add(new Animation("Idle"));
					frameSize = new Point(320, 320);
					fullTileCount = new Point(4, 4);
					TextureManager.GetTexture(MenuTexture.board_tiles_06, out Texture);
					outerTileSize = new Point(64, 64);
					innerTileSize = new Point(64, 64);
					Scale = 1;
					break;
				case ButtonStyle.Style7:
					animations.Add(new Animation("Idle"));
					frameSize = new Point(320, 320);
					fullTileCount = new Point(4, 4);
					TextureManager.GetTexture(MenuTexture.board_tiles_07, out Texture);
					outerTileSize = new Point(64, 64);
					innerTileSize = new Point(64, 64);
					Scale = 1;
					break;
				case ButtonStyle.Popup:
					animations.Add(new Animation("Idle"));
					frameSize = new Point(320, 320);
					fullTileCount = new Point(4, 4);
					TextureManager.GetTexture(MenuTexture.popup_window_tiles, out Texture);
					outerTileSize = new Point(64, 64);
					innerTileSize = new Point(64, 64);
					Scale = 1;
					break;
				// Four 32-pixel slots per 128-pixel frame, with at least 3 by 3 tiles; Scale is
				// left at 0.9 so this style grows in.
				case ButtonStyle.Blueframe:
					animations.Add(new Animation("Idle", new Point(0, 1)));
					animations.Add(new Animation("Select"));
					animations.Add(new Animation("Confirm", new Point(0, 2), new Point(0, 2), false));
					animations.Add(new Animation("ConfirmIdle"));
					frameSize = new Point(128, 128);
					fullTileCount = new Point(3, 3);
					// When grayed out, the style uses its greyscale texture, matching the dark
					// label font set above.
					if (grayedOut)
						TextureManager.GetTexture(MenuTexture.button_blueframe_greyscale, out Texture);
					else
						TextureManager.GetTexture(MenuTexture.button_blueframe, out Texture);
					outerTileSize = new Point(32, 32);
					innerTileSize = new Point(32, 32);
					break;
				case ButtonStyle.Pinkbrick:
					animations.Add(new Animation("Idle"));
					animations.Add(new Animation("Select", new Point(0, 1), new Point(0, 3), false));
					animations.Add(new Animation("SelectIdle", new Point(0, 4), new Point(0, 7), true));
					animations.Add(new Animation("Confirm", new Point(0, 8), new Point(0, 8), false));
					animations.Add(new Animation("ConfirmIdle", new Point(0, 7), new Point(0, 7), false));
					frameSize = new Point(220, 96);
					fullTileCount = new Point(2, 1);
					if (grayedOut)
						TextureManager.GetTexture(MenuTexture.button_pinkbar_prayscale, out Texture);
					else
						TextureManager.GetTexture(MenuTexture.button_pinkbar, out Texture);
					outerTileSize = new Point(79, 96);
					innerTileSize = new Point(64, 96);
					// A single row only, however tall the label is.
					maxTiles.Y = 1;
					break;
				case ButtonStyle.Pinkbrick_greyscale:
					animations.Add(new Animation("Idle"));
					animations.Add(new Animation("Select", new Point(0, 1), new Point(0, 3), false));
					animations.Add(new Animation("SelectIdle", new Point(0, 4), new Point(0, 7), true));
					animations.Add(new Animation("Confirm", new Point(0, 8), new Point(0, 8), false));
					animations.Add(new Animation("ConfirmIdle", new Point(0, 7), new Point(0, 7), false));
					frameSize = new Point(220, 96);
					fullTileCount = new Point(2, 1);
					TextureManager.GetTexture(MenuTexture.button_pinkbar_prayscale, out Texture);

					// The same texture is loaded as both the base and the overlay, so Draw paints
					// this button twice.
					TextureManager.GetTexture(MenuTexture.button_pinkbar_prayscale, out OverlayTexture);
					outerTileSize = new Point(79, 96);
					innerTileSize = new Point(64, 96);
					maxTiles.Y = 1;
					break;
				case ButtonStyle.Pinkbrick_prayscale:
					animations.Add(new Animation("Idle"));
					animations.Add(new Animation("Select", new Point(0, 1), new Point(0, 3), false));
					animations.Add(new Animation("SelectIdle", new Point(0, 4), new Point(0, 7), true));
					animations.Add(new Animation("Confirm", new Point(0, 8), new Point(0, 8), false));
					animations.Add(new Animation("ConfirmIdle", new Point(0, 7), new Point(0, 7), false));
					frameSize = new Point(220, 96);
					fullTileCount = new Point(2, 1);
					TextureManager.GetTexture(MenuTexture.button_pinkbar_greyscale, out Texture);

					TextureManager.GetTexture(MenuTexture.button_pinkbar_greyscale, out OverlayTexture);
					outerTileSize = new Point(79, 96);
					innerTileSize = new Point(64, 96);
					maxTiles.Y = 1;
					break;
				// The blank texture is used with both tile sizes left at their zero defaults.
				default:
					animations.Add(new Animation("Idle"));
					TextureManager.GetTexture(MenuTexture.blank, out Texture);
					frameSize = new Point(2, 2);
					fullTileCount = new Point(1, 1);
					break;
			}

			Vector2 tempsize = setSize == Vector2.Zero ? maxstringlength : setSize;
			// Columns needed beyond the minimum count half-size inner tiles after one edge width.
			// For a Pinkbrick label 200 wide: (200 - 79) / 64 * 2 = 3.78, which rounds up to 4, so
			// x = 2 + 4 = 6.
			int x = Math.Min(maxTiles.X, fullTileCount.X + Math.Max((int)Math.Ceiling((tempsize.X - outerTileSize.X) / innerTileSize.X * 2), 0));

			int y = Math.Min(maxTiles.Y, fullTileCount.Y + Math.Max((int)Math.Ceiling((tempsize.Y - outerTileSize.Y) / innerTileSize.Y * 2), 0));
			tileCount = new Point(x, y);

			// Assigned after the label exists, so the label and the button start at the same
			// point.
			Position = new Vector3(position, 0);
			FrameSize = frameSize;
			Animations = animations;

			// Starts on Idle; Update falls back to Idle whenever a non-looping animation finishes
			// without a follow-up.
			PlayAnimation("Idle");
		}

		public override void Update(int elapsed)
		{
			// Moves a third of the remaining gap each call and snaps once the gap is under 0.01.
			// From 0.9 the gap shrinks .1, .067, .044, .030, .020, .013, .009, so the seventh
			// Update lands exactly on 1.
			if (Scale != SetScale)
			{
				if (Math.Abs(Scale - SetScale) < .01f)
					Scale = SetScale;
				else
					Scale = Scale * 2.0f / 3.0f + SetScale / 3.0f;
			}

			if (IsPlaybackComplete)
			{
				if (CurrentAnimation != null)
				{
					// Finished transition animations hand over to their idle versions; Press and
					// PressIdle are not added by the constructor.
					if (CurrentAnimation.Name == "Select")
						PlayAnimation("SelectIdle");
					else if (CurrentAnimation.Name == "Confirm")
					{
						PlayAnimation("ConfirmIdle");
						// A missing ConfirmIdle leaves no current animation, so Select is played
						// instead.
						if (CurrentAnimation == null)
							PlayAnimation("Select");
					}
					else if (CurrentAnimation.Name == "Press")
						PlayAnimation("PressIdle");
				}
				// Checked again after any follow-up was chosen; if playback still reports
				// complete, the button returns to Idle.
				if (IsPlaybackComplete)
					PlayAnimation("Idle");
			}

			base.Update(elapsed);
		}
		public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
		{
			if (spriteBatch == null)
				throw new ArgumentNullException("spriteBatch");

			// Both colours are limited to the transition alpha, so screen fades also fade the
			// button and its label.
			Color drawColor = Color;
			drawColor.A = (byte)Math.Min(drawColor.A, TransitionAlpha);
			Color drawOverlayColor = OverlayColor;
			drawOverlayColor.A = (byte)Math.Min(drawOverlayColor.A, TransitionAlpha);

			// Without a texture only the label is drawn.
			if (Texture != null)
			{
				//Draw our button
				for (int k = 0; k < tileCount.X; k++)
				{
					for (int d = 0; d < tileCount.Y; d++)
					{
						// Starts from the current animation frame's rectangle and then moves to
						// the slot for this column and row within that frame.
						Rectangle cropSRect = SourceRectangle;
						cropSRect.Width = outerTileSize.X;
						cropSRect.Height = outerTileSize.Y;
						switch (buttonStyle)
						{
							// In five slots per axis, the first, second, second-to-last and last
							// tiles use slots 0, 1, 3 and 4, and all others repeat slot 2. With 4
							// columns, k = 0..3 maps to slots 0, 1, 3, 4.
							default:
								//Reposition our cropSRectangle
								if (k == 0)
									cropSRect.X = cropSRect.X;
								else if (k == 1)
									cropSRect.X = cropSRect.X + outerTileSize.X;
								else if (k == (tileCount.X - 2))
									cropSRect.X = cropSRect.X + outerTileSize.X * 3;
								else if (k == (tileCount.X - 1))
									cropSRect.X = cropSRect.X + outerTileSize.X * 4;
								else
									cropSRect.X = cropSRect.X + outerTileSize.X * 2;

								if (d == 0)
									cropSRect.Y = cropSRect.Y;
								else if (d == 1)
									cropSRect.Y = cropSRect.Y + outerTileSize.Y;
								else if (d == (tileCount.Y - 2))
									cropSRect.Y = cropSRect.Y + outerTileSize.Y * 3;
								else if (d == (tileCount.Y - 1))
									cropSRect.Y = cropSRect.Y + outerTileSize.Y * 4;
								else
									cropSRect.Y = cropSRect.Y + outerTileSize.Y * 2;
								break;
							// A three-slice bar: left cap at 0, narrower middle tiles at the edge
							// width, and right cap after one edge and one inner width.
							case ButtonStyle.Pinkbrick:
								//Reposition our cropSRectangle
								if (k == 0)
									cropSRect.X = cropSRect.X;
								else if (k == (tileCount.X - 1))
									cropSRect.X = cropSRect.X + (outerTileSize.X + innerTileSize.X);
								else
								{
									cropSRect.X = cropSRect.X + outerTileSize.X;
									cropSRect.Width = innerTileSize.X;
									cropSRect.Height = innerTileSize.Y;
								}
								break;
							case ButtonStyle.Pinkbrick_greyscale:
								//Reposition our cropSRectangle
								if (k == 0)
									cropSRect.X = cropSRect.X;
								else if (k == (tileCount.X - 1))
									cropSRect.X = cropSRect.X + (outerTileSize.X + innerTileSize.X);
								else
								{
									cropSRect.X = cropSRect.X + outerTileSize.X;
									cropSRect.Width = innerTileSize.X;
									cropSRect.Height = innerTileSize.Y;
								}
								break;
							case ButtonStyle.Pinkbrick_prayscale:
								//Reposition our cropSRectangle
								if (k == 0)
									cropSRect.X = cropSRect.X;
								else if (k == (tileCount.X - 1))
									cropSRect.X = cropSRect.X + (outerTileSize.X + innerTileSize.X);
								else
								{
									cropSRect.X = cropSRect.X + outerTileSize.X;
									cropSRect.Width = innerTileSize.X;
									cropSRect.Height = innerTileSize.Y;
								}
								break;
							case ButtonStyle.Blueframe:
								//Reposition our cropSRectangle
								if (k == 0)
									cropSRect.X = cropSRect.X;
								else if (k == (tileCount.X - 1))
									cropSRect.X = cropSRect.X + (outerTileSize.X + innerTileSize.X * 2);
								else
								{
									// Middle tiles alternate between two inner slots by column
									// parity, and the right edge sits after both.
									cropSRect.X = cropSRect.X + (outerTileSize.X + ((k % 2) * innerTileSize.X));
									cropSRect.Width = innerTileSize.X;
									cropSRect.Height = innerTileSize.Y;
								}

								// Rows follow the same alternation as columns, with the bottom
								// edge after two inner slots.
								if (d == 0)
									cropSRect.Y = cropSRect.Y;
								else if (d == (tileCount.Y - 1))
									cropSRect.Y = cropSRect.Y + (outerTileSize.Y + innerTileSize.Y * 2);
								else
								{
									cropSRect.Y = cropSRect.Y + (outerTileSize.Y + ((d % 2) * innerTileSize.Y));
									cropSRect.Width = innerTileSize.Y;
									cropSRect.Height = innerTileSize.Y;
								}
								break;
						}
						//Calculate our position offset
						float posX = Math.Max(k - 1, 0) * innerTileSize.X / 2;
						float posY = Math.Max(d - 1, 0) * innerTileSize.Y / 2;

						// Gives the centre of each half-size tile. For Style1 with 4 columns of
						// 64, posX is 16, 48, 80 and 112, and the last tile ends at 128, the Size
						// width.
						if (k == 0)
							posX += outerTileSize.X / 4;
						else if (k == (tileCount.X - 1))
							posX += outerTileSize.X / 4 + outerTileSize.X / 2;
						else
							posX += innerTileSize.X / 4 + outerTileSize.X / 2;

						if (d == 0)
							posY += outerTileSize.Y / 4;
						else if (d == (tileCount.Y - 1))
							posY += outerTileSize.Y / 4 + outerTileSize.X / 2;
						else
							posY += innerTileSize.Y / 4 + outerTileSize.X / 2;

						// Subtracting half the scaled Size centres the whole grid on Position;
						// with Scale 1 that 128-wide grid starts 64 pixels left of Position.X.
						Vector2 pos = Scale * new Vector2(posX, posY) + new Vector2(Position.X, Position.Y) - Scale * Size / 2;
						// The origin is the tile's own centre, which is why the offsets above
						// point at tile centres and why rotation turns each tile about its centre.
						Vector2 originToo = new Vector2(cropSRect.Width / 2, cropSRect.Height / 2);
						spriteBatch.Draw(Texture, pos, cropSRect, drawColor, Rotation, originToo, .5f * Scale, SpriteEffects.None, Depth);
						// The overlay uses the same rectangle and placement but a layer depth
						// 0.001 lower.
						if (OverlayTexture != null)
							spriteBatch.Draw(OverlayTexture, pos, cropSRect, drawOverlayColor, Rotation, originToo, .5f * Scale, SpriteEffects.None, Depth - .001f);
					}
				}
			}

			//Draw our text
			menuText.Scale = Scale * fontScale;
			// The label's scale follows the button's eased Scale, so the text grows in with the
			// button, and it uses the same alpha-limited colour.
			menuText.Draw(spriteBatch, Vector2.Zero, drawColor, TextIndex);
		}
	}
}
