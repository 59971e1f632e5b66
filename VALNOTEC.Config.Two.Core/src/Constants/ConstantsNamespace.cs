namespace VALNOTEC.Config.Two.Core.Constants
{
    /// <summary>
    /// PartitionTransmitterViewModel imports this namespace without taking anything from it, so it
    /// only has to exist. The constants themselves are VALNOTEC.Config.Two.Core.ViewModels.Constants
    /// and VALNOTEC.Config.Two.Core.Services.Constants.
    /// </summary>
    internal static class ConstantsNamespace
    {
    }
}
