/*
 * Adds the file header text settings to the shared configuration tree. It registers a "Common"
 * page under the code style key, and below it a page whose view and view model are built only when
 * a dialog asks for it.
 */
namespace Telerik.JustCode.CodeSytleSettingsUI
{
    using System;
    using System.ComponentModel.Composition;

    using Telerik.JustCode.UserInterface.Configuration;
    using Telerik.JustCode.UserInterface.Configuration.UI;

    [Export(typeof(ISettingDescriptorsProvider))]
    public class IntroduceHeaderSettingProvider : ISettingDescriptorsProvider
    {
        /// <summary>
        /// Static descriptor built without a page factory, so it only supplies a key, name,
        /// priority and the parent key that links it under "CODE_STYLE".
        /// </summary>
        private static readonly ConfigurationPageDescriptor codeStyleCommonPageDescriptor
            = new ConfigurationPageDescriptor { PageKey = "CODE_STYLE_COMMON", PageName = "Common", PagePriority = 100, ParentPageKey = "CODE_STYLE" };

        public void RegisterSettings(IUserConfigurationService globalConfigurationService, ISharedConfigurationService sharedConfigurationService)
        {
            sharedConfigurationService.RegisterConfigurationPage(codeStyleCommonPageDescriptor, true);
            // The header page names "CODE_STYLE_COMMON" as its parent, so it is registered after
            // the page that carries that key.
            sharedConfigurationService.RegisterConfigurationPage(this.GetIntroduceHeaderPageDescriptor(), true);
        }

        private IConfigurationPageDescriptor GetIntroduceHeaderPageDescriptor()
        {
            Func<IConfigurationDialog, IConfigurationPage> createConfigurationPage = dialog =>
                                            {
                                                return new IntroduceHeaderSettingView { DataContext = new IntroduceHeaderSettingViewModel(dialog) };
                                            };

            return new ConfigurationPageDescriptor(createConfigurationPage)
            {
                PageKey = "INTRODUCE_HEADER",
                PageName = "File Header Text",
                ParentPageKey = "CODE_STYLE_COMMON",
                PagePriority = 1,
            };
        }
    }
}
