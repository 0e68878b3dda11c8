namespace Telerik.JustCode.LanguageFrontend.Css
{
    /// <summary>
    /// The syntax tags of the code tree of CSS and LESS files. The formatter of CSS and LESS reads these numbers.
    /// Whitespace and comments are not nodes: the rules keep their parts at fixed child positions.
    /// </summary>
    internal static class CssTags
    {
        // Tokens
        public const int Other = 1;
        public const int Identifier = 2;
        public const int Number = 3;
        public const int String = 4;
        public const int Hash = 5;
        public const int ClassName = 6;
        public const int AtKeyword = 7;
        public const int Url = 8;
        public const int Important = 9;
        public const int WhiteSpace = 10;
        public const int Colon = 11;
        public const int Semicolon = 12;
        public const int Comma = 13;
        public const int LeftParen = 14;
        public const int RightParen = 15;
        public const int Plus = 16;
        public const int Minus = 17;
        public const int Multiply = 18;
        public const int Divide = 19;
        public const int Modulus = 20;
        public const int LessThan = 21;
        public const int GreaterThan = 22;
        public const int LessThanEqual = 23;
        public const int GreaterThanEqual = 24;
        public const int NotEqual = 25;
        public const int Equal = 26;

        /// <summary>The parentheses of a function call.</summary>
        public const int FunctionLeftParen = 27;
        public const int FunctionRightParen = 28;

        public const int CloseBrace = 64;
        public const int OpenBrace = 76;

        // Constructs
        public const int StyleSheet = 100;
        public const int RuleSet = 101;
        public const int Selector = 102;

        /// <summary>An at-rule that the formatter does not lay out (@import, @charset, @supports...).</summary>
        public const int AtRule = 103;
        public const int PageRule = 104;
        public const int MediaRule = 105;
        public const int FontFaceRule = 107;
        public const int KeyFramesRule = 109;

        /// <summary>The selectors of a rule separated by commas.</summary>
        public const int SelectorList = 110;
        public const int Declaration = 111;
        public const int MediaList = 112;

        /// <summary>The value of a declaration or of a variable.</summary>
        public const int Assignment = 113;

        public const int FunctionExpression = 182;

        /// <summary>Values separated by commas.</summary>
        public const int CommaExpression = 184;

        /// <summary>Values separated by spaces.</summary>
        public const int SequenceExpression = 185;

        /// <summary>A parenthesized operation.</summary>
        public const int Operation = 187;
        public const int InfixExpression = 188;

        /// <summary>A mixin parameter or argument with its name and value.</summary>
        public const int MixinParameterExpression = 189;
        public const int VariableDeclaration = 200;
        public const int MixinParameters = 201;
        public const int MixinGuard = 202;
        public const int MixinCall = 205;

        /// <summary>The conditions of a mixin guard (after "when").</summary>
        public const int GuardCondition = 206;

        /// <summary>A guard condition after "not".</summary>
        public const int GuardConditionNot = 207;

        /// <summary>Guard conditions joined by "and".</summary>
        public const int GuardConditionAnd = 208;
    }
}
