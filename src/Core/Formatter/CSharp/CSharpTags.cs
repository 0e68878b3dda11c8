namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the assignment formatter and the type parameters wrapping provider; the procedure and function declarations are of no construct of C#.
    /// </summary>
    internal static class CSharpTags
    {
        public const int OpenAngle = 44;

        public const int Comma = 157;

        public const int UsingDirective = 204;

        public const int ClassDeclaration = 205;

        public const int InterfaceDeclaration = 206;

        public const int EnumDeclaration = 207;

        public const int MethodDeclaration = 213;

        public const int SimpleAssignmentExpression = 265;

        public const int AddAssignmentExpression = 265;

        public const int SubtractAssignmentExpression = 265;

        public const int MultiplyAssignmentExpression = 265;

        public const int DivideAssignmentExpression = 265;

        public const int ModuloAssignmentExpression = 265;

        public const int ExpandedAndAssignmentExpression = 265;

        public const int ExpandedOrAssignmentExpression = 265;

        public const int ExpandedXorAssignmentExpression = 265;

        public const int LeftShiftAssignmentExpression = 265;

        public const int RightShiftAssignmentExpression = 265;

        public const int TypeParameter = 280;

        public const int TypeName = 302;

        public const int DelegateDeclaration = 320;

        public const int StructDeclaration = 321;

        public const int ProcedureDeclaration = -2;

        public const int FunctionDeclaration = -3;

        public const int GlobalMethodDeclaration = -1;
    }
}
