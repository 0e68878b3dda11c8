/*
 * Routes JustCode's UI-thread dispatching through Visual Studio's ThreadHelper. The class is
 * exported via MEF under ThreadHelperAdapter with the VisualStudioTargetVersion and
 * JustCodeCreationTimeMetadata part metadata. Any dispatcher given to SetDispatcher is ignored,
 * because ThreadHelper already determines the UI thread.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using Microsoft.VisualStudio.Shell;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS11SpecificIntegration
{
    [Export(typeof(ThreadHelperAdapter))]
    [PartMetadata("VisualStudioTargetVersion", 2)]
    [PartMetadata("JustCodeCreationTimeMetadata", 1)]
    internal class VS11ThreadHelperAdapter : ThreadHelperAdapter
    {
        public override bool CheckAccess()
        {
            return ThreadHelper.CheckAccess();
        }

        public override void SetDispatcher(Dispatcher dispatcher)
        {
        }

        public override void BeginInvoke(Action action)
        {
            ThreadHelper.Generic.BeginInvoke(action);
        }

        public override void BeginInvoke(Action action, DispatcherPriority priority)
        {
            // ThreadHelper takes the priority before the action, which is the reverse of this
            // method's parameters.
            ThreadHelper.Generic.BeginInvoke(priority, action);
        }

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
