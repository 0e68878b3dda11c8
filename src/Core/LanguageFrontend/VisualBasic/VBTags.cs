/*
 * Holds the integer tags that VBTreeBuilder gives its nodes: token tags from 1 to 23, construct
 * tags from 256 on, and the two tags of the trivia trees, whose values overlap OtherToken but are
 * only used in the comments and preprocessor trees.
 */
namespace Telerik.JustCode.LanguageFrontend.VisualBasic
{
    /// <summary>
    /// The syntax tags of the Visual Basic trees: the code tree ("VB.NET"), the comments tree
    /// ("VisualBasic.Net Comments") and the preprocessor tree ("VisualBasic.Net Preprocessor"). The formatter
    /// of VB reads these numbers.
    /// </summary>
    internal static class VBTags
    {
        // Tokens of the code tree
        public const int OtherToken = 1;
        /// <summary>
        /// Given to string literal tokens, and also to whole interpolated strings and XML documents
        /// and elements, which the tree builder adds as single literal nodes.
        /// </summary>
        public const int StringLiteral = 2;
        public const int Identifier = 3;
        /// <summary>
        /// Covers integer, floating, decimal, character and date literal tokens alike; this tag and
        /// StringLiteral are the only ones that also flag the node as a literal.
        /// </summary>
        public const int Literal = 4;
        public const int Keyword = 5;
        /// <summary>
        /// An equals token gets this tag unless its parent is a binary expression, where it gets
        /// Equal: the = of the statement `x = 1` is Assign, the = of `If x = 1 Then` is Equal.
        /// </summary>
        public const int Assign = 6;
        public const int AddAssign = 7;
        public const int SubtractAssign = 8;
        public const int MultiplyAssign = 9;
        public const int DivideAssign = 10;
        public const int IntegerDivideAssign = 11;
        public const int ExponentiateAssign = 12;
        public const int ConcatAssign = 13;
        public const int LeftShiftAssign = 14;
        public const int RightShiftAssign = 15;
        public const int OpenParenthesis = 16;
        public const int CloseParenthesis = 17;
        public const int Comma = 18;
        public const int Dot = 19;
        public const int OpenBrace = 20;
        public const int CloseBrace = 21;
        public const int Equal = 22;
        /// <summary>
        /// A token that is neither a listed kind nor a keyword and whose parent is a binary or
        /// unary expression, such as + in `a + b`; any other such token is OtherToken.
        /// </summary>
        public const int OperatorToken = 23;

        // Constructs of the code tree
        public const int Infix = 256;
        public const int AnonymousObject = 258;
        public const int CollectionInitializer = 267;
        public const int ArgumentList = 268;
        public const int NamedFieldInitializer = 269;
        public const int VariableDeclarator = 273;
        public const int AccessorList = 290;
        public const int ObjectInitializer = 297;
        public const int DelegateFunction = 317;
        public const int Interface = 318;
        public const int Parameter = 323;
        public const int CompilationUnit = 340;
        public const int Namespace = 341;
        /// <summary>
        /// Holds namespace members, enum members and type members, with a type's Inherits and
        /// Implements statements placed ahead of its members.
        /// </summary>
        public const int MemberBlock = 342;
        public const int AssignmentStatement = 344;
        public const int Class = 345;
        public const int DelegateSub = 346;
        public const int Structure = 347;
        public const int Enum = 348;
        public const int Module = 350;
        public const int OperatorBlock = 354;
        public const int Field = 356;
        public const int Sub = 357;
        public const int Function = 358;
        public const int Constructor = 359;
        /// <summary>
        /// The block of statements of methods, accessors, loops, If and Try branches and multi-line
        /// lambdas; it is synthetic when the body has no statements.
        /// </summary>
        public const int StatementBlock = 360;
        public const int Case = 369;
        public const int Select = 371;
        public const int Label = 372;
        public const int For = 373;
        public const int Property = 390;
        public const int Event = 400;
        public const int Lambda = 410;
        public const int EnumMember = 436;

        /// <summary>
        /// The fallback tag for a syntax node that Any neither matches by kind nor recognizes as an
        /// assignment statement or binary expression.
        /// </summary>
        public const int OtherConstruct = 500;
        /// <summary>
        /// Also used for the Next of For and For Each and for the Loop of Do loops, and as the tag
        /// of the synthetic node made when a closing statement is absent.
        /// </summary>
        public const int EndStatement = 501;
        public const int If = 502;
        public const int ElseIf = 503;
        public const int Else = 504;
        public const int SingleLineStatementBlock = 505;
        public const int ForEach = 506;
        public const int CaseList = 507;
        public const int Try = 508;
        public const int Catch = 509;
        public const int Finally = 510;
        public const int Accessor = 511;
        /// <summary>
        /// Shared by While, With, Using, SyncLock and all five Do loop forms.
        /// </summary>
        public const int BlockStatement = 512;
        /// <summary>
        /// Only appears as a synthetic node, when a For loop has no Step clause; a present Step
        /// clause falls to OtherConstruct.
        /// </summary>
        public const int Step = 513;

        // The comments and preprocessor trees: a comment, a directive or a line of disabled text is a line node
        public const int TriviaRoot = 0;
        /// <summary>
        /// One node per line that holds more than white space, spanning the line's text without its
        /// leading and trailing white space.
        /// </summary>
        public const int Line = 1;
    }
}
