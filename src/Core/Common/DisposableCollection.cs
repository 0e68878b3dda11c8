using System;
using System.Collections.Generic;

namespace Telerik.JustCode.Common
{
    /// <summary>
    /// Things to release together: disposables and the reverse actions of registrations. Dispose releases them in
    /// the reverse order of their adding, each once.
    /// </summary>
    public class DisposableCollection : IDisposable
    {
        private readonly List<Action> releases = new List<Action>();

        public void Add(IDisposable disposable)
        {
            if (disposable != null)
            {
                this.Add(disposable.Dispose);
            }
        }

        /// <summary>
        /// Runs the action now and its reverse on Dispose.
        /// </summary>
        public void AddTryFinally(Action action, Action reverse)
        {
            action();
            this.Add(reverse);
        }

        private void Add(Action release)
        {
            lock (this.releases)
            {
                this.releases.Add(release);
            }
        }

        public void Dispose()
        {
            Action[] toRelease;
            lock (this.releases)
            {
                toRelease = this.releases.ToArray();
                this.releases.Clear();
            }

            for (int i = toRelease.Length - 1; i >= 0; i--)
            {
                toRelease[i]();
            }
        }
    }
}
