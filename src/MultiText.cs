/*
 * A TextObject that keeps several strings and reads and writes only the selected one through Text.
 * selectedText starts at 0, and an empty argument list becomes one empty string, so Text has an
 * entry to index.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Grand_Class_Melee
{
    class MultiText : TextObject
    {
        int selectedText;
        string[] strings;

        public override string Text
        {
            get { return strings[selectedText]; }
            set { strings[selectedText] = value; }
        }

        public MultiText(Vector2 position, Justified justified, float scale, params string[] texts) :
            base("", position, justified, scale)
        {
            if (texts.Length <= 0)
                texts = new string[]{""};
            strings = texts;
        }
    }
}
