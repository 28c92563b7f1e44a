/*
 * Power-up pickups. Upgrade builds a "Powerups" effect owned by player index 0 that targets all
 * players and carries one stat change. Each subclass supplies a fixed change, and the Effect
 * constructor uses its stat to choose the sprite-sheet row, with the stamina change using row 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    class Upgrade : Effect
    {
        public Upgrade(Vector3 position, StatChange statChange)
            : base("Powerups", 0, position, Target.All, statChange)
        {
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            base.Draw(elapsedTime, spriteBatch);
        }
    }
    class SpeedUpgrade : Upgrade
    {
        public SpeedUpgrade(Vector3 position)
            : base(position, new StatChange(Stat.Speed, 1.5f, true, 2))
        {
        }
    }
    class AttackUpgrade : Upgrade
    {
        public AttackUpgrade(Vector3 position)
            : base(position, new StatChange(Stat.Attack, 1, false, 2))
        {
        }
    }
    class HealthUpgrade : Upgrade
    {
        public HealthUpgrade(Vector3 position)
            : base(position, new StatChange(Stat.Stamina, 2, false))
        {
        }
    }
}
