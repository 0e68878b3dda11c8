using System.Windows;
using System.Windows.Media;
using Telerik.CyteTia.Services;
using Telerik.CyteTia.UserInterface.Configuration;
using Telerik.CyteTia.VS10Integration.Editor.Tagging;
using Telerik.CyteTia.VS10Integration.Editor.Tagging.TagProviders;

namespace Telerik.CyteTia.VisualFeaturesUI.VS2010.CyclomaticComplexity
{    
    [System.ComponentModel.Composition.PartMetadata("CyteTiaCreationTimeMetadata", 2)]
    [System.ComponentModel.Composition.Export(typeof(ICyteTiaCodeMetricsAdornmentFactory))]
    internal class CyclomaticComplexityAdornmentFactory : ICyteTiaCodeMetricsAdornmentFactory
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

        public UIElement GenerateAdornment(ICyteTiaCodeMetricsAdornmentTag codeLensTag, double textHeight, Color fontColor)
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
            var viewPortHeight = textHeight / editor.LineSpacing;
            viewPortHeight = System.Math.Floor(viewPortHeight);
            presenter.Model = new CodeMetricsPresenterViewModel(new SolidColorBrush(fontColor), "Cyclomatic Complexity", viewPortHeight, tag.CyclomaticComplexityHashString);
            return presenter;
        }
    }    
}
