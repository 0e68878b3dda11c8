using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// The engine module that answers questions about the code style settings of a language.
    /// </summary>
    public interface ICodeStyleSettingsModule : IEngineModule
    {
        bool PutSystemNamespacesOnTop(IUserSettingsObjectProvider sharedSettingsReadAccess, string language);
    }
}
