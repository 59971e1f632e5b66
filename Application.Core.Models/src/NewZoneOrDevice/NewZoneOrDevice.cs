namespace Application.Core.Models.NewZoneOrDevice
{
    /// <summary>
    /// A zone, output or wireless device the user has just described in the add dialog, before it
    /// is added to the configuration.
    /// </summary>
    public abstract class NewZoneOrDevice
    {
        public string Name { get; set; }
    }
}
