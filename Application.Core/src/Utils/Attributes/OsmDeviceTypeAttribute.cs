using System;
using System.Diagnostics.CodeAnalysis;

namespace Application.Core.Utils.Attributes
{
    [ExcludeFromCodeCoverage]
    public class OsmDeviceTypeAttribute : Attribute
    {
        /// <summary>
        /// Set only through the constructor; the private setter blocks later changes.
        /// </summary>
        public string Name { get; private set; }

        public OsmDeviceTypeAttribute(string name)
        {
            Name = name;
        }
    }
}
