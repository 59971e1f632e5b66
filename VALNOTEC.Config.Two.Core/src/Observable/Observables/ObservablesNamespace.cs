namespace VALNOTEC.Config.Two.Core.Observable.Observables
{
    /// <summary>
    /// WirelessKeypadViewModel imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class ObservablesNamespace
    {
    }
}
