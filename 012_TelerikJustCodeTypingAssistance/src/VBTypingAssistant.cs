/*
 * Provides typing assistance for VB.NET files by reusing TypingAssistantBase. It limits itself to
 * double quotes, parentheses and braces, and maps each of these keys to the matching base handler.
 * Braces are never moved to a new line, and typing a semicolon never triggers formatting, whatever
 * the settings say. Tokens come from a VBTokenManager, and the two remaining toggles are read from
 * the VB entries of TypingAssistanceSettings.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.TypingAssistance.TokenManagers;

namespace Telerik.JustCode.TypingAssistance
{
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    [Export(typeof(ITypingAssistant))]
    public class VBTypingAssistant : TypingAssistantBase
    {
        public override string LanguageName
        {
            get { return "VB.NET"; }
        }

        protected override VsFormatterLanguage FormatterLanguage
        {
            get { return VsFormatterLanguage.VB; }
        }

        /// <summary>
        /// ShouldHandle and GetKeyHandler must list the same characters. Every key accepted here
        /// has a handler below, and any other key gets null.
        /// </summary>
        public override bool ShouldHandle(char enteredKey)
        {
            return enteredKey == '\"' || enteredKey == '(' || enteredKey == ')' || enteredKey == '{' || enteredKey == '}';
        }

        public override Func<bool> GetKeyHandler(char enteredKey)
        {
            switch (enteredKey)
            {
                case '(':
                    return this.HandleLeftParanthesisHit;

                case ')':
                    return this.HandleRightParanthesisHit;

                case '\"':
                    return this.HandleDoubleQuoteHit;

                case '{':
                    return this.HandleLeftBraceHit;

                case '}':
                    return this.HandleRightBraceHit;

                default:
                    return null;
            }
        }

        /// <summary>
        /// This always returns false, so the code-style brace settings have no effect on VB.
        /// </summary>
        protected override bool ShouldMoveOpeningBraceOnNewLine(TokenManager manager, int openingBraceIndex)
        {
            return false;
        }

        protected override TokenManager CreateTokenManagerForFile(FilePath file, string content)
        {
            return new VBTokenManager(file, content);
        }

        /// <summary>
        /// A missing SettingsProvider turns assistance off instead of throwing.
        /// </summary>
        public override bool IsTypingAssistanceEnabled()
        {
            if (this.SettingsProvider == null)
            {
                return false;
            }

            return this.SettingsProvider.Get<TypingAssistanceSettings>().VbUseTypingAssistance.Current;
        }

        protected override bool ShouldFormatOnClosingBrace()
        {
            return this.SettingsProvider.Get<TypingAssistanceSettings>().VbFormatOnClosingBrace.Current;
        }

        /// <summary>
        /// This always returns false, which matches VBTokenManager reporting no
        /// semicolon-formatting support.
        /// </summary>
        protected override bool ShouldFormatOnSemicolon()
        {
            return false;
        }
    }
}
