namespace Evberen.Netmanage.Core.Controller.Merge
{
	/// <summary>
	/// The strategie used to merge new controller data to the old ones.
	/// </summary>
	public interface IControllerDataMergeStrategy
	{
		/// <summary>
		/// Merges new controller data with old one.
		/// </summary>
		void Merge();
	}
}
