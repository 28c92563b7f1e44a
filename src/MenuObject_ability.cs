/*
 * Shows one ability in a menu: its name, two copies of its icon, and a panel that slides between
 * the wrapped description and the casttime and cooldown readout. Raising Up or Down through OnUp
 * or OnDown starts a transition lasting max_transfer_time milliseconds. Update counts
 * transfer_time down, recomputes transfer_offset and casttime_offset, and flips show_casttime when
 * the count ends. Draw uses both offsets to scroll and fade each panel, and Update also steps the
 * "more" arrow animation. OnSelect resets the entry to the description view.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
	class MenuObject_ability : MenuObject
	{
		#region Events

		public event EventHandler<EventArgs> Up;
		public event EventHandler<EventArgs> Down;

		protected internal virtual void OnUp()
		{
			if (Up != null)
				Up(this, EventArgs.Empty);
		}

		protected internal virtual void OnDown()
		{
			if (Down != null)
				Down(this, EventArgs.Empty);
		}

		/// <summary>
		/// Runs only from the casttime view with no transition running. At transfer_time 100,
		/// transfer_offset is -1 and casttime_offset is 0. Update then moves transfer_offset toward
		/// 0, so the description slides down from five lines above while the readout moves four
		/// lines down and fades.
		/// </summary>
		private void move_up(object sender, EventArgs e)
		{
			if (show_casttime && transfer_time <= 0)
			{
				transfer_time = max_transfer_time;
				transfer_offset = -((float)transfer_time / (float)max_transfer_time);
				casttime_offset = transfer_offset + 1.0f;
				SoundManager.PlaySound(GameSound.Move, true, "Default");
			}
		}

		/// <summary>
		/// Runs only from the description view. At transfer_time 100, transfer_offset is 0 and
		/// casttime_offset is 1. Update moves transfer_offset toward -1, so the description scrolls
		/// five lines up and out while the readout rises from four lines below; halfway, at 50 ms
		/// left, the offsets are -0.5 and 0.5.
		/// </summary>
		private void move_down(object sender, EventArgs e)
		{
			if (!show_casttime && transfer_time <= 0)
			{
				transfer_time = max_transfer_time;
				transfer_offset = (float)transfer_time / (float)max_transfer_time - 1.0f;
				casttime_offset = transfer_offset + 1.0f;
				SoundManager.PlaySound(GameSound.Move, true, "Default");
			}
		}
		#endregion
		
		/// <summary>
		/// Resets to the description view with no transition, whatever state the entry was left in.
		/// </summary>
		protected internal override void OnSelect()
		{
			show_casttime = false;
			transfer_offset = 0f;
			transfer_time = 0;
			Enabled = true;
			base.OnSelect();
		}

		protected internal override void OnDeselect()
		{
			Enabled = false;
			base.OnDeselect();
		}

		public Ability Ability { get; private set; }

		SpriteFont font;
		MenuText ability_name;
		MenuText ability_description;

		MenuText casttime_name, casttime;
		MenuText cooldown_name, cooldown;
		MenuText always_active;
		Color casttime_color, cooldown_color;

		Texture2D more_texture;
		Texture2D icon;
		Rectangle more_arrow_drawRectangle;
		Rectangle more_arrow_drawRectangle2;
		Rectangle more_arrow_sourceRectangle;
		Rectangle? iconsource;
		Vector2 icon1;
		Vector2 icon2;

		/// <summary>
		/// count and count2 drive the arrow frames; transfer_time is the milliseconds left in the
		/// current panel transition.
		/// </summary>
		int count = 0, count2 = 0, transfer_time = 0, max_transfer_time = 100;
		bool draw_more_arrow = true, show_casttime = false;
		float transfer_offset = 0, casttime_offset = 0;
		bool castable;


		public MenuObject_ability(Ability ability, Vector2 position)
			: base(position)
		{
			font = Fonts.Font;

			Ability = ability;

			float scale = Fonts.scale_PlayerMenu_AbilityName;
			// Names longer than 8 characters shrink in proportion: 12 characters give 8/12, two
			// thirds of the base scale.
			if(ability.Name.Length > 8)
				scale *= 8f / ability.Name.Length;

			ability_name = new MenuText(position + new Vector2(0, 59f), scale,
									Color.White, ability.Name);
			ability_description = new MenuText(new Vector2(position.X - 105f, position.Y + 75f), Fonts.scale_PlayerMenu_AbilityDescription,
				Color.White, true, Fonts.BreakTextIntoList(ability.Description.ToUpper(), 16).ToArray());

			icon1 = new Vector2(position.X - 43f, position.Y + 22f);
			icon2 = new Vector2(position.X + 43f, position.Y + 22f);

			Texture2D t;
			if (ability.CustomIcon != "" && TextureManager.GetTexture(TextureType.Menu, ability.CustomIcon, out t, ability.Tree))
			{
				icon = t;
				iconsource = null;
			}
			else
			{
				TextureManager.GetTexture(MenuTexture.nu_icons, out icon);
				// AbilityIcon is a 1-based index into a grid of 52-pixel cells, 10 per row. Icon
				// 13 gives index 12, which is column 2 and row 1, so the source is (104, 52, 52,
				// 52).
				iconsource = new Rectangle(52 * (((int)ability.AbilityIcon - 1) % 10), 52 * (((int)ability.AbilityIcon - 1) / 10), 52, 52);
			}

			draw_more_arrow = true;
			TextureManager.GetTexture(MenuTexture.menu_arrow_more, out more_texture);

			more_arrow_drawRectangle = new Rectangle((int)position.X + 78, (int)position.Y + 155, 32, 24);
			more_arrow_drawRectangle2 = new Rectangle((int)position.X + 78, (int)position.Y + 45, 32, 24);
			more_arrow_sourceRectangle = new Rectangle(0, 0, 64, 48);

			Up += new EventHandler<EventArgs>(move_up);
			Down += new EventHandler<EventArgs>(move_down);

			string castTime = "";
			string cool = "";
			if (ability.IsCastable)
			{
				castable = true;
				if (ability.Casttime <= 0)
				{
					castTime = "      Instant";
					casttime_color = new Color(150, 255, 150);
				}
				else if (ability.Casttime <= 0.35)
					casttime_color = new Color(200, 225, 125);
				else if (ability.Casttime <= 0.5)
					casttime_color = new Color(255, 255, 100);
				else if (ability.Casttime <= 0.8)
					casttime_color = new Color(255, 200, 125);
				else if (ability.Casttime <= 1.0)
					casttime_color = new Color(255, 150, 150);
				else
					casttime_color = new Color(255, 100, 175);

				if (ability.Casttime <= 0)
					castTime = "     Instant";
				else
					castTime = ability.Casttime + " sec";

				// Left-pads to 11 characters: "0.5 sec" has 7, so 4 spaces are added.
				var length = castTime.Length;
				for (int i = 0; i < 11 - length; ++i)
					castTime = " " + castTime;

				// The colour band is picked by cooldown, from green at 0.05 or less through to
				// pink above 20.
				if (ability.Cooldown <= 0.05)
				{
					cool = "      Instant";
					cooldown_color = new Color(150, 255, 150);
				}
				else if (ability.Cooldown <= 4)
				{
					cool = "   Very Short";
					cooldown_color = new Color(200, 225, 125);
				}
				else if (ability.Cooldown <= 7)
				{
					cool = "        Short";
					cooldown_color = new Color(255, 255, 100);
				}
				else if (ability.Cooldown <= 12)
				{
					cool = "       Medium";
					cooldown_color = new Color(255, 200, 125);
				}
				else if (ability.Cooldown <= 20)
				{
					cool = "         Long";
					cooldown_color = new Color(255, 150, 150);
				}
				else
				{
					cool = "    Very Long";
					cooldown_color = new Color(255, 100, 175);
				}

				// The shown text is the cooldown in seconds, or Instant at 0.05 or less, padded
				// like the casttime.
				if (ability.Cooldown <= 0.05)
					cool = "     Instant";
				else
					cool = ability.Cooldown + " sec";

				length = cool.Length;
				for (int i = 0; i < 11 - length; ++i)
					cool = " " + cool;
			}

			// For abilities that can't be cast, the colours and strings keep their defaults; Draw
			// then shows always_active instead of these four texts.
			casttime_name = new MenuText(new Vector2(position.X - 30f, position.Y + 85f), Fonts.scale_PlayerMenu_Casttime,
				Color.White, new string[] { "Casttime" });
			casttime = new MenuText(new Vector2(position.X, position.Y + 110f), Fonts.scale_PlayerMenu_Casttime,
				casttime_color, castTime);

			cooldown_name = new MenuText(new Vector2(position.X - 30f, position.Y + 140f), Fonts.scale_PlayerMenu_Casttime,
				Color.White, new string[] { "Cooldown" });
			cooldown = new MenuText(new Vector2(position.X, position.Y + 165f), Fonts.scale_PlayerMenu_Casttime,
				cooldown_color, cool);

			always_active = new MenuText(new Vector2(position.X, position.Y + 110f), Fonts.scale_PlayerMenu_Casttime,
				Color.White, new string[] { "Always Active" });
		}

		public override void Update(int elapsedTime)
		{
			if (draw_more_arrow)
			{
				// Each time more than 40 ms pass, count2 goes up by one. After the first three
				// steps, each step moves the source rectangle 64 pixels across the sheet, and at
				// 448 it wraps to the first frame and count2 restarts. The first frame therefore
				// holds longer between runs. The panel transition below also advances only while
				// draw_more_arrow is set.
				count += elapsedTime;
				if (count > 40)
				{
					count = 0;
					count2++;
					if (count2 > 2)
					{
						more_arrow_sourceRectangle.X += 64;
						if (more_arrow_sourceRectangle.X >= 448)
						{
							more_arrow_sourceRectangle.X = 0;
							count2 = 0;
						}
					}
				}
				if (transfer_time > 0)
				{
					transfer_time -= elapsedTime;

					// The direction comes from the view the transition started in; show_casttime
					// flips only at the end.
					if (!show_casttime)
					{
						transfer_offset = (float)transfer_time / (float)max_transfer_time - 1f;
						casttime_offset = transfer_offset + 1f;
					}
					else
					{
						transfer_offset = -((float)transfer_time / (float)max_transfer_time);
						casttime_offset = transfer_offset + 1f;
					}

					// end animation
					if (transfer_time <= 0)
					{
						transfer_offset = 0;
						show_casttime = !show_casttime;
						casttime_color.A = 255;
						cooldown_color.A = 255;
					}
				}
			}


			base.Update(elapsedTime);
		}

		public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
		{
			ability_name.Draw(spriteBatch, new Color(255, 255, 255, (int)TransitionAlpha));

			// During a transition both panels are drawn, one moving in and one moving out.
			if (!show_casttime || transfer_time > 0)
			{
				// draw ability_description
				int i;
				for (i = 0; i < ability_description.TextCount; ++i)
				{
					Vector2 v = new Vector2(0, Fonts.Font.LineSpacing * Fonts.scale_PlayerMenu_AbilityDescription * (i + transfer_offset * 5));

					Color c = Color.White;
					if (transfer_time > 0)
					{
						if (transfer_offset * 5 > -i)
							c.A = 255;
						else
							c.A = (byte)Math.Max(0, 255 + ((transfer_offset * 5 + i) * 255));

					}

					c.A = Math.Min(c.A, TransitionAlpha);
					ability_description.Draw(spriteBatch, v, c, i);
				}

				Rectangle r = more_arrow_drawRectangle;
				spriteBatch.Draw(more_texture, r, more_arrow_sourceRectangle, Color.White);
			}

			// draw casttime / cooldown info
			if (show_casttime || transfer_time > 0)
			{
				Vector2 v = Vector2.Zero;
				Color casttime_name_color = new Color(255, 255, 255, (int)TransitionAlpha);
				Color cooldown_name_color = new Color(255, 255, 255, (int)TransitionAlpha);

				if (transfer_time > 0)
				{
					// The four rows fade in staggered quarters of casttime_offset: the casttime
					// label between 1 and 0.75, its value between 0.75 and 0.5, the cooldown label
					// between 0.5 and 0.25, and its value between 0.25 and 0. Moving down, they
					// appear top to bottom; moving up, they vanish in reverse order.
					casttime_name_color.A = (byte)MathHelper.Clamp(255f - ((casttime_offset * 4f) - 3f) * 255f, 0, 255);
					casttime_color.A = (byte)MathHelper.Clamp(255f - ((casttime_offset * 4f) - 2f) * 255f, 0, 255);

					cooldown_name_color.A = (byte)MathHelper.Clamp(255f - ((casttime_offset * 4f) - 1f) * 255f, 0, 255);
					cooldown_color.A = (byte)MathHelper.Clamp(255f - (casttime_offset * 4f) * 255f, 0, 255);

					// The offset is 0 when transfer_offset is -1 and four scaled lines down when
					// it is 0.
					v = new Vector2(0, Fonts.Font.LineSpacing * Fonts.scale_PlayerMenu_Casttime * (transfer_offset + 1f) * 4f);
				}
				// The screen's fade caps copies, so the stored colours come back with it.
				Color casttime_value_color = casttime_color, cooldown_value_color = cooldown_color;
				casttime_name_color.A = Math.Min(casttime_name_color.A, TransitionAlpha);
				casttime_value_color.A = Math.Min(casttime_color.A, TransitionAlpha);
				cooldown_name_color.A = Math.Min(cooldown_name_color.A, TransitionAlpha);
				cooldown_value_color.A = Math.Min(cooldown_color.A, TransitionAlpha);
				if (castable)
				{
					casttime_name.Draw(spriteBatch, v, casttime_name_color);
					casttime.Draw(spriteBatch, v, casttime_value_color);

					cooldown_name.Draw(spriteBatch, v, cooldown_name_color);
					cooldown.Draw(spriteBatch, v, cooldown_value_color);
				}
				else
				{
					always_active.Draw(spriteBatch, v, cooldown_name_color);
				}


				Rectangle r = more_arrow_drawRectangle2;
				spriteBatch.Draw(more_texture, r, more_arrow_sourceRectangle, Color.White, 0f,
							 Vector2.Zero, SpriteEffects.FlipVertically, 0f);
			}

			Color c2 = new Color(255, 255, 255, (int)TransitionAlpha);
			// The origin is the image centre and the scale is 0.5, so a 52-pixel cell draws as 26
			// pixels centred 43 pixels either side of the entry.
			if (iconsource.HasValue)
			{
				spriteBatch.Draw(icon, icon1, iconsource.Value, c2, 0f,
					 new Vector2(iconsource.Value.Width, iconsource.Value.Height) / 2, .5f, SpriteEffects.None, 0);
				spriteBatch.Draw(icon, icon2, iconsource.Value, c2, 0f,
					 new Vector2(iconsource.Value.Width, iconsource.Value.Height) / 2, .5f, SpriteEffects.None, 0);
			}
			else
			{
				spriteBatch.Draw(icon, icon1, null, c2, 0f,
					 new Vector2(icon.Width, icon.Height) / 2, .5f, SpriteEffects.None, 0);
				spriteBatch.Draw(icon, icon2, null, c2, 0f,
					 new Vector2(icon.Width, icon.Height) / 2, .5f, SpriteEffects.None, 0);
			}

			base.Draw(elapsedTime, spriteBatch);
		}
	}
}
