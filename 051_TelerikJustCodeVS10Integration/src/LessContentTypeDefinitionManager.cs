/*
 * When no real content type is registered for .less files, creates a text-based content type and
 * binds the extension to it. It does this through the editor's registry services, which it reaches
 * via the global component model. Failures are logged and go no further.
 */
namespace Telerik.JustCode.VS10Integration
{
    using Microsoft.VisualStudio.ComponentModelHost;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Utilities;

    using Telerik.JustCode.Common;

    internal static class LessContentTypeDefinitionManager
    {
        public const string LessContentTypeName = "JustCodeLess";

        public const string LessFileExtensionName = ".less";

        /// <summary>
        /// Type name compared case-insensitively to detect an extension that has no real content
        /// type.
        /// </summary>
        public const string UnknownContentType = "UNKNOWN";

        public static void ManageLessFilesContentType()
        {
            try
            {
                var componentModel = Package.GetGlobalService(typeof(SComponentModel)) as IComponentModel;
                if (componentModel != null)
                {
                    var fileExtensionRegistryService = componentModel.GetService<IFileExtensionRegistryService>();
                    var contentTypeRegistryService = componentModel.GetService<IContentTypeRegistryService>();

                    var ct = fileExtensionRegistryService.GetContentTypeForExtension(LessContentTypeDefinitionManager.LessFileExtensionName);
                    // Acts only when the extension has no content type or the UNKNOWN one, so a
                    // type already registered for .less is left in place.
                    if (ct == null || string.Equals(ct.TypeName, UnknownContentType, System.StringComparison.OrdinalIgnoreCase))
                    {
                        // Registers the new type with text as its only base type, then maps the
                        // extension to it.
                        var lessContentType = contentTypeRegistryService.AddContentType(LessContentTypeDefinitionManager.LessContentTypeName, new string[] { "text" });
                        // add new file extension that will be associated to the content type
                        fileExtensionRegistryService.AddFileExtension(LessContentTypeDefinitionManager.LessFileExtensionName, lessContentType);
                    }
                }
            }
            catch (System.Exception exc)
            {
                Logger.LogException(exc);
            }
        }
    }
}
