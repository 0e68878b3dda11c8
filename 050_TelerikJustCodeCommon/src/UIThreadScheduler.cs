/*
 * A task scheduler that runs tasks on the user-interface thread through UIThreadHelper; after
 * ShutDown, queued tasks run on the queuing thread instead. It is exposed as
 * UIThreadHelper.UIThreadScheduler.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Telerik.JustCode.Common
{
	public class UIThreadScheduler : TaskScheduler
	{
		static UIThreadScheduler instance;

		UIThreadScheduler() { }

		public static UIThreadScheduler Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new UIThreadScheduler();
				}
				return instance;
			}
		}

		protected override IEnumerable<Task> GetScheduledTasks()
		{
			return null;
		}

		protected override void QueueTask(Task task)
		{
			// Invoke blocks the queuing thread until the task has run; after ShutDown Invoke
			// does not run the task, so it is run on the queuing thread instead.
			bool invoked = false;
			UIThreadHelper.Invoke(() =>
			{
				invoked = true;
				TryExecuteTask(task);
			});
			if (!invoked)
			{
				TryExecuteTask(task);
			}
		}

		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
		{
			// Try to execute the task inline if we are on the UI thread already
			return UIThreadHelper.CheckAccess() && TryExecuteTask(task);
		}
	}
}
