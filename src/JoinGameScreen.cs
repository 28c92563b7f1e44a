/*
 * Menu screen titled "Join Game" that adds nothing to the base menu screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steamworks;

namespace Grand_Class_Melee
{
    class JoinGameScreen : MenuScreen
    {
        public JoinGameScreen()
            : base("Join Game", true)
        {
        }
    }
}
