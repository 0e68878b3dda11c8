/*
 * Numbers that tag the nodes of the JavaScript code and comments trees built by JSTreeBuilder. A
 * tag only has to be distinct within its own tree, so the comments-tree tags reuse code-tree
 * numbers. Tokens use values below 100, and constructs use 100 and above, apart from
 * ParenthesizedExpression.
 */
namespace Telerik.JustCode.LanguageFrontend.JavaScript
{
    /// <summary>
    /// The syntax tags of the JavaScript trees: the code tree ("JavaScript") and the comments tree
    /// ("JavaScript Comments"). Tokens are the leaf children of the construct they belong to; the formatter
    /// of JavaScript reads these numbers, some of them as literals (the operators, 8, 17, 133, 134, 138,
    /// 140, 143, 144, 172, 196, 197).
    /// </summary>
    internal static class JSTags
    {
        // Tokens of the code tree
        public const int OtherToken = 1;
        /// <summary>
        /// Tokens with this tag are given a model identifier whenever the builder has a model.
        /// </summary>
        public const int Identifier = 2;
        public const int NumericLiteral = 3;
        public const int StringLiteral = 4;
        public const int RegexLiteral = 5;
        public const int TemplateLiteral = 6;
        /// <summary>
        /// Covers any literal token kind other than string, number, big integer, regular expression
        /// and template.
        /// </summary>
        public const int KeywordLiteral = 7;
        public const int Dot = 9;
        public const int Semicolon = 10;
        public const int Comma = 11;
        public const int OpenParenthesis = 12;
        public const int CloseParenthesis = 13;
        public const int OpenBrace = 14;
        public const int CloseBrace = 15;
        public const int Ellipsis = 16;
        /// <summary>
        /// Only a plain "=". "*=" has its own tag, and the other compound operators fall under
        /// CompoundAssign.
        /// </summary>
        public const int Assign = 17;
        public const int Equal = 18;
        public const int Asterisk = 19;
        public const int StrictEqual = 20;
        public const int Plus = 21;
        public const int Exclamation = 22;
        public const int Tilde = 23;
        public const int PlusPlus = 24;
        public const int MinusMinus = 25;
        public const int Question = 26;
        public const int Minus = 27;
        public const int StrictNotEqual = 28;
        public const int Arrow = 29;
        public const int Slash = 30;
        public const int Colon = 31;
        public const int Percent = 32;
        public const int OpenBracket = 33;
        public const int CloseBracket = 34;
        public const int NotEqual = 35;
        public const int Ampersand = 36;
        public const int MultiplyAssign = 37;
        public const int Bar = 38;
        public const int AmpersandAmpersand = 39;
        /// <summary>
        /// Given to any unlisted punctuator longer than one character that ends in '=', such as
        /// "+=" or "&gt;&gt;&gt;=". "==", "&lt;=", "&gt;=" and "!=" have their own tags.
        /// </summary>
        public const int CompoundAssign = 40;
        public const int Caret = 41;
        public const int BarBar = 42;
        public const int UnsignedRightShift = 43;
        public const int LessThan = 44;
        public const int LessThanEqual = 45;
        public const int LeftShift = 46;
        public const int QuestionQuestion = 47;
        public const int GreaterThan = 48;
        public const int GreaterThanEqual = 49;
        public const int RightShift = 50;
        /// <summary>
        /// Keywords missing from the builder's table get OtherKeyword.
        /// </summary>
        public const int IfKeyword = 60;
        public const int ElseKeyword = 61;
        public const int DoKeyword = 62;
        public const int WhileKeyword = 63;
        public const int ForKeyword = 64;
        /// <summary>
        /// Also given to the "of" of a for-of loop, so that for-of reads like for-in.
        /// </summary>
        public const int InKeyword = 65;
        public const int SwitchKeyword = 67;
        public const int CaseKeyword = 68;
        public const int DefaultKeyword = 69;
        public const int BreakKeyword = 70;
        /// <summary>
        /// Shared by "var", "let" and "const".
        /// </summary>
        public const int VarKeyword = 73;
        public const int FunctionKeyword = 74;
        public const int TryKeyword = 75;
        public const int CatchKeyword = 76;
        public const int FinallyKeyword = 77;
        public const int WithKeyword = 80;
        /// <summary>
        /// Also tags the leaf nodes for this and super.
        /// </summary>
        public const int OtherKeyword = 81;

        // Constructs of the code tree
        public const int ParenthesizedExpression = 8;
        public const int CompilationUnit = 100;
        public const int Function = 101;
        public const int IfStatement = 102;
        public const int WhileStatement = 103;
        public const int DoWhileStatement = 104;
        public const int WithStatement = 105;
        public const int ForStatement = 106;
        /// <summary>
        /// Used for both for-in and for-of loops.
        /// </summary>
        public const int ForeachStatement = 107;
        public const int SwitchStatement = 108;
        public const int TryStatement = 109;
        public const int CatchClause = 110;
        public const int FinallyClause = 111;
        public const int ExpressionStatement = 112;
        /// <summary>
        /// Wraps only plain "=" assignments and variable declarators. Compound assignments become
        /// InfixExpression directly.
        /// </summary>
        public const int Assignment = 113;

        /// <summary>
        /// A declarator of a variable statement (<c>name = value</c>) is an assignment. An assignment
        /// holds one infix expression whose operator is the assignment's.
        /// </summary>
        public const int VariableDeclarator = Assignment;
        /// <summary>
        /// Member access with a dot. Computed access such as a[b] uses ArrayArguments instead.
        /// </summary>
        public const int MemberAccess = 114;
        public const int ParametersList = 116;
        public const int ArrayArguments = 117;
        public const int ObjectInitializer = 119;
        public const int BreakStatement = 120;
        public const int ReturnStatement = 121;
        /// <summary>
        /// Also the synthetic statement placed in an if that has no else, and the fallback for
        /// unmapped statement and declaration nodes.
        /// </summary>
        public const int OtherStatement = 122;
        public const int Call = 123;
        public const int UnaryExpression = 124;
        /// <summary>
        /// Fallback for unmapped expressions. Also the inner node of a declarator that has no
        /// initializer.
        /// </summary>
        public const int OtherExpression = 125;
        public const int CommaExpression = 126;
        public const int CastOperator = 135;
        public const int LabeledStatement = 133;
        public const int VariableStatement = 134;
        /// <summary>
        /// Block statements, class bodies, static blocks, and the braced body of a switch.
        /// </summary>
        public const int Block = 138;
        public const int ObjectProperty = 140;
        public const int CaseLabel = 143;
        public const int DefaultLabel = 144;
        /// <summary>
        /// Binary and logical expressions, plus compound assignments such as "+=".
        /// </summary>
        public const int InfixExpression = 172;
        public const int TernaryExpression = 173;
        public const int ArrayInitializer = 196;
        /// <summary>
        /// Runs from a call's '(' to the end of the call.
        /// </summary>
        public const int Arguments = 197;

        // The comments tree
        public const int CommentsRoot = 100;
        /// <summary>
        /// These values overlap code-tree tokens, which is harmless because comments live in their
        /// own tree.
        /// </summary>
        public const int LineComment = 1;
        public const int BlockComment = 2;
    }
}
