/*
 * Converts a semicolon-separated message logger text file to an XML element and back. FileToXml
 * treats the first line as a header, the second as eight column titles, and later lines as entries
 * whose fields become attributes named by those titles. XmlToFile writes the same layout back from
 * such an element.
 */
using System;
using System.Xml;
using System.Text;

namespace PDInfoManager
{
	public class MessageloggerFile
	{

		public const int ML_TYPICAL_FILE_LENGTH = 4000;

		public static XmlNode FileToXml(string file, string id, string timestamp)
		{
			XmlDocument mlDom = new XmlDocument();
			XmlNode mlNode = mlDom.CreateElement("messagelogger");
			mlDom.AppendChild(mlNode);

			XmlAttribute mlAttId = mlDom.CreateAttribute("id");
			mlAttId.InnerText = id;
			mlNode.Attributes.Append(mlAttId);

			XmlAttribute mlAttTimestamp = mlDom.CreateAttribute("timestamp");
			mlAttTimestamp.InnerText = timestamp;
			mlNode.Attributes.Append(mlAttTimestamp);

			// Lines are split only on LF, so a CR from CRLF endings stays at the end of each
			// line's last field.
			string[] arrTemp = file.Split(Convert.ToChar(10));
			// With fewer than two lines, only the root with its id and timestamp is returned.
			if(arrTemp.GetLength(0) < 2)
			{
				return mlDom.DocumentElement;
			}

			XmlNode mlNodeFileHeader = mlDom.CreateElement("fileheader");
			mlNodeFileHeader.InnerText = arrTemp[0];
			mlNode.AppendChild(mlNodeFileHeader);


			string[] colTitles = arrTemp[1].Split(Convert.ToChar(";"));

			XmlNode mlNodeColtitles = mlDom.CreateElement("coltitles");
			mlNode.AppendChild(mlNodeColtitles);

			// A title count other than eight is only reported on the console, and processing
			// continues.
			if(colTitles.GetLength(0) != 8)
				Console.WriteLine("MessageLoggerFile.cs: Fehler, " + colTitles.GetLength(0) + " Token in Spaltenbeschriftungszeile gefunden, 8 erwartet");

			foreach(string colTitle in colTitles)
			{
				XmlNode mlNodeTitle = mlDom.CreateElement("title");
				mlNodeTitle.InnerText = colTitle;
				mlNodeColtitles.AppendChild(mlNodeTitle);
			}

			XmlNode mlEntries = mlDom.CreateElement("entries");
			mlNode.AppendChild(mlEntries);

			for(int i=2; i<arrTemp.GetLength(0); i++)
			{
				string[] rowTemp = arrTemp[i].Split(Convert.ToChar(";"));

				// Rows without exactly eight fields are skipped, including an empty trailing line.
				if(rowTemp.GetLength(0) != 8)
				{
					continue;
				}

				XmlNode mlEntry = mlDom.CreateElement("entry");

				for(int j=0; j<8; j++)
				{
					// Titles become attribute names, so each must be a valid XML name. Fewer than
					// eight titles make this index fail on the first row that has eight fields.
					XmlAttribute mlAttEntryValues = mlDom.CreateAttribute(colTitles[j]);
					mlAttEntryValues.InnerText = rowTemp[j];
					mlEntry.Attributes.Append(mlAttEntryValues);
				}
				mlEntries.AppendChild(mlEntry);
			}

			return mlDom.DocumentElement;
		}

		public static string XmlToFile(XmlNode ml)
		{
			StringBuilder file = new StringBuilder(ML_TYPICAL_FILE_LENGTH);
			try
			{
				// Any failure, such as a missing fileheader or an entry that lacks a title's
				// attribute, reaches the catch and returns an empty string.
				XmlNode nodeHeader = ml.SelectSingleNode("fileheader");
				file.Append(nodeHeader.InnerText + "\n");

				XmlNodeList nodesColTitles = ml.SelectNodes("coltitles/title");
				string[] titles = new string[nodesColTitles.Count];

				for(int j=0; j<nodesColTitles.Count; j++)
				{
					if(j != nodesColTitles.Count-1)
						file.Append(nodesColTitles[j].InnerText + ";");
					else
						file.Append(nodesColTitles[j].InnerText);
					titles[j] = nodesColTitles[j].InnerText;
				}
				file.Append("\n");

				XmlNodeList nodesEntries = ml.SelectNodes("entries/entry");

				foreach(XmlNode nodeEntry in nodesEntries)
				{
					foreach(string title in titles)
						file.Append(nodeEntry.Attributes[title].Value + ";");

					// Removes the trailing semicolon before ending the line.
					file.Remove(file.Length-1,1);
					file.Append("\n");
				}

				return file.ToString();
			}
			catch(Exception)
			{
				return "";
			}
		}
	}
}
