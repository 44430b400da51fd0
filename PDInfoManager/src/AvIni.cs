/*
 * Adds language-specific enumeration text lookup to the IniHash cache, using English unless a
 * language is given.
 */
namespace PDInfoManager
{
	public class AvIni : Evberen.Utility.Ini.IniHash
	{
		protected string language = "English";

		public AvIni(string filename) : base(filename)
		{
			language = "English";
			Init();
		}

        public AvIni(System.IO.Stream stream) : base(stream)
        {
            language = "English";
            Init();
        }

        public AvIni(string filename, string language)  : base(filename)
		{
			this.language = language;
			Init();
		}

        public AvIni(System.IO.Stream stream, string language) : base(stream)
        {
            this.language = language;
            Init();
        }

        public void Init()
		{
		}

		public string GetEnum(string name, int index)
		{
			// GetEnum("Mode", 2) in English reads section Mode, key Text2.English.
			return ReadValue(name, "Text" + index + "." + language);
		}
	}
}
