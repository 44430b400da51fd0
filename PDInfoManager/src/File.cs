/*
 * Static helpers for saving and loading text and XML documents, and for writing an XML document as
 * the single entry of a zip archive and reading it back. SaveAndZip stores one entry and
 * LoadXmlFromZip reads only the first entry, so the two pair up.
 */
using ICSharpCode.SharpZipLib.Zip;

using System;
using System.IO;
using System.Xml;

namespace PDInfoManager
{
	public class File
	{
		private File() {}

		public static void Save(XmlDocument xmlDoc, string filename)
		{
			xmlDoc.Save(filename);
		}

		public static void Save(string buffer, string filename)
		{
			FileStream fs = System.IO.File.Create(filename);
			StreamWriter writer = new StreamWriter(fs);
			writer.Write(buffer);
			writer.Close();
			fs.Close();
		}

		public static void SaveAndZip(XmlDocument doc, string zipFilename)
		{
			string nameOnly = null;
			// The entry name is the archive's file name with its extension replaced by .xml, so
			// C:\out\data.zip gives data.xml.
			int lastDot = zipFilename.LastIndexOf(".");
			if (lastDot != -1) nameOnly = zipFilename.Substring(0, lastDot);
			else nameOnly = zipFilename;

			nameOnly += ".xml";

			int lastSlash = nameOnly.LastIndexOfAny(new char[] { '\\', '/' });
			if (lastSlash != -1) nameOnly = nameOnly.Substring(lastSlash + 1);

			ICSharpCode.SharpZipLib.Checksum.Crc32 crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();
			ZipOutputStream s = new ZipOutputStream(System.IO.File.Create(zipFilename));
			s.SetLevel(6); // 0 - store only to 9 - means best compression

			// The whole document is serialized to memory first, so its size and CRC can be set on
			// the entry before PutNextEntry.
			MemoryStream docAsStream = new MemoryStream();
			doc.Save(docAsStream);

			byte[] buffer = docAsStream.ToArray();

			ZipEntry entry = new ZipEntry(nameOnly);
			entry.DateTime = DateTime.Now;
			entry.Size = buffer.Length;

			crc.Reset();
			crc.Update(buffer);
			entry.Crc = crc.Value;
			s.PutNextEntry(entry);

			s.Write(buffer, 0, buffer.Length);
			s.Finish();
			s.Close();
		}

		public static XmlDocument LoadXmlFromZip(string zipFilename)
		{
			XmlDocument retVal = new XmlDocument();

			Stream fileStream = System.IO.File.OpenRead(zipFilename);
			ZipInputStream zipFile = new ZipInputStream(fileStream);
			ZipEntry ze = zipFile.GetNextEntry();
			// Only the first entry is loaded; an archive with no entries returns an empty
			// XmlDocument.
			if (ze != null) retVal.Load(zipFile);
			zipFile.Close();
			fileStream.Close();

			return retVal;
		}

		public static XmlDocument LoadXml(string filename)
		{
			XmlDocument retVal = new XmlDocument();
			retVal.Load(filename);

			return retVal;
		}

		public static string LoadString(string filename)
		{
			StreamReader reader = System.IO.File.OpenText(filename);

			string retVal = reader.ReadToEnd();
			reader.Close();
		
			return retVal;
		}
	}
}
