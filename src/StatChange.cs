/*
 * Holds one change to a stat, a damage amount or a status; properties have protected setters, so
 * only this class or a subclass can change them. Every shorter constructor fills the missing
 * values with defaults through the full one.
 */
namespace Grand_Class_Melee
{
    /// <summary>
    /// Stores modifications to stat value.
    /// Called by Characters and Statuses.
    /// </summary>
    public class StatChange
    {

        //Attributes
        public Stat Stat { get; protected set; }
        public double Amount { get; protected set; }
        public bool IsMultiplied { get; protected set; }
        public double Duration { get; protected set; }
        public Status Status { get; protected set; }
        public DamageType DamageType { get; protected set; }

        /// <summary>
        /// The only constructor that assigns fields; all the others chain here.
        /// </summary>
        public StatChange(Stat stat, double amount, DamageType damageType, bool isMultiplied, double duration, Status status)
        {
            this.Stat = stat;
            this.Amount = amount;
            this.DamageType = damageType;
            this.IsMultiplied = isMultiplied;
            this.Duration = duration;
            this.Status = status;
        }
        /// <summary>
        /// A bare amount means a Health change of Physical type, added rather than multiplied, with
        /// duration 0 and no status.
        /// </summary>
        public StatChange(double amount)
            : this(Stat.Health, amount, DamageType.Physical, false, 0, Status.None)
        {
        }
        public StatChange(double amount, DamageType damageType)
            : this(Stat.Health, amount, damageType, false, 0, Status.None)
        {
        }
        /// <summary>
        /// Stat changes given without a damage source use DamageType.None.
        /// </summary>
        public StatChange(Stat stat, double amount, bool isMultiplied)
            : this(stat, amount, DamageType.None, isMultiplied, 0, Status.None)
        {
        }
        public StatChange(Stat stat, double amount, bool isMultiplied, double duration)
            : this(stat, amount, DamageType.None, isMultiplied, duration, Status.None)
        {
        }
        /// <summary>
        /// Status-only changes leave Stat as None and Amount at 0.
        /// </summary>
        public StatChange(Status status, double duration)
            : this(Stat.None, 0.0, DamageType.None, false, duration, status)
        {
        }
        public StatChange(Status status)
            : this(Stat.None, 0.0, DamageType.None, false, 0, status)
        {
        }
    }
}
