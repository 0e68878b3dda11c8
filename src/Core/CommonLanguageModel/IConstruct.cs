using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A piece of code of the construct model: one in a file (with its span) or one a command builds to put into a file.
    /// </summary>
    public interface IConstruct
    {
        bool Exists { get; }

        CodeSpan CodeSpan { get; }

        /// <summary>
        /// The code of the construct.
        /// </summary>
        string Text { get; }

        IConstructLanguage Language { get; }

        FileModel FileModel { get; }

        SolutionModel SolutionModel { get; }

        bool Is<T>() where T : IConstruct;

        /// <summary>
        /// The construct as a T; a construct that does not exist when it is no T.
        /// </summary>
        T As<T>() where T : IConstruct;

        /// <summary>
        /// The constructs of type T in this one, itself included, in the order of the code.
        /// </summary>
        IEnumerable<T> AllChilds<T>() where T : IConstruct;

        IMemberDeclaration EnclosingMember();

        IType FullyQualifiedTypeAtThisLocation(string fullName);

        IConstructEnumerable<IVariableDeclaration> AllVariablesInScope();

        IConstructEnumerable<IParameter> AllParametersInScope();

        void ReplaceWith(IConstruct construct);

        void ReplaceWith(bool format, IConstruct construct);

        /// <summary>
        /// Puts the construct right after this one (a member after a member, a statement after a statement).
        /// </summary>
        void Append(IConstruct construct);

        void Append(bool format, bool onNewLine, IConstruct construct);

        void Prepend(bool format, bool onNewLine, IConstruct construct);
    }
}
