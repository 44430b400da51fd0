namespace Evberen.Utility.Settings
{
	/// <summary>
	/// Values stored by group and parameter name.
	/// </summary>
	public interface ISettings
	{
		string Path { get; set; }

		string Get(string group, string parameter, string defaultValue);

		int Get(string group, string parameter, int defaultValue);

		void Set(string group, string parameter, string parValue);

		void Set(string group, string parameter, int parValue);

		void Delete();

		void Delete(string group);

		void Delete(string group, string parameter);

		string this[string group, string parameter] { get; set; }
	}
}
