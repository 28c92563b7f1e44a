/*
 * Draws a credits screen built on ImageMenuScreen with two images and thirteen name labels in two
 * columns. The constructor registers the labels with the screen but hides them. The CurrentImage
 * setter shows them only while image index 1 is current and hides them again when leaving it. Each
 * Update tints the labels with the screen's TransitionAlpha so they fade along with it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;


namespace Grand_Class_Melee
{
    class CreditsScreen : ImageMenuScreen
    {
        private List<TextObject> textObjects;

        public override int CurrentImage
        {
            get
            {
                return base.CurrentImage;
            }
            set
            {
                // This check runs before the base setter, while the old index can still be read,
                // so leaving image 1 hides the labels.
                if (base.CurrentImage == 1)
                {
                    foreach (TextObject t in textObjects)
                    {
                        t.Visible = false;
                    }
                }
                
                base.CurrentImage = value;
                // Only index 1 has labels. Setting 0 while on 1 hides them and shows nothing.
                switch (value)
                {
                    case 1:
                        foreach (TextObject t in textObjects)
                        {
                            t.Visible = true;
                        }
                        break;
                }
            }
        }

        public CreditsScreen() : base("Credits", new string[] { "credits_01", "credits_02" })
        {
            textObjects = new List<TextObject>();

            // Left column sits at x 200, with rows from y 250 stepping 57 down to 592. All labels
            // are left-justified at scale 0.3.
            textObjects.Add(new TextObject("Mara Quillon", new Vector2(200f, 250f), Justified.left, 0.3f));
            textObjects.Add(new TextObject("Tobin Ashgrove", new Vector2(200f, 307f), Justified.left, 0.3f));
            textObjects.Add(new TextObject("Felix Darrow", new Vector2(200f, 364f), Justified.left, 0.3f));
            textObjects.Add(new TextObject("Lena Varsko", new Vector2(200f, 421f), Justified.left, 0.3f));
            textObjects.Add(new TextObject("Owen Alder", new Vector2(200f, 478f), Justified.left, 0.3f));
            textObjects.Add(new TextObject("Victor Hale", new Vector2(200f, 535f), Justified.left, 0.3f));
            textObjects.Add(new TextObject("Nadia Westerly", new Vector2(200f, 592f), Justified.left, 0.3f));

            // Right column at x 745 uses the same rows but has six entries, ending at y 535.
            textObjects.Add(new TextObject("Simon Kettler", new Vector2(745f, 250f), Justified.left, 0.3f));
            textObjects.Add(new TextObject("Elias Brann", new Vector2(745f, 307f), Justified.left, 0.3f));
            textObjects.Add(new TextObject("Marcus Tellan", new Vector2(745f, 364f), Justified.left, 0.3f));
            textObjects.Add(new TextObject("Peter Alder", new Vector2(745f, 421f), Justified.left, 0.3f));
            textObjects.Add(new TextObject("Graham Holt", new Vector2(745f, 478f), Justified.left, 0.3f));
            textObjects.Add(new TextObject("Ruby Farnell", new Vector2(745f, 535f), Justified.left, 0.3f));
            
            // Each label joins the screen's objects and stays hidden until image 1 is selected.
            foreach(TextObject t in textObjects)
            {
                AddObject(t);
                t.Visible = false;
            }
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            Color fadeColor = Color.White;
            // Only alpha follows the transition, while RGB stays white.
            fadeColor.A = TransitionAlpha;

            foreach (TextObject t in textObjects) { t.Color = fadeColor; }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}
