/*
 * Wraps the Win32 GetLongPathName call, which expands short path forms to their long names. It
 * falls back to the input path when the call returns zero, which signals failure.
 */
namespace Telerik.JustCode.FileSystemService
{
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Text;

    internal static class NativeMethods
    {
        private const int MAX_PATH = 260;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint GetLongPathName(string ShortPath, StringBuilder sb, int buffer);

        internal static string GetExactName(string path)
        {
            var builder = new StringBuilder(MAX_PATH);
            if (GetLongPathName(path, builder, builder.Capacity) != 0)
            {
                return builder.ToString();
            }

            return path;
        }
    }
}
