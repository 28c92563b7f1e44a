/*
 * Tracks how long a Status has been applied. Update adds milliseconds to Timer while Duration is
 * in seconds, and DurationOver becomes true once Timer reaches Duration * 1000, for example 1500
 * for a duration of 1.5.
 */
namespace Grand_Class_Melee
{
    public class TimedStatus
    {
        public Status Status { get; set; }
        public int Timer { get; set; }
        public double Duration { get; set; }
        public bool DurationOver { get; set; }
        public bool ToUpdate { get; set; }

        public TimedStatus(Status status, double duration)
        {
            this.Status = status;
            this.Duration = duration;
            this.Timer = 0;
            DurationOver = false;
            // A duration of zero or less marks the status as not needing updates; Update itself
            // does not check this flag.
            ToUpdate = (duration > 0);
        }

        public void Update(int timeElapsed)
        {
            this.Timer += timeElapsed;

            if (this.Timer >= Duration * 1000)
            {
                DurationOver = true;
            }
        }
    }
}
