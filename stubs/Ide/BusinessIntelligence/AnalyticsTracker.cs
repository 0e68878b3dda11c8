/*
 * Stand-in for the maker's usage analytics client, which reports feature use to the maker's
 * service and is not available here. It keeps the tracked features in the log only.
 */
using Telerik.JustCode.Common;

namespace Telerik.JustCode.Services.BusinessIntelligence
{
    public class AnalyticsTracker
    {
        public void TrackFeature(string feature, string data)
        {
            Logger.LogSilently("Feature used: {0} ({1})", feature, data);
        }
    }
}
