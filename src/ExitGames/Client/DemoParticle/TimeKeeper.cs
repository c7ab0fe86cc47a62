/*
 * Decides when a periodic action is due. ShouldExecute becomes true once more than Interval
 * milliseconds of tick count have passed since the last Reset, or at once after it is set to true.
 * Reset starts a new period.
 */
using System;

namespace ExitGames.Client.DemoParticle
{
    public class TimeKeeper
    {
        private bool shouldExecute;
        private int lastExecutionTime = Environment.TickCount;

        public TimeKeeper(int interval)
        {
            IsEnabled = true;
            Interval = interval;
        }

        public int Interval { get; set; }
        public bool IsEnabled { get; set; }
        public bool ShouldExecute
        {
            // A disabled keeper is never due. Example: Interval 100 and a reset at tick 5000 give
            // false at tick 5100 and true at 5101.
            get { return IsEnabled && (this.shouldExecute || Environment.TickCount - this.lastExecutionTime > this.Interval); }
            set { this.shouldExecute = value; }
        }

        public void Reset()
        {
            this.shouldExecute = false;
            this.lastExecutionTime = Environment.TickCount;
        }
    }
}
