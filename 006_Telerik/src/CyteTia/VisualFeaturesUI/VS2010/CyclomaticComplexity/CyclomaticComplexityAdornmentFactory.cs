/*
 * Builds the in-editor cyclomatic complexity label for a code element. The public
 * GenerateAdornment accepts any code-metrics tag and returns null unless it is a
 * CyclomaticComplexityTag. The private overload wraps the tag's string, the font color and a line
 * count in a CodeMetricsPresenterViewModel, which is shown by a new CodeMetricsPresenter.
 */
using System.Windows;
using System.Windows.Media;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.VS10Integration.Editor.Tagging;
using Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders;

namespace Telerik.JustCode.VisualFeaturesUI.VS2010.CyclomaticComplexity
{    
    [System.ComponentModel.Composition.PartMetadata("JustCodeCreationTimeMetadata", 2)]
    [System.ComponentModel.Composition.Export(typeof(IJustCodeCodeMetricsAdornmentFactory))]
    internal class CyclomaticComplexityAdornmentFactory : IJustCodeCodeMetricsAdornmentFactory
    {
        private IEditorService editorService;
        private IUserConfigurationService userConfigurationService;

        [System.ComponentModel.Composition.Import]
        public IEditorService EditorService
        {
            get
            {
                return editorService;
            }
            set
            {
                editorService = value;
            }
        }

        [System.ComponentModel.Composition.Import]
        public IUserConfigurationService UserConfigurationService
        {
            get
            {
                return userConfigurationService;
            }
            set
            {
                userConfigurationService = value;
            }
        }

        public UIElement GenerateAdornment(IJustCodeCodeMetricsAdornmentTag codeLensTag, double textHeight, Color fontColor)
        {
            var tag = codeLensTag as CyclomaticComplexityTag;

            if (tag == null)
            {
                return null;
            }

            return GenerateAdornment(tag, textHeight, fontColor);
        }

        private UIElement GenerateAdornment(CyclomaticComplexityTag tag, double textHeight, Color fontColor)
        {
            var presenter = new CodeMetricsPresenter();
            var editor = new FontFamily("Consolas");
            // Divides the available height by the Consolas line spacing and floors the result, so
            // a textHeight of 20 with a line spacing of 1.25 gives 16. The font object is used
            // only for this measure and is not applied to the presenter.
            var viewPortHeight = textHeight / editor.LineSpacing;
            viewPortHeight = System.Math.Floor(viewPortHeight);
            // The label text is fixed, and the tag's string is passed unchanged to the view model.
            presenter.Model = new CodeMetricsPresenterViewModel(new SolidColorBrush(fontColor), "Cyclomatic Complexity", viewPortHeight, tag.CyclomaticComplexityHashString);
            return presenter;
        }
    }    
}
