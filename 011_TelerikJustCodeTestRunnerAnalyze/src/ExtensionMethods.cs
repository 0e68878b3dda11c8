/*
 * Converts source positions between the language model's FilePath, CodeSpan and Location and the
 * test runner's TestFilePath, TestCodeSpan and TestLocation. Each method passes every value into
 * the matching constructor, and the methods come in pairs that run in opposite directions.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.TestRunner.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// The test path's ProjectName becomes the second argument, while the reverse conversion
        /// below reads ProjectFullName instead.
        /// </summary>
        public static FilePath ToFilePath(this TestFilePath testFilePath)
        {
            return new FilePath(testFilePath.Path, testFilePath.ProjectName);
        }

        public static CodeSpan ToCodeSpan(this TestCodeSpan testCodeSpan)
        {
            return new CodeSpan(testCodeSpan.StartLine, testCodeSpan.StartColumn, testCodeSpan.EndLine, testCodeSpan.EndColumn);
        }

        public static Location ToLocation(this TestLocation testLocation)
        {
            return new Location(testLocation.Line, testLocation.Column);
        }

        public static TestFilePath ToTestFilePath(this Telerik.JustCode.CommonLanguageModel.FilePath filePath)
        {
            return new TestFilePath(filePath.Path, filePath.ProjectFullName);
        }

        public static TestCodeSpan ToTestCodeSpan(this Telerik.JustCode.CommonLanguageModel.CodeSpan codeSpan)
        {
            return new TestCodeSpan(codeSpan.StartLine, codeSpan.StartColumn, codeSpan.EndLine, codeSpan.EndColumn);
        }

        /// <summary>
        /// This shares the name ToLocation with the method above, and the receiver's type decides
        /// which one runs; this overload yields a TestLocation.
        /// </summary>
        public static TestLocation ToLocation(this Telerik.JustCode.CommonLanguageModel.Location location)
        {
            return new TestLocation(location.Line, location.Column);
        }
    }
}
