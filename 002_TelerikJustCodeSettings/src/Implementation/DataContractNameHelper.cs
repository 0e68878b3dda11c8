/*
 * Returns the Name set on a type's own DataContract attribute, or the CLR type name when the
 * attribute is absent or its Name is null or empty. Inherited attributes are not consulted.
 */
using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.Settings.Implementation
{
    internal static class DataContractNameHelper
    {
        public static string GetDataContractName(Type type)
        {
            var attr = type.GetCustomAttributes(typeof(DataContractAttribute), false);

            if(attr.Length > 0)
            {
                var dco = (DataContractAttribute)attr[0];

                if(!string.IsNullOrEmpty(dco.Name))
                {
                    return dco.Name;
                }                
            }
            
            return type.Name;
        }            
    }
}
