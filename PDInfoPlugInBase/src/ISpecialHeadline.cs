namespace PDInfoPlugInBase
{
	/// <summary>
	/// A page that builds its own headline text instead of the "headlinetext" resource.
	/// </summary>
	public interface ISpecialHeadline
	{
		string GetHeadlineText();
	}
}
