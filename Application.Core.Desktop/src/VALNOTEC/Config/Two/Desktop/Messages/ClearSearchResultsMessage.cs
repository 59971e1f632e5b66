using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Desktop.Messages
{
	/// <summary>
	/// Asks the main view to empty the search field and close the search results.
	/// </summary>
	public class ClearSearchResultsMessage : MvxMessage
	{
		public ClearSearchResultsMessage(object sender) : base(sender)
		{
		}
	}
}
