namespace Application.Core.Utils.Attributes
{
    /// <summary>
    /// Carries no data; applying it is the whole signal.
    /// </summary>
    public class DelayedAttribute : System.Attribute
    {
        public DelayedAttribute()
        {

        }
    }
}
