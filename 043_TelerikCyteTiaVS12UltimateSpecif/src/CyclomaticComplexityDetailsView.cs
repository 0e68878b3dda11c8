/*
 * Registered through the DetailsTemplateProvider attribute as the details template for
 * CyclomaticComplexityDataPointViewModel; the constructor loads its XAML-defined content with
 * InitializeComponent.
 */
using Microsoft.VisualStudio.CodeSense.Editor;

namespace Telerik.JustCode.VS12UltimateSpecificIntegration
{
    /// <summary>
    /// Provides template for Cyclomatic Complexity data points' details.
    /// </summary>
    [DetailsTemplateProvider(typeof(CyclomaticComplexityDataPointViewModel))]
    public partial class CyclomaticComplexityDetailsView : DetailsTemplateProvider
    {
        public CyclomaticComplexityDetailsView()
        {
            this.InitializeComponent();
        }
    }
}
