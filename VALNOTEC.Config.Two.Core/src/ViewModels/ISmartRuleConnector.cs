namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface ISmartRuleConnector<T>
    {
        /// <summary>
        /// Get-only, so only the implementer decides which connector is exposed.
        /// </summary>
        T Connector { get; }
    }
}
