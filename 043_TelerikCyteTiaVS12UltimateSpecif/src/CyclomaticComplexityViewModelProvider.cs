/*
 * Registered through the DataPointViewModelProvider attribute, it maps each
 * CyclomaticComplexityDataPoint to a new CyclomaticComplexityDataPointViewModel for the CodeLens
 * host.
 */
using System;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.CodeSense;
using Microsoft.VisualStudio.CodeSense.Editor;

namespace Telerik.JustCode.VS12UltimateSpecificIntegration
{
    /// <summary>
    /// Provides data point view model for Cyclomatic Complexity data point.
    /// </summary>
    [DataPointViewModelProvider(typeof(CyclomaticComplexityDataPoint))]
    public class CyclomaticComplexityViewModelProvider : GlyphDataPointViewModelProvider<CyclomaticComplexityDataPointViewModel>
    {
        protected override CyclomaticComplexityDataPointViewModel GetViewModel(ICodeLensDataPoint dataPoint)
        {
            var cyclomaticComplexityDataPoint = dataPoint as CyclomaticComplexityDataPoint;
            // Any other data point type is rejected with an exception instead of getting a view
            // model.
            if (cyclomaticComplexityDataPoint == null)
            {
                throw new ArgumentNullException("dataPoint is not Vs12CyclomaticComplexityDataPoint");
            }

            return new CyclomaticComplexityDataPointViewModel(cyclomaticComplexityDataPoint);
        }
    }
}
