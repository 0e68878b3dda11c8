// Namespaces that IDE-side part files import with a using directive while none of the types they use is
// declared in them. Declaring them lets those directives compile.
namespace Telerik.JustCode.TestRunner.UserInterface.Settings.ViewModel.SettingTypes
{
}

namespace Telerik.JustCode.CommonSettings.Data
{
}

namespace Telerik.JustCode.UserInterface.Filters
{
}

namespace Telerik.JustCode.VS10Integration.Common
{
}

namespace Telerik.JustCode.VS10Integration.Editor.Adornments
{
}

namespace Telerik.JustCode.Services.Data
{
}

namespace Telerik.JustCode.ModuleSettings.Data.Settings
{
}

namespace Telerik.JustCode.Settings.Data.ExtendedData
{
}

namespace Telerik.JustCode.StructuralHighlighting.Data.TagNames
{
}

namespace Telerik.JustCode.CommonLanguageModel.Data.Expressions.InstanceExpressions
{
}

namespace Telerik.JustCode.TemplatesSettings.Data.EF
{
}

namespace Telerik.JustCode.TemplatesSettings.Data.EF.Article
{
}

namespace Telerik.JustCode.TemplatesSettings.Data.EF.Markdown
{
}

namespace Telerik.JustCode.TemplatesSettings.Data.EF.VirtualMembers
{
}

namespace Telerik.JustCode.TemplatesSettings.Data.Infrastructure.Settings
{
}

namespace Telerik.JustCode.CodeTemplates.Model
{
}

namespace Telerik.JustCode.Logging
{
}

namespace Telerik.JustCode.CodeNavigation.ToDoNavigator
{
}

namespace Telerik.JustCode.UserInterface.Events
{
}

namespace Telerik.JustCode.CodeNavigation.ViewModels
{
}

namespace Telerik.JustCode.Serialization
{
}

namespace Telerik.JustCode.UserInterface.FileNavigation
{
}

namespace Telerik.JustCode.UserInterface.Common
{
}

namespace Telerik.JustCode.CodeStyleSettings.Csharp
{
}

namespace Telerik.JustCode.CodeStyleSettings.Javascript
{
}

namespace Telerik.JustCode.Common.Visual
{
}

namespace Telerik.JustCode.Settings.Extensions
{
}

namespace Telerik.JustCode.LanguageServices
{
}

namespace Telerik.JustCode.UserInterface.DocumentWindow
{
}

namespace Telerik.JustCode.CloudSync.Options.Commands
{
}

namespace Telerik.JustCode.VS10Integration.Common.DependencyInjection
{
}
