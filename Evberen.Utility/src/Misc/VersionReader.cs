using System;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using Evberen.Utility.Exceptions;
using System.IO;

namespace Evberen.Utility.Misc
{
	/// <summary>
	/// Acts as its own IComparer so instances can be handed to sorting APIs that take a comparer.
	/// </summary>
	public class VersionReader : IComparer
	{
		/// <summary>
		/// Set only in the constructor's failure path; IsGuilty reports false while it is set.
		/// </summary>
		private bool parseError = false;
		public int MajorVersion = 0;
		public int MinorVersion = 0;
		public int BuildNumber = 0;
		public int Revision = 0;
		public bool IsEvberenFormat = false;
		public bool IsTestVersion = false;

		public VersionReader(int majorVersion, int minorVersion, int buildNumber, int revision)
		{
			Init();
			MajorVersion = majorVersion;
			MinorVersion = minorVersion;
			BuildNumber = buildNumber;
			Revision = revision;
		}

		public VersionReader(int majorVersion, int minorVersion, int buildNumber)
		{
			Init();
			MajorVersion = majorVersion;
			MinorVersion = minorVersion;
			BuildNumber = buildNumber;
		}

		public VersionReader(string version)
		{
			// Init runs before parsing so unset parts stay zero, e.g. "2.5" gives 2.5.0.0.
			Init();
			if (version.ToUpper().StartsWith("V00.") || version.ToUpper().StartsWith("T00."))
			{
				IsTestVersion = version.ToUpper().StartsWith("T");
				// Strips the letter and keeps eight characters, so "V00.03.07" becomes "00.03.07"
				// and splits into "00", "03", "07".
				version = version.Substring(1);
				IsEvberenFormat = true;
				version = version.Substring(0, 8);
			}

			try
			{
				string[] words = version.Split('.');
				for (int i = 0; i < words.Length; i++)
				{
					string sWord = words[i];
					if (IsEvberenFormat)
					{
						switch (i)
						{
							// In the prefixed format the first group is skipped, the second is the
							// major and the third the minor; a fourth group throws.
							case 0: // leading "00"
								break;
							case 1: // Mayor-Versionumber
								MajorVersion = int.Parse(sWord);
								break;
							case 2: // Minor-Versionumber
								MinorVersion = int.Parse(sWord);
								break;
							default:
								throw WrongVersionFormatException.NewWrongVersionFormatException();
						}
					}
					else
					{
						switch (i)
						{
							case 0: // first i.e. Mayor-Versionumber
								MajorVersion = int.Parse(sWord);
								break;
							case 1: // second i.e. Minor-Versionumber
								MinorVersion = int.Parse(sWord);
								break;
							case 2: // third i.e. BuildNumber
								BuildNumber = int.Parse(sWord);
								break;
							case 3: // forth i.e. Revision
								Revision = int.Parse(sWord);
								break;
							default:
								throw WrongVersionFormatException.NewWrongVersionFormatException();
						}
					}
				}
			}
			catch(Exception)
			{
				Init();
				parseError = true;
				throw WrongVersionFormatException.NewWrongVersionFormatException();
			}
		}

		public int VersionToInt
		{
			get
			{
				// Packs major and minor only, e.g. 3.7 gives 307; build and revision are dropped.
				return this.MajorVersion * 100 + this.MinorVersion;
			}
		}

		private bool IsDeveloperVersion
		{
			get
			{
				return MinorVersion.ToString().StartsWith("8") || MinorVersion.ToString().StartsWith("9");
			}
		}

		#region IComparer Members
		/// <summary>
		/// Orders by major, then minor, then build, then revision, returning 1, -1 or 0 at the
		/// first part that differs.
		/// </summary>
		public int Compare(object x, object y)
		{
			if(x==null)
				throw new ArgumentNullException("x", "Version == null");

			if(y==null)
				throw new ArgumentNullException("y", "Version == null");

			if(x.GetType() != GetType() 
				|| x.GetType() != GetType())
				throw new ArgumentException();

			try
			{
				VersionReader x0 = (VersionReader)x;
				VersionReader y0 = (VersionReader)y;
				if(x0.MajorVersion > y0.MajorVersion)
					return 1;
				if(x0.MajorVersion < y0.MajorVersion)
					return -1;

				if(x0.MinorVersion > y0.MinorVersion)
					return 1;
				if(x0.MinorVersion < y0.MinorVersion)
					return -1;

				if(x0.BuildNumber > y0.BuildNumber)
					return 1;
				if(x0.BuildNumber < y0.BuildNumber)
					return -1;

				if(x0.Revision > y0.Revision)
					return 1;
				if(x0.Revision < y0.Revision)
					return -1;

				return 0;
			}
			catch(Exception)
			{
				throw new ArgumentException();	
			}
		}
		#endregion

		/// <summary>
		/// Compares this instance against y; the relational and equality operators all go through
		/// this.
		/// </summary>
		public int Compare(object y)
		{
			return Compare(this, y);
		}

		public override bool Equals(object obj)
		{
			if(obj==null)
				return false;

			if(GetType() != obj.GetType())
				return false;

			VersionReader v = (VersionReader)obj;

			if(!this.MajorVersion.Equals(v.MajorVersion))
				return false;
			if(!this.MinorVersion.Equals(v.MinorVersion))
				return false;
			if(!BuildNumber.Equals(v.BuildNumber))
				return false;
			if(!Revision.Equals(v.Revision))
				return false;
			return true;
		}

		public static bool operator ==(VersionReader a, VersionReader b)
		{
			// If both are null, or both are same instance, return true.
			if (System.Object.ReferenceEquals(a, b))
			{
				return true;
			}

			// If one is null, but not both, return false.
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}

			// Return true if the fields match:
			return (a.Compare(b)==0);
		}

		public static bool operator !=(VersionReader a, VersionReader b)
		{
			return !(a == b);
		}

		public static bool operator>(VersionReader a, VersionReader b)
		{
			return(a.Compare(b)>0);
		}

		public static bool operator <=(VersionReader a, VersionReader b)
		{
			return (a.Compare(b)<=0);
		}

		public static bool operator >=(VersionReader a, VersionReader b)
		{
			return (a.Compare(b)>=0);
		}

		public static bool operator < (VersionReader a, VersionReader b)
		{
			return (a.Compare(b)<0);
		}

		public override int GetHashCode()
		{
			// Equal versions have equal fields and so equal hashes, which keeps this consistent
			// with Equals.
			return MajorVersion ^ MinorVersion ^ BuildNumber ^ Revision;
		}

		public bool IsCompatible(VersionReader checkVersion)
		{
			// Only the major part counts, so 3.1 is compatible with 2.9 and 3.0 but not with 4.0.
			return this.MajorVersion >= checkVersion.MajorVersion;
		}

		public override string ToString()
		{
			if(IsEvberenFormat)
				if(!IsTestVersion)
					return String.Format("V00.{0:00}.{1:00}", MajorVersion, MinorVersion);
				else
					return String.Format("T00.{0:00}.{1:00}", MajorVersion, MinorVersion);

			return String.Format("{0}.{1}.{2}.{3}", MajorVersion, MinorVersion, BuildNumber, Revision);
		}

		/// <summary>
		/// Returns false for negative parts; in the prefixed format it also rejects values above
		/// 99.
		/// </summary>
		public bool IsGuilty()
		{
			if (parseError)
			{
				return false;
			}

			// check for negative values //
			if (MajorVersion < 0)
			{

				return false;
			}
			if (MinorVersion < 0)
			{
				return false;
			}
			if (BuildNumber < 0)
			{
				return false;
			}

			// EVBEREN-FORMAT //
			if (IsEvberenFormat)
			{
				// check for too large (>99) values //
				if (MajorVersion > 99)
				{
					return false;
				}
				if (MinorVersion > 99)
				{
					return false;
				}
				if (BuildNumber > 99)
				{
					return false;
				}

				return true;
			}

			if (Revision < 0)
			{
				return false;
			}

			return true;
		}

		public static int ParseFirmwareVersionToInt(string version)
		{
			try
			{
				// Reads fixed positions, so "V00.03.07" yields "03" and "07" and returns 307.
				int subversion = int.Parse(version.Substring(4, 2));
				int subsubversion = int.Parse(version.Substring(7, 2));
				return (subversion * 100 + subsubversion);
			}
			catch
			{
				throw WrongVersionFormatException.NewWrongVersionFormatException();
			}
		}

		public static VersionReader Parse(string version)
		{
			return new VersionReader(version);
		}

		public static VersionReader Parse(int version)
		{
			// Inverse of VersionToInt for minors below 100: 307 becomes major 3, minor 7, build 0.
			int minor = version % 100;
			int major = version / 100;
			return new VersionReader(major, minor, 0);
		}

		public static string GetEvberenVersion()
		{
			string[] version = GetMicrosoftVersion().Split('.');
			for (int i = 0; i < version.Length; i++)
			{
				for (int j = 0; j < 2 - version[i].Length; j++)
				{
					version[i] = "0" + version[i];
				}

			}
			// The string array is passed as the format arguments and only the first three are
			// used, e.g. "V01.02.03".
			return string.Format("V{0}.{1}.{2}", version);
		}

		public static string GetAll()
		{
			return 
				"Product name: " + Application.ProductName + 
				"\nVersion: " + GetMicrosoftVersion() + 
				"\nBuild: " + GetBuildDate2String() + "\n\n" + 
				GetCopyright(); 
		}

		public static string GetCopyright()
		{
			AssemblyCopyrightAttribute myCopyright = (AssemblyCopyrightAttribute) 
				Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
			return myCopyright.Copyright;
		}

		public static string GetMicrosoftVersion()
		{
			return Application.ProductVersion;
		}

		public static DateTime GetBuildDate()
		{
			try
			{
				string appExecutablePath = Application.ExecutablePath;
				// The executable's last write time is used as the build time.
				return File.GetLastWriteTime(appExecutablePath);
			}
			catch(Exception)
			{
			}
			// On failure the default DateTime is returned rather than an exception.
			return new DateTime();
		}

		public static string GetBuildDate2String()
		{
			DateTime date = GetBuildDate();
			return date.ToLongDateString()+" "+date.ToLongTimeString();
		}

		/// <summary>
		/// Zeroes the four parts and clears the prefixed-format flag; constructors call it first,
		/// and the parse failure path calls it again.
		/// </summary>
		private void Init()
		{
			IsEvberenFormat = false;
			MajorVersion = 0;
			MinorVersion = 0;
			BuildNumber = 0;
			Revision = 0;
		}
	}
}
