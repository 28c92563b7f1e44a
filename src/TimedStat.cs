/*
 * Holds one stat change that lasts a set time: Update adds elapsed time to Timer and sets
 * DurationOver once that time reaches Duration.
 */
using Microsoft.Xna.Framework;


namespace Grand_Class_Melee
{
    public class TimedStat
    {
        #region Properties
        public Stat Stat { get; set; }
        public int Count { get; set; }
        public double Duration { get; set; }
        public double Amount { get; set; }
        public bool IsMultiply { get; set; }
        public DamageType DamageType { get; set; }
        public int Timer { get; set; }
        public bool DurationOver { get; set; }
        public PlayerIndex Damager { get; set; }
        #endregion

        #region Initiation
        public TimedStat(Stat stat, double duration, double amount, DamageType damageType, bool isMultiply, PlayerIndex damager)
        {
            Stat = stat;
            Duration = duration;
            Amount = amount;
            DamageType = damageType;
            IsMultiply = isMultiply;
            Timer = 0;
            DurationOver = false;
            Damager = damager;
        }
        #endregion

        #region Methods
        public void Update(int timeElapsed)
        {
            Timer += timeElapsed;
            // Duration is scaled by 1000 against the summed elapsed time, so Duration 2.5 sets the
            // flag once Timer reaches 2500; nothing here clears the flag again.
            if (Timer >= Duration * 1000)
            {
                DurationOver = true;
            }
        }
        #endregion
    }
}
