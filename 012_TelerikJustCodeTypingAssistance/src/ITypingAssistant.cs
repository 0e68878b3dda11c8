/*
 * Declares the per-language contract that TypingAssistanceUI drives. The UI picks an
 * implementation by LanguageName, stores editor content and selection snapshots on it, and routes
 * Enter, Shift+Enter, Backspace and typed characters to it.
 */
using System;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.TypingAssistance
{
    internal enum ModifyCurrentBodyOption
    {
        None,
        AddLineBeforeCurrentBody,
        AddLineAfterCurrentBody
    }

    /// <summary>
    /// ITypingAssistant is a component that provides typing assistance to a particular language
    /// </summary>
    public interface ITypingAssistant
    {
        string LanguageName { get; }

        CodeSpan SelectionSnapShot { get; set; }

        string ContentSnapShot { get; set; }

        bool HandleEnterHit(CodeSpan selection);

        bool HandleShiftAndEnterHit(CodeSpan currentSelection);

        bool HandleBackspaceHit(CodeSpan selection);

        bool IsTypingAssistanceEnabled();

        bool ShouldHandle(char c);

        Func<bool> GetKeyHandler(char c);
    }
}
