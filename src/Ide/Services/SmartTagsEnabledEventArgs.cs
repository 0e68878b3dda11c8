using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Whether the IDE's smart tags show now.
    /// </summary>
    public class SmartTagsEnabledEventArgs : EventArgs
    {
        public SmartTagsEnabledEventArgs(bool smartTagsEnabled)
        {
            this.SmartTagsEnabled = smartTagsEnabled;
        }

        public bool SmartTagsEnabled { get; private set; }
    }
}
