// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: the base of a data point. Runs
// its work on the thread pool, cancelled once the data point is disposed, and tells the IDE when its data is stale.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.VisualStudio.CodeSense
{
    public abstract class DataPoint<T> : ICodeLensDataPoint, IDisposable
    {
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        /// <summary>
        /// Raised when the data has changed and the IDE asks for it again.
        /// </summary>
        public event EventHandler Invalidated;

        public abstract Task<T> GetDataAsync();

        async Task<object> ICodeLensDataPoint.GetDataAsync()
        {
            return await this.GetDataAsync().ConfigureAwait(false);
        }

        protected Task<TResult> Run<TResult>(Func<CancellationToken, Task<TResult>> work, string operationName)
        {
            CancellationToken token = this.cancellation.Token;
            return Task.Run(() => work(token), token);
        }

        protected void Invalidate()
        {
            var handler = this.Invalidated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.cancellation.Cancel();
            }
        }
    }
}
