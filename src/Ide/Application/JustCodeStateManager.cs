using System.Collections.Generic;

namespace Telerik.JustCode.Application
{
    /// <summary>
    /// Records which startup steps have happened. States are only added, never removed.
    /// </summary>
    public class JustCodeStateManager
    {
        private readonly HashSet<JustCodeStartupState> states = new HashSet<JustCodeStartupState>();
        private readonly object syncRoot = new object();

        public void AddState(JustCodeStartupState state)
        {
            lock (syncRoot)
            {
                states.Add(state);
            }
        }

        public bool HasState(JustCodeStartupState state)
        {
            lock (syncRoot)
            {
                return states.Contains(state);
            }
        }
    }
}
