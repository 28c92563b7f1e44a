/*
 * Builds and draws one player's HUD panel: name text, twenty heart quarters and two ability orbs
 * with icons, or a bare grey pane when no player fills the slot. The constructor picks the panel
 * position by slot, loads textures from the player's job tree, and reads both abilities' icons,
 * cast times and cooldowns. Update then ticks the animation timers and compares the player's
 * health with the value kept from the last call to start hurt or smash animations. It then
 * rebuilds the heart and orb source rectangles through AddHearts and AddOrbs. Draw only renders
 * those precomputed rectangles, so it shows whatever the last Update produced.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Grand_Class_Melee {
    class PlayerHUD {

        #region Variables

        MenuText text;

        /// <summary>
        /// Per ability, cast time and cooldown scaled by 1000. AddOrbs divides the player's
        /// cooldown timer by cooldown, and -1 marks an empty ability slot.
        /// </summary>
        int[] casttime;
        int[] cooldown;

        /// <summary>
        /// Player timer values from the last AddOrbs call, kept so the next call can detect a timer
        /// crossing zero and start a flash.
        /// </summary>
        int[] current_casttime;
        int[] current_cooldown;

        /// <summary>
        /// Countdowns for the 160 ms hurt animation, one per heart quarter, and for the smash
        /// animation, one per whole heart, used when health reaches zero.
        /// </summary>
        int[] hurt_timer;
        int[] smash_timer;

        /// <summary>
        /// orb_timer runs the 160 ms flash after a cooldown or cast ends. orb_timer2 cycles every
        /// 640 ms, and the idle shimmer plays in its last 160 ms.
        /// </summary>
        int[] orb_timer;
        int[] orb_timer2;

        /// <summary>
        /// Cell sizes: the orb sheet is cut into a 10 by 3 grid and the heart sheet into a 4 by 4
        /// grid.
        /// </summary>
        Point orb_frame;
        Point heart_frame;
        Point[] icon_frame;

        Player player;

        Vector2 position;
        Vector2 heart_position;
        Vector2 frame_position;

        /// <summary>
        /// Health seen at the last Update, compared with the new value to spot damage.
        /// </summary>
        double currentHealth;

        Texture2D pane;
        Texture2D heart;
        Texture2D orb;
        Texture2D frame;
        Texture2D[] icon;

        Vector2 paneOrigin;
        Vector2 heartOrigin;
        Vector2 frameOrigin;
        Vector2 cooldownOrigin;

        List<Vector2> heart_positions;
        List<Rectangle> heart_sources;

        Vector2[] orb_positions;
        Rectangle[] orb_sources;

        Rectangle[] icon_sources;

        bool[] is_castable;
        #endregion

        public PlayerHUD(int index, Player player) {
            position = new Vector2(0, 37);
            // Slots 0 to 3 get fixed X positions; any other index leaves X at 0.
            switch(index) {
                case 0:
                    position.X = 180;
                    break;
                case 1:
                    position.X = 438;
                    break;
                case 2:
                    position.X = 842;
                    break;
                case 3:
                    position.X = 1100;
                    break;
            }
            frame_position = position + new Vector2(0, 16);
            heart_position = frame_position + new Vector2( -48, 5);
            this.player = player;
            int width = Window.Width;
            float scale = .2f;
            if (player != null) {
                // Long job names shrink proportionally: a 15-character name gets scale .2 * 10 /
                // 15, about .133.
                if (player.Job.Name.Length > 10) {
                    scale *= (10f / player.Job.Name.Length);
                }
                text = new MenuText(position + new Vector2(0, -12), scale, Color.White, new string[] { player.Job.Name });
            }
            if (player != null) {
                TextureManager.GetTexture(TextureType.Menu, "player_pane",out pane, player.Job.Tree);
                TextureManager.GetTexture(TextureType.Menu, "heart_frame",out frame, player.Job.Tree);
                TextureManager.GetTexture(TextureType.Menu, "heart",out heart, player.Job.Tree);
                TextureManager.GetTexture(TextureType.Menu, "cooldown_orb_biggie", out orb, player.Job.Tree);
            }
            else {
                TextureManager.GetTexture(TextureType.Menu, "player_pane", out pane, "Default");
                TextureManager.GetTexture(TextureType.Menu, "heart_frame", out frame, "Default");
                TextureManager.GetTexture(TextureType.Menu, "heart", out heart, "Default");
                TextureManager.GetTexture(TextureType.Menu, "cooldown_orb_biggie", out orb, "Default");
            }
            // Origins and cell sizes are set only for textures that were returned non-null.
            if (pane != null) {
                paneOrigin = new Vector2(pane.Width / 2, pane.Height / 2);
            }
            if (orb != null) {
                orb_frame = new Point(orb.Width / 10, orb.Height / 3);
                cooldownOrigin = new Vector2(orb_frame.X / 2, orb_frame.Y / 2);
            }
            if (heart != null) {
                heart_frame = new Point(heart.Width / 4, heart.Height / 4);
                heartOrigin = new Vector2(heart_frame.X / 2, heart_frame.Y / 2);
            }
            if (frame != null) {
                frameOrigin = new Vector2(frame.Width / 2, frame.Height / 2);
            }
            icon_frame = new Point[2];

            hurt_timer = new int[20];
            smash_timer = new int[5];
            heart_sources = new List<Rectangle>();
            heart_positions = new List<Vector2>();
            casttime = new int[2];
            cooldown = new int[2];

            current_casttime = new int[2];
            current_cooldown = new int[2];

            orb_timer = new int[2];
            orb_timer2 = new int[2];
            orb_positions = new Vector2[2];
            orb_sources = new Rectangle[2];
            icon_sources = new Rectangle[2];

            is_castable = new bool[2];
            icon = new Texture2D[2];
            if (player != null) {
                currentHealth = player.Health;
                for (int i = 0; i < 2; i++) {
                    Ability ability;
                    if (i == 0) {
                        ability = player.Ability_Primary;
                    }
                    else {
                        ability = player.Ability_Secondary;
                    }
                    // An empty ability name marks an unused slot: it gets no icon, and a cast time
                    // and cooldown of -1 so AddOrbs shows the empty orb cell.
                    if (ability.Name != "") {
                        if (ability.CustomIcon != "" && TextureManager.GetTexture(TextureType.Custom, ability.CustomIcon, out icon[i],ability.Tree)) {
                            icon_frame[i] = new Point(icon[i].Width, icon[i].Height);
                            icon_sources[i] = new Rectangle(0, 0, icon_frame[i].X, icon_frame[i].Y);
                        }
                        else {
                            // Fallback icons come from a shared sheet of 52-pixel cells, ten per
                            // row, indexed by AbilityIcon minus one. A value of 13 gives index 12,
                            // which is column 2, row 1, so the source starts at (104, 52).
                            TextureManager.GetTexture(MenuTexture.nu_icons, out icon[i]);
                            icon_frame[i] = new Point(52, 52);
                            icon_sources[i] = new Rectangle(0, 0, icon_frame[i].X, icon_frame[i].Y);
                            icon_sources[i].X = (((int)ability.AbilityIcon - 1) % 10) * icon_frame[i].X;
                            icon_sources[i].Y = (((int)ability.AbilityIcon - 1) / 10) * icon_frame[i].Y;
                        }
                        // Abilities that can be cast or carry a technique get the cooldown orb;
                        // the others show a fixed cell with cast time and cooldown left at 0.
                        if (ability.IsCastable || ability.Technique != Technique.None) {
                            is_castable[i] = true;
                            casttime[i] = (int)(ability.Casttime * 1000);
                            cooldown[i] = (int)(ability.Cooldown * 1000);
                        }
                        else {
                            is_castable[i] = false;
                            orb_sources[i] = new Rectangle(8 * orb_frame.X, 2 * orb_frame.Y, orb_frame.X, orb_frame.Y);
                        }
                    }
                    else {
                        icon_sources[i] = new Rectangle(0, 0, 0, 0);
                        casttime[i] = -1;
                        cooldown[i] = -1;
                    }
                }
            }
            // The primary orb sits right of the heart frame and the secondary to its left.
            orb_positions[0] = frame_position + new Vector2(77, -2);
            orb_positions[1] = frame_position + new Vector2(-77, -2);
            if (player != null) {
                AddHearts();
                AddOrbs();
            }
        }

        public void Update(int elapsedTime) {
            if (player != null) {
                for (int i = 0; i < 2; i++) {
                    // orb_timer2 wraps back to 640 ms. When a flash ends it is set to 160, so the
                    // shimmer follows the flash at once.
                    orb_timer2[i] -= elapsedTime;
                    if (orb_timer2[i] < 0) {
                        orb_timer2[i] = 160 * 4;
                    }
                    if (orb_timer[i] > 0) {
                        orb_timer[i] -= elapsedTime;
                        if (orb_timer[i] <= 0) {
                            orb_timer2[i] = 160;
                        }
                    }
                }
                for (int i = 0; i < 5; i++) {
                    if (smash_timer[i] > 0) {
                        smash_timer[i] -= elapsedTime;
                    }
                }
                for (int i = 0; i < 20; i++) {
                    if (hurt_timer[i] > 0) {
                        hurt_timer[i] -= elapsedTime;
                    }
                }
                // Each half point of health lost starts the hurt animation on one heart quarter,
                // counting up from the new health. Dropping from 5 to 4 gives two sections and
                // marks quarters 8 and 9.
                double current = currentHealth;
                currentHealth = player.Health;
                if (currentHealth < current && current > 0) {
                    if (currentHealth > 0) {
                        double hurtSections = (current - currentHealth) * 2;
                        for (int i = 0; i < hurtSections; i++) {
                            hurt_timer[(int)((currentHealth * 2 + i) % 20)] = 40 * 4;
                        }
                    }
                    else {
                        // At zero health the five hearts smash in turn. Heart 4 starts at 320 ms
                        // and animates at once, while heart 0 starts at 480 ms and waits 160 ms.
                        for (int i = 0; i < 5; i++) {
                            smash_timer[i] = 320 + 40 * (4 - i);
                        }
                    }
                }
                // Both layouts are rebuilt each frame from the timers and health just updated.
                AddHearts();
                AddOrbs();
            }
        }

        private void AddHearts() {
            heart_sources = new List<Rectangle>();
            heart_positions = new List<Vector2>();
            // Twenty quarters form five hearts of four. Quarter i belongs to heart i / 4, and a
            // quarter is filled while i is below twice the health.
            for (int i = 0; i < 20; i++) {
                Rectangle rect = new Rectangle(0, 0, heart_frame.X / 2, heart_frame.Y / 2);
                // Smash takes precedence over hurt, which takes precedence over the normal state.
                // Above 320 ms, a smashing heart shows the empty row while it waits.
                if (smash_timer[i / 4] > 0) {
                    if (smash_timer[i / 4] <= 320) {
                        // The smash runs eight 40 ms steps. Step (320 - t) / 40 picks column step
                        // % 4, and after four steps it moves to a second row.
                        rect.X = ((320 - smash_timer[i / 4]) / 40 % 4) * heart_frame.X;
                        rect.Y = 128 + (((320 - smash_timer[i / 4]) / 40) / 4) * heart_frame.X;
                    }
                    else {
                        rect.Y = heart_frame.Y * 2;
                    }
                }
                else if (hurt_timer[i] > 0) {
                    // Hurt plays four 40 ms frames along row 1: with 160 ms left it shows column
                    // 0, and with 1 ms left it shows column 3.
                    rect.X = ((40 * 4 - hurt_timer[i]) / 40) * heart_frame.X;
                    rect.Y = heart_frame.Y;
                }
                else if (currentHealth > 0) {
                    // Health above ten moves filled quarters to a further column tier of 64
                    // pixels. At health 15, quarter 0 has 29 filled quarters past it, and 29 / 20
                    // gives tier 1, while quarter 15 has 14 and stays in tier 0. The clamp caps
                    // the tier at 3.
                    if (i <= currentHealth * 2 - 1) {
                        rect.X += 64 * (int)(MathHelper.Clamp((float)currentHealth * 2 - i - 1, 0, 60) / 20);
                    }
                    else {
                        rect.X = 0;
                        rect.Y = heart_frame.Y * 2;
                    }
                }
                else {
                    // At zero health with no smash running, quarters get no size and so draw
                    // nothing.
                    rect.Width = 0;
                    rect.Height = 0;
                }
                Vector2 heart_offset = heart_position + new Vector2(24 * (i / 4), 0);
                // Quarters 0 to 3 take the top-left, bottom-left, bottom-right and top-right of
                // the cell. Screen offsets are a quarter of the cell because hearts draw at half
                // scale, while source offsets are half the cell.
                switch (i % 4) {
                    case 1:
                        heart_offset.Y += heart_frame.Y / 4;
                        rect.Y += heart_frame.Y / 2;
                        break;
                    case 2:
                        heart_offset.X += heart_frame.X / 4;
                        heart_offset.Y += heart_frame.Y / 4;
                        rect.Y += heart_frame.Y / 2;
                        rect.X += heart_frame.X / 2;
                        break;
                    case 3:
                        heart_offset.X += heart_frame.X / 4;
                        rect.X += heart_frame.X / 2;
                        break;
                }
                heart_positions.Add(heart_offset);
                heart_sources.Add(rect);
            }
        }

        private void AddOrbs() {
            int[] previous_casttime = new int[2];
            int[] previous_cooldown = new int[2];
            for (int i = 0; i < 2; i++) {
                previous_casttime[i] = current_casttime[i];
                current_casttime[i] = 0;
                // While casting, only the ability being cast gets its timer, and the other stays
                // 0.
                if (player.PlayerState == PlayerState.Casting) {
                    if (player.IsCastingPrimary) {
                        current_casttime[0] = player.Casttime_timer_primary;
                    }
                    else {
                        current_casttime[1] = player.Casttime_timer_secondary;
                    }
                }
                else {
                    current_casttime[i] = 0;
                }
                previous_cooldown[i] = current_cooldown[i];
                if (i == 0) {
                    current_cooldown[i] = player.Cooldown_timer_primary;
                }
                else {
                    current_cooldown[i] = player.Cooldown_timer_secondary;
                }
                // Orb state in priority order: empty slot or dead player, flash, cooldown
                // progress, non-castable idle, castable idle. The icon is hidden in the first
                // three.
                orb_sources[i] = new Rectangle(0,0,orb_frame.X,orb_frame.Y);
                if (cooldown[i] < 0 || currentHealth <= 0) {
                    orb_sources[i].X = 8 * orb_frame.X;
                    orb_sources[i].Y = 2 * orb_frame.Y;
                    icon_sources[i].Width = 0;
                    icon_sources[i].Height = 0;
                }
                else if (orb_timer[i] > 0) {
                    orb_sources[i].X = ((160 - orb_timer[i]) / 40) * orb_frame.X;
                    orb_sources[i].Y = 2 * orb_frame.Y;
                    icon_sources[i].Width = 0;
                    icon_sources[i].Height = 0;
                }
                else if (current_cooldown[i] > 0) {
                    // Cooldown progress maps to 20 cells over rows 0 and 1. With cooldown 2000 and
                    // 500 left, 1500 / 2000 * 20 = 15, which gives column 5, row 1.
                    orb_sources[i].X = (int) (((float)cooldown[i] - (float)current_cooldown[i]) / (float)cooldown[i] * 20) % 10 * orb_frame.X;
                    orb_sources[i].Y = (int) (((float)cooldown[i] - (float)current_cooldown[i]) / (float)cooldown[i] * 20) / 10 * orb_frame.Y;
                    icon_sources[i].Width = 0;
                    icon_sources[i].Height = 0;
                }
                else if(!is_castable[i]){
                    icon_sources[i].Width = icon_frame[i].X;
                    icon_sources[i].Height = icon_frame[i].Y;
                    orb_sources[i].X = 9 * orb_frame.X;
                    orb_sources[i].Y = 2 * orb_frame.Y;
                }
                else {
                    icon_sources[i].Width = icon_frame[i].X;
                    icon_sources[i].Height = icon_frame[i].Y;
                    orb_sources[i].X = 4 * orb_frame.X;
                    // Castable idle uses row 2 from column 4, stepping through four shimmer cells
                    // in the last 160 ms of orb_timer2.
                    if (orb_timer2[i] <= 160) {
                        orb_sources[i].X += (160 - orb_timer2[i]) / 40 * orb_frame.X;
                    }
                    orb_sources[i].Y = 2 * orb_frame.Y;
                }
                // A flash of 160 ms plays when a cooldown or a cast ends, and for abilities with no
                // cast time when a cast sets the resting cooldown to zero or more.
                if (previous_cooldown[i] > 0 && current_cooldown[i] <= 0) {
                    orb_timer[i] = 40 * 4;
                }
                if (previous_casttime[i] > 0 && current_casttime[i] <= 0) {
                    orb_timer[i] = 40 * 4;
                }
                if (previous_cooldown[i] < 0 && current_cooldown[i] >= 0 && casttime[i] <= 0) {
                    orb_timer[i] = 40 * 4;
                }
                if (currentHealth <= 0) {
                    // A dead player's name switches to the dark font.
                    text.Font = Fonts.Font_Dark;
                }
            }
        }

        public void Draw(Microsoft.Xna.Framework.GameTime gametime,SpriteBatch spriteBatch) {
            // Empty slots keep a grey pane, and a filled slot tints it with the player's soft team
            // color.
            Color teamColor = new Color(170, 170, 170);
            if (player != null) {
                teamColor = PlayerManager.GetSoftTeamColor(player.PlayerIndex);
                text.Draw(spriteBatch);
                for(int i = 0;i<heart_sources.Count;i++) {
                    // Each quarter gets a slightly smaller depth so overlapping quarters have a
                    // fixed order. When the caller's batch sorts by depth, the stacking is set by
                    // icons at .005, orbs and hearts near .01, the frame at .05 and the pane at
                    // .1.
                    spriteBatch.Draw(heart, heart_positions[i], heart_sources[i], Color.White, 0f, heartOrigin, .5f, SpriteEffects.None, .01f - .00001f * i);
                }
                for (int i = 0; i < 2; i++) {
                    spriteBatch.Draw(orb, orb_positions[i], orb_sources[i], Color.White, 0f, cooldownOrigin, .5f, SpriteEffects.None, .01f);
                    if (icon[i] != null) {
                        spriteBatch.Draw(icon[i], orb_positions[i], icon_sources[i], Color.White, 0f, new Vector2(icon_frame[i].X / 2, icon_frame[i].Y / 2), .5f, SpriteEffects.None, .005f);
                    }
                }
            }
            if (pane != null) {
                spriteBatch.Draw(pane, position, null, teamColor, 0, paneOrigin, .5f, SpriteEffects.None, .1f);
            }
            if (player != null) {
                spriteBatch.Draw(frame, frame_position, null, Color.White , 0, frameOrigin, .5f, SpriteEffects.None, .05f);
            }
        }
    }
}
