using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

namespace Telerik.JustCode.CodeNavigation.Options
{
    [DataContract(Namespace = "")]
    [Export(typeof(IUserSettingsObject))]
    public class ToDoItemPatternSettings : IUserSettingsObject
    {
        [DataMember(EmitDefaultValue = false)]
        [OptionUIMetadata("ToDoNavigatorSettings")]
        public ToDoItemPatternOption ToDoItemPatterns = new List<ToDoItemPattern>(ToDoItemPattern.GetDefaultPatterns());
    }
}
