/*
 * Holds category identifiers as brace-wrapped GUID strings in nested classes.
 */
namespace Evberen.Utility.Commands
{
	public sealed class Guids
	{
		public Guids()
		{}

		public sealed class Category
		{
			public const string Image		= "{9B54BA84-B2C9-433d-94C6-1AAB390DF083}";

			public Category(){}
		}
	}
}
