/*
 * Gives XML-based language code style settings, such as the HTML settings that derive from it, one
 * shared abstract base.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Common
{
    [DataContract(Namespace = "")]
    public abstract class XmlBasedLanguagesCodeStyleSettings : CodeStyleSettingsBase, ISharedSettingObject
    {
    }
}
