/*
 * Draws a red, tilted "DEMO MODE!" label that sways: each update advances a 3000 ms cycle, scaled
 * by game speed, and nudges the rotation by the sine of that phase.
 */
using Microsoft.Xna.Framework;
using System;

namespace Grand_Class_Melee
{
    class DemoModeText : TextObject
    {
        private int timer;

        public DemoModeText(Vector2 position, float size)
             : base("DEMO\nMODE!", position, Justified.center, size)
        {
            Color = Color.Red;
            Rotation = -0.3f;
        }

        public override void Update(int elapsedTime)
        {
            timer = (timer + (int)(elapsedTime * Options.GameSpeed)) % 3000;
            // value - 1 is the sine of the phase, so the tilt changes by at most 0.01 per update,
            // growing through the first half of each cycle and shrinking through the second.
            float value = (float)Math.Sin(((double)timer / 3000f) * Math.PI * 2) + 1;

            Rotation += (value - 1f) * 0.01f;

            base.Update(elapsedTime);
        }
    }
}
