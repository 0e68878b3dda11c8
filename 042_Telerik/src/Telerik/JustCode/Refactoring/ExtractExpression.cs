/*
 * Turns a selected expression into a new private method and replaces the expression with a call to
 * that method. Execute first fixes the modifiers, then the parameters, arguments and type
 * parameters, then builds the one-statement body and the call. Only then does it append the method
 * and swap the expression, because that last step reads every field set before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Refactoring
{
    class ExtractExpression : ExtractMethodRefactoring
    {
        protected readonly IExpression expression;
        private readonly IMemberDeclaration enclosingMember;

        private Modifiers modifiers;


        internal ExtractExpression(IExpression expression)
            : base(expression.Language, expression.FileModel)
        {
            this.expression = expression;
            this.enclosingMember = expression.EnclosingMember().As<IMemberDeclaration>();
        }

        public override void Execute()
        {
            // Without an enclosing member declaration there is nowhere to append the new method,
            // so the refactoring does nothing.
            if (!enclosingMember.Exists)
            {
                return;
            }
            
            SetNewMethodModifiers();
            SetNewMethodParametesAndArguments();
            SetTypeArgumentsAndParameters(expression);

            var newMethodInvocation = GetNewMethodStatement();
            var methodInvocation = GetMethodInvocation(this.NewMethodName, this.arguments, this.typeArguments);
            ReplaceExpressionAndAddMethod(newMethodInvocation, methodInvocation);
        }

        private IStatement GetNewMethodStatement()
        {
            // new method
            IStatement newStatements;
            // A known, non-void type makes the body return the expression; otherwise, as with a
            // void call, the expression is kept as a plain statement.
            if (expression.Type.Exists && !expression.Type.IsVoid)
            {
                newStatements = language.ReturnStatement(expression);
            }
            else
            {
                newStatements = language.ExpressionStatement(expression);
            }
            return newStatements;
        }

        private void SetNewMethodModifiers()
        {
            modifiers = Modifiers.None | Modifiers.Private;
            // The method becomes static when the enclosing member is static or when the expression
            // uses no instance member. Example: an expression that only uses static members yields
            // a private static method.
            bool hasInstanceReference = expression.AllChilds<IMemberUsage>().Any(x => !x.UsedMember.IsStatic());
            if (enclosingMember.IsStatic() || !hasInstanceReference)
            {
                modifiers |= Modifiers.Static;
            }
        }

        private void ReplaceExpressionAndAddMethod(IStatement newStatements, IMethodInvocation methodInvocation)
        {
            enclosingMember.Append(
                language.Method(
                    language.None<IDocComment>(), language.None<IAttributes>(),
                    language.Modifiers(this.modifiers), language.TypeName(this.expression.Type),
                    language.Identifier(NewMethodName).Chain(), language.MethodTypeParameters(this.typeParameters),
                    language.Parameters(this.parameters), language.Block(newStatements)));

            expression.As<IExpression>().ReplaceWith(methodInvocation);
        }

        private void SetNewMethodParametesAndArguments()
        {
            // Arguments are derived from the parameters, so parameters must be filled first;
            // GetParameters receives a fresh, empty set.
            parameters =
                GetParameters(expression, new HashSet<IVariableDeclaration>());
            arguments = GetArguments(parameters);
        }
    }
}
