using System;
using System.Threading;

namespace Telerik.JustCode.Common
{
    /// <summary>
    /// Runs an action once a short quiet time has passed since it was last asked for: of the actions asked for in
    /// quick succession only the last runs, on the thread pool.
    /// </summary>
    public class ActionThrottler
    {
        private const int QuietTimeMilliseconds = 300;

        private readonly object sync = new object();
        private readonly Timer timer;
        private Action pending;

        public ActionThrottler()
        {
            this.timer = new Timer(this.RunPending);
        }

        public void Execute(Action action)
        {
            lock (this.sync)
            {
                this.pending = action;
                this.timer.Change(QuietTimeMilliseconds, Timeout.Infinite);
            }
        }

        private void RunPending(object state)
        {
            Action action;
            lock (this.sync)
            {
                action = this.pending;
                this.pending = null;
            }

            if (action != null)
            {
                action();
            }
        }
    }
}
