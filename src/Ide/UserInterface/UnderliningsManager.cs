using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// Keeps the underlinings of each file as the editor integration sets them.
    /// </summary>
    [Export(typeof(IUnderliningsManager))]
    public class UnderliningsManager : IUnderliningsManager
    {
        readonly Dictionary<FilePath, List<EditorUnderlining>> underlinings = new Dictionary<FilePath, List<EditorUnderlining>>();

        /// <summary>
        /// Replaces the file's underlinings.
        /// </summary>
        public void SetUnderlinings(FilePath filePath, IEnumerable<EditorUnderlining> fileUnderlinings)
        {
            lock (this.underlinings)
            {
                this.underlinings[filePath] = fileUnderlinings.ToList();
            }
        }

        public IEnumerable<EditorUnderlining> GetUnderlinings(FilePath filePath, Func<FilePath, EditorUnderlining, bool> filter)
        {
            lock (this.underlinings)
            {
                List<EditorUnderlining> fileUnderlinings;
                if (!this.underlinings.TryGetValue(filePath, out fileUnderlinings))
                {
                    return Enumerable.Empty<EditorUnderlining>();
                }

                return fileUnderlinings.Where(u => filter(filePath, u)).ToList();
            }
        }

        public UnderliningGroup AddUnderliningGroup()
        {
            return new UnderliningGroup();
        }

        public void ClearAllUnderlininigs(UnderliningGroup group)
        {
            lock (this.underlinings)
            {
                group.Underlinings.Clear();
            }
        }
    }
}
