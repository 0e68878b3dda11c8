using System;
using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// Hands the data of the engine's modules to the data handler the host registered. Data that
    /// the user interface may answer (IContinuableEngineData) can be sent with a continuation; the
    /// answer comes back through Continue, at most once unless the data may be sent repeatedly, and
    /// after another command started only when the data allows it.
    /// </summary>
    public class UserInterfaceCallback
    {
        private readonly Dictionary<IContinuableEngineData, Action<IContinuableEngineData>> continuations =
            new Dictionary<IContinuableEngineData, Action<IContinuableEngineData>>();

        public IEngineDataHandler<IEngineData> Handler { get; set; }

        /// <summary>
        /// What the handler calls to send an answer back to the engine; Continue when not set.
        /// </summary>
        public Action<IContinuableEngineData> ContinueInEngine { get; set; }

        public void SendUserData(IEngineData data)
        {
            this.SendUserData(data, null);
        }

        public void SendUserData<T>(T data) where T : IEngineData
        {
            this.SendUserData((IEngineData)data, null);
        }

        public void SendUserData(IEngineData data, Action<IContinuableEngineData> continuation)
        {
            var continuable = data as IContinuableEngineData;
            if (continuation != null && continuable != null)
            {
                lock (this.continuations)
                {
                    this.continuations[continuable] = continuation;
                }
            }

            var handler = this.Handler;
            if (handler != null)
            {
                handler.HandleData(data, this.ContinueInEngine ?? (answer => this.Continue(answer)));
            }
        }

        /// <summary>
        /// Runs the continuation registered for the data the answer belongs to; false when none waits.
        /// </summary>
        public bool Continue(IContinuableEngineData answer)
        {
            Action<IContinuableEngineData> continuation;
            lock (this.continuations)
            {
                if (answer == null || !this.continuations.TryGetValue(answer, out continuation))
                {
                    return false;
                }

                if (!answer.CanBeSendRepeatedly)
                {
                    this.continuations.Remove(answer);
                }
            }

            continuation(answer);
            return true;
        }

        /// <summary>
        /// Drops the continuations whose data may not be answered after its command, as the next command
        /// starts: an answer across the analysis server arrives after its command ended.
        /// </summary>
        public void CommandCompleted()
        {
            lock (this.continuations)
            {
                var expired = new List<IContinuableEngineData>();
                foreach (var data in this.continuations.Keys)
                {
                    if (!data.CanBeSendAfterCommand)
                    {
                        expired.Add(data);
                    }
                }

                foreach (var data in expired)
                {
                    this.continuations.Remove(data);
                }
            }
        }
    }
}
