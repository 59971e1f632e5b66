namespace Application.Core.Domain.Inputs
{
    /// <summary>
    /// Detector that can report every violation instead of limiting how often it alarms.
    /// </summary>
    public interface IDetectorWithFrequentAlarms
    {
        bool VeryFrequentAlarms { get; set; }
    }
}
