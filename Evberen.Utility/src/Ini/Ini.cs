/*
 * Reads INI-style settings into in-memory lookup tables and writes changes through the Windows
 * profile API. IniHash parses a file or stream on each Refresh into two Hashtables: one of section
 * headers, and one of values keyed by the uppercased header plus the uppercased key, such as
 * "[GENERAL]NAME". Every read method goes through that combined key. GsdHash reuses the same
 * tables and lookups but parses a format whose section lines start with "#" and whose values may
 * be quoted. Ini calls kernel32 directly on a file path, and IniHash.WriteValue uses it so a
 * change reaches the file as well as the cache.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;


namespace Evberen.Utility.Ini
{

	public class IniHash
	{
		/// <summary>
		/// The constructors set only one of filename and stream; Refresh reads from filename when
		/// it is set and otherwise falls back to stream.
		/// </summary>
		protected string filename = null;
        protected Stream stream = null;

		/// <summary>
		/// Set of section headers as they appear in the file, trimmed and uppercased with brackets
		/// kept; each header is both key and value.
		/// </summary>
		protected Hashtable sections = new Hashtable(10);
		/// <summary>
		/// Values keyed by section header joined with key name. Keys that come before any header
		/// are stored under the bare key name, because the current section starts empty.
		/// </summary>
		protected Hashtable keys = new Hashtable(100);

		public IniHash(string filename)
		{
			this.filename = filename;
			// Parsing happens right away, so a missing file throws from the constructor.
			Refresh();
		}

        public IniHash(Stream stream)
        {
            this.stream = stream;
            Refresh();
        }

		public virtual void Refresh()
		{
			// Both tables are cleared first, so a reload replaces earlier content instead of
			// merging with it.
			sections.Clear();
			keys.Clear();

			StreamReader sr = null;
			try
            {
                // With neither a filename nor a stream there is nothing to read, and a plain
                // Exception is thrown.
                if ((filename != null))
                    sr = new StreamReader(filename, System.Text.Encoding.Default);
                else
                    if ((stream != null))
                        sr = new StreamReader(stream, System.Text.Encoding.Default);
                    else
                        throw new Exception();
				
				string line;
				string currentSection = "";
				int pos = -1;

				while ((line = sr.ReadLine()) != null)
				{
					// A header must start with "[" in column one and contain "]". The whole
					// trimmed line becomes the header, so "[General]" is stored as "[GENERAL]".
					if (line.StartsWith("[") && line.IndexOf("]") != -1)
					{
						currentSection = line.Trim().ToUpper();
						if (sections.ContainsKey(currentSection) == false) sections.Add(currentSection, currentSection);
					}
					else
					{
						// Only lines starting with ";" in column one count as comments; lines
						// without "=" are also ignored.
						if (line.StartsWith(";") == false)
						{
							// The line is split at the first "=", so "path=a=b" gives key "PATH"
							// and value "a=b".
							if ((pos = line.IndexOf("=")) != -1)
							{
								string keyName = line.Substring(0, pos).ToUpper().Trim();
								string keyValue = line.Substring(pos + 1).Trim();

								// When a key repeats within a section, the first value wins.
								if (keys.ContainsKey(currentSection + keyName) == false)
									keys.Add(currentSection + keyName, keyValue);
							}
						}
					}
				}
			}
			finally
			{
				// Closing the reader also closes a stream passed to the constructor.
				if (sr != null) sr.Close();
			}
		}

		public string Filename
		{
			get
			{
				return filename;
			}
		}

		public string ReadValue(string section, string key)
		{
			// Rebuilds the stored key form; an absent section or key gives null from the
			// Hashtable.
			return (string) keys["[" + section.ToUpper() + "]" + key.ToUpper()];
		}

		public virtual void WriteValue(string section, string key, string newValue)
		{
			// The cache is updated first, then the same value is written to the file through the
			// Windows profile API, which works on filename.
			string fullKeyName = "[" + section.ToUpper() + "]" + key.ToUpper();
			if (keys.ContainsKey(fullKeyName))
				keys[fullKeyName] = newValue;
			else
				keys.Add(fullKeyName, newValue);

			Ini ini = new Ini(filename);
			ini.WriteValue(section, key, newValue);
		}

		/// <summary>
		/// Returns all section names of a ini-file
		/// </summary>
		/// <returns>String array with section-names w/o brackets</returns>
		public string[] GetSectionNames()
		{
			// Names come back sorted by the default string comparison, uppercased and with their
			// brackets, just as Refresh stored them.
			string[] sectionNames = new string[sections.Count];
			int counter = 0;
			ArrayList sectionNameList = new ArrayList(sections.Values);
			sectionNameList.Sort();

			foreach(string sectionName in sectionNameList)
			{
				sectionNames[counter] = sectionName;
				counter++;
			}

			return sectionNames;
		}

		public bool SectionExists(string name)
		{
			// The name is uppercased and bracketed to match the stored header form.
			return sections.ContainsKey("[" + name.ToUpper() + "]");
		}

		public int ReadValue2Int(string section, string key, int defaultValue)
		{
			int retVal;

			try
			{
				// A missing key gives null and a non-numeric value fails to parse; both reach the
				// catch and return defaultValue.
				retVal = int.Parse(ReadValue(section,key));
			}
			catch(Exception)
			{
				retVal = defaultValue;
			}

			return retVal;
		}

		public bool ReadValue2Bool(string section, string key, bool defaultValue)
		{
			string retVal;

			try
			{
				// Only YES or TRUE, in any case, give true. Any other present value, such as "1",
				// gives false, while a missing key throws on ToUpper and returns defaultValue.
				retVal = ReadValue(section,key).ToUpper();
				return retVal == "YES" || retVal == "TRUE";
			}
			catch(Exception)
			{
				return defaultValue;
			}
		}
	}


	public class GsdHash : IniHash
	{
		/// <summary>
		/// The base constructor's Refresh call already dispatches to the override below.
		/// </summary>
		public GsdHash(string filename) : base(filename)
		{
			Refresh();
		}

		public override void Refresh()
		{
			sections.Clear();
			keys.Clear();

			StreamReader sr = null;
			try
			{
				sr = new StreamReader(filename, System.Text.Encoding.Default);

				string line;
				string currentSection = "";
				int pos = -1;

				while ((line = sr.ReadLine()) != null)
				{
					// Any line starting with "#" opens a section. "#Profile" becomes "[PROFILE]",
					// the same bracketed form that IniHash lookups build.
					if (line.StartsWith("#"))
					{
						currentSection = "[" + line.Trim().ToUpper().Substring(1) + "]";
						if (sections.ContainsKey(currentSection) == false) sections.Add(currentSection, currentSection);
					}
					else
					{
						if (line.Trim() != "" && line.StartsWith(";") == false)
						{
							if ((pos = line.IndexOf("=")) != -1)
							{
								string keyName = line.Substring(0, pos).ToUpper().Trim();
								string keyValue = line.Substring(pos + 1).Trim();

								// Surrounding double quotes are removed, so "abc" in quotes is
								// stored as abc.
								if (keyValue.StartsWith("\"") && keyValue.EndsWith("\""))
									keyValue = keyValue.Substring(1, keyValue.Length - 2);

								if (keys.ContainsKey(currentSection + keyName) == false)
									keys.Add(currentSection + keyName, keyValue);
							}
						}
					}
				}
			}
			finally
			{
				if (sr != null) sr.Close();
			}
		}

		public override void WriteValue(string section, string key, string newValue)
		{
			throw new Exception("Not Implemented");
		}
	}


	public class Ini
	{
		private const int INITIAL_BUFFER_SIZE = 1024;

		private string filename;

		[DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
		private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

		[DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
		private static extern int GetPrivateProfileString(string section, string key, string def, [MarshalAs(UnmanagedType.LPArray)] byte[] lpReturnedString, int size, string filePath);

		[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileSectionNamesA")]
		private static extern int GetPrivateProfileSectionNames([MarshalAs(UnmanagedType.LPArray)] byte[] lpReturnedString, int nSize, string lpFileName);

		[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileSectionA")]
		public static extern int GetPrivateProfileSection(string lpAppName, [MarshalAs(UnmanagedType.LPArray)] byte[] lpReturnedString, int nSize, string lpFileName);

		public Ini(string filename)
		{
			this.filename = filename;
		}

		public string[] GetSectionNames()
		{
			int lastSize = 0;
			int size = 0;
			int read = 0;
			byte[] buffer = null;

			size = INITIAL_BUFFER_SIZE;
			read = size;
			lastSize = size + 2;

			// GetPrivateProfileSectionNames signals a truncated list by returning the buffer size
			// minus two, so the buffer is doubled while that happens. A 1024-byte buffer that
			// returns 1022 is retried with 2048.
			while (read != 0 && read == lastSize - 2)
			{
				buffer = new byte[size];
				lastSize = size;
				read = GetPrivateProfileSectionNames(buffer, size, filename);
				size *= 2;
			}

			string allSections = System.Text.Encoding.ASCII.GetString(buffer);
			// Names are separated by NUL characters and the list ends with two NULs. Everything
			// before that end is split on the single NUL in new char[1]. With no sections, the
			// result is one empty string.
			int end = allSections.IndexOf("\0\0");
			string sectionList = allSections.Substring(0, end);

			return sectionList.Split(new char[1]);
		}

		public void WriteValue(string Section, string Key, string Value)
		{
			WritePrivateProfileString(Section, Key, Value, filename);
		}

		public string ReadValue(string Section, string Key)
		{
			int lastSize = 0;
			int size = 0;
			int read = 0;
			byte[] buffer = null;

			size = 256;
			read = size;
			lastSize = size + 2;

			// GetPrivateProfileString returns size minus one when it cuts a value off, and read >=
			// size - 2 catches that. A 256-byte buffer returning 255 is retried with 512. A
			// missing key returns the empty default, which ends the loop with read 0.
			while (read != 0 && read >= lastSize - 2)
			{
				buffer = new byte[size];
				lastSize = size;
				read = GetPrivateProfileString(Section, Key, "", buffer, size, filename);
				size *= 2;
			}

			// The buffer is decoded as ASCII and only the byte count the call reported is kept.
			return System.Text.Encoding.ASCII.GetString(buffer).Substring(0, read);
		}
	}

}
