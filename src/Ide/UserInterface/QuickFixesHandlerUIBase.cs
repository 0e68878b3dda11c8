using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// Receives the quick fixes and markers that the engine sends for the editor's selection, hands
    /// them to the derived user interface, and asks the engine to apply the fix the user chooses
    /// from the last ones received.
    /// </summary>
    public abstract class QuickFixesHandlerUIBase : IEngineDataHandler<QuickFixesData>
    {
        QuickFixesData lastData;
        Action<IContinuableEngineData> continueInEngine;

        public void HandleData(QuickFixesData data, Action<IContinuableEngineData> continueInEngine)
        {
            this.lastData = data;
            this.continueInEngine = continueInEngine;
            this.UpdateFixesForSelection(data.FilePath, data.Selection, data.Fixes, data.Markers);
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
    }
}
