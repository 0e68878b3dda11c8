using System;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using Microsoft.VisualStudio.Shell;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS12SpecificIntegration
{
	/// <summary>
	/// Adapter that invokes delegates on VS UI thread
	/// </summary>
	[Export(typeof(ThreadHelperAdapter))]
	[PartMetadata("VisualStudioTargetVersion", 4)]
	[PartMetadata("JustCodeCreationTimeMetadata", 1)]
	internal class VS12ThreadHelperAdapter : ThreadHelperAdapter
	{
		/// <summary>
		/// Checks weather the common delegate is called on UI thread.
		/// </summary>
		public override bool CheckAccess()
		{
			return ThreadHelper.CheckAccess();
		}

		/// <summary>
		/// Sets the dispatcher.
		/// </summary>
		/// <param name="dispatcher">The dispatcher.</param>
		public override void SetDispatcher(Dispatcher dispatcher)
		{
		}

		/// <summary>
		/// Executes the common delegate asynchronously.
		/// </summary>
		public override void BeginInvoke(Action action)
		{
			ThreadHelper.Generic.BeginInvoke(action);
		}

		/// <summary>
		/// Executes the common delegate asynchronously.
		/// </summary>
		/// <param name="action">The delegate.</param>
		/// <param name="priority">The priority of the operation.</param>
		public override void BeginInvoke(Action action, DispatcherPriority priority)
		{
			ThreadHelper.Generic.BeginInvoke(priority, action);
		}

		/// <summary>
		/// Executes the common delegate synchronously.
		/// </summary>
		/// <param name="action">The delegate.</param>
		public override void Invoke(Action action)
		{
			ThreadHelper.Generic.Invoke(action);
		}

		public override object Invoke(Func<object> func)
		{
			return ThreadHelper.Generic.Invoke(func);
		}
	}
}
