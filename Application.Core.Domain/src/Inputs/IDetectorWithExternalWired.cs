namespace Application.Core.Domain.Inputs
{
    /// <summary>
    /// Detector with a wired input of its own. ExternalWiredDetector is the zone id it reports
    /// on, -1 when the wired input is off.
    /// </summary>
    public interface IDetectorWithExternalWired
    {
        int ExternalWiredDetector { get; set; }
    }
}
