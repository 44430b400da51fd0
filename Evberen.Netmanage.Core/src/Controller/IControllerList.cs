namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// A view of controllers in which one can be selected.
	/// </summary>
	public interface IControllerList
	{
		Controller SelectedController { get; }
	}
}
