namespace Evberen.Utility.Misc
{
	/// <summary>
	/// Reports the overall progress and the progress of the current step.
	/// </summary>
	public delegate void NamedProgressHandler(object sender, NamedProgress globalProgress, NamedProgress detailProgress);
}
