using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Application.Core.Utils
{
    [ExcludeFromCodeCoverage]
    public class DescriptionParametrizedAttribute : DescriptionAttribute
    {
        public string[] Data { get; }

        public DescriptionParametrizedAttribute() : this(string.Empty)
        {
        }

        public DescriptionParametrizedAttribute(string description) : this(description, new string[0])
        {
        }

        public DescriptionParametrizedAttribute(string description, params string[] data) : base(description)
        {
            Data = data;
        }
    }
}
