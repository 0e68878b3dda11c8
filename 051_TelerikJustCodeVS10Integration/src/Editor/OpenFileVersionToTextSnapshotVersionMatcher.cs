/*
 * Records which buffer snapshot was current for the file's new version each time the open file
 * reports a modification, so a version number can later be turned back into its matching text
 * snapshot.
 */
namespace Telerik.JustCode.VS10Integration.Editor
{
    using System.Collections.Generic;

    using Microsoft.VisualStudio.Text;

    using Telerik.JustCode.BaseClassLibraryExtensions;
    using Telerik.JustCode.Services;

    public class OpenFileVersionToTextSnapshotVersionMatcher
    {
        #region Fields

        /// <summary>
        /// Keys are open-file version numbers; values are the buffer's current snapshot at the
        /// moment that version was reported.
        /// </summary>
        private readonly Dictionary<long, ITextSnapshot> openFileVersionToTextSnapshot;
        private readonly IOpenFile openFile;
        private readonly ITextBuffer textBuffer;
        #endregion

        public OpenFileVersionToTextSnapshotVersionMatcher(ITextBuffer textBuffer, IEditorService editorService, IOpenFile openFile)
        {
            Argument.MustNotBeNull(textBuffer, "textBuffer");
            Argument.MustNotBeNull(editorService, "editorService");

            openFileVersionToTextSnapshot = new Dictionary<long, ITextSnapshot>();
            this.textBuffer = textBuffer;
            this.openFile = openFile;
            openFile.OpenFileModified += OpenFileModified;
        }

        /// <summary>
        /// Returns null for a version that was never recorded, such as one reached before this
        /// matcher subscribed, or one already dropped by CleanOlderSnapshots.
        /// </summary>
        public ITextSnapshot GetSnapshotForVersion(long openFileVersion)
        {
            if (openFileVersionToTextSnapshot.ContainsKey(openFileVersion))
            {
                return openFileVersionToTextSnapshot[openFileVersion];
            }

            return null;
        }

        /// <summary>
        /// Drops the snapshots of versions older than the given one, the oldest that an underlining
        /// of the file still refers to.
        /// </summary>
        public void CleanOlderSnapshots(long version)
        {
            var toClean = new List<long>();
            foreach (long key in openFileVersionToTextSnapshot.Keys)
            {
                if (key < version)
                {
                    toClean.Add(key);
                }
            }

            foreach (long key in toClean)
            {
                openFileVersionToTextSnapshot.Remove(key);
            }
        }

        private void OpenFileModified(object sender, System.EventArgs e)
        {
            // Reads openFile.Version and CurrentSnapshot together inside the handler, so both
            // belong to the same modification event.
            openFileVersionToTextSnapshot.Add(openFile.Version, textBuffer.CurrentSnapshot);
        }
    }
}
