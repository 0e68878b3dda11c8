/*
 * Redirects data contract deserialization of one configured type to a surrogate type. After the
 * serializer has read the surrogate, it turns that object back into the configured type. It does
 * this by calling the configured type's non-public instance constructor that takes the surrogate
 * object. Every other type passes through both steps unchanged.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Telerik.JustCode.Settings
{
    internal class FallbackDeserializationSurrogate : IDataContractSurrogate
    {
        /// <summary>
        /// Pairs the type being deserialized with its surrogate type; both type comparisons in this
        /// class read it.
        /// </summary>
        private readonly DeserialzationTypeInfo typeInfo;

        public FallbackDeserializationSurrogate(DeserialzationTypeInfo typeInfo)
        {
            this.typeInfo = typeInfo;
        }

        /// <summary>
        /// The serializer calls this to choose the contract type: the configured type is read as
        /// its surrogate type, and any other type is returned as is.
        /// </summary>
        public Type GetDataContractType(Type type)
        {
            if (type == typeInfo.TypeToDeserialize)
            {
                return typeInfo.SurrogateType;
            }
            return type;
        }

        public object GetObjectToSerialize(object obj, Type targetType)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// For the configured target type, this looks up a non-public instance constructor whose
        /// single parameter matches the runtime type of the deserialized surrogate, then invokes it
        /// with that object. The constructor must exist, because the lookup result is invoked
        /// directly.
        /// </summary>
        public object GetDeserializedObject(object obj, Type targetType)
        {
            if (targetType == typeInfo.TypeToDeserialize)
            {
                return (targetType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic,
                                                  null,
                                                  new[] { obj.GetType() },
                                                  new ParameterModifier[1])).Invoke(new[] { obj });
            }

            return obj;
        }

        public object GetCustomDataToExport(MemberInfo memberInfo, Type dataContractType)
        {
            throw new NotImplementedException();
        }

        public object GetCustomDataToExport(Type clrType, Type dataContractType)
        {
            throw new NotImplementedException();
        }

        public void GetKnownCustomDataTypes(System.Collections.ObjectModel.Collection<Type> customDataTypes)
        {
            throw new NotImplementedException();
        }

        public Type GetReferencedTypeOnImport(string typeName, string typeNamespace, object customData)
        {
            throw new NotImplementedException();
        }

        public System.CodeDom.CodeTypeDeclaration ProcessImportedType(System.CodeDom.CodeTypeDeclaration typeDeclaration, System.CodeDom.CodeCompileUnit compileUnit)
        {
            throw new NotImplementedException();
        }
    }
}
