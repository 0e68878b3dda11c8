using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// A span of a file that the editor underlines, and the object it shows (such as a code marker).
    /// </summary>
    public class EditorUnderlining
    {
        public EditorUnderlining(CodeSpan codeSpan, object obj)
        {
            this.CodeSpan = codeSpan;
            this.Obj = obj;
        }

        public CodeSpan CodeSpan { get; private set; }

        public object Obj { get; private set; }
    }
}
