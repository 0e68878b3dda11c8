/*
 * Queues an action on the thread pool and logs any exception it throws, instead of letting it
 * escape on the pool thread, where an unhandled exception would end the process.
 */
using System;
using System.Threading;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.CloudSync
{
    internal class ThreadPoolHelper
    {
        public static void SafelyQueueUserWorkItem(Action action)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    action.Invoke();
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            });
        }
    }
}
