/*
 * Roots the XAML code-style settings. It is MEF-exported under two settings interfaces and
 * serializes its general and indentation sections. It supplies the XAML string resources for
 * previews by overriding the base class's resource manager.
 */
using System.Runtime.Serialization;
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.Settings;
using Telerik.JustCode.CodeStyleSettings.General;
using System.Resources;

namespace Telerik.JustCode.CodeStyleSettings.Xaml
{
  [DataContract( Namespace = "" )]
  [Export( typeof( ISharedSettingObject ) )]
  [Export( typeof( IUserSettingsObject ) )]
  public class XamlCodeStyleSettings : XmlBasedLanguagesCodeStyleSettings
  {
    /// <summary>
    /// Order 1 and 2 fix the serialized element order. Both sections are created at construction,
    /// so they are not null on a new instance.
    /// </summary>
    [DataMember( EmitDefaultValue = false, Order = 1 )]
    public XamlFormatterCodeStyleGeneralSettings General = new XamlFormatterCodeStyleGeneralSettings();

    [DataMember( EmitDefaultValue = false, Order = 2 )]
    public XamlFormatterIndentationSettings Indentation = new XamlFormatterIndentationSettings();

    protected override ResourceManager PreviewResourceManager
    {
      get
      {
        return XamlStrings.ResourceManager;
      }
    }
  }
}
