using System;

namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// Names an older settings element from which the settings type is read, through a surrogate type,
    /// when the settings file holds no element of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class FallbackXmlElementAttribute : Attribute
    {
        public FallbackXmlElementAttribute(string elementName, Type surrogateType)
        {
            this.ElementName = elementName;
            this.SurrogateType = surrogateType;
        }

        public string ElementName { get; private set; }

        public Type SurrogateType { get; private set; }
    }
}
