using System;
using System.Threading;
using System.Windows.Threading;

namespace Telerik.JustCode.Common.Extensions
{
    public static class DispatcherExtensions
    {
        /// <summary>
        /// Returns once the dispatcher has run what was queued before the call at Background priority
        /// or above. On the dispatcher's own thread it runs them in a nested frame; from another thread
        /// it waits for them.
        /// </summary>
        public static void DoEvents(this Dispatcher dispatcher)
        {
            if (dispatcher.CheckAccess())
            {
                var frame = new DispatcherFrame();
                dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
                return;
            }

            using (var done = new ManualResetEvent(false))
            {
                dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => done.Set()));
                done.WaitOne();
            }
        }
    }
}
