/*
 * Exported through MEF as an engine module, it answers whether system namespaces go first for a
 * language by passing the shared settings reader and language to the cross-language code style
 * accessor.
 */
using System.ComponentModel.Composition;
using Abstraction = Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Formatter
{
    [Export(typeof(IEngineModule))]
    public class CodeStyleSettingsModule : Abstraction.ICodeStyleSettingsModule
    {
        public bool PutSystemNamespacesOnTop(Telerik.JustCode.Settings.IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            return Telerik.JustCode.CodeStyleSettings.CrossLanguageCodeStyleAccess.PutSystemNamespacesOnTop(sharedSettingsReadAccess, language);
        }
    }
}
