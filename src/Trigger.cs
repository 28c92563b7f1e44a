/*
 * Names the trigger kinds in declaration order, from None at 0 through Parry at 7.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    public enum Trigger
    {
        None,
        Passive,
        Active,
        Hit,
        Strike,
        Death,
        Slash,
        Parry
    }
}
