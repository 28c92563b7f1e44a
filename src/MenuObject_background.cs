/*
 * Draws a player column background as stacked layers: the base frame, then two overlays held in
 * flashes (a recoloured glow and a flash), then a metal border on top. Frame1, Frame2 and Place
 * choose the frame animation, the glow animation and which layers are on, while Flash picks one of
 * four flash animations. A colour change reaches only the overlays, whereas transition alpha
 * reaches every layer so they fade together. Update and Draw visit only the overlays that are
 * enabled, in list order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    class MenuObject_background : MenuObject_texture
    {
        /// <summary>
        /// Order matters. Index 0 is the glow layer, with Select, EndGame and Scoring animations,
        /// and index 1 is the flash layer, with Flash1 to Flash4. The methods below address the
        /// layers by these indexes.
        /// </summary>
        private List<MenuObject_texture> flashes = new List<MenuObject_texture>();
        /// <summary>
        /// Drawn last, above the overlays, and only while Enabled. Its Gold, Silver and Bronze
        /// animations share names with the base frame's, so Place can play one name on both.
        /// </summary>
        private MenuObject_texture metalBorder;

        private Color color;
        /// <summary>
        /// Stores the colour and copies it to both overlays; the metal border keeps its own colour.
        /// </summary>
        public override Color MenuColor
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
                for (int i = 0; i < flashes.Count; i++)
                    flashes[i].MenuColor = value;
            }
        }
        
        /// <summary>
        /// The getter reports only the base value, while the setter pushes one alpha to every
        /// layer.
        /// </summary>
        public override byte TransitionAlpha
        {
            get
            {
                return base.TransitionAlpha;
            }
            set
            {
                foreach (MenuObject_texture flash in flashes)
                    flash.TransitionAlpha = value;
                
                metalBorder.TransitionAlpha = value;
                base.TransitionAlpha = value;
            }
        }

        /// <summary>
        /// Every layer is built with the same 512 by 1024 frame size and the same position, so the
        /// overlays line up over the base frame.
        /// </summary>
        public MenuObject_background(Texture2D texture, Vector2 position) :
            base(texture, new Point(512, 1024), position,
            new Animation("frame1"), new Animation("frame2", new Point(2, 0)), 
            new Animation("Last", new Point(1, 0)),
            new Animation("Bronze", new Point(0, 1)), new Animation("Silver", new Point(1, 1)),
            new Animation("Gold", new Point(2, 1)))
        {
            Texture2D GlowTexture;
            TextureManager.GetTexture(MenuTexture.player_column_frame_recolour, out GlowTexture);
            flashes.Add(new MenuObject_texture(GlowTexture, new Point(512, 1024), position,
                new Animation("Select", new Point(1, 0)), 
                new Animation("EndGame", new Point(2, 0)),
                new Animation("Scoring")));

            TextureManager.GetTexture(MenuTexture.player_column_flash, out GlowTexture);
            flashes.Add(new MenuObject_texture(GlowTexture, new Point(512, 1024), position,
                new Animation("Flash1", new Point(0, 0), new Point(0, 2), false),
                new Animation("Flash2", new Point(1, 0), new Point(1, 2), false),
                new Animation("Flash3", new Point(2, 0), new Point(2, 2), false),
                new Animation("Flash4", new Point(3, 0), new Point(3, 2), false)));

            TextureManager.GetTexture(MenuTexture.scoring_filigree, out GlowTexture);
            metalBorder = new MenuObject_texture(GlowTexture, new Point(512, 1024), position,
                new Animation("Bronze", new Point(0, 0)), new Animation("Silver", new Point(1, 0)),
                new Animation("Gold", new Point(2, 0)));

            // This must follow both Add calls, because it indexes flashes[0] and flashes[1].
            flashes[0].OnSelect();
            flashes[1].OnSelect();
        }

        public override void Update(int elapsedTime)
        {
            foreach (MenuObject_texture flash in flashes)
                if (flash.Enabled)
                    flash.Update(elapsedTime);

            base.Update(elapsedTime);
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            // The draw order sets the stacking: the base goes first, then the overlays, then the
            // border, and later draws land on top.
            base.Draw(elapsedTime, spriteBatch);

            foreach (MenuObject_texture flash in flashes)
                if (flash.Enabled)
                    flash.Draw(elapsedTime, spriteBatch);

            if (metalBorder.Enabled)
                metalBorder.Draw(elapsedTime, spriteBatch);
        }


        
        /// <summary>
        /// Builds the animation name from i, so only 1 to 4 match a flash animation; for example,
        /// Flash(2) plays Flash2.
        /// </summary>
        public void Flash(int i)
        {
            flashes[1].PlayAnimation("Flash" + i);
        }

        /// <summary>
        /// Both frame modes hide the metal border and show the flash layer again, clearing any
        /// placing shown by Place.
        /// </summary>
        public void Frame1()
        {
            // Frame1 pairs the glow's Scoring animation with frame1, whereas Frame2 pairs Select
            // with frame2.
            flashes[0].PlayAnimation("Scoring");
            PlayAnimation("frame1");
            metalBorder.Enabled = false;
            flashes[1].Enabled = true;
        }
        public void Frame2()
        {
            flashes[0].PlayAnimation("Select");
            PlayAnimation("frame2");
            metalBorder.Enabled = false;
            flashes[1].Enabled = true;
        }
        public void Place(int place)
        {
            // Place turns the glow on with its EndGame animation and hides the flash layer.
            flashes[0].Enabled = true;
            flashes[0].PlayAnimation("EndGame");
            flashes[1].Enabled = false;

            string animation = "";
            // Maps 0 to Gold, 1 to Silver, 2 to Bronze and 3 to Last; any other place leaves the
            // name empty.
            switch (place)
            {
                case 0:
                    animation = "Gold";
                    break;
                case 1:
                    animation = "Silver";
                    break;
                case 2:
                    animation = "Bronze";
                    break;
                case 3:
                    animation = "Last";
                    break;
            }
            PlayAnimation(animation);
            // Only places 0 to 2 enable the border, because its only animations are Gold, Silver
            // and Bronze.
            if (place <= 2)
            {
                metalBorder.Enabled = true;
                metalBorder.PlayAnimation(animation);
            }
            // ScoringMetric.Count is 4, so this plays Flash4 on the flash layer disabled above.
            // That layer is not drawn until Frame1 or Frame2 enables it again.
            Flash((int)ScoringMetric.Count);
        }
    }
}
