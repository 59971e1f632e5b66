namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface IEventsSynchronizer
    {
        void SynchronizeEvents();
        /// <summary>
        /// Exposes an integer order next to the synchronize call itself.
        /// </summary>
        int SynchronizeOrder { get; }
    }
}
