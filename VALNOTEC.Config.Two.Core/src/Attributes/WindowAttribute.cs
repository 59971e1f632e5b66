using System;

namespace VALNOTEC.Config.Two.Core.Attributes
{
    /// <summary>
    /// Marker attribute with no members; only its presence carries meaning.
    /// </summary>
    public class WindowAttribute : Attribute
    {
        public WindowAttribute()
        {
        }
    }
}
