/*
 * Describes an NUnit test method as a serializable record that adds a data-driven flag and a fully
 * qualified name with parameter signature to TestMethodData. Create starts from
 * TestMethodData.Create, recomputes MethodName, and builds FullMethodNameWithSignature from the
 * class, the member's declaring type and each parameter. GetParameterNames renders the parameters
 * in order through GetParametersSignature. Generic types are written with a backtick and their
 * type-parameter count, and arrays with bracket suffixes. Hashing and equality add only
 * IsDataDriven, so FullMethodNameWithSignature never affects them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.NUnit
{
    [DataContract]
    public class NUnitTestMethodData : TestMethodData
    {
        [DataMember]
        public bool IsDataDriven
        {
            get;
            set;
        }

        [DataMember]
        public string FullMethodNameWithSignature
        {
            get;
            set;
        }

        /// <summary>
        /// Base hash times 23 plus the flag's hash, which is 1 for true and 0 for false.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = base.GetHashCode();

            hash = hash * 23 + IsDataDriven.GetHashCode();

            return hash;
        }

        public bool Equals(NUnitTestMethodData other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return base.Equals(other) && IsDataDriven == other.IsDataDriven;
        }

        public override bool Equals(object obj)
        {
            var other = obj as NUnitTestMethodData;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        /// <summary>
        /// Copies the class-level fields first and then derives the names below; IsDataDriven is
        /// left false for the caller.
        /// </summary>
        public static NUnitTestMethodData Create(Classtype classtype, Member method)
        {
            var nUnitTestMethodData = TestMethodData.Create(classtype, method);

            var result = new NUnitTestMethodData();
            result.MethodCodeSpan = nUnitTestMethodData.MethodCodeSpan;
            result.ClassCodeSpan = nUnitTestMethodData.ClassCodeSpan;
            result.ClassNameCodeSpan = nUnitTestMethodData.ClassNameCodeSpan;
            result.MethodNameCodeSpan = nUnitTestMethodData.MethodNameCodeSpan;
            result.FilePath = nUnitTestMethodData.FilePath;
            result.ClassName = nUnitTestMethodData.ClassName;
            result.NamespaceName = nUnitTestMethodData.NamespaceName;
            result.FullyQualifiedClassName = nUnitTestMethodData.FullyQualifiedClassName;

            // memberName keeps the plain name in the member's language for the strings built
            // below, while MethodName first takes the value of
            // GetNameWithSignatureStringIfOverloaded.
            var memberName = method.GetNameString(method.GetLanguage());
            result.MethodName = method.GetNameWithSignatureStringIfOverloaded();

            var ownerTypeName = string.Empty;
            // When the member is declared in a class other than classtype, ownerTypeName is that
            // class's name plus a backtick count if it is generic. MethodName then becomes owner
            // plus member, so a declaring class Base with one type parameter and method Run gives
            // "Base`1.Run".
            if (classtype != method.GetEnclosingClasstype())
            {
                ownerTypeName = string.Format("{0}{1}", method.GetEnclosingClasstype().GetNameString(),
                    method.GetEnclosingClasstype().GetParametertypeCount() == 0 ? string.Empty : string.Format("`{0}", method.GetEnclosingClasstype().GetParametertypeCount()));
                result.MethodName = string.Format("{0}.{1}", ownerTypeName, memberName);
            }

            var typeNamespace = classtype.GetNamespace().GetFullyQualifiedNameString();
            if (!string.IsNullOrEmpty(typeNamespace))
            {
                typeNamespace += ".";
            }

            // Joins the class name, its backtick count and the owner. For example,
            // FullyQualifiedClassName "A.Tests" with two type parameters and owner "Base`1" gives
            // "A.Tests`2.Base`1".
            var typeName = string.Format("{0}{1}{2}", 
                result.FullyQualifiedClassName,
                classtype.GetParametertypeCount() == 0 ? string.Empty : string.Format("`{0}", classtype.GetParametertypeCount()),
                ownerTypeName == string.Empty ? string.Empty : "." + ownerTypeName);
            
            // With parameters rendered as P1 and P2, the result is "typeName.Run(P1, P2)"; a
            // method with no parameters gets "typeName.Run" with no empty parentheses.
            if(method.GetParameterCount() != 0)
            {
                var parametersSignatures = GetParameterNames(method);
                result.FullMethodNameWithSignature = string.Format("{0}.{1}({2})", typeName, memberName, string.Join(", ", parametersSignatures.ToArray()));
            }
            else
            {
                result.FullMethodNameWithSignature = string.Format("{0}.{1}", typeName, memberName);
            }

            result.MethodFilePath = nUnitTestMethodData.MethodFilePath;
            result.OwnerClassName = nUnitTestMethodData.OwnerClassName;
            result.OwnerNamespaceName = nUnitTestMethodData.OwnerNamespaceName;
            result.ProjectName = nUnitTestMethodData.ProjectName;
            result.ProjectFilePath = nUnitTestMethodData.ProjectFilePath;

            return result;
        }

        public override string ToString()
        {
            return string.Format("NUnitMethodData Name:{0} IsDataDriven:{1}", MethodName, this.IsDataDriven);
        }

        /// <summary>
        /// Builds one signature per parameter, in declaration order starting from index 0.
        /// </summary>
        private static List<string> GetParameterNames(Member method)
        {
            var parameters = new List<string>();

            for (int i = 0; i < method.GetParameterCount(); i++)
            {
                var parameterName = GetParametersSignature(method.GetTypeOfParameter(i));
                parameters.Add(parameterName);
            }

            return parameters;
        }

        private static string GetParametersSignature(TypeEntity parameterType)
        {
            // If the parameter type has an enclosing class type, that class is named directly
            // further down with no generic or array suffix. Otherwise the branches handle
            // parameterized types, arrays and everything else.
            var classType = parameterType.GetEnclosingClasstype();
            var parameterTypeName = string.Empty;

            if (classType == null)
            {
                var parameterizedType = parameterType as Parameterizedtype;
                var arrayType = parameterType as Arraytype;

                // A parameterized type is named by its class plus a backtick count, and its type
                // arguments are not written; a one-parameter generic class L in namespace N
                // becomes "N.L`1".
                if (parameterizedType != null)
                {
                    classType = parameterizedType.GetClasstype();
                    parameterTypeName = classType.GetParametertypeCount() == 0 ? string.Empty : string.Format("`{0}", classType.GetParametertypeCount());
                }
                else if (arrayType != null)
                {
                    // Peels array layers one at a time, appending "[", one comma per dimension
                    // beyond the first, and "]". A rank-2 layer therefore adds "[,]", and a rank-1
                    // layer reached after it adds "[]" behind that.
                    var arraytype = parameterType;
                    while (arraytype.IsArraytype())
                    {
                        var dimentions = ((Arraytype)arraytype).GetDimension();
                        parameterTypeName += "[";
                        for (int j = 1; j < dimentions; j++)
                        {
                            parameterTypeName += ",";
                        }
                        parameterTypeName += "]";

                        arraytype = ((Arraytype)arraytype).GetElementtype();
                    }

                    // The innermost element decides the rest. A class goes on to the namespace
                    // step, a parameterized type puts its backtick count in front of the brackets
                    // ("L`1[]"), and anything else returns its fully qualified name followed by
                    // the brackets.
                    classType = arraytype as Classtype;
                    var elementParameterizedType = arraytype as Parameterizedtype;
                    if (classType == null && elementParameterizedType != null)
                    {
                        classType = elementParameterizedType.GetClasstype();
                        parameterTypeName = (classType.GetParametertypeCount() == 0 ? string.Empty : string.Format("`{0}", classType.GetParametertypeCount())) + parameterTypeName;
                    }
                    else if (classType == null)
                    {
                        return arraytype.GetFullyQualifiedNameString() + parameterTypeName;
                    }
                }
                else
                {
                    return parameterType.GetFullyQualifiedNameString();
                }
            }
            
            // A class with no namespace object returns its fully qualified name alone, without any
            // suffix collected above.
            if (classType.GetNamespace() == null)
            {
                return classType.GetFullyQualifiedNameString();
            }
            // An empty namespace adds no dot, so a class L in the global namespace with suffix
            // "[]" renders as "L[]".
            var namespaceName = classType.GetNamespace().GetFullyQualifiedNameString();
            if (!string.IsNullOrEmpty(namespaceName))
            {
                namespaceName += ".";
            }

            var parameterName = classType.GetIdentifierString();

            var fullParameterSignature = string.Format("{0}{1}{2}", namespaceName, parameterName, parameterTypeName);

            return fullParameterSignature;
        }
    }
}
