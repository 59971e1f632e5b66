namespace Application.Core.Services
{
    /// <summary>
    /// Counts and free line numbers of the open device's inputs.
    /// </summary>
    public interface IInputService
    {
        /// <summary>
        /// Throws MissingFieldException when every wired line is taken.
        /// </summary>
        short GetAvailableWiredLineId();

        /// <summary>
        /// Throws MissingFieldException when every wireless line is taken.
        /// </summary>
        uint GetAvailableWirelessLineId();

        bool IsAvailableWirelessLine();
        int GetCurrentCountDetectors();
        int GetMaxCountDetectors();
        int GetCurrentCountDetectorsPircam();
        int GetMaxCountDetectorsPircam();
        int GetCurrentCountKeypads();
        int GetMaxCountKeypads();
        int GetCurrentCountSirens();
        int GetMaxCountSirens();
        int GetCurrentCountWired();
        int GetMaxCountWired();
    }
}
