/*
 * Builds a three-page how-to-play screen on ImageMenuScreen, one page per tutorial image. Each
 * page's captions live in their own TextObject list; all of them are added to the screen in the
 * constructor, with only the first page's shown. The CurrentImage setter hides the captions of the
 * page being left and shows those of the page being entered, so the visible text matches the
 * image.
 */
#region Using Statements
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Grand_Class_Melee
{
    class TutorialScreen : ImageMenuScreen
    {
        List<TextObject> textObjects1, textObjects2, textObjects3;

        /// <summary>
        /// Hiding reads base.CurrentImage before it is overwritten, which is why the old page is
        /// handled first; assigning first would leave the old page's captions visible. Indexes
        /// outside 0–2 match no case, so leaving such a page hides nothing and entering one shows
        /// nothing.
        /// </summary>
        public override int CurrentImage
        {
            get { return base.CurrentImage; }
            set
            {

                switch (base.CurrentImage)
                {
                    case 0:
                        foreach (TextObject obj in textObjects1)
                            obj.Visible = false;
                        break;
                    case 1:
                        foreach (TextObject obj in textObjects2)
                            obj.Visible = false;
                        break;
                    case 2:
                        foreach (TextObject obj in textObjects3)
                            obj.Visible = false;
                        break;
                }

                base.CurrentImage = value;

                // Shows the page for the requested value, not whatever base.CurrentImage holds
                // after the assignment.
                switch(value)
                {
                    case 0:
                        foreach (TextObject obj in textObjects1)
                            obj.Visible = true;
                        break;
                    case 1:
                        foreach (TextObject obj in textObjects2)
                            obj.Visible = true;
                        break;
                    case 2:
                        foreach (TextObject obj in textObjects3)
                            obj.Visible = true;
                        break;
                }
            }
        }

        public TutorialScreen() :
            base("How to Play",
            new string[]{"tutorial_01", "tutorial_02", "tutorial_03"})
        {
            textObjects1 = new List<TextObject>();
            textObjects1.Add(new TextObject("1. A game of Grand Class Melee Lasts 8 Rounds.",
                new Vector2(350, 210), Justified.left));
            textObjects1.Add(new TextObject("2. At the end of each round, points are" +
                "\n   distributed based on your scoring options.",
                new Vector2(380, 390), Justified.left));
            textObjects1.Add(new TextObject("3. The Team or player with the most points" +
                "\n   at the end of the 8th round wins.",
                new Vector2(410, 550), Justified.left));

            textObjects2 = new List<TextObject>();
            textObjects2.Add(new TextObject("4. Each round, players advance their class," +
                "\n   gaining a new ability.  This becomes the" +
                "\n   primary ability.", new Vector2(410, 210), Justified.left));
            textObjects2.Add(new TextObject("5. Players also select a secondary ability." +
                "\n   It can be any ability you have gained" +
                "\n   from a previous round.", new Vector2(380, 390), Justified.left));
            textObjects2.Add(new TextObject("6. Some ability combos are better than others." +
                "\n   Experiment with lots to see which ones you" +
                "\n   like best!", new Vector2(350, 550), Justified.left));

            textObjects3 = new List<TextObject>();
            // The sentence leaves a run of spaces where the red "do not" overlay, centred at the
            // same point, is drawn. Both strings must keep their padding in step if either one
            // changes.
            textObjects3.Add(new TextObject("7. Passive abilities"
                + "        require a button to activate."
                , new Vector2(640, 180), Justified.center));
            TextObject t = new TextObject("do not         "
                + "", new Vector2(640, 180), Justified.center);
            t.Color = Color.Red;
            textObjects3.Add(t);
            // The blank lines leave room between the heading and "or" for the two example columns
            // at x 440 and 840.
            textObjects3.Add(new TextObject("They are either:" +
                "\n\n\n\n       or",
                new Vector2(640, 260), Justified.center));

            textObjects3.Add(new TextObject("Always Active", new Vector2(440, 240), Justified.center));
            // The extra .15f argument sets a smaller scale for these example captions.
            textObjects3.Add(new TextObject("ex. Durable", new Vector2(440, 400), Justified.center, .15f));
            textObjects3.Add(new TextObject("Triggered", new Vector2(840, 260),Justified.center));
            textObjects3.Add(new TextObject("ex. Riposte", new Vector2(840, 390), Justified.center, .15f));

            textObjects3.Add(new TextObject("8. Activated abilities    " +
            "require a button to activate.",
                new Vector2(640, 470), Justified.center));
            // Same overlay arrangement as the red one, in green, placing "do" in the sentence
            // centred at y 470.
            t = new TextObject("do       "
                + "", new Vector2(640, 470), Justified.center);
            t.Color = new Color(0, 255, 0);
            textObjects3.Add(t);
            textObjects3.Add(new TextObject("They are either:" +
                "\n\n\n\n       or",
                new Vector2(640, 550), Justified.center));

            textObjects3.Add(new TextObject("Instant", new Vector2(510, 530), Justified.center));
            textObjects3.Add(new TextObject("Cast time", new Vector2(770, 530), Justified.center));
            textObjects3.Add(new TextObject("Watch out for\nthe cooldown!", new Vector2(430, 590),
                Justified.right, .15f));
            textObjects3.Add(new TextObject("Remain stationary\nin order to cast!", new Vector2(850, 590),
                Justified.left, .15f));

            // Every caption is added once here; paging only toggles Visible, and page one starts
            // shown to match image 0.
            foreach (TextObject obj in textObjects1)
            {
                this.AddObject(obj);
                obj.Visible = true;
            }
            foreach (TextObject obj in textObjects2)
            {
                this.AddObject(obj);
                obj.Visible = false;
            }
            foreach (TextObject obj in textObjects3)
            {
                this.AddObject(obj);
                obj.Visible = false;
            }
        }
    }
}
