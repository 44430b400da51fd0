namespace Evberen.Utility.Installer
{
	/// <summary>
	/// Marks a finder of an installed product.
	/// </summary>
	public interface IFinder
	{
	}
}
