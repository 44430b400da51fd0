using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.MultiLanguage
{
	/// <summary>
	/// Looks up the strings of this library in the current language.
	/// </summary>
	public sealed class MultiLanguageStringGetter
	{
		private static MultiLanguageStringGetter instance = new MultiLanguageStringGetter();

		private MultiLanguageStringGetter()
		{
		}

		public static MultiLanguageStringGetter Instance
		{
			get {return instance;}
		}

		/// <summary>
		/// An id without a string in the resources is returned as it is, so "OK" stays "OK".
		/// </summary>
		public string GetString(string id)
		{
			return MultiLanguageManager.Instance.GetResourceString(typeof(MultiLanguageStringGetter), id, id);
		}

		/// <summary>
		/// The string of id with {0}, {1}... replaced by the parameters.
		/// </summary>
		public string GetString(string id, string[] parameters)
		{
			return string.Format(GetString(id), parameters);
		}
	}
}
