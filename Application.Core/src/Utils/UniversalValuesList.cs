namespace Application.Core.Utils
{
    /// <summary>
    /// Base of the classes that list UniversalValue members as public static fields (e.g. the
    /// connection steps).
    /// </summary>
    public class UniversalValuesList
    {
    }
}
