/*
 * Holds one Win32FileSystemService, created once in the static constructor and shared by every
 * caller through Service.
 */
namespace Telerik.JustCode.FileSystemService
{
    public class FileSystemServiceFactory
    {
        private static IFileSystemService service;

        public static IFileSystemService Service
        {
            get
            {
                return service;
            }
        }

        static FileSystemServiceFactory()
        {
            service = new Win32FileSystemService();
        }
    }
}
