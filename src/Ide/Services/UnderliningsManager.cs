/*
 * Stores underlinings per file and, within a file, per group, so each group's array is replaced or
 * removed without touching the others. Every read and write locks the one map, and reads hand back
 * copies. Each change raises UnderliningsChanged for the file after the lock is released.
 * GetUnderliningSpan turns a tracked editor span back into 1-based lines and columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.VisualStudio.Text;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Keeps the underlinings of each file per group, as the UI modules set them from the engine's data.
    /// </summary>
    [Export(typeof(IUnderliningsManager))]
    public class UnderliningsManager : IUnderliningsManager
    {
        /// <summary>
        /// Groups are inner keys by reference, since UnderliningGroup defines no equality of its
        /// own.
        /// </summary>
        private readonly Dictionary<FilePath, Dictionary<UnderliningGroup, EditorUnderlining[]>> underlinings = new Dictionary<FilePath, Dictionary<UnderliningGroup, EditorUnderlining[]>>();

        public event EventHandler<UnderliningsChangedEventArgs> UnderliningsChanged;

        public UnderliningGroup ColorIdentifiersGroup { get; set; }

        public UnderliningGroup AddUnderliningGroup()
        {
            return new UnderliningGroup();
        }

        public void SetUnderlininigs(FilePath filePath, UnderliningGroup group, EditorUnderlining[] fileUnderlinings)
        {
            lock (this.underlinings)
            {
                Dictionary<UnderliningGroup, EditorUnderlining[]> groups;
                if (!this.underlinings.TryGetValue(filePath, out groups))
                {
                    this.underlinings[filePath] = groups = new Dictionary<UnderliningGroup, EditorUnderlining[]>();
                }

                // Setting a group again replaces its earlier array for this file.
                groups[group] = fileUnderlinings;
            }

            // Raised outside the lock, so handlers run without holding the map.
            this.OnUnderliningsChanged(filePath);
        }

        public void ClearAllUnderlininigs(UnderliningGroup group)
        {
            List<FilePath> changed;
            lock (this.underlinings)
            {
                // Remove runs inside Where, so every file loses the group and only the files that
                // had it are listed. ToList forces this while the lock is held. A file left with
                // no groups still appears in GetFilePaths.
                changed = this.underlinings.Where(f => f.Value.Remove(group)).Select(f => f.Key).ToList();
            }

            changed.ForEach(this.OnUnderliningsChanged);
        }

        public IEnumerable<EditorUnderlining> GetUnderlinings(FilePath filePath, Func<FilePath, EditorUnderlining, bool> filter)
        {
            lock (this.underlinings)
            {
                Dictionary<UnderliningGroup, EditorUnderlining[]> groups;
                if (!this.underlinings.TryGetValue(filePath, out groups))
                {
                    return Enumerable.Empty<EditorUnderlining>();
                }

                // Returns a list built under the lock, so later changes don't alter it; a null
                // filter keeps every underlining.
                return groups.Values.SelectMany(u => u).Where(u => filter == null || filter(filePath, u)).ToList();
            }
        }

        public IEnumerable<FilePath> GetFilePaths()
        {
            lock (this.underlinings)
            {
                return this.underlinings.Keys.ToList();
            }
        }

        public Dictionary<UnderliningGroup, EditorUnderlining[]> FileGetAllUnderlinings(FilePath filePath)
        {
            lock (this.underlinings)
            {
                Dictionary<UnderliningGroup, EditorUnderlining[]> groups;
                // Returns a copy of the file's group map, so callers can't change the stored one;
                // the arrays inside are the same instances.
                return this.underlinings.TryGetValue(filePath, out groups) ? new Dictionary<UnderliningGroup, EditorUnderlining[]>(groups) : new Dictionary<UnderliningGroup, EditorUnderlining[]>();
            }
        }

        public CodeSpan GetUnderliningSpan(EditorUnderlining underlining)
        {
            UnderliningCodeSpanTracker tracker = underlining.CodeSpanTracker;
            if (tracker == null)
            {
                // Without a tracker, the span stored on the underlining is returned as is.
                return underlining.CodeSpan;
            }

            SnapshotSpan span = tracker.TrackingSpan.GetSpan(tracker.TrackingSpan.TextBuffer.CurrentSnapshot);
            ITextSnapshotLine start = span.Start.GetContainingLine(), end = span.End.GetContainingLine();
            return new CodeSpan(start.LineNumber + 1, span.Start - start.Start + 1, end.LineNumber + 1, span.End - end.Start + 1);
        }

        private void OnUnderliningsChanged(FilePath filePath)
        {
            var handler = this.UnderliningsChanged;
            if (handler != null)
            {
                handler(this, new UnderliningsChangedEventArgs(filePath));
            }
        }
    }
}
