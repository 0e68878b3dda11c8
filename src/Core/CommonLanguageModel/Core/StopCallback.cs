namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// Tells a running command whether the user asked it to stop.
    /// </summary>
    public class StopCallback
    {
        private volatile bool stopRequested;

        public bool MayStopCommand()
        {
            return this.stopRequested;
        }

        public void RequestStop()
        {
            this.stopRequested = true;
        }

        public void Reset()
        {
            this.stopRequested = false;
        }
    }
}
