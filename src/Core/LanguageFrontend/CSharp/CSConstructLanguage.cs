/*
 * Models C# code as constructs, each pairing a function from the construct to its source text with
 * the construct kinds it can be taken as. Each factory captures its parts and reads their Text
 * inside that function, so larger constructs nest smaller ones, such as expressions into
 * statements, statements into blocks and blocks into methods. Optional parts are checked with
 * Exists and written as nothing when absent, mostly through Code. Lists share one helper that
 * joins items with commas inside brackets. Method constraints are copied from the method that
 * holds the static CSType.place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// The construct language of C#: the new constructs that commands build, and their code.
    /// </summary>
    internal class CSConstructLanguage : IConstructLanguage
    {
        public static readonly CSConstructLanguage Instance = new CSConstructLanguage();

        /// <summary>
        /// The order in which Modifiers writes the flags, whatever order they were combined in; a
        /// flag not listed here is never written.
        /// </summary>
        private static readonly Modifiers[] modifierOrder =
        {
            CommonLanguageModel.Modifiers.Public, CommonLanguageModel.Modifiers.Protected, CommonLanguageModel.Modifiers.Internal,
            CommonLanguageModel.Modifiers.Private, CommonLanguageModel.Modifiers.Static, CommonLanguageModel.Modifiers.Abstract,
            CommonLanguageModel.Modifiers.Virtual, CommonLanguageModel.Modifiers.Override, CommonLanguageModel.Modifiers.Sealed,
            CommonLanguageModel.Modifiers.Readonly, CommonLanguageModel.Modifiers.Async,
        };

        public string Name
        {
            get { return "C#"; }
        }

        public bool AreNamesEqual(string name, string otherName)
        {
            // Ordinal, so names that differ only in case are different names.
            return string.Equals(name, otherName, StringComparison.Ordinal);
        }

        public T None<T>() where T : IConstruct
        {
            // A construct of kind T with no code function.
            return (T)(object)new CSConstruct(null, typeof(T));
        }

        public T New<T>() where T : IConstruct
        {
            // Only ITrue and IFalse get code; any other T gets a construct with no code function,
            // though it is still an IExpression.
            string code = typeof(T) == typeof(ITrue) ? "true" : typeof(T) == typeof(IFalse) ? "false" : null;
            return (T)(object)new CSConstruct(code == null ? null : (Func<CSConstruct, string>)(c => code), typeof(T), typeof(IExpression));
        }

        public IIdentifier Identifier(string name)
        {
            return new CSConstruct(c => name, typeof(IIdentifier));
        }

        public ITypeName TypeName(IType type)
        {
            // Uses the CSType display name when the type is a CSType, and the plain Name
            // otherwise; the type is also stored so that DefaultValueOrNull(ITypeName) can reach
            // it.
            var typeName = new CSConstruct(c => type is CSType ? ((CSType)type).DisplayName : type.Name, typeof(ITypeName));
            typeName.Type = type;
            return typeName;
        }

        public ITypeName SimpleTypeName(IIdentifier identifier, ITypeArguments typeArguments)
        {
            // Type arguments that do not exist add nothing, so "List" with <int> gives "List<int>"
            // and with none gives "List".
            return new CSConstruct(c => identifier.Name + Code(typeArguments), typeof(ITypeName));
        }

        public IModifiers Modifiers(Modifiers modifiers)
        {
            // Lower-cases each set flag in modifierOrder order, so Static|Public gives "public
            // static"; with no listed flag set the text is empty, which Method checks for.
            return new CSConstruct(c => string.Join(" ", modifierOrder.Where(m => (modifiers & m) != 0).Select(m => m.ToString().ToLowerInvariant())), typeof(IModifiers));
        }

        public IMethodTypeParameter MethodTypeParameter(IIdentifier identifier)
        {
            return new CSConstruct(c => identifier.Name, typeof(IMethodTypeParameter));
        }

        public ITypeParameters MethodTypeParameters(IEnumerable<IMethodTypeParameter> typeParameters)
        {
            // Empty type parameters write nothing at all, with no brackets.
            return List<IMethodTypeParameter>(typeParameters, "<", ">", false, typeof(ITypeParameters));
        }

        public ITypeArguments TypeArguments(IEnumerable<ITypeName> typeArguments)
        {
            return List<ITypeName>(typeArguments, "<", ">", false, typeof(ITypeArguments));
        }

        public ITypeArguments TypeArguments(params ITypeName[] typeArguments)
        {
            return this.TypeArguments((IEnumerable<ITypeName>)typeArguments);
        }

        public IParameter Parameter(ITypeName typeName, IIdentifier identifier)
        {
            // A plain parameter: not ref, out or params, and with no default value, so int and x
            // give "int x".
            return this.Parameter(false, false, false, typeName, identifier, this.None<IExpression>());
        }

        public IParameter Parameter(bool isRef, bool isOut, bool isParams, ITypeName typeName, IIdentifier identifier, IExpression defaultValue)
        {
            // Only one prefix is written, with ref first, then out, then params; ref and out are
            // read back from the construct's fields, while params comes from the captured
            // argument.
            var parameter = new CSConstruct(
                c => (c.IsRef ? "ref " : c.IsOut ? "out " : isParams ? "params " : string.Empty) + c.TypeName.Text + " " + c.Identifier.Name + (defaultValue.Exists ? " = " + defaultValue.Text : string.Empty),
                typeof(IParameter)) { isRef = isRef, isOut = isOut, typeName = typeName };
            parameter.Identifier = identifier;
            return parameter;
        }

        public IParameters Parameters(IEnumerable<IParameter> parameters)
        {
            // The brackets are always written, so an empty list still gives "()".
            return List<IParameter>(parameters, "(", ")", true, typeof(IParameters));
        }

        public IParameters Parameters(params IParameter[] parameters)
        {
            return this.Parameters((IEnumerable<IParameter>)parameters);
        }

        public IArgument Argument(IExpression expression)
        {
            // An unnamed argument passed by value.
            return this.Argument(false, false, this.None<IIdentifier>(), expression);
        }

        public IArgument Argument(bool isRef, bool isOut, IIdentifier name, IExpression expression)
        {
            // A named argument puts its name before ref or out, as in "value: ref x".
            return new CSConstruct(c => (name.Exists ? name.Name + ": " : string.Empty) + (isRef ? "ref " : isOut ? "out " : string.Empty) + expression.Text, typeof(IArgument));
        }

        public IArguments Arguments(IEnumerable<IArgument> arguments)
        {
            // Always bracketed, so a call with no arguments still ends in "()".
            return List<IArgument>(arguments, "(", ")", true, typeof(IArguments));
        }

        public IArguments Arguments(params IArgument[] arguments)
        {
            return this.Arguments((IEnumerable<IArgument>)arguments);
        }

        public IMethodDeclaration Method(IDocComment docComment, IAttributes attributes, IModifiers modifiers, ITypeName typeName, IIdentifier identifier, ITypeParameters typeParameters, IParameters parameters, IBlock body)
        {
            // Modifiers get a trailing space only when there are any, so an empty set does not
            // start the line with a space. Where clauses come after the parameters and the body
            // starts on a new line.
            var method = new CSConstruct(
                c => Code(docComment) + Code(attributes) + (modifiers.Text.Length > 0 ? modifiers.Text + " " : string.Empty) + typeName.Text + " " + identifier.Name + Code(typeParameters) + parameters.Text + Constraints(typeParameters) + "\n" + body.Text,
                typeof(IMethodDeclaration), typeof(IMemberDeclaration)) { typeName = typeName };
            method.Identifier = identifier;
            return method;
        }

        public IVariableAccess VariableAccess(IIdentifier identifier)
        {
            // Its identifier is stored as well, so callers can read the name from the construct.
            var access = new CSConstruct(c => identifier.Name, typeof(IVariableAccess), typeof(IExpression));
            access.Identifier = identifier;
            return access;
        }

        public IMethodInvocation MethodInvocation(IExpression target, IIdentifier identifier, ITypeArguments typeArguments, IArguments arguments)
        {
            // With no target the call is written unqualified, as "M(x)" rather than "t.M(x)".
            return new CSConstruct(c => (target.Exists ? target.Text + "." : string.Empty) + identifier.Name + Code(typeArguments) + Code(arguments), typeof(IMethodInvocation), typeof(IExpression));
        }

        public IMethodInvocation MethodInvocation(IExpression target, IIdentifier identifier, IArguments arguments)
        {
            return this.MethodInvocation(target, identifier, this.None<ITypeArguments>(), arguments);
        }

        public IMethodInvocation StaticMethodInvocation(ITypeName typeName, IIdentifier identifier, ITypeArguments typeArguments, IArguments arguments)
        {
            return new CSConstruct(c => typeName.Text + "." + identifier.Name + Code(typeArguments) + Code(arguments), typeof(IMethodInvocation), typeof(IExpression));
        }

        public IExpression Assignment(IExpression target, IExpression value)
        {
            return new CSConstruct(c => target.Text + " = " + value.Text, typeof(IExpression));
        }

        public IExpression CastExpression(ITypeName typeName, IExpression expression)
        {
            // The outer parentheses make a following member access apply to the cast value, not to
            // the inner expression.
            return new CSConstruct(c => "((" + typeName.Text + ")" + expression.Text + ")", typeof(IExpression));
        }

        public ILambdaExpression LambdaExpression(IParameters parameters, IBlock body, IExpression expression)
        {
            // The block body is used when it exists; otherwise the expression is.
            return new CSConstruct(c => parameters.Text + " => " + (body.Exists ? body.Text : expression.Text), typeof(ILambdaExpression), typeof(IExpression));
        }

        public IExpression StringLiteral(string value)
        {
            // FormatLiteral with quoting on gives the value in double quotes with escapes applied.
            return new CSConstruct(c => SymbolDisplay.FormatLiteral(value, true), typeof(IExpression));
        }

        public IExpression DefaultValueOrNull(IType type)
        {
            // Value types go through DefaultValue; all other types get "null".
            return type.IsValueType ? this.DefaultValue(type) : new CSConstruct(c => "null", typeof(IExpression));
        }

        public IExpression DefaultValueOrNull(ITypeName typeName)
        {
            return this.DefaultValueOrNull(typeName.Type);
        }

        /// <summary>
        /// false, 0, or default(T) for the other types.
        /// </summary>
        public IExpression DefaultValue(IType type)
        {
            string name = type.Name;
            // The match is on the type's Name: "int" gives "0" and "bool" gives "false", while a
            // value type outside the list, such as char, gives "default(char)".
            string code = name == "bool" ? "false" : new[] { "int", "long", "short", "byte", "sbyte", "uint", "ulong", "ushort", "double", "float", "decimal" }.Contains(name) ? "0" : "default(" + this.TypeName(type).Text + ")";
            return new CSConstruct(c => code, typeof(IExpression));
        }

        public IBlock Block(params IStatement[] statements)
        {
            // Statements that do not exist are skipped; with none left the result is "{", an empty
            // line, then "}".
            return new CSConstruct(c => "{\n" + string.Join("\n", statements.Where(s => s.Exists).Select(s => s.Text)) + "\n}", typeof(IBlock), typeof(IStatementSequence), typeof(IStatement));
        }

        public IStatement ExpressionStatement(IExpression expression)
        {
            return new CSConstruct(c => expression.Text + ";", typeof(IStatement));
        }

        public IStatement ReturnStatement(IExpression expression)
        {
            // With no expression this gives "return;".
            return new CSConstruct(c => "return" + (expression.Exists ? " " + expression.Text : string.Empty) + ";", typeof(IReturnStatement), typeof(IStatement)) { expression = expression };
        }

        public IStatement YieldReturnStatement(IExpression expression)
        {
            return new CSConstruct(c => "yield return " + expression.Text + ";", typeof(IYieldReturnStatement), typeof(IStatement)) { expression = expression };
        }

        public IStatement AssignmentStatement(IExpression target, IExpression value)
        {
            return new CSConstruct(c => target.Text + " = " + value.Text + ";", typeof(IStatement));
        }

        public IStatement IfStatement(IExpression condition, IStatement then, IStatement otherwise)
        {
            return new CSConstruct(c => "if (" + condition.Text + ")\n" + then.Text + (otherwise.Exists ? "\nelse\n" + otherwise.Text : string.Empty), typeof(IStatement));
        }

        public IStatement ForEachStatement(IVariableDeclaration variable, IExpression collection, IStatement body)
        {
            // Only the variable's type name and identifier are written; its initializer is not.
            return new CSConstruct(c => "foreach (" + variable.TypeName.Text + " " + variable.Identifier.Name + " in " + collection.Text + ")\n" + body.Text, typeof(IStatement));
        }

        public IVariableDeclaration Variable(ITypeName typeName, IIdentifier identifier, IExpression initExpression)
        {
            // Type and identifier are read back from the construct's fields, and the semicolon
            // makes the declaration usable as a statement.
            var variable = new CSConstruct(c => c.TypeName.Text + " " + c.Identifier.Name + (initExpression.Exists ? " = " + initExpression.Text : string.Empty) + ";",
                typeof(IVariableDeclaration), typeof(IStatement)) { typeName = typeName, expression = initExpression };
            variable.Identifier = identifier;
            return variable;
        }

        public IVariableDeclaration Variable(ITypeName typeName, IExpression initExpression)
        {
            // A declaration with no identifier of its own.
            return this.Variable(typeName, this.None<IIdentifier>(), initExpression);
        }

        /// <summary>
        /// The where clauses that the method where new code is being put gives its type parameters of these names.
        /// </summary>
        private static string Constraints(ITypeParameters typeParameters)
        {
            var names = typeParameters.TypeParameters.Select(t => t.Text).ToList();
            // Finds the token at the place's start in its file and walks up to the nearest
            // enclosing method; with no place, or no enclosing method, there are no clauses.
            var method = CSType.place == null ? null : CSType.place.File.Root.FindToken(CSType.place.Start).Parent.AncestorsAndSelf().OfType<MethodDeclarationSyntax>().FirstOrDefault();
            // Copies only the clauses whose type parameter is one of the given names, each
            // prefixed by a space, as " where T : class".
            return method == null ? string.Empty : string.Concat(method.ConstraintClauses.Where(c => names.Contains(c.Name.Identifier.ValueText)).Select(c => " " + c));
        }

        private static string Code(IConstruct construct)
        {
            // Lets an absent part write nothing.
            return construct.Exists ? construct.Text : string.Empty;
        }

        /// <summary>
        /// A list of constructs in the brackets, separated by commas; none at all when it is empty and
        /// the brackets are not always written.
        /// </summary>
        private static CSConstruct List<T>(IEnumerable<T> items, string open, string close, bool alwaysBrackets, Type kind) where T : IConstruct
        {
            // The items are read when the code function runs, not when the list is built; an empty
            // list gives "" unless alwaysBrackets is set, in which case it gives open and close
            // alone.
            var list = new CSConstruct(c => c.items.Count == 0 && !alwaysBrackets ? string.Empty : open + string.Join(", ", c.items.Select(i => i.Text)) + close, kind);
            list.items.AddRange(items.Cast<IConstruct>());
            return list;
        }
    }
}
