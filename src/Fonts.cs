/*
 * Loads three sprite fonts into static fields with the same spacing tweaks, exposes fixed text
 * scales and colors for menus, and offers text helpers. LoadContent must run before the font
 * properties are read; before it and after UnloadContent they return null. The wrapping helpers
 * split text at spaces, either by character count or, in one overload, by measured pixel width.
 * DrawCenteredText centers a string on a point and derives its layer depth from its vertical
 * position.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    static class Fonts
    {
        static SpriteFont font;
        static SpriteFont font_bright;
        static SpriteFont font_dark;

        public static SpriteFont Font
        {
            get
            {
                return font;
            }
        }

        public static SpriteFont Font_Bright
        {
            get
            {
                return font_bright;
            }
        }

        public static SpriteFont Font_Dark
        {
            get
            {
                return font_dark;
            }
        }

        #region Font Scales

        /// <summary>
        /// Scale factors for drawing text with these fonts; screens pass them as the font scale of
        /// their menu objects, as the options screens do with scale_OptionsMenu.
        /// </summary>
        public static readonly float scale_RoundCount = 1.0f;
        public static readonly float scale_ScreenName = 0.4f;

        public static readonly float scale_PlayerMenu_Prompt = 0.25f;
        public static readonly float scale_MainMenuText = 0.2f;
        public static readonly float scale_ComputerSelect = 0.18f;
        public static readonly float scale_PlayerMenu_InputText = 0.15f;
        public static readonly float scale_PlayerMenu_JobName = 0.22f;
        public static readonly float scale_PlayerMenu_Health = 0.16f;
        public static readonly float scale_PlayerMenu_JoinGame = 0.22f;
        public static readonly float scale_OptionsMenu = 0.25f;

        public static readonly float scale_PlayerMenu_AbilityName = 0.26f;
        public static readonly float scale_PlayerMenu_PrimaryName = 0.18f;
        public static readonly float scale_PlayerMenu_AbilityDescription = 0.14f;
        public static readonly float scale_PlayerMenu_Casttime = 0.16f;

        #endregion

        public static readonly Color DisplayColor = new Color(68, 32, 19);
        public static readonly Color MenuSelectedColor = new Color(237, 229, 190);
        public static readonly Color MenuUnselectedColor = new Color(150, 150, 150);


        /// <summary>
        /// Each of the three fonts gets the same tweak after loading: 10 less spacing between
        /// characters and 30 more line spacing.
        /// </summary>
        public static void LoadContent(ContentManager contentManager)
        {
            if (contentManager == null)
                throw new ArgumentNullException("contentManager");

            font = contentManager.Load<SpriteFont>(@"Fonts/custom_font_01");
            font.Spacing -= 10;
            font.LineSpacing += 30;
            font_bright = contentManager.Load<SpriteFont>(@"Fonts/custom_font_02");
            font_bright.Spacing -= 10;
            font_bright.LineSpacing += 30;
            font_dark = contentManager.Load<SpriteFont>(@"Fonts/custom_font_03");
            font_dark.Spacing -= 10;
            font_dark.LineSpacing += 30;
        }

        public static void UnloadContent()
        {
            font = null;
            font_bright = null;
            font_dark = null;
        }

        /// <summary>
        /// Replaces up to maximumLines spaces with newlines so that no line runs past
        /// maximumPlayersPerLine characters. It works on a copy whose indexes match the original
        /// text, because each replacement swaps one character for one. Example with "aaa bbb ccc"
        /// and limit 5: the first pass stops at the space at 3, and the second measures from 4 and
        /// stops at 7, giving "aaa\nbbb\nccc". The loop then ends because only 4 characters remain.
        /// </summary>
        public static string BreakTextIntoLines(string text, int maximumPlayersPerLine, int maximumLines)
        {
            if (maximumLines <= 0)
                throw new ArgumentOutOfRangeException("maximumLines"); 
            if (maximumPlayersPerLine <= 0)
                throw new ArgumentOutOfRangeException("maximumPlayersPerLine");
            if (String.IsNullOrEmpty(text))
                return string.Empty;
            if (text.Length < maximumPlayersPerLine)
                return text;

            StringBuilder result = new StringBuilder(text);

            // Some variable to help with the counte
            for (int j = 0, pos = 0; (text.Length - pos > maximumPlayersPerLine) && j < maximumLines; j++)
            {
                // next_space is never read. Each scan begins at pos, and a line is measured from
                // its first character, the one after the previous break.
                int next_space = text.IndexOf(' ', 0);
                int end_space = pos;
                // On every pass after the first, the line starts just past the previous break, so
                // its width is counted from there.
                int lineStart = j == 0 ? 0 : pos + 1;

                // Walks forward through the spaces, keeping in pos the last one that is fewer than
                // maximumPlayersPerLine characters past the line start. If no space fits, pos
                // stays where it was and the replace below finds no space there, so that line is
                // left unbroken.
                while ((end_space >= 0) && (end_space - lineStart < maximumPlayersPerLine))
                {
                    pos = end_space;
                    end_space = text.IndexOf(' ', pos + 1);
                }

                // We replace and put new line instead of the last space
                result.Replace(' ', '\n', pos, 1);
            }

            return result.ToString();
        }

        /// <summary>
        /// Splits on single spaces and inserts a blank line ("\n\n") before any word that would
        /// push the running count past maximumPlayersPerLine; each word counts with one trailing
        /// space. Example: "ab cd ef" with limit 4 yields "ab \n\ncd \n\nef ", and every word, the
        /// last included, keeps its trailing space.
        /// </summary>
        public static string BreakTextIntoLines(string text, int maximumPlayersPerLine)
        {
            if (maximumPlayersPerLine <= 0)
                throw new ArgumentOutOfRangeException("maximumPlayersPerLine");
            if (String.IsNullOrEmpty(text))
                return string.Empty;
            if (text.Length < maximumPlayersPerLine)
                return text;

            string result = "";

            string[] substrs = text.Split(' ');

            float pos = 0.0f;

            for (int i = 0; i < substrs.Length; i++)
            {
                pos += (substrs[i].Length + 1);
                if (pos > maximumPlayersPerLine)
                {
                    // The word that overflowed starts the new count.
                    pos = (substrs[i].Length + 1);
                    result += "\n\n";
                }
                result += substrs[i] + " ";
            }

            return result;
        }

        /// <summary>
        /// Greedy word wrap into separate strings: a line is closed when adding the next word would
        /// take it past maximumPlayersPerLine characters, counting the trailing space already on
        /// the line. Empty text yields an empty list, text shorter than the limit yields one entry,
        /// and each closed line keeps its trailing space.
        /// </summary>
        public static List<string> BreakTextIntoList(string text, int maximumPlayersPerLine)
        {
            if (maximumPlayersPerLine <= 0)
                throw new ArgumentOutOfRangeException("maximumPlayersPerLine");

            List<string> lines = new List<string>();

            if (String.IsNullOrEmpty(text))
                return lines;
            if (text.Length < maximumPlayersPerLine)
            {
                lines.Add(text);
                return lines;
            }

            string[] substrs = text.Split(' ');

            float pos = 0.0f;

            string line = "";

            for (int i = 0; i < substrs.Length; i++)
            {
                line = line + substrs[i] + " ";

                pos = line.Length;
                // The i guard keeps the last word from reading past the array; that word always
                // lands in the final line, which is added after the loop.
                if ((i < (substrs.Length - 1)) && (pos + substrs[i + 1].Length > maximumPlayersPerLine))
                {
                    lines.Add(line);
                    line = "";
                }
            }

            lines.Add(line);

            return lines;
        }

        /// <summary>
        /// Wraps by measured pixel width instead of character count. Unlike the other overloads,
        /// empty text gives one empty line rather than an empty list, and text that already fits
        /// comes back whole.
        /// </summary>
        public static List<string> BreakTextIntoList(string text, SpriteFont font, int rowWidth)
        {
            if (font == null)
                throw new ArgumentNullException("font");
            if (rowWidth <= 0)
                throw new ArgumentOutOfRangeException("rowWidth");
            
            List<string> lines = new List<string>();

            if (String.IsNullOrEmpty(text))
            {
                lines.Add(string.Empty);
                return lines;
            }
            if (font.MeasureString(text).X <= rowWidth)
            {
                lines.Add(text);
                return lines;
            }

            string[] splitText = text.Split(' ');
            int index = 0;

            while (index < splitText.Length)
            {
                // i counts the words accepted on this line. The first is always taken even when it
                // is wider than rowWidth, so index always advances and the outer loop ends.
                int i = 0;

                string result = String.Empty;
                for (; index < splitText.Length; index++)
                {
                    string attemptText = result;

                    // A word that follows a sentence-ending '.', '?' or '!' is joined with two
                    // spaces; any other word is joined with one.
                    if (attemptText.Length < 1)
                        attemptText += splitText[index];
                    else if (attemptText[attemptText.Length - 1] == '.' || attemptText[attemptText.Length - 1] == '?' || attemptText[attemptText.Length - 1] == '!')
                        attemptText += "  " + splitText[index];
                    else
                        attemptText += " " + splitText[index];

                    // On a break, index still points at the rejected word, so the next line starts
                    // with it.
                    if (i > 0 && font.MeasureString(attemptText).X > rowWidth)
                        break;
                    else
                        result = attemptText;

                    i += 1;
                }

                lines.Add(result);
            }

            return lines;
        }

        /// <summary>
        /// "n0" formats with group separators and no decimals in the current culture, e.g. 1234567
        /// becomes "1,234,567" under en-US.
        /// </summary>
        public static string GetGoldString(int gold)
        {
            return string.Format("{0:n0}", gold);
        }

        public static void DrawCenteredText(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color color)
        {
            if (spriteBatch == null)
                throw new ArgumentNullException("spriteBatch");
            if (font == null)
                throw new ArgumentNullException("font");
            if (string.IsNullOrEmpty(text))
                return;

            Vector2 measure = font.MeasureString(text);

            // The half sizes use integer division on the truncated measurement, so a string 101
            // pixels wide is shifted 50 pixels left.
            Vector2 center = new Vector2(position.X - (int)(measure.X) / 2, position.Y - (int)(measure.Y) / 2);

            // Layer depth falls from 1 at the top of the screen to 0 at Y 720; Y 360, for example,
            // gives 0.5. Whether deeper text draws behind depends on the SpriteBatch sort mode.
            spriteBatch.DrawString(font, text, center, color, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 1 - position.Y / 720);
        }
    }
}
