using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// Receives the quick fixes and markers that the engine sends for the editor's selection, hands
    /// them to the derived user interface, and asks the engine to apply the fix the user chooses
    /// from the last ones received. It asks the engine (its command "QuickFixes") for the fixes of
    /// each selection that the IDE asks the engine about, until it is disposed.
    /// </summary>
    public abstract class QuickFixesHandlerUIBase : IEngineDataHandler<QuickFixesData>, IDisposable
    {
        private const string QuickFixesCommand = "QuickFixes";

        private QuickFixesData lastData;
        private Action<IContinuableEngineData> continueInEngine;
        private ISelectionContextCommandAvailabilityHandler contextHandler;

        [Import]
        public IEngine Engine { get; set; }

        [Import(AllowDefault = true)]
        public ISelectionContextCommandAvailabilityHandler ContextHandler
        {
            get
            {
                return this.contextHandler;
            }

            set
            {
                if (this.contextHandler != null)
                {
                    this.contextHandler.ContextRequested -= this.ContextRequested;
                }

                this.contextHandler = value;
                if (value != null)
                {
                    value.ContextRequested += this.ContextRequested;
                }
            }
        }

        public void HandleData(QuickFixesData data, Action<IContinuableEngineData> continueInEngine)
        {
            this.lastData = data;
            this.continueInEngine = continueInEngine;
            this.UpdateFixesForSelection(data.FilePath, data.Selection, data.Fixes, data.Markers);
        }

        public void Dispose()
        {
            this.ContextHandler = null;
        }

        protected abstract void UpdateFixesForSelection(FilePath filePath, CodeSpan selection, IEnumerable<KeyValuePair<string, CodeMarker>> fixes, IEnumerable<CodeMarker> markers);

        /// <summary>
        /// Has the engine apply the fix of that index among the last ones received; nothing when
        /// none were received or the index is out of their range.
        /// </summary>
        protected void ExecuteFix(int fixNumber)
        {
            QuickFixesData data = this.lastData;
            if (data == null || fixNumber < 0 || fixNumber >= data.Fixes.Count)
            {
                return;
            }

            data.SelectedFix = fixNumber;
            this.continueInEngine(data);
        }

        private void ContextRequested(object sender, ContextRequestedEventArgs e)
        {
            this.Engine.PerformCommand(QuickFixesCommand, e.NewSelection);
        }
    }
}
