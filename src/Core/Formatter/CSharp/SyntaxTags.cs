namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the spacing and wrapping providers; STAG_COMMENT names no node of the code tree.
    /// </summary>
    internal static class SyntaxTags
    {
        public const int STAG_COMMENT = -1;

        public const int COLON = 31;

        public const int OpenBracket = 33;

        public const int CloseBracket = 34;

        public const int ANGLE_R = 48;

        public const int OpenBrace = 150;

        public const int CloseBrace = 151;

        public const int Comma = 157;

        public const int CS_OP_DOT = 158;

        public const int CLASS_DECLARATION = 205;

        public const int GENERIC_BASE_CLASS_DECLARATION = 208;

        public const int METHOD_DECLARATION = 213;

        public const int PARAMETERS_CLAUSE = 262;

        public const int PARAMETERS_DECLARATION = 263;

        public const int EXTENDS_CLAUSE = 264;

        public const int TYPE_PARAMETERS = 279;

        public const int TYPE_NAME_WITH_TYPE_CONSTRAINT = 280;

        public const int TYPE_ARGUMENTS = 301;

        public const int TYPE_NAME_WITH_TYPE_ARGUMENTS = 302;

        public const int NON_METHOD_DECLARATION = 317;

        public const int CLASS_DECLARATION_USING_PRIMARYCTORINITIALIZER = 318;

        public const int DELEGATE_TYPE_DECLARATION = 320;

        public const int STRUCT_DECLARATION = 321;

        public const int BOUNDS_CLAUSE_CONSTRAINT = 322;
    }
}
