using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// Gives every name one number, so that syntax trees store identifiers as numbers that compare
    /// equal exactly when the names do. Numbers start at 1; 0 stands for no identifier.
    /// </summary>
    public class IdentifierTable
    {
        private readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public int Get(string name)
        {
            lock (this.ids)
            {
                int id;
                if (!this.ids.TryGetValue(name, out id))
                {
                    id = this.ids.Count + 1;
                    this.ids.Add(name, id);
                }

                return id;
            }
        }
    }
}
