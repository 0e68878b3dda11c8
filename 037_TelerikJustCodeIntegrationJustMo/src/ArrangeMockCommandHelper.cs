/*
 * Turns a mock variable's type into a list of members the user can pick, and then into JustMock
 * arrange statements. CreateMemberInfo flattens the type's supported members, in sorted order,
 * into MemberData entries whose DataIndex points into that sorted array. GenerateJustMockCode
 * rebuilds the array with GetMembers and reads members back by that index, so both calls must get
 * the same variable and location. Each selected entry goes to a method, setter or getter
 * generator. These build a fluent variable.Arrange(x => ...) call, a static Mock.Arrange(() =>
 * ...) call, or a Mock.NonPublic arrange for members not visible at the location. Each generator
 * ends with DoNothing or Returns and appends its statements in order to the caller's list.
 */
namespace Telerik.JustCode.Integration.JustMock {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using Telerik.JustCode.CommonLanguageModel;
	using Telerik.JustCode.CommonLanguageModel.Extensions;

	/// <summary>
	/// Helper class containing the logic to generate statements for arranging a mock based on its generic type.
	/// </summary>
	internal static class ArrangeMockCommandHelper {
		/// <summary>
		/// Builds one entry per method and one per listed property accessor, so a property with a
		/// getter and a visible setter yields two entries that share the same DataIndex.
		/// </summary>
		internal static List<MemberData> CreateMemberInfo(IVariableDeclaration variable, IConstruct location) {
			var list = new List<MemberData>();
			var members = GetMembers(variable, location);
			for (int i = 0; i < members.Length; i++) {
				var pair = members[i];
				if (pair.Key.Is<IMethodDeclaration>()) {
					var method = pair.Key.As<IMethodDeclaration>();
					// The display text joins return type, member name (prefixed with the interface
					// name for explicit implementations), type parameter text and parameter text,
					// e.g. "int Compute<T>(T value)".
					string display = string.Format("{0} {1}{2}{3}", method.TypeName.Type.Name, GetMemberName(method), method.TypeParameters.Text, method.Parameters.Text);
					// i is the position in the sorted member array, and GenerateJustMockCode later
					// uses it to find this member again; the class depth feeds MembersCastInfo.
					list.Add(new MemberData(pair.Key, display, pair.Value, GetClassDepth(pair.Value), i, MemberData.Kind.Method));
				} else if (pair.Key.Is<IPropertyDeclaration>()) {
					var prop = pair.Key.As<IPropertyDeclaration>();
					foreach (var accessor in prop.Accessors) {
						// Getters are always listed, while setters are listed only when they are
						// visible at the location.
						if (!accessor.IsGetter && !accessor.IsVisibleTo(location)) {
							continue;
						}
						string display = string.Format("{0} {1} {2};", prop.TypeName.Type.Name, GetMemberName(prop), accessor.IsGetter ? "get" : "set");
						list.Add(new MemberData(pair.Key, display, pair.Value, GetClassDepth(pair.Value), i, accessor.IsGetter ? MemberData.Kind.PropertyGetter : MemberData.Kind.PropertySetter));
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Adds the Telerik.JustMock using, plus Telerik.JustMock.Helpers when fluent syntax is on,
		/// because the fluent variable.Arrange calls need it.
		/// </summary>
		internal static void GenerateJustMockUsingsIfNeeded(IVariableDeclaration variable, bool useFluentSyntax) {
			variable.AddUsingDirectiveIfNeeded("Telerik", "JustMock");
			if (useFluentSyntax) {
				variable.AddUsingDirectiveIfNeeded("Telerik.JustMock", "Helpers");
			}
		}

		/// <summary>
		/// Emits statements only for entries with ShouldArrange set, but builds the cast
		/// information from every entry in the list, so unselected members still decide whether a
		/// cast is needed.
		/// </summary>
		internal static void GenerateJustMockCode(List<IStatement> statements, IConstruct location, IVariableDeclaration variable, List<MemberData> methods, bool useFluentSyntax, UniqueIdentifierNames names) {
			MembersCastInfo properties = new MembersCastInfo(methods);
			var members = GetMembers(variable, location);
			var first = false;
			foreach (var method in methods) {
				if (!method.ShouldArrange) {
					continue;
				}

				// DataIndex is only valid because GetMembers returns the same order here as it did
				// in CreateMemberInfo.
				var member = members[method.DataIndex];
				var memberDec = member.Key;
				var castType = variable.Language.None<ITypeName>();
				var typeToCast = member.Value;
				// A cast is emitted only when the member is declared on a type other than the
				// variable's own type and an entry with the same FullName exists on a deeper
				// class. For example, Foo declared at depth 2 and again at depth 3 makes the
				// depth-2 entry use a cast to its base type.
				if (!typeToCast.Equals(variable.Type.As<IDeclaredType>().WithCanonicTypeArguments) && properties.IsCastToBaseClassRequired(method)) {
					// For a generic declaring type, its type parameters are replaced by the
					// arguments of the variable's type, so the cast names a closed type.
					castType = variable.Language.TypeName(typeToCast.TypeArguments.Count() > 0 ? variable.Type.As<IClassType>().ReplaceParameterTypesIn(typeToCast) : typeToCast);
				}

				switch (method.MemeberKind) {
				case MemberData.Kind.Method:
					var methodDeclaration = memberDec.As<IMethodDeclaration>();
					// Only the first generic method that gets generated is passed chain = true;
					// after that the first flag stays set and later generic methods get false.
					bool chain = !first && methodDeclaration.TypeParameters.TypeParameters.Any();
					GenerateMethod(statements, location, methodDeclaration, useFluentSyntax, variable, castType, names, chain);
					if (chain) {
						first = true;
					}
					break;
				case MemberData.Kind.PropertySetter:
					GeneratePropertySetter(statements, useFluentSyntax, variable, memberDec.As<IPropertyDeclaration>(), names, castType);
					break;
				case MemberData.Kind.PropertyGetter:
					GeneratePropertyGetter(statements, location, useFluentSyntax, variable, memberDec.As<IPropertyDeclaration>(), names, castType);
					break;
				}
			}
		}

		/// <summary>
		/// Accepts non-static methods and properties that are not declared on System.Object. For
		/// methods, the return type and every parameter type must be visible at the location; for
		/// properties, the property type must be visible.
		/// </summary>
		private static bool IsSupportedMember(IMemberDeclaration member, IClassType classType, IConstruct location) {
			bool condition =
				!member.IsStatic() &&
				(member.Is<IMethodDeclaration>() || member.Is<IPropertyDeclaration>()) &&
				!classType.Is("System.Object");

			if (condition) {
				if (member.Is<IMethodDeclaration>()) {
					var method = member.As<IMethodDeclaration>();
					condition = method.TypeName.Type.IsVisibleTo(location);
					if (condition) {
						foreach (var param in method.Parameters.Parameters) {
							if (!param.Type.IsVisibleTo(location)) {
								condition = false;
								break;
							}
						}
					}
				} else if (member.Is<IPropertyDeclaration>()) {
					var property = member.As<IPropertyDeclaration>();
					condition = property.TypeName.Type.IsVisibleTo(location);
				}
			}

			return condition;
		}

		/// <summary>
		/// Orders members for display and indexing. Deeper declaring classes come first, then
		/// members by name, then by access (public, internal, protected, private), and finally by
		/// source position, which makes the order stable.
		/// </summary>
		class MemberComparer : IComparer<KeyValuePair<IMemberDeclaration, IClassType>> {
			enum Access {
				Public = 0,
				Internal = 1,
				Protected = 2,
				Private = 3,
			}

			private int GetAccessIndex(IMemberDeclaration declaration) {
				Access access;
				if (declaration.IsPublic()) {
					access = Access.Public;
				} else if (declaration.IsInternal()) {
					access = Access.Internal;
				} else if (declaration.IsProtected()) {
					access = Access.Protected;
				} else {
					access = Access.Private;
				}
				return (int)access;
			}

			public int Compare(KeyValuePair<IMemberDeclaration, IClassType> x, KeyValuePair<IMemberDeclaration, IClassType> y) {
				// Subtracting x's depth from y's puts deeper classes first: a member at depth 3
				// against one at depth 2 gives 2 - 3 = -1, so the depth-3 member sorts earlier.
				var diff = GetClassDepth(y.Value) - GetClassDepth(x.Value);
				if (diff == 0) {
					// string.CompareTo compares with the current culture, and explicit interface
					// implementations are compared under their "Interface.Name" form.
					diff = GetMemberName(x.Key).CompareTo(GetMemberName(y.Key));
					if (diff == 0) {
						diff = GetAccessIndex(x.Key) - GetAccessIndex(y.Key);
						if (diff == 0) {
							// Overloads with the same name and access fall back to their order in
							// source, so the index stays the same across calls.
							var forComparison = x.Key.CodeSpan.StartLocation;
							diff = forComparison.CompareTo(y.Key.CodeSpan.StartLocation);
						}
					}
				}
				return diff;
			}
		}

		/// <summary>
		/// Counts the class itself together with all its supertypes. This count is the depth used
		/// for sorting and for deciding casts.
		/// </summary>
		private static int GetClassDepth(IClassType classType) {
			return classType.AllSuperTypesIncludingThis.Count();
		}

		/// <summary>
		/// Explicit interface implementations get the interface's short name as a prefix, e.g.
		/// "IDisposable.Dispose". All other members use their plain identifier.
		/// </summary>
		private static string GetMemberName(IMemberDeclaration member) {
			if (member.Is<IMethodDeclaration>()) {
				var methodDeclaration = member.As<IMethodDeclaration>();
				if (methodDeclaration.IsExplicitInterfaceImplementation) {
					return string.Format("{0}.{1}", methodDeclaration.ImplementedInterface.Type.Name, methodDeclaration.Identifier.Name);
				}
			} else if (member.Is<IPropertyDeclaration>()) {
				var propertyDeclaration = member.As<IPropertyDeclaration>();
				if (propertyDeclaration.IsExplicitInterfaceImplementation) {
					return string.Format("{0}.{1}", propertyDeclaration.ImplementedInterface.Type.Name, propertyDeclaration.Identifier.Name);
				}
			}

			return member.Identifier.Name;
		}

		/// <summary>
		/// Keeps only supported members and sorts them with MemberComparer. The result is
		/// recomputed on each call rather than stored.
		/// </summary>
		private static KeyValuePair<IMemberDeclaration, IClassType>[] GetMembers(IVariableDeclaration variable, IConstruct location) {
			return variable.Type.As<IClassType>().AllMembers.Where(x => IsSupportedMember(x.Key, x.Value, location)).Select(k => k).OrderBy(k => k, new MemberComparer()).ToArray();
		}

		/// <summary>
		/// Records, for each member FullName, the deepest class depth at which any listed entry
		/// with that name appears.
		/// </summary>
		class MembersCastInfo {
			readonly Dictionary<string, int> allMethods = new Dictionary<string, int>();

			internal MembersCastInfo(List<MemberData> methods) {
				foreach (var method in methods) {
					if (!allMethods.ContainsKey(method.FullName)) {
						allMethods.Add(method.FullName, method.ClassDepth);
					} else if (allMethods[method.FullName] < method.ClassDepth) {
						allMethods[method.FullName] = method.ClassDepth;
					}
				}
			}

			/// <summary>
			/// Returns true when a deeper class in the list has a member with the same FullName.
			/// The lookup assumes the entry was among those passed to the constructor.
			/// </summary>
			internal bool IsCastToBaseClassRequired(MemberData method) {
				return allMethods[method.FullName] > method.ClassDepth;
			}
		}

		/// <summary>
		/// Returns true only when the type exists, has a primary declaration, and that
		/// declaration's file comes from the assembly named mscorlib, compared case-insensitively.
		/// </summary>
		private static bool IsMsCorlibType(IClassType type) {
			return type.Exists && type.PrimaryClassDeclaration.Exists && type.PrimaryClassDeclaration.FileModel.AssemblyName.Equals("mscorlib", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Emits a setter arrangement that assigns an argument matcher of the property's type and
		/// ends with DoNothing().
		/// </summary>
		private static void GeneratePropertySetter(List<IStatement> statement, bool useFluentSyntax, IVariableDeclaration variable, IPropertyDeclaration propertyDeclaration, UniqueIdentifierNames names, ITypeName castType) {
			var language = variable.Language;
			// In fluent mode, a unique "x" is reserved here and names.Current later reuses it as
			// the lambda parameter. That only works if no other name is reserved in between.
			IExpression caller = language.VariableAccess(useFluentSyntax ? language.Identifier(names.MakeVariableUniqueInScope("x")) : variable.Identifier);
			if (castType.Exists) {
				caller = language.CastExpression(castType, caller);
			}
			// The property type has the mock type's generic parameters replaced, so the matcher
			// names a closed type.
			var typeName = language.TypeName(variable.Type.As<IClassType>().ReplaceParameterTypesIn(propertyDeclaration.TypeName.Type));
			// The fluent form produces mock.ArrangeSet((T x) => x.Prop = matcher). The lambda's
			// parameter is typed as the variable's type, not as the cast type.
			if (useFluentSyntax) {
				var result = language.LambdaExpression(
				language.Parameters(language.Parameter(language.TypeName(variable.Type), language.Identifier(names.Current))), language.None<IBlock>(),
				language.Assignment(language.MethodInvocation(caller, propertyDeclaration.Identifier, language.None<IArguments>()), GeneratePublicArgType(typeName, language)));
				result.Type = variable.FullyQualifiedTypeAtThisLocation("System.Action");
				caller = language.MethodInvocation(language.VariableAccess(variable.Identifier), language.Identifier("ArrangeSet"), language.None<ITypeArguments>(), language.Arguments(language.Argument(result)));
			}
			else {
				// The static form produces Mock.ArrangeSet(() => mock.Prop = matcher), typed as
				// System.Action.
				var expression = language.LambdaExpression(
					language.Parameters(), language.None<IBlock>(),
					language.Assignment(language.MethodInvocation(caller, propertyDeclaration.Identifier, language.None<IArguments>()), GeneratePublicArgType(typeName, language)));
				expression.Type = variable.FullyQualifiedTypeAtThisLocation("System.Action");

				caller = language.StaticMethodInvocation(language.SimpleTypeName(language.Identifier("Mock"), language.None<ITypeArguments>()), language.Identifier("ArrangeSet"), language.None<ITypeArguments>(), language.Arguments(language.Argument(expression)));
			}

			var arrangeSet = language.MethodInvocation(caller, language.Identifier("DoNothing"), language.Arguments());
			statement.Add(language.ExpressionStatement(arrangeSet));
		}

		/// <summary>
		/// Picks a public or non-public getter arrangement and then appends a Returns statement. No
		/// chain type is passed, because properties have no type parameters.
		/// </summary>
		private static void GeneratePropertyGetter(List<IStatement> statement, IConstruct location, bool useFluentSyntax, IVariableDeclaration variable, IPropertyDeclaration propertyDeclaration, UniqueIdentifierNames names, ITypeName castType) {
			var language = variable.Language;
			IExpression expression;
			// An explicit interface property is arranged through a cast to the interface when that
			// interface is visible at the location. Otherwise it is arranged non-publicly by the
			// interface-qualified name.
			if (propertyDeclaration.IsExplicitInterfaceImplementation) {
				if (propertyDeclaration.ImplementedInterface.Type.IsVisibleTo(location)) {
					expression = GeneratePublicPropertyGetter(propertyDeclaration, variable, useFluentSyntax, names, language.TypeName(variable.Type.As<IClassType>().ReplaceParameterTypesIn(propertyDeclaration.ImplementedInterface.Type)));
				} else {
					expression = GeneratePrivatePropertyGetter(propertyDeclaration, variable, language.TypeName(variable.Type.As<IClassType>().ReplaceParameterTypesIn(propertyDeclaration.ImplementedInterface.Type)));
				}
			} else if (!propertyDeclaration.Getter().IsVisibleTo(location)) {
				expression = GeneratePrivatePropertyGetter(propertyDeclaration, variable, castType);
			} else {
				expression = GeneratePublicPropertyGetter(propertyDeclaration, variable, useFluentSyntax, names, castType);
			}
			GenerateReturnStatement(statement, propertyDeclaration.Identifier, variable, propertyDeclaration.TypeName, language, expression, names, variable.SolutionModel.NoneType<IType>());
		}

		/// <summary>
		/// Produces Mock.NonPublic.Arrange&lt;T&gt;(mock, "Name"), where T is the property type
		/// with the mock's type parameters substituted. A non-empty interfaceType turns the name
		/// into "Full.Interface.Name.Prop".
		/// </summary>
		private static IExpression GeneratePrivatePropertyGetter(IPropertyDeclaration propertyDeclaration, IVariableDeclaration variable, ITypeName interfaceType) {
			var language = variable.Language;
			var methodName = propertyDeclaration.Identifier.Name;
			if (interfaceType.Exists) {
				methodName = string.Format("{0}.{1}", interfaceType.Type.FullName, propertyDeclaration.Identifier.Name);
			}

			var caller = language.StaticMethodInvocation(language.SimpleTypeName(language.Identifier("Mock"), language.None<ITypeArguments>()), language.Identifier("NonPublic"), language.None<ITypeArguments>(), language.None<IArguments>());

			var type = variable.Type.As<IClassType>().ReplaceParameterTypesIn(propertyDeclaration.TypeName.Type);
			return language.MethodInvocation(caller, language.Identifier("Arrange"), language.TypeArguments(language.TypeName(type)), language.Arguments(
				language.Argument(language.VariableAccess(variable.Identifier)),
				language.Argument(language.StringLiteral(methodName))));
		}

		/// <summary>
		/// Builds the public getter arrangement but returns the expression without a statement, so
		/// GeneratePropertyGetter can add Returns to it.
		/// </summary>
		private static IExpression GeneratePublicPropertyGetter(IPropertyDeclaration propertyDeclaration, IVariableDeclaration variable, bool useFluentSyntax, UniqueIdentifierNames names, ITypeName castType) {
			var language = variable.Language;
			IExpression caller = language.VariableAccess(useFluentSyntax ? language.Identifier(names.MakeVariableUniqueInScope("x")) : variable.Identifier);
			if (castType.Exists) {
				caller = language.CastExpression(castType, caller);
			}
			// The fluent form becomes mock.Arrange((T x) => x.Prop), and the static form becomes
			// Mock.Arrange(() => mock.Prop). Both lambdas are typed as System.Func, because a
			// property type is never void.
			if (useFluentSyntax) {
				var result = language.LambdaExpression(
					language.Parameters(language.Parameter(language.TypeName(variable.Type), language.Identifier(names.Current))), language.None<IBlock>(),
					language.MethodInvocation(caller, propertyDeclaration.Identifier, language.None<IArguments>()));
				result.Type = GetLambdaExpressionType(variable, propertyDeclaration.TypeName);
				caller = language.MethodInvocation(language.VariableAccess(variable.Identifier), language.Identifier("Arrange"), language.None<ITypeArguments>(), language.Arguments(language.Argument(result)));
			} else {
				var result = language.LambdaExpression(
					language.Parameters(), language.None<IBlock>(),
					language.MethodInvocation(caller, propertyDeclaration.Identifier, language.None<IArguments>()));
				result.Type = GetLambdaExpressionType(variable, propertyDeclaration.TypeName);

				caller = language.StaticMethodInvocation(language.SimpleTypeName(language.Identifier("Mock"), language.None<ITypeArguments>()), language.Identifier("Arrange"), language.None<ITypeArguments>(), language.Arguments(language.Argument(result)));
			}


			return caller;
		}

		/// <summary>
		/// Builds the arrangement for one method. Locals for ref and out parameters are added
		/// first, then the arrange call. The call ends with DoNothing for void methods or Returns
		/// for any other return type.
		/// </summary>
		private static void GenerateMethod(List<IStatement> statement, IConstruct location, IMethodDeclaration methodDeclaration, bool useFluentSyntax, IVariableDeclaration variable, ITypeName castType, UniqueIdentifierNames names, bool chain) {
			var language = variable.Language;
			var languagedTypeArguments = new List<ITypeName>();
			var chainType = variable.SolutionModel.NoneType<IType>();

			// When chain is set, only the first type parameter has Chain called on it, and it is
			// recorded as chainType. Later parameters and return types that equal it are marked
			// the same way.
			foreach (var typeArgument in methodDeclaration.TypeParameters.TypeParameters) {
				var typeName = language.TypeName(typeArgument.Type);
				languagedTypeArguments.Add(typeName);
				if (chain && !chainType.Exists) {
					typeName.Chain();
					chainType = typeName.Type;
				}
			}

			var arguments = new List<IArgument>();
			// Each parameter type has the mock type's generic parameters substituted, and a second
			// TypeName of the same type is kept for default values.
			foreach (var parameter in methodDeclaration.Parameters.Parameters) {
				var replacedParameterType = language.TypeName(variable.Type.As<IClassType>().ReplaceParameterTypesIn(parameter.Type));
				var typeName = language.TypeName(replacedParameterType.Type);
				if (chain && replacedParameterType.Type.Equals(chainType)) {
					replacedParameterType.Chain();
					typeName.Chain();
				}
				var varDeclaration = language.None<IVariableDeclaration>();
				// A ref or out parameter gets its own local, named from the parameter and made
				// unique in scope, with a default initial value ("" for strings). The local is
				// added to the statements before the arrangement so the call can refer to it.
				if (parameter.IsRef || parameter.IsOut) {
					varDeclaration = language.Variable(replacedParameterType, language.Identifier(names.MakeVariableUniqueInScope(parameter.Identifier.Name, true)), DefaultValueOrNull(typeName, language));
					statement.Add(varDeclaration);
				}

				// A member counts as publicly reachable if it is visible itself, or if it is an
				// explicit implementation whose interface is visible. Only then are Arg matchers
				// used; otherwise ArgExpr matchers are used.
				if (methodDeclaration.IsVisibleTo(location) || methodDeclaration.IsExplicitInterfaceImplementation && methodDeclaration.ImplementedInterface.Type.IsVisibleTo(location)) {
					arguments.Add(GeneratePublicArgument(parameter, replacedParameterType, varDeclaration));
				} else {
					arguments.Add(GenerateNonPublicArgument(parameter, replacedParameterType, varDeclaration));
				}
			}

			// The caller is chosen with the same rules as property getters: a visible explicit
			// interface gets a cast to that interface, an invisible one is called by its qualified
			// name, and other members follow their own visibility.
			IExpression caller;
			if (methodDeclaration.IsExplicitInterfaceImplementation) {
				if (methodDeclaration.ImplementedInterface.Type.IsVisibleTo(location)) {
					caller = GeneratePublicMethodMock(useFluentSyntax, variable, methodDeclaration, arguments, languagedTypeArguments, names, language.TypeName(variable.Type.As<IClassType>().ReplaceParameterTypesIn(methodDeclaration.ImplementedInterface.Type)));
				} else {
					caller = GeneratePrivateMethodMock(variable, methodDeclaration, arguments, language.TypeName(variable.Type.As<IClassType>().ReplaceParameterTypesIn(methodDeclaration.ImplementedInterface.Type)));
				}
			} else if (!methodDeclaration.IsVisibleTo(location)) {
				caller = GeneratePrivateMethodMock(variable, methodDeclaration, arguments, castType);
			} else {
				caller = GeneratePublicMethodMock(useFluentSyntax, variable, methodDeclaration, arguments, languagedTypeArguments, names, castType);
			}

			if (methodDeclaration.TypeName.Type.IsVoid) {
				var invocation = language.MethodInvocation(caller, language.Identifier("DoNothing"), language.Arguments());
				statement.Add(language.ExpressionStatement(invocation));
			} else {
				GenerateReturnStatement(statement, methodDeclaration.Identifier, variable, methodDeclaration.TypeName, language, caller, names, chainType);
			}
		}

		/// <summary>
		/// Produces ArgExpr.Ref(local), ArgExpr.Out(local) or ArgExpr.IsAny&lt;T&gt;(). The local
		/// is passed only when one was declared for a ref or out parameter.
		/// </summary>
		private static IArgument GenerateNonPublicArgument(IParameter parameter, ITypeName replacedParameterType, IVariableDeclaration varDeclaration) {
			var language = varDeclaration.Language;

			ITypeArguments variableGenericTypes;
			string nonPublicMethodName;
			if (parameter.IsRef) {
				nonPublicMethodName = "Ref";
				variableGenericTypes = language.None<ITypeArguments>();
			} else if (parameter.IsOut) {
				nonPublicMethodName = "Out";
				variableGenericTypes = language.None<ITypeArguments>();
			} else {
				nonPublicMethodName = "IsAny";
				variableGenericTypes = language.TypeArguments(replacedParameterType);
			}
			var variableArguments = varDeclaration.Exists ? language.Arguments(language.Argument(language.VariableAccess(varDeclaration.Identifier))) : language.Arguments();
			return language.Argument(
				language.StaticMethodInvocation(language.SimpleTypeName(language.Identifier("ArgExpr"), language.None<ITypeArguments>()), language.Identifier(nonPublicMethodName), variableGenericTypes, variableArguments));
		}

		/// <summary>
		/// A ref or out parameter passes its local with the matching modifier; any other parameter
		/// passes a type-based Arg matcher.
		/// </summary>
		private static IArgument GeneratePublicArgument(IParameter parameter, ITypeName replacedParameterType, IVariableDeclaration varDeclaration) {
			var language = varDeclaration.Language;

			IExpression argument = language.None<IExpression>();
			if (varDeclaration.Exists) {
				argument = language.VariableAccess(varDeclaration.Identifier);
			} else {
				argument = GeneratePublicArgType(replacedParameterType, language);
			}

			return language.Argument(parameter.IsRef, parameter.IsOut, language.None<IIdentifier>(), argument);
		}

		/// <summary>
		/// Matches the exact type name text. For example, "int" gives Arg.AnyInt, while a name not
		/// in the list, such as List&lt;int&gt;, gives Arg.IsAny&lt;List&lt;int&gt;&gt;().
		/// </summary>
		private static IExpression GeneratePublicArgType(ITypeName typeName, IConstructLanguage language) {
			IExpression argExpr = language.None<IExpression>();
			string methodName = null;
			switch (typeName.Type.Name) {
			case "bool":
				methodName = "AnyBool";
				break;
			case "char":
				methodName = "AnyChar";
				break;
			case "decimal":
				methodName = "AnyDecimal";
				break;
			case "double":
				methodName = "AnyDouble";
				break;
			case "float":
				methodName = "AnyFloat";
				break;
			case "Guid":
				methodName = "AnyGuid";
				break;
			case "int":
				methodName = "AnyInt";
				break;
			case "long":
				methodName = "AnyLong";
				break;
			case "object":
				methodName = "AnyObject";
				break;
			case "short":
				methodName = "AnyShort";
				break;
			case "string":
				methodName = "AnyString";
				break;
			}
			if (methodName != null) {
				argExpr = language.StaticMethodInvocation(language.SimpleTypeName(language.Identifier("Arg"), language.None<ITypeArguments>()), language.Identifier(methodName), language.None<ITypeArguments>(), language.None<IArguments>());
			}
			else {
				argExpr = language.StaticMethodInvocation(language.SimpleTypeName(language.Identifier("Arg"), language.None<ITypeArguments>()), language.Identifier("IsAny"), language.TypeArguments(typeName), language.Arguments());
			}

			return argExpr;
		}

		/// <summary>
		/// Strings start as an empty literal instead of null. Every other type uses the language's
		/// default-or-null value.
		/// </summary>
		private static IExpression DefaultValueOrNull(ITypeName typeName, IConstructLanguage language) {
			if (typeName.Type.Is("System.String")) {
				return language.StringLiteral(string.Empty);
			}

			return language.DefaultValueOrNull(typeName);
		}

		/// <summary>
		/// Strings give an empty literal, value types give the language's default-or-null value,
		/// and all other types give the language's DefaultValue.
		/// </summary>
		private static IExpression DefaultValueOrEmpty(IType type, IConstructLanguage language) {
			if (type.Is("System.String")) {
				return language.StringLiteral(string.Empty);
			}

			if (type.IsValueType) {
				return language.DefaultValueOrNull(type);
			}

			return language.DefaultValue(type);
		}

		/// <summary>
		/// Appends .Returns(value) to the arrangement. Value types and mscorlib classes return a
		/// default value; any other type first declares a local created with Mock.Create&lt;T&gt;()
		/// and returns that local.
		/// </summary>
		private static void GenerateReturnStatement(List<IStatement> statement, IIdentifier identifier, IVariableDeclaration variable, ITypeName typeName, IConstructLanguage language, IExpression expression, UniqueIdentifierNames names, IType chainType) {
			var replacedTypeName = language.TypeName(variable.Type.As<IClassType>().ReplaceParameterTypesIn(typeName.Type));
			var typeNameToIngnoreNullable = language.TypeName(replacedTypeName.Type);
			// The comparison uses the declared type before substitution, so a return type equal to
			// the chained type parameter is marked as well.
			if (chainType.Exists && chainType.Equals(typeName.Type)) {
				replacedTypeName.Chain();
				typeNameToIngnoreNullable.Chain();
			}
			IExpression defaultValue;
			if (replacedTypeName.Type.IsValueType || IsMsCorlibType(replacedTypeName.Type.As<IClassType>())) {
				defaultValue = DefaultValueOrEmpty(replacedTypeName.Type, language);
			} else {
				var mock = language.SimpleTypeName(language.Identifier("Mock"), language.None<ITypeArguments>());
				var createMethod = language.StaticMethodInvocation(mock, language.Identifier("Create"), language.TypeArguments(typeNameToIngnoreNullable), language.Arguments(Enumerable.Empty<IArgument>()));
				// The local's name is "expected" plus the member name, made unique. For example,
				// GetRepository gives expectedGetRepository, declared before the Returns statement
				// that uses it.
				var mockVariable = language.Variable(replacedTypeName, language.Identifier(names.MakeVariableUniqueInScope("expected" + identifier.Name, true)), createMethod);

				statement.Add(mockVariable);
				defaultValue = language.VariableAccess(mockVariable.Identifier);
			}
			var statementCall = language.MethodInvocation(expression, language.Identifier("Returns"), language.Arguments(language.Argument(defaultValue)));
			statement.Add(language.ExpressionStatement(statementCall));
		}

		/// <summary>
		/// Produces Mock.NonPublic.Arrange&lt;TReturn&gt;(mock, "Name", matchers...). For void
		/// methods the type argument is left out.
		/// </summary>
		private static IExpression GeneratePrivateMethodMock(IVariableDeclaration variable, IMethodDeclaration method, List<IArgument> arguments, ITypeName interfaceType) {
			var language = variable.Language;
			var methodName = method.Identifier.Name;
			if (interfaceType.Exists) {
				methodName = string.Format("{0}.{1}", interfaceType.Type.FullName, method.Identifier.Name);
			}

			// The two inserts at index 0 leave the variable first and the name second. They change
			// the caller's argument list in place.
			arguments.Insert(0, language.Argument(language.StringLiteral(methodName)));
			arguments.Insert(0, language.Argument(language.VariableAccess(variable.Identifier)));

			var caller = language.StaticMethodInvocation(language.SimpleTypeName(language.Identifier("Mock"), language.None<ITypeArguments>()), language.Identifier("NonPublic"), language.None<ITypeArguments>(), language.None<IArguments>());

			var type = variable.Type.As<IClassType>().ReplaceParameterTypesIn(method.TypeName.Type);
			var typeArguments = method.TypeName.Type.IsVoid ? language.None<ITypeArguments>() : language.TypeArguments(language.TypeName(type));
			caller = language.MethodInvocation(caller, language.Identifier("Arrange"), typeArguments, language.Arguments(arguments));
			return caller;
		}

		/// <summary>
		/// Builds mock.Arrange((T x) =&gt; x.Method&lt;...&gt;(args)) in fluent mode, or
		/// Mock.Arrange(() =&gt; mock.Method&lt;...&gt;(args)) otherwise, with the method's type
		/// arguments passed on.
		/// </summary>
		private static IExpression GeneratePublicMethodMock(bool useFluentSyntax, IVariableDeclaration variable, IMethodDeclaration method, List<IArgument> arguments, List<ITypeName> languagedTypeArguments, UniqueIdentifierNames names, ITypeName castType) {
			var language = variable.Language;
			IExpression caller = language.VariableAccess(useFluentSyntax ? language.Identifier(names.MakeVariableUniqueInScope("x")) : variable.Identifier);
			if (castType.Exists) {
				caller = language.CastExpression(castType, caller);
			}
			if (useFluentSyntax) {
				var result = language.LambdaExpression(
					language.Parameters(language.Parameter(language.TypeName(variable.Type), language.Identifier(names.Current))), language.None<IBlock>(),
					language.MethodInvocation(caller, method.Identifier, language.TypeArguments(languagedTypeArguments), language.Arguments(arguments)));
				result.Type = GetLambdaExpressionType(variable, method.TypeName);
				caller = language.MethodInvocation(language.VariableAccess(variable.Identifier), language.Identifier("Arrange"), language.None<ITypeArguments>(), language.Arguments(language.Argument(result)));
			} else {
				var result = language.LambdaExpression(
					language.Parameters(), language.None<IBlock>(),
					language.MethodInvocation(caller, method.Identifier, language.TypeArguments(languagedTypeArguments), language.Arguments(arguments)));
				result.Type = GetLambdaExpressionType(variable, method.TypeName);

				caller = language.StaticMethodInvocation(language.SimpleTypeName(language.Identifier("Mock"), language.None<ITypeArguments>()), language.Identifier("Arrange"), language.None<ITypeArguments>(), language.Arguments(language.Argument(result)));
			}

			return caller;
		}

		/// <summary>
		/// Void members get System.Action and all others get System.Func, resolved as the fully
		/// qualified type at the variable's location.
		/// </summary>
		private static IType GetLambdaExpressionType(IVariableDeclaration variable, ITypeName typeName) {
			return typeName.Type.IsVoid ? variable.FullyQualifiedTypeAtThisLocation("System.Action") : variable.FullyQualifiedTypeAtThisLocation("System.Func");
		}
	}
}
