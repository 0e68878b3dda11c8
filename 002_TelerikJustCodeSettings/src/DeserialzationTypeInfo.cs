/*
 * Pairs a type to deserialize with an optional surrogate type. Both properties are set once in a
 * constructor and are only readable afterwards.
 */
using System;
using System.Xml.Serialization;

namespace Telerik.JustCode.Settings
{
    internal class DeserialzationTypeInfo
    {
        #region Constructors

        /// <summary>
        /// The single-argument form leaves SurrogateType null.
        /// </summary>
        public DeserialzationTypeInfo(Type typeToDeserialize)
            : this(typeToDeserialize, null)
        {
        }

        public DeserialzationTypeInfo(Type typeToDeserialize, Type surrogateType)
        {
            this.SurrogateType = surrogateType;
            this.TypeToDeserialize = typeToDeserialize;
        }

        #endregion Constructors

        #region Properties

        #region TypeToDeserialize

        public Type TypeToDeserialize { get; private set; }

        #endregion TypeToDeserialize

        #region SurrogateType

        public Type SurrogateType { get; private set; }

        #endregion SurrogateType

        #endregion Properties
    }
}
