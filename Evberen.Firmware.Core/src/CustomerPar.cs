/*
 * Holds the text of a Customer.par parameter file and the IP address, gateway and subnet mask
 * stored in it. Load reads the file, and Parse pulls the three values from the lines tagged
 * 010003, 010004 and 010005. Save runs ReverseParse to write the property values back into those
 * positions, then writes the file. Create builds new content from the properties instead, choosing
 * record prefixes by firmware version. Content must exist, from Load, Create or the Content
 * setter, before Parse, Save or GetIpValue run; otherwise they throw.
 */
using System;
using Evberen.Utility.Misc;

namespace Evberen.Firmware.Core
{
	/// <summary>
	/// This class represents the customer.par file
	/// </summary>
	public class CustomerPar
	{
		private string ipAddress = null;
		private string subnetMask = null;
		private string gateway = null;
		private string path = null;
		private string content = null;
		/// <summary>
		/// Line break found by the last GetIpValue call: CRLF if present, else LF, and CRLF for
		/// text without any break.
		/// </summary>
		private string nextLineString;

		public CustomerPar(string path)
		{
				this.path = path;
		}
		public string IpAddress 
		{
			get {return ipAddress;}
			set {ipAddress = value;}

		}
		public string SubnetMask 
		{
			get {return subnetMask;}
			set {subnetMask = value;}
		}
		public string Gateway 
		{
			get {return gateway;}
			set {gateway = value;}
		}
		public string Content
		{
			get {return content;}
			set {content = value;}
		}
		public void Load()
		{
			content = FileHelper.Load(path);
			Parse();
		}
		public void Save()
		{
			Save(path);
		}
		public void Save(string path)
		{
			if (content == null)
				throw new InvalidOperationException("Missing content. You have to excecute Load before Save");
			ReverseParse();
			FileHelper.Save(path, content);
		}
		/// <summary>
		/// A tag only counts when a line break ends exactly two characters before it, so it must
		/// follow a two-character prefix at a line start, and the first line never matches. The
		/// value starts 9 characters after the tag, past the 6-character tag and " 4 ", and runs to
		/// the next line break or the end of the text. The ref positions return that range, or -1
		/// each when nothing matches.
		/// </summary>
		public string GetIpValue(string ipLogAddress, ref int startPos, ref int endPos, int startSearchPosition)
		{
			if (content == null)
				throw new InvalidOperationException("Missing content. You have to excecute Load before Parse");
			if (content.IndexOf("\r\n") != -1)
				nextLineString = "\r\n";
			else if (content.IndexOf("\n") != -1)
				nextLineString = "\n";
			else
				nextLineString = "\r\n";
			int lineOffset = nextLineString.Length;
			for (int pos = content.IndexOf(ipLogAddress, startSearchPosition); pos != -1 && pos < content.Length; pos = content.IndexOf(ipLogAddress, pos + lineOffset) )
			{
				if (pos >= (2 + lineOffset) && content.IndexOf(nextLineString, pos - 2 - lineOffset) == (pos - 2 - lineOffset))
				{
					int _startPos = pos + 9;
					int _endPos = content.IndexOf(nextLineString, pos + 9);
					if (_endPos == -1)
						_endPos = content.Length;
					startPos = _startPos;
					endPos = _endPos; // without the _
					return content.Substring (_startPos, endPos - startPos);
				}	
			}
			startPos = -1;
			endPos = -1;
			return null;
		}
		public void Parse()
		{
			if (content == null)
				throw new InvalidOperationException("Missing content. You have to excecute Load before Parse");
			int startPos = -1;
			int endPos = -1;
			// Each lookup restarts at 0, so only the first valid line per tag is read, and a
			// missing tag leaves its property null.
			ipAddress  = GetIpValue("010003", ref startPos, ref endPos, 0);
			gateway    = GetIpValue("010004", ref startPos, ref endPos, 0);
			subnetMask = GetIpValue("010005", ref startPos, ref endPos, 0);;
		}
		public void ReverseParse()
		{
			if (content == null)
				throw new InvalidOperationException("Missing content. You have to excecute Load before Parse");
			int startPos = -1;
			int endPos = -1;
			// Positions are looked up afresh before each splice because the previous replacement
			// may have changed the text length. Only the first matching line per tag is rewritten.
			if (GetIpValue("010003", ref startPos, ref endPos, 0) != null)
				content = content.Substring(0, startPos) + ipAddress + content.Substring(endPos);
			if (GetIpValue("010004", ref startPos, ref endPos, 0) != null)
				content = content.Substring(0, startPos) + gateway + content.Substring(endPos);
			if (GetIpValue("010005", ref startPos, ref endPos, 0) != null)
				content = content.Substring(0, startPos) + subnetMask + content.Substring(endPos);
		}
		public void Create(VersionReader version)
		{
			Create(version, false);
		}
		public void Create(VersionReader version, bool writeAllPossibleParameterSets)
		{
			if (ipAddress == null || gateway == null || subnetMask == null)
				throw new InvalidOperationException("IpAddress, Gateway and SubnetMask must be set before Create");
			content = CreateCustomerFileContent(ipAddress, subnetMask, gateway, version, writeAllPossibleParameterSets);
		}
		public static string CreateCustomerFileContent(string ipAddress, string subnetMask, string gateway, VersionReader version, bool writeAllPossibleParameterSets)
		{
			string retVal = "";
			// Versions are major*100+minor, so 1500 means 15.00: 1502 gives 3a-prefixed records
			// and 1412 gives 01-prefixed ones. A version of 0 or less, or the flag, gives both.
			if (version.VersionToInt >= 1500 && !writeAllPossibleParameterSets)
			{
				retVal = 
					"TEST     PAR 01 00000000 00000100                                       \r\n" +
					"3a010005 4 "+subnetMask +"\r\n" +
					"3a010003 4 "+ipAddress +"\r\n" +
					"3a010004 4 "+gateway+"\r\n" ;
			}
			else if (version.VersionToInt > 0 && version.VersionToInt < 1500 && !writeAllPossibleParameterSets)
			{ // before version 15
				retVal = 
					"TEST     PAR 01 00000000 00000100                                       \r\n" +
					"01010005 4 "+subnetMask +"\r\n" +
					"01010003 4 "+ipAddress +"\r\n" +
					"01010004 4 "+gateway+"\r\n" ;
			}
			else if (version.VersionToInt <= 0 || writeAllPossibleParameterSets)
			{ // unknown version or temp option
				retVal = 
					"TEST     PAR 01 00000000 00000100                                       \r\n" +
					"01010005 4 "+subnetMask +"\r\n" +
					"3a010005 4 "+subnetMask+"\r\n" +
					"01010003 4 "+ipAddress +"\r\n" +
					"3a010003 4 "+ipAddress+"\r\n" +
					"01010004 4 "+gateway+"\r\n" +
					"3a010004 4 "+gateway+"\r\n" ;
			}
			else
			{
				throw new ArgumentOutOfRangeException("Arguments doesn't fit to create content of Customer.par");
			}
			return retVal;
		}
	}
}
