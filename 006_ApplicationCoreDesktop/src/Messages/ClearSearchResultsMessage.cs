using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Desktop.Messages
{
    /// <summary>
    /// Asks the main view to close the search results. Declared here, under the shell's messages
    /// namespace, because a 006 behaviour publishes it.
    /// </summary>
    public class ClearSearchResultsMessage : MvxMessage
    {
        public ClearSearchResultsMessage(object sender)
            : base(sender)
        {
        }
    }
}
