using System.Collections;

namespace Evberen.Utility.Events
{
	/// <summary>
	/// A page that the EventManager shows, hides and passes parameters to by its url.
	/// </summary>
	public interface IEventPage
	{
		/// <summary>
		/// The name of the page in the url
		/// </summary>
		string Pagename { get; }

		/// <summary>
		/// The page comes into view; isTop is true for the page the url ends at.
		/// </summary>
		void ShowPageEvent(Hashtable parameters, bool isTop);

		/// <summary>
		/// The data ids this page shows; DataChanged is called when one of them changes.
		/// </summary>
		ArrayList GetDataIds();

		void DataChanged();

		void ParamPageEvent(Hashtable parameters);

		/// <summary>
		/// False keeps the page in view.
		/// </summary>
		bool ApproveHide();

		void HidePageEvent();
	}
}
