/*
 * Extracts a selected sequence of statements into a new method and replaces the selection with a
 * call to it. Execute drives the work: it collects the declarations inside the selection and those
 * still used after it, analyses the jumps that leave the selection, and then picks one shaping
 * routine. Each routine produces the new method's body from the selection and a statement to stand
 * in its place. ReplaceStatementAndAddMethod then appends the method, inserts the needed
 * declarations before the selection and swaps in the replacement. Parameters, modifiers and type
 * arguments must be set first, because every routine reads and changes the shared parameters list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Extensions;

namespace Telerik.JustCode.Refactoring
{
    /// <summary>
    /// Holds the state of one extraction. The base class supplies language, fileModel, parameters,
    /// typeArguments, typeParameters and NewMethodName, which the methods here read and change in
    /// place.
    /// </summary>
    class ExtractStatementSequence : ExtractMethodRefactoring
    {
        /// <summary>
        /// The selected statements. Its CodeSpan decides which declarations and accesses count as
        /// inside the selection, and it is the node that is finally replaced by the call.
        /// </summary>
        private readonly IStatementSequence statementSequence;
        /// <summary>
        /// The member containing the selection. Its return type, whether it is static, and its
        /// yield statements decide the shape of the new method.
        /// </summary>
        private readonly IMemberDeclaration enclosingMember;
        /// <summary>
        /// Declarations whose span lies within the selection, filled by SetNewMethodParameters. It
        /// must be set before GetVariablesThatShouldRemain reads it.
        /// </summary>
        private HashSet<IVariableDeclaration> variablesInSelection;
        /// <summary>
        /// Variables declared in the selection and also used after it. Each stays declared in the
        /// caller and leaves the new method through an out parameter, except a lone one, which
        /// becomes the return value instead.
        /// </summary>
        private IList<IVariableDeclaration> variablesThatShouldRemain;
        /// <summary>
        /// Always Private, with Static added when the enclosing member is static, so the call still
        /// compiles from a static context.
        /// </summary>
        private Modifiers modifiers;

        public ExtractStatementSequence(IStatementSequence statementSequence)
            : base(statementSequence.Language, statementSequence.FileModel)
        {
            this.statementSequence = statementSequence;
            // The As conversion can yield a node that does not exist, which Execute checks through
            // Exists.
            this.enclosingMember = statementSequence.EnclosingMember().As<IMemberDeclaration>();
        }

        public override void Execute()
        {
            // Without an enclosing member there is nowhere to add the method, so the refactoring
            // stops before touching the file.
            if (!this.enclosingMember.Exists)
            {
                return;
            }

            // Order matters: the parameter list must exist before the remaining-variable lookup
            // and the shaping code below, which add, remove and rewrite its entries.
            this.SetNewMethodParameters();
            this.SetNewMethodModifiers();
            this.SetTypeArgumentsAndParameters(this.statementSequence);

            this.variablesThatShouldRemain = this.GetVariablesThatShouldRemain(this.variablesInSelection);

            IStatement replaceStatement = this.language.None<IStatement>();
            IStatementSequence modifiedStatements = this.language.None<IStatementSequence>();
            IType type;

            bool returnVariable = false;

            // Example: if the selection declares a and b and both are read after it, Count is 2,
            // so neither is returned and both become out parameters.
            bool variableRemain = this.variablesThatShouldRemain.Count == 1; //because we can return only 1 variable

            // True when every path through the selected statements ends in a return, so the body
            // can be moved without rewriting.
            bool allCodePathReturn = ControlFlowAnalyzer.DoAllCodePathsReturnValue(this.statementSequence.ChildStatements);

            // The keys are the jump statements that leave the selection, such as return or yield.
            // If there are any, the caller must react to how the new method ended.
            var leavingJumps = ControlFlowAnalyzer.GetLeavingJumps(this.statementSequence);
            IEnumerable<IStatement> yieldStatements = leavingJumps.Keys.Where(j => j.Is<IYieldBreakStatement>() || j.Is<IYieldReturnStatement>());

            bool yieldStatementsInvolved = yieldStatements.Any();

            bool allYieldsSelected = false;

            // If the enclosing member yields outside the selection, the caller still yields on its
            // own. The new method's elements must then be re-yielded one by one instead of
            // returned as a whole sequence.
            if (yieldStatementsInvolved)
            {
                var yieldBreaks = this.enclosingMember
                                      .As<IMemberDeclaration>()
                                      .AllChilds<IStatement>()
                                      .Where(statement => statement.Is<IYieldBreakStatement>() || statement.Is<IYieldReturnStatement>())
                                      .Where(statement => !yieldStatements.Contains(statement))
                                      .Select((statement) => statement);

                // True only when every yield statement of the enclosing member is among the
                // selection's leaving jumps.
                allYieldsSelected = !yieldBreaks.Any();
            }

            // Declarations to insert before the call in the caller, for variables that come back
            // through out parameters.
            var variableDeclarations = new List<IStatement>();

            // With leaving jumps the new method keeps the enclosing member's return type, except
            // in the partial-return case below, which switches it to bool.
            if (leavingJumps.Any())
            {
                // Remaining variables become out parameters here, before any invocation is built,
                // so that their arguments appear in the call.
                this.PrepareTheVariableDeclarationsThatShouldRemain(this.language, this.variablesThatShouldRemain, variableDeclarations, this.parameters);

                type = this.enclosingMember.MemberType();

                if (allCodePathReturn && !yieldStatementsInvolved)
                {
                    // Every path returns, so the caller returns the call's result, or just calls
                    // it when the type is void.
                    this.PrepareTheStatementsWhenAllCodePathReturn(this.statementSequence, this.parameters, this.typeArguments, this.NewMethodName, type, out modifiedStatements, out replaceStatement);
                }
                else if (yieldStatementsInvolved)
                {
                    this.PrepareTheStatementsWhenYieldIsInvolved(this.statementSequence, this.parameters, this.typeArguments, this.NewMethodName, type, allYieldsSelected, out modifiedStatements, out replaceStatement);
                }
                else
                {
                    // Partial-return case: the new method returns true where the selection
                    // returned and false where it falls through, and a non-void value travels
                    // through an extra out parameter. Example: `if (x) return 5; y++;` becomes the
                    // body `returnValue = default; if (x) { returnValue = 5; return true; } y++;
                    // return false;` with `returnValue` declared before the call site `if
                    // (NewMethod(...)) { return returnValue; }`.
                    string parameterName = string.Empty;

                    if (!type.IsVoid)
                    {
                        // This must run before GetMethodInvocation so that the added out parameter
                        // is among the call's arguments.
                        parameterName = this.PrepareTheOutParameter(this.language, this.enclosingMember, variableDeclarations, this.parameters, yieldStatementsInvolved);
                    }

                    // This includes returnValue and the remaining variables. Each of them is given
                    // a definite assignment inside the new body.
                    var assingedParameterWithOutModifier = this.parameters.Where(x => x.IsOut);
                    var methodInvocation = this.GetMethodInvocation(this.NewMethodName, this.GetArguments(this.parameters), this.typeArguments);

                    if (type.IsVoid)
                    {
                        this.PrepareTheStatementsForVoidMethodAndNotAllCodePathsReturn(this.statementSequence, methodInvocation, assingedParameterWithOutModifier, this.variablesThatShouldRemain, out modifiedStatements, out replaceStatement);
                    }
                    else
                    {
                        this.PrepareTheStatementsForNonVoidMethodAndNotAllCodePathsReturn(this.statementSequence, this.enclosingMember, methodInvocation, this.variablesThatShouldRemain, assingedParameterWithOutModifier, parameterName, out modifiedStatements, out replaceStatement);
                    }

                    // The new method only reports whether the caller must return, so its type is
                    // bool whatever the enclosing member returns.
                    type = this.enclosingMember.BoolTypeAtThisLocation();
                }
            }
            else
            {
                // No jump leaves the selection, so it always runs to its end. At most one value
                // comes back through the return type, and the rest come back through out
                // parameters.
                string nameForTheReturned = string.Empty;
                IExpression replacementSubExpression = null;
                IStatement declaration = null;
                IVariableDeclaration remainingVariable = null;
                // Names of the variables the selection assigns on every path before reading them.
                // Later checks compare these as strings against parameter names.
                var assigned = ControlFlowAnalyzer.GetVariablesAssignedWithoutValueFlowingIn(this.statementSequence);

                // A single ref parameter or a single remaining variable can be returned instead of
                // passed. When both hold, the remaining variable wins and the ref parameter stays
                // ref.
                if (this.parameters.Count(p => p.IsRef) == 1 || variableRemain)
                {
                    returnVariable = true; //it will be only 1 ref variable

                    if (variableRemain)
                    {
                        remainingVariable = this.variablesThatShouldRemain.First();
                        // Cleared so that the returned variable is not also declared before the
                        // call and added as an out parameter below.
                        this.variablesThatShouldRemain.Clear();
                        type = remainingVariable.Type;
                    }
                    else
                    {
                        var parameter = this.parameters.Find(p => p.IsRef);
                        parameter.IsRef = false; //that's because we have to pass it as "=" 

                        type = parameter.TypeName.Type;
                        nameForTheReturned = parameter.Identifier.Name;
                        // The call site becomes `name = NewMethod(...)`, assigning through this
                        // access.
                        replacementSubExpression = this.language.VariableAccess(this.language.Identifier(nameForTheReturned));
                        if (assigned.Contains(nameForTheReturned))
                        {
                            // one the selection assigns on every path without reading its earlier value is not passed in; the new method declares it
                            this.parameters.Remove(parameter);
                            // The declaration has no initializer. It is prepended to the new body,
                            // so it comes ahead of the appended return of the same name.
                            declaration = this.language.Variable(parameter.TypeName, this.language.Identifier(nameForTheReturned), this.language.None<IExpression>());
                        }
                    }
                }
                else
                {
                    // With nothing to return, the new method is void and is called as a plain
                    // statement.
                    type = this.enclosingMember.VoidTypeAtThisLocation();
                }

                // the others it assigns on every path without reading their earlier value are passed by out
                this.parameters = this.parameters.Select(p => p.IsRef && assigned.Contains(p.Identifier.Name) ? this.language.Parameter(false, true, false, p.TypeName, p.Identifier, this.language.None<IExpression>()) : p).ToList();
                // When a remaining variable is being returned, the list was cleared above, so this
                // adds nothing.
                this.PrepareTheVariableDeclarationsThatShouldRemain(this.language, this.variablesThatShouldRemain, variableDeclarations, this.parameters);

                var methodInvocation = this.GetMethodInvocation(this.NewMethodName, this.GetArguments(this.parameters), this.typeArguments);

                if (returnVariable)
                {
                    this.PrepareTheStatementsWhenWeReturnValue(this.statementSequence, methodInvocation, nameForTheReturned, variableRemain, remainingVariable, replacementSubExpression, declaration, out replaceStatement, out modifiedStatements);
                }
                else
                {
                    // those it assigns on every path keep the caller's value until it does: no default assignment first
                    this.PrepareTheStatementsWhenWeDoNotReturnValue(this.statementSequence, methodInvocation, this.variablesThatShouldRemain, this.parameters.Where(p => !assigned.Contains(p.Identifier.Name)).ToList(), out replaceStatement, out modifiedStatements);
                }
            }

            // Uses the type chosen by whichever branch ran, together with the parameter list as
            // every earlier step left it.
            this.ReplaceStatementAndAddMethod(this.enclosingMember, this.modifiers, type, this.NewMethodName, this.statementSequence, modifiedStatements, this.typeParameters, this.parameters, replaceStatement, variableDeclarations);
        }

        private void SetNewMethodModifiers()
        {
            this.modifiers = Modifiers.Private;

            if (enclosingMember.IsStatic())
            {
                this.modifiers |= Modifiers.Static;
            }
        }

        private void SetNewMethodParameters()
        {
            // A declaration counts as in the selection only when its whole span lies inside the
            // selection's span.
            this.variablesInSelection = new HashSet<IVariableDeclaration>(this.fileModel
                                                                             .All<IVariableDeclaration>()
                                                                             .Where(x => this.statementSequence.CodeSpan.Contains(x.CodeSpan)));

            this.parameters = this.GetParameters(this.statementSequence, this.variablesInSelection);
        }

        /// <summary>
        /// Used when nothing is returned, so the call becomes a plain statement. Execute passes the
        /// parameters already filtered to exclude those assigned on every path, so only the other
        /// out parameters get a default assignment at the top of the body.
        /// </summary>
        private void PrepareTheStatementsWhenWeDoNotReturnValue(IStatementSequence originalStmts, IMethodInvocation methodInvocation, IEnumerable<IVariableDeclaration> variables, List<IParameter> parameters, out IStatement replaceStatement, out IStatementSequence newStmts)
        {
            var language = originalStmts.Language;
            var expressionDictionary = this.GetVariableExpressionsDictionary(variables);

            var refParameters = parameters.Where((parameter) => parameter.IsOut);

            // The edits are made inside the callback given to CreateModifiedTextualCopy, and what
            // it yields becomes the new method's body.
            Func<IStatementSequence> getModifiedCodeSnippet = () =>
            {
                this.RemoveTheVariableDeclarationsAndAssignTheOutParameters(originalStmts, expressionDictionary, refParameters, language);

                return originalStmts;
            };

            newStmts = originalStmts.FileModel.CreateModifiedTextualCopy<IStatementSequence>(getModifiedCodeSnippet);
            replaceStatement = language.ExpressionStatement(methodInvocation);
        }

        /// <summary>
        /// Used when exactly one value comes back. The selection's body gains a final return of
        /// that variable, and the call site receives the result.
        /// </summary>
        private void PrepareTheStatementsWhenWeReturnValue(IStatementSequence originalStmts, IMethodInvocation invocation, string nameForTheReturn, bool variableRemain, IVariableDeclaration remainingVariable, IExpression replacementSubExpression, IStatement declaration, out IStatement replaceStatement, out IStatementSequence newStmts)
        {
            if (variableRemain)
            {
                nameForTheReturn = remainingVariable.Identifier.Name;

                // The remaining variable is declared again at the call site as `T name =
                // NewMethod(...)`, because its own declaration moves into the new method with the
                // selection.
                replaceStatement = this.language.Variable(remainingVariable.TypeName, this.language.Identifier(remainingVariable.Identifier.Name), invocation);
            }
            else
            {
                // Assigns the result back to the former ref argument, for example `count =
                // NewMethod(...)`.
                replaceStatement = this.language.AssignmentStatement(replacementSubExpression, invocation);
            }

            Func<IStatementSequence> getModifiedCodeSnippet = () =>
                                                                {
                                                                    // nameForTheReturn was set to the remaining
                                                                    // variable's name above, before this callback runs,
                                                                    // so the appended return uses that name.
                                                                    originalStmts.Append(true, true, this.language.ReturnStatement(this.language.VariableAccess(this.language.Identifier(nameForTheReturn))));
                                                                    // Non-null only when the returned ref variable was
                                                                    // assigned on every path and removed from the
                                                                    // parameters. Its declaration must then precede
                                                                    // every use in the body.
                                                                    if (declaration != null)
                                                                    {
                                                                        originalStmts.Prepend(true, true, declaration);
                                                                    }

                                                                    return originalStmts;
                                                                };
            newStmts = originalStmts.FileModel.CreateModifiedTextualCopy<IStatementSequence>(getModifiedCodeSnippet);
        }

        /// <summary>
        /// For each remaining variable, adds an uninitialised declaration for the caller and an out
        /// parameter of the same type and name. This keeps the two lists in step.
        /// </summary>
        private void PrepareTheVariableDeclarationsThatShouldRemain(IConstructLanguage language, IList<IVariableDeclaration> variablesThatShouldRemain, List<IStatement> variableDeclarations, List<IParameter> parameters)
        {
            foreach (var variable in variablesThatShouldRemain)
            {
                variableDeclarations.Add(language.Variable(language.TypeName(variable.Type), language.Identifier(variable.Identifier.Name), language.None<IExpression>()));
                parameters.Add(language.Parameter(false, true, false, language.TypeName(variable.Type), language.Identifier(variable.Identifier.Name), language.None<IExpression>()));
            }
        }

        private void PrepareTheStatementsForNonVoidMethodAndNotAllCodePathsReturn(IStatementSequence originalStmts,
                                                                                  IMemberDeclaration enclosingMember,
                                                                                  IMethodInvocation invocation,
                                                                                  IEnumerable<IVariableDeclaration> variables,
                                                                                  IEnumerable<IParameter> outParameters,
                                                                                  string parameterName,
                                                                                  out IStatementSequence newStmts,
                                                                                  out IStatement replaceStatement)
        {
            var language = enclosingMember.Language;
            var expressionDictionary = this.GetVariableExpressionsDictionary(variables);
            // Set when a yield return is met while rewriting. It decides whether the caller yields
            // the stored value or returns it.
            bool yieldStatementsInvolved = false;

            Func<IStatementSequence> getModifiedCodeSnippet = () =>
            {
                this.RemoveTheVariableDeclarationsAndAssignTheOutParameters(originalStmts, expressionDictionary, outParameters, language);

                foreach (var statement in originalStmts.AllChildStatements<IStatement>())
                {
                    if (statement.Is<IReturnStatement>())
                    {
                        var statementToChange = statement.As<IReturnStatement>();

                        // Inside a block, the assignment can be inserted before the return.
                        // Elsewhere, such as the body of an if without braces, only one statement
                        // can stand there, so both statements are wrapped in a new block.
                        if (statementToChange.ParentStatement.Is<IBlock>())
                        {
                            statementToChange.Prepend(true, false, language.AssignmentStatement(language.VariableAccess(language.Identifier(parameterName)), statementToChange.Expression));

                            statementToChange.ReplaceWith(false, language.ReturnStatement(language.New<ITrue>()));
                        }
                        else
                        {
                            statementToChange.ReplaceWith(false, language.Block(language.AssignmentStatement(language.VariableAccess(language.Identifier(parameterName)), statementToChange.Expression),
                                                                                language.ReturnStatement(language.New<ITrue>())));
                        }
                    }
                    else if (statement.Is<IYieldReturnStatement>())
                    {
                        yieldStatementsInvolved = true;

                        var statementToChange = statement.As<IYieldReturnStatement>();

                        if (statementToChange.ParentStatement.Is<IBlock>())
                        {
                            statementToChange.Prepend(true, false, language.AssignmentStatement(language.VariableAccess(language.Identifier(parameterName)), statementToChange.Expression));

                            statementToChange.ReplaceWith(false, language.ReturnStatement(language.New<ITrue>()));
                        }
                        else
                        {
                            statementToChange.ReplaceWith(false, language.Block(language.AssignmentStatement(language.VariableAccess(language.Identifier(parameterName)), statementToChange.Expression),
                                                                                language.ReturnStatement(language.New<ITrue>())));
                        }
                    }
                }

                // Reached only when no rewritten return ran, meaning the selection fell through
                // and the caller must continue.
                originalStmts.Append(true, true, language.ReturnStatement(language.New<IFalse>()));

                return originalStmts;
            };

            newStmts = originalStmts.FileModel.CreateModifiedTextualCopy<IStatementSequence>(getModifiedCodeSnippet);

            // Which keyword the caller uses depends on whether the rewritten statements contained
            // a yield return.
            if (yieldStatementsInvolved)
            {
                replaceStatement = language.IfStatement(invocation,
                                                        language.Block(language.YieldReturnStatement(language.VariableAccess(language.Identifier(parameterName)))),
                                                        language.None<IStatement>());
            }
            else
            {
                replaceStatement = language.IfStatement(invocation,
                                                        language.Block(language.ReturnStatement(language.VariableAccess(language.Identifier(parameterName)))),
                                                        language.None<IStatement>());
            }
        }

        /// <summary>
        /// Void version: there is no value to carry, so every return becomes `return true` and the
        /// caller runs `if (NewMethod(...)) { return; }`.
        /// </summary>
        private void PrepareTheStatementsForVoidMethodAndNotAllCodePathsReturn(IStatementSequence originalStmts,
                                                                               IMethodInvocation invocation,
                                                                               IEnumerable<IParameter> outParameters,
                                                                               IEnumerable<IVariableDeclaration> variables,
                                                                               out IStatementSequence newStmts,
                                                                               out IStatement replaceStatement)
        {
            var language = originalStmts.Language;
            var expressionDictionary = this.GetVariableExpressionsDictionary(variables);

            Func<IStatementSequence> getModifiedCodeSnippet = () =>
            {
                this.RemoveTheVariableDeclarationsAndAssignTheOutParameters(originalStmts, expressionDictionary, outParameters, language);

                foreach (var returnStatement in originalStmts.AllChildStatements<IReturnStatement>())
                {
                    returnStatement.ReplaceWith(false, language.ReturnStatement(language.New<ITrue>()));
                }

                originalStmts.Append(true, true, language.ReturnStatement(language.New<IFalse>()));

                return originalStmts;
            };
            newStmts = originalStmts.FileModel.CreateModifiedTextualCopy<IStatementSequence>(getModifiedCodeSnippet);
            replaceStatement = language.IfStatement(invocation,
                                                   language.Block(language.ReturnStatement(language.None<IExpression>())),
                                                   language.None<IStatement>());
        }

        /// <summary>
        /// Makes the new body assign its out parameters. Each remaining variable's declaration
        /// becomes an assignment, because the variable is now declared in the caller. Every other
        /// out parameter gets a default assignment prepended to the body, so it is assigned before
        /// any return.
        /// </summary>
        private void RemoveTheVariableDeclarationsAndAssignTheOutParameters(IStatementSequence originalStmts,
                                                                            Dictionary<string, IExpression> expressionDictionary,
                                                                            IEnumerable<IParameter> outParameters,
                                                                            IConstructLanguage language)
        {
            foreach (var variableDeclaration in originalStmts.AllChildStatements<IVariableDeclaration>())
            {
                if (expressionDictionary.ContainsKey(variableDeclaration.Identifier.Name))
                {
                    IExpression expression;

                    expressionDictionary.TryGetValue(variableDeclaration.Identifier.Name, out expression);

                    // When no initializer is stored for the name, the variable is given its type's
                    // default value or null.
                    if (expression == null)
                    {
                        expression = language.DefaultValueOrNull(variableDeclaration.Type);
                    }

                    // The declaration becomes an assignment of its initializer, for example `int n
                    // = 3;` becomes `n = 3;`.
                    variableDeclaration.ReplaceWith(false, language.AssignmentStatement(language.VariableAccess(language.Identifier(variableDeclaration.Identifier.Name)), expression));
                }
            }

            // Remaining variables are skipped here, because the loop above already assigns them
            // where they were declared.
            foreach (var parameter in outParameters.Where(x => !expressionDictionary.ContainsKey(x.Identifier.Name)))
            {
                var identifier = parameter.Identifier.Name;
                originalStmts.Prepend(true, true, language.AssignmentStatement(language.VariableAccess(language.Identifier(identifier)), language.DefaultValueOrNull(parameter.TypeName.Type)));
            }
        }
        /// <summary>
        /// Adds the out parameter that carries the selection's returned value, plus its declaration
        /// for the caller. Its name comes from "returnValue" passed through the naming policy, and
        /// the final name is returned for the rewritten returns and the call site.
        /// </summary>
        private string PrepareTheOutParameter(IConstructLanguage language, IMemberDeclaration enclosingMember, List<IStatement> variableDeclarations, List<IParameter> parameters, bool isYieldInvolved)
        {
            var methodType = enclosingMember.MemberType();

            if (isYieldInvolved)
            {
                // For an iterator, the enclosing type is a generic class type such as
                // IEnumerable<T>, and the value carried is one element of its first type argument.
                methodType = methodType.As<IClassType>().TypeArguments.First();
            }

            // Created without an identifier, because the name is derived from this parameter's own
            // naming policy.
            var parameter = language.Parameter(false, true, false, language.TypeName(methodType), language.None<IIdentifier>(), language.None<IExpression>());

            var namingPolicy = parameter.PrimaryNamingPolicy(enclosingMember.FileModel.UserSettings);

            string parameterName = namingPolicy.ChangeNameAccordingToPolicy("returnValue", enclosingMember.SolutionModel);

            parameter.Identifier = language.Identifier(parameterName);

            variableDeclarations.Add(language.Variable(language.TypeName(methodType), language.Identifier(parameterName), language.None<IExpression>()));
            parameters.Add(parameter);

            return parameterName;
        }

        /// <summary>
        /// Every path already returns, so the body is an unchanged copy and the caller just
        /// returns, or calls, the new method.
        /// </summary>
        private void PrepareTheStatementsWhenAllCodePathReturn(IStatementSequence originalStmts, List<IParameter> parameters, IList<ITypeName> typeArguments, string methodName, IType returnType, out IStatementSequence newStmts, out IStatement replaceStatement)
        {
            var language = originalStmts.Language;
            newStmts = originalStmts.TextualCopy();

            if (returnType.IsVoid)
            {
                replaceStatement = language.ExpressionStatement(this.GetMethodInvocation(methodName, this.GetArguments(parameters), typeArguments));
            }
            else
            {
                replaceStatement = language.ReturnStatement(this.GetMethodInvocation(methodName, this.GetArguments(parameters), typeArguments));
            }
        }

        private void PrepareTheStatementsWhenYieldIsInvolved(IStatementSequence originalStmts, List<IParameter> parameters, IList<ITypeName> typeArguments, string methodName, IType returnType, bool allYieldsSelected, out IStatementSequence newStmts, out IStatement replaceStatement)
        {
            var language = originalStmts.Language;
            // The body is copied unchanged; the yields in it make the new method an iterator of
            // the same type as the enclosing member.
            newStmts = originalStmts.TextualCopy();

            if (allYieldsSelected)
            {
                // When every yield moved, the caller can return the new method's sequence
                // directly.
                replaceStatement = language.ReturnStatement(this.GetMethodInvocation(methodName, this.GetArguments(parameters), typeArguments));
            }
            else
            {
                // The element type is the first type argument of the return type, for example int
                // for IEnumerable<int>.
                var variable = language.Variable(language.TypeName(returnType.As<IClassType>().TypeArguments.First()), language.None<IExpression>());

                // The loop variable is based on "item" and made unique in the selection's scope,
                // so it does not clash with names already used there.
                var variableName = variable.PrimaryNamingPolicy(originalStmts.FileModel.UserSettings).MakeVariableNameUniqueInScope(originalStmts, "item");

                variable.Identifier = language.Identifier(variableName);

                var yieldStatement = language.YieldReturnStatement(language.VariableAccess(language.Identifier(variableName)));

                // Produces `foreach (T item in NewMethod(...)) yield return item;`, so the caller
                // stays an iterator that can still yield elsewhere.
                replaceStatement = language.ForEachStatement(variable, this.GetMethodInvocation(methodName, this.GetArguments(parameters), typeArguments), yieldStatement);
            }
        }

        /// <summary>
        /// A declaration from the selection that is accessed outside it must outlive the
        /// extraction. Each such variable is listed once, in the order the file's accesses are
        /// visited.
        /// </summary>
        private IList<IVariableDeclaration> GetVariablesThatShouldRemain(HashSet<IVariableDeclaration> variablesInSelection)
        {
            var variables = new List<IVariableDeclaration>();

            foreach (var variableAccess in this.fileModel.All<IVariableAccess>())
            {
                if (variableAccess.UsedVariable.Exists && variablesInSelection.Contains(variableAccess.UsedVariable))
                {
                    // Intersects, not Contains: an access that overlaps the selection at all is
                    // treated as inside it.
                    if (!variableAccess.CodeSpan.Intersects(this.statementSequence.CodeSpan))
                    {
                        if (!variables.Contains(variableAccess.UsedVariable))
                        {
                            variables.Add(variableAccess.UsedVariable);
                        }
                    }
                }
            }

            return variables;
        }

        private void ReplaceStatementAndAddMethod(IMemberDeclaration enclosingMember, Modifiers modifiers, IType returnType, string methodName, IStatement oldStatement, IStatement newStatements, IList<IMethodTypeParameter> typeParameters, IEnumerable<IParameter> parameters, IStatement replaceStatement, List<IStatement> stmtsBeforeTheInvocation)
        {
            var language = enclosingMember.Language;

            // The new method gets no doc comment or attributes, and its body is the prepared
            // statements wrapped in a block.
            enclosingMember.Append(language.Method(language.None<IDocComment>(),
                                                   language.None<IAttributes>(),
                                                   language.Modifiers(modifiers),
                                                   language.TypeName(returnType),
                                                   language.Identifier(methodName).Chain(),
                                                   language.MethodTypeParameters(typeParameters),
                                                   language.Parameters(parameters),
                                                   language.Block(newStatements)));

            // Each declaration is inserted ahead of the old statement, before that statement is
            // replaced.
            if (stmtsBeforeTheInvocation != null)
            {
                foreach (var statement in stmtsBeforeTheInvocation)
                {
                    oldStatement.Prepend(true, false, statement);
                }
            }

            // The replacement comes last, because the insertions above are positioned relative to
            // the old statement.
            oldStatement.ReplaceWith(false, replaceStatement);
        }

        /// <summary>
        /// Maps each variable's name to a copy of its initializer. Add throws if two variables
        /// share a name.
        /// </summary>
        private Dictionary<string, IExpression> GetVariableExpressionsDictionary(IEnumerable<IVariableDeclaration> variables)
        {
            var expressionDictionary = new Dictionary<string, IExpression>();

            foreach (var variable in variables)
            {
                expressionDictionary.Add(variable.Identifier.Name, variable.InitExpression.TextualCopy());
            }

            return expressionDictionary;
        }
    }
}
