using System;
using System.Threading;

namespace Telerik.JustCode.Settings.Core
{
    /// <summary>
    /// Guards the settings files with a named mutex shared by the processes that use them.
    /// </summary>
    public static class MutexHelper
    {
        public static Mutex CreateMutex(string name)
        {
            return new Mutex(false, name);
        }

        /// <summary>
        /// Runs <paramref name="action"/> while holding <paramref name="mutex"/>. A mutex abandoned by a process
        /// that ended while holding it is taken over.
        /// </summary>
        public static void ExecuteActionInMutex(Mutex mutex, Action action)
        {
            bool acquired = false;
            try
            {
                try
                {
                    acquired = mutex.WaitOne();
                }
                catch (AbandonedMutexException)
                {
                    acquired = true;
                }

                action();
            }
            finally
            {
                if (acquired)
                {
                    mutex.ReleaseMutex();
                }
            }
        }
    }
}
