/*
 * Gathers what code pulled out into a new method needs: its parameters, the matching call
 * arguments, its method type parameters and the call expression itself. GetParameters turns
 * variable accesses in the selected construct into parameters, and GetArguments maps each
 * parameter back to an argument naming the same variable. SetTypeArgumentsAndParameters fills the
 * parallel typeParameters and typeArguments lists from GetMethodParameterTypes.
 * GetMethodInvocation joins a name, type arguments and arguments into one call. NewMethodName is
 * worked out on first read and then kept, and subclasses do the actual edit in Execute.
 */
using System;
using System.Collections.Generic;

using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Extensions;
using System.Linq;
using Microsoft.VisualBasic;

namespace Telerik.JustCode.Refactoring
{

    internal abstract class ExtractMethodRefactoring
    {
        /// <summary>
        /// Null until NewMethodName is first read, then holds the name used for every later read.
        /// </summary>
        private string methodName;
        protected readonly FileModel fileModel;
        protected readonly IConstructLanguage language;
        protected List<IParameter> parameters;
        protected IEnumerable<IArgument> arguments;
        /// <summary>
        /// Index i here and index i in typeArguments describe the same type, because both lists are
        /// filled in one loop.
        /// </summary>
        protected IList<IMethodTypeParameter> typeParameters;
        protected IList<ITypeName> typeArguments;

        public abstract void Execute();

        protected void SetTypeArgumentsAndParameters(IConstruct construct)
        {
            // Both lists are replaced rather than appended to, so calling this again drops the
            // results of an earlier call.
            typeParameters = new List<IMethodTypeParameter>();
            typeArguments = new List<ITypeName>();
            foreach (IType type in GetMethodParameterTypes(construct))
            {
                // The new method declares a type parameter with the same name, and the call passes
                // the original type as the matching type argument.
                typeParameters.Add(language.MethodTypeParameter(language.Identifier(type.Name)));
                typeArguments.Add(language.TypeName(type));
            }
        }

        /// <summary>
        /// Initializes a new instance of the ExtractMethodRefactoring class.
        /// </summary>
        public ExtractMethodRefactoring(IConstructLanguage language, FileModel fileModel)
        {
            this.language = language;
            this.fileModel = fileModel;
        }

        protected string NewMethodName
        {
            get
            {
                // The first suggestion of the primary naming policy is taken once, so a settings
                // change after the first read has no effect.
                if (methodName == null)
                {
                    var policy = CodeStyleSettings.CrossLanguageCodeStyleAccess.GetMethodsNamingPolicies(fileModel.UserSettings, language.Name).Find(i => i.IsPrimary);
                    methodName = policy.SuggestNamesForExtractedMethod(language, fileModel).First();
                }
                return methodName;
            }
        }

        /// <summary>
        /// Every variable access in the file whose span overlaps the construct is checked, and
        /// names are compared with the language's rules rather than the dictionaries' ordinal keys.
        /// </summary>
        protected List<IParameter> GetParameters(IConstruct construct, HashSet<IVariableDeclaration> variablesInSelection)
        {
            IConstructLanguage constructLanguage = construct.Language;

            Dictionary<string, IType> readVariables = new Dictionary<string, IType>();
            Dictionary<string, IType> writeVariables = new Dictionary<string, IType>();

            var parameters = new List<IParameter>();

            foreach (var varAccess in construct.FileModel.All<IVariableAccess>().Where(x => x.CodeSpan.Intersects(construct.CodeSpan)))
            {
                // Variables declared inside the selection stay local to the new method and need no
                // parameter.
                if (varAccess.UsedVariable.Exists && variablesInSelection.Contains(varAccess.UsedVariable))
                {
                    continue;
                }

                // A parameter declared inside the construct, such as a lambda parameter, is local
                // too; only outer parameters, variables and value-parameter accesses count.
                bool isParameterAccess = varAccess.UsedVariable.Exists || (varAccess.UsedParameter.Exists && !construct.CodeSpan.Contains(varAccess.UsedParameter.CodeSpan)) || varAccess.IsValueParameterAccess;

                if (isParameterAccess)
                {
                    // The first access seen for a name fixes its type; later accesses to an equal
                    // name are ignored.
                    if (varAccess.IsWriteAccessed() && !ContainsName(writeVariables.Keys, varAccess.Identifier.Name, constructLanguage))
                    {
                        writeVariables.Add(varAccess.Identifier.Name, varAccess.Type);
                    }
                    if (varAccess.IsReadAccessed() && !ContainsName(readVariables.Keys, varAccess.Identifier.Name, constructLanguage))
                    {
                        readVariables.Add(varAccess.Identifier.Name, varAccess.Type);
                    }
                }
            }

            // A name that is both written and read ends up only among the written ones. For
            // example, if x is read and then assigned, both dictionaries hold x, and after this
            // loop only the written x is left.
            foreach (string variableName in writeVariables.Keys)
            {
                string suitableKey = GetKeyInReadVariablesDict(readVariables, variableName, constructLanguage);
                // String.Empty is the lookup's marker for no match.
                if (suitableKey != string.Empty)
                {
                    readVariables.Remove(suitableKey);
                }
            }

            // Read-only parameters come first and written ones after, each group in dictionary
            // enumeration order.
            foreach (var variableAccess in readVariables)
            {
                parameters.Add(constructLanguage.Parameter(
                    constructLanguage.TypeName(variableAccess.Value),
                    constructLanguage.Identifier(variableAccess.Key)));
            }

            foreach (var variableAccess in writeVariables)
            {
                // Written variables use the flagged overload with no default expression, which
                // sets them apart from read-only parameters; GetArguments copies IsRef and IsOut
                // onto the call.
                parameters.Add(constructLanguage.Parameter(true, false, false,
                    constructLanguage.TypeName(variableAccess.Value),
                    constructLanguage.Identifier(variableAccess.Key),
                    constructLanguage.None<IExpression>()));
            }

            return parameters;
        }

        /// <summary>
        /// A linear scan is used because the language's name equality can differ from the
        /// dictionary's key comparison.
        /// </summary>
        private bool ContainsName(IEnumerable<string> names, string name, IConstructLanguage language)
        {
            foreach (string val in names)
            {
                if (language.AreNamesEqual(val, name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the key exactly as stored, so that Remove finds it even when the spelling
        /// differs under the language's rules.
        /// </summary>
        private string GetKeyInReadVariablesDict(Dictionary<string, IType> readVariables, string key, IConstructLanguage language)
        {
            foreach (string readVariableName in readVariables.Keys)
            {
                if (language.AreNamesEqual(key, readVariableName))
                {
                    return readVariableName;
                }
            }
            return string.Empty;
        }

        protected IEnumerable<IArgument> GetArguments(IEnumerable<IParameter> parameters)
        {
            List<IArgument> arguments = new List<IArgument>();
            foreach (var param in parameters)
            {
                // Each argument reads the caller's variable that has the parameter's name, keeps
                // the ref and out flags, and has no argument name.
                arguments.Add(param.Language.Argument(
                    param.IsRef,
                    param.IsOut,
                    param.Language.None<IIdentifier>(),
                    param.Language.VariableAccess(param.Identifier)
                    ));
            }
            return arguments;
        }

        protected IEnumerable<IType> GetMethodParameterTypes(IConstruct construct)
        {
            List<IType> types = new List<IType>();
            foreach (var typeName in construct.AllChilds<ITypeName>())
            {
                // Type parameters written directly in the construct are collected first, without
                // duplicates.
                if (typeName.Type.Is<IMethodTypeParameterType>() && !types.Contains(typeName.Type))
                {
                    types.Add(typeName.Type);
                }
            }
            // the variables' types, and the element types and type arguments they are made of, and those
            // that the where clauses of the type parameters name
            var variableTypes = construct.AllChilds<IVariableAccess>().Select(x => x.Type).ToList();
            variableTypes.AddRange(types.SelectMany(t => t.As<IMethodTypeParameterType>().ConstraintTypes));
            // The list grows while this loop runs, so it works through nested types as well. For
            // example, a variable of type List<T[]> adds T[], whose element type T is then added
            // along with its constraint types. Because each type parameter is added only once, a
            // constraint such as IComparable<T> does not loop forever.
            for (int i = 0; i < variableTypes.Count; i++)
            {
                IType type;
                if (variableTypes[i].Is<IArrayType>())
                {
                    type = variableTypes[i].As<IArrayType>().ElementType;
                }
                else
                {
                    type = variableTypes[i];
                }

                variableTypes.AddRange(type.As<IDeclaredType>().TypeArguments);
                if (type.Is<IMethodTypeParameterType>() && !types.Contains(type))
                {
                    types.Add(type);
                    variableTypes.AddRange(type.As<IMethodTypeParameterType>().ConstraintTypes);
                }
            }
            // in the order the method declares them
            var declared = construct.EnclosingMember().As<IMethodDeclaration>().TypeParameters.TypeParameters.Select(p => p.Type).ToList();
            // Sorting by the enclosing method's declaration order keeps the type arguments in the
            // same order as that method's type parameters.
            return types.OrderBy(t => declared.IndexOf(t)).ToList();
        }

        protected IMethodInvocation GetMethodInvocation(string methodName, IEnumerable<IArgument> arguments, IEnumerable<ITypeName> typeArguments)
        {
            // No target expression is given, so the call is built with no qualifier in front of
            // the method name.
            return language.MethodInvocation(
                language.None<IExpression>(),
                language.Identifier(methodName).Chain(),
                language.TypeArguments(typeArguments),
                language.Arguments(arguments));
        }
    }
}
