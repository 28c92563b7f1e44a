using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    /// <summary>
    /// One round of the fight. Humans are driven by their own device and CPUs by themselves; the
    /// screen updates every player, the terrain and the effects, resolves what touches what, moves
    /// the camera and ends the round on a knock-out or when the round length runs out.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Read by the player sprites, whose arena margins follow the zoom.
        /// </summary>
        public static ZoomMode ZoomMode { get; private set; }

        private Terrain terrain;
        private List<Effect> effects = new List<Effect>();
        private PlayerHUD[] huds = new PlayerHUD[4];
        private int timeLeft;
        private bool roundOver;

        /// <summary>
        /// The visible part of the arena; it eases toward the rectangle the zoom mode asks for.
        /// </summary>
        private Vector4 zoom = new Vector4(0, 0, Window.Width, Window.Height);

        #endregion

        #region Initialization

        public GameplayScreen(Terrain terrain)
        {
            this.terrain = terrain;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            timeLeft = Options.RoundLength;
            ZoomMode = ZoomMode.Full;
        }

        public override void LoadContent()
        {
            // CPUs read the screen's effects to keep out of harm's way.
            foreach (CPUPlayer cpu in PlayerManager.EveryCPU)
                cpu.effectSprites = effects;
            for (int i = 0; i < huds.Length; i++)
                huds[i] = new PlayerHUD(i, PlayerManager.IsPlaying[i] > 0 ? PlayerManager.playerList[i] : null);
            SoundManager.ChangeSong(Options.CurrentBiome);
            base.LoadContent();
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // The fight waits while another screen has focus: the count-down, and the round over.
            if (!IsActive || roundOver)
                return;

            int elapsedTime = (int)(gameTime.ElapsedGameTime.Milliseconds / Options.GameSpeed);
            List<Player> players = PlayerManager.EveryPlayer;

            foreach (Player player in players)
            {
                if (player.IsHuman)
                    HandlePlayerInput(player, InputManager.Inputs[(int)player.ControllerType]);
                player.Update(elapsedTime);
                effects.AddRange(player.EffectsToAdd);
                player.EffectsToAdd.Clear();
            }

            if (ScreenManager.WildSnare)
            {
                ScreenManager.WildSnare = false;
                terrain.Tangle(Options.CurrentBiome);
            }
            terrain.Update(elapsedTime, false);

            foreach (Effect effect in effects)
                effect.Update(elapsedTime);

            ResolveContacts(players);

            foreach (Effect effect in effects.Where(e => e.ToBeDeleted && !string.IsNullOrEmpty(e.OutroType)).ToList())
            {
                effects.Add(new Effect(effect.OutroType, effect.PlayerIndex, effect.Position, effect.Direction, Target.None));
                SoundManager.PlaySound(effect.OutroSound, true, effect.Tree);
            }
            effects.RemoveAll(e => e.ToBeDeleted);
            foreach (PlayerHUD hud in huds)
                hud.Update(elapsedTime);

            UpdateZoom();

            if (Options.RoundLength > 0)
                timeLeft -= elapsedTime;
            bool timeUp = Options.RoundLength > 0 && timeLeft <= 0;
            if (PlayerManager.GameOver || timeUp)
            {
                roundOver = true;
                ScreenManager.Round++;
                ScreenManager.AddScreen(new RoundOverScreen(PlayerManager.EveryPlayer, timeUp));
            }
        }

        /// <summary>
        /// Movement and facing, the two attacks and the two abilities, as the CPUs use them: a
        /// button casts only an ability whose trigger is Active, the others fire from their own
        /// events.
        /// </summary>
        private static void HandlePlayerInput(Player player, Input input)
        {
            player.TryMove(input.GetLeftVector(), input.GetLookingDirection());
            if (input.IsActionTriggered(InputAction.Slash))
                player.TryAttack();
            if (input.IsActionTriggered(InputAction.Thrust))
                player.TryThrust();
            if (input.IsActionTriggered(InputAction.Primary) && player.Ability_Primary.Trigger == Trigger.Active)
                player.Ability_Primary.BeginCasting(player.PlayerIndex, true);
            if (input.IsActionTriggered(InputAction.Secondary) && player.Ability_Secondary.Trigger == Trigger.Active)
                player.Ability_Secondary.BeginCasting(player.PlayerIndex, false);
        }

        #endregion

        #region Contact

        private void ResolveContacts(List<Player> players)
        {
            foreach (Player player in players)
            {
                player.IsGrass(terrain.isGrass(player.Position));
                player.IsWater(terrain.isWater(player.Position));
                if (!player.IsJumping)
                    CollideWithObstacles(player);
            }

            foreach (Player attacker in players.Where(p => p.NotDead && p.CanStrike && !p.AttackHasLanded))
            {
                bool landed = false;
                foreach (Player target in players.Where(p => p != attacker && p.NotDead && !SameTeam(p.PlayerIndex, attacker.PlayerIndex)))
                {
                    // Two blades that meet throw both fighters back.
                    if (target.CanStrike && attacker.CanBeParried && target.CanBeParried && attacker.WeaponHitBox.Intersects(target.WeaponHitBox))
                    {
                        attacker.TryParry(Knockback(target.Position, attacker.Position));
                        target.TryParry(Knockback(attacker.Position, target.Position));
                        ActivateTrigger(attacker, Trigger.Parry);
                        ActivateTrigger(target, Trigger.Parry);
                        break;
                    }
                    if (attacker.WeaponHitBox.Intersects(target.Hitbox)
                        && target.Struck(Knockback(attacker.Position, target.Position), true, attacker.PlayerIndex, new StatChange(attacker.Attack)))
                    {
                        landed = true;
                        ActivateTrigger(target, Trigger.Hit);
                    }
                }
                if (landed)
                {
                    attacker.AttackHasLanded = true;
                    ActivateTrigger(attacker, Trigger.Strike);
                }
            }

            foreach (Effect effect in effects.Where(e => !e.ToBeDeleted && e.Target != Target.None))
            {
                // A blade deflects what can be deflected and cuts what can be slashed.
                foreach (Player player in players.Where(p => p.NotDead && p.CanStrike && !SameTeam(p.PlayerIndex, effect.PlayerIndex)))
                {
                    if (!player.WeaponHitBox.Intersects(effect.HitBox))
                        continue;
                    if (player.CanDeflect && effect.Deflectable)
                        effect.Deflect(player.PlayerIndex);
                    else if (effect.CanBeSlashed)
                        effect.ToBeDeleted = true;
                }
                if (effect.ToBeDeleted)
                    continue;

                foreach (Player player in players.Where(p => p.NotDead && IsTarget(effect, p)))
                {
                    if (!effect.HitBox.Intersects(player.Hitbox))
                        continue;
                    if (!effect.Benign && player.CanDeflect && effect.Deflectable)
                    {
                        effect.Deflect(player.PlayerIndex);
                        break;
                    }
                    if (player.Struck(Knockback(effect.Position, player.Position), !effect.Benign, effect.PlayerIndex, effect.StatChanges))
                    {
                        if (!effect.Benign)
                            ActivateTrigger(player, Trigger.Hit);
                        if (!effect.Persistant)
                        {
                            effect.ToBeDeleted = true;
                            break;
                        }
                    }
                }
            }

            // A strong effect breaks the weak effects of the other side.
            foreach (Effect strong in effects.Where(e => e.IsStrong && !e.ToBeDeleted && e.Target != Target.None))
                foreach (Effect weak in effects.Where(e => e.IsWeak && e.Target != Target.None && !SameTeam(e.PlayerIndex, strong.PlayerIndex)))
                    if (strong.HitBox.Intersects(weak.HitBox))
                        weak.ToBeDeleted = true;
        }

        /// <summary>
        /// Pushes the player out of every blocking tile its body stands on.
        /// </summary>
        private void CollideWithObstacles(Player player)
        {
            Rectangle body = player.Hitbox;
            for (int x = body.Left; x <= body.Right; x += Terrain.TileSize.X / 2)
                for (int y = body.Top; y <= body.Bottom; y += Terrain.TileSize.Y / 2)
                {
                    Vector3 spot = new Vector3(x, y, 0);
                    if (!terrain.IsObstacle(spot))
                        continue;
                    Rectangle obstacle = terrain.GetRectangle(spot);
                    if (player.Hitbox.Intersects(obstacle))
                        player.Position += Collider.Collide(player.Hitbox, obstacle);
                }
        }

        private static bool SameTeam(PlayerIndex one, PlayerIndex two)
        {
            return PlayerManager.IsPlaying[(int)one] == PlayerManager.IsPlaying[(int)two];
        }

        private static bool IsTarget(Effect effect, Player player)
        {
            switch (effect.Target)
            {
                case Target.Self: return player.PlayerIndex == effect.PlayerIndex;
                case Target.Friendly: return SameTeam(player.PlayerIndex, effect.PlayerIndex);
                case Target.Enemy: return !SameTeam(player.PlayerIndex, effect.PlayerIndex);
                case Target.All: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Half a unit, flat, pointing from the source of a blow to the one it strikes.
        /// </summary>
        private static Vector3 Knockback(Vector3 from, Vector3 to)
        {
            Vector3 vector = to - from;
            vector.Z = 0;
            if (vector != Vector3.Zero)
                vector.Normalize();
            return vector / 2;
        }

        private static void ActivateTrigger(Player player, Trigger trigger)
        {
            if (player.Ability_Primary.Trigger == trigger)
                player.Ability_Primary.Activate(player.PlayerIndex, true);
            if (player.Ability_Secondary.Trigger == trigger)
                player.Ability_Secondary.Activate(player.PlayerIndex, false);
        }

        #endregion

        #region Camera

        /// <summary>
        /// With dynamic zoom the camera takes the closest zoom mode that still holds every living
        /// player, centred on them; without it the whole arena shows.
        /// </summary>
        private void UpdateZoom()
        {
            Vector4 target = new Vector4(0, 0, Window.Width, Window.Height);
            ZoomMode = ZoomMode.Full;
            List<Player> living = PlayerManager.LivingPlayer;
            if (ScreenManager.DynamicZoom && living.Count > 0)
            {
                const int margin = 120;
                float left = living.Min(p => p.Position.X) - margin, right = living.Max(p => p.Position.X) + margin;
                float top = living.Min(p => p.Position.Y) - margin, bottom = living.Max(p => p.Position.Y) + margin;
                if (right - left <= Window.Width / 2 && bottom - top <= Window.Height / 2)
                    ZoomMode = ZoomMode.Half;
                else if (right - left <= Window.Width * 3 / 4 && bottom - top <= Window.Height * 3 / 4)
                    ZoomMode = ZoomMode.Medium;
                float scale = ZoomMode == ZoomMode.Half ? 0.5f : ZoomMode == ZoomMode.Medium ? 0.75f : 1f;
                target.Z = Window.Width * scale;
                target.W = Window.Height * scale;
                target.X = MathHelper.Clamp((left + right - target.Z) / 2, 0, Window.Width - target.Z);
                target.Y = MathHelper.Clamp((top + bottom - target.W) / 2, 0, Window.Height - target.W);
            }
            zoom = Vector4.Lerp(zoom, target, 0.05f);
        }

        private Rectangle ZoomRectangle
        {
            get { return new Rectangle((int)zoom.X, (int)zoom.Y, (int)zoom.Z, (int)zoom.W); }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Rectangle zoomRectangle = ZoomRectangle;
            int elapsedTime = (int)(gameTime.ElapsedGameTime.Milliseconds / Options.GameSpeed);

            spriteBatch.Begin(SortMode, BlendState, SamplerState, DepthStencilState, RasterizerState);
            terrain.Draw(gameTime, spriteBatch, zoomRectangle, Options.CurrentBiome);
            foreach (Player player in PlayerManager.EveryPlayer)
            {
                player.Draw(spriteBatch, gameTime, TransitionAlpha, zoomRectangle);
                player.healthBar.Draw(gameTime, spriteBatch, player.Position, zoomRectangle);
            }
            foreach (Effect effect in effects)
            {
                effect.Zoom = zoomRectangle;
                effect.TransitionAlpha = TransitionAlpha;
                effect.Draw(elapsedTime, spriteBatch);
            }
            foreach (PlayerHUD hud in huds)
                hud.Draw(gameTime, spriteBatch);
            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            if (ScreenManager.DrawHitboxes)
            {
                foreach (Player player in PlayerManager.EveryPlayer)
                {
                    DrawBox(spriteBatch, player.Hitbox, Color.Blue, zoomRectangle);
                    if (player.IsAttacking)
                        DrawBox(spriteBatch, player.WeaponHitBox, Color.Red, zoomRectangle);
                }
                foreach (Effect effect in effects)
                    DrawBox(spriteBatch, effect.HitBox, Color.Yellow, zoomRectangle);
            }
            if (Options.RoundLength > 0)
            {
                int seconds = Math.Max(0, (timeLeft + 999) / 1000);
                string time = seconds / 60 + ":" + (seconds % 60).ToString("00");
                Vector2 size = Fonts.Font.MeasureString(time);
                spriteBatch.DrawString(Fonts.Font, time, new Vector2(Window.Width / 2, 40), new Color(255, 255, 255, (int)TransitionAlpha), 0, size / 2, 0.3f, SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// A translucent box over an arena rectangle, mapped through the zoom.
        /// </summary>
        private static void DrawBox(SpriteBatch spriteBatch, Rectangle box, Color color, Rectangle zoom)
        {
            Vector2 scale = new Vector2(Window.Width / (float)zoom.Width, Window.Height / (float)zoom.Height);
            Rectangle screenBox = new Rectangle((int)((box.X - zoom.X) * scale.X), (int)((box.Y - zoom.Y) * scale.Y), (int)(box.Width * scale.X), (int)(box.Height * scale.Y));
            spriteBatch.Draw(ScreenManager.blankTexture, screenBox, color * 0.4f);
        }

        #endregion
    }
}
