using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace PDInfoManager
{
	/// <summary>
	/// The parameters of a controller to be read, as an "objectpar" element: one "obj" per object
	/// of the configuration, nested under its parent, each with one "par" per parameter its OV
	/// section describes. The configuration is customer.scf, one object a line
	/// "code logaddr parentlogaddr" (hex, parent ffffffff for the controller itself); without it
	/// the OV file's default configuration is taken.
	/// </summary>
	public class ObjectParStructure
	{
		private XmlDocument xmlDoc = new XmlDocument();

		public ObjectParStructure(OvIni ovIni) : this(ovIni, ovIni.ReadValue("Codes", "Default"))
		{
		}

		public ObjectParStructure(OvIni ovIni, string customerScf)
		{
			PlcObjectNameManager names = new PlcObjectNameManager(ovIni);
			Hashtable objects = new Hashtable();
			XmlNode root = xmlDoc.AppendChild(xmlDoc.CreateElement("objectpar"));

			foreach (string line in customerScf.Split('\n'))
			{
				string[] fields = line.Split(new char[] { ' ', '\t', '\r', ';' }, StringSplitOptions.RemoveEmptyEntries);
				// Lines of object types the OV file does not know are skipped.
				string objectId = fields.Length < 3 ? null : ovIni.ReadValue("Codes", fields[0]);
				if (objectId == null)
					continue;

				uint logaddr = uint.Parse(fields[1], NumberStyles.HexNumber);
				string name = names.GetNextDefaultName(objectId);
				names.Add(objectId, name);

				XmlElement obj = xmlDoc.CreateElement("obj");
				obj.SetAttribute("name", name);
				obj.SetAttribute("id", logaddr.ToString("X8"));
				obj.SetAttribute("objectid", objectId);
				obj.SetAttribute("icon1", ovIni.ReadValue(objectId, "Icon"));
				for (int i = 1; i <= ovIni.ReadValue2Int(objectId, "ParCount", 0); i++)
				{
					string[] par = ovIni.ReadValue(objectId, "Par" + i).Split(',');
					XmlElement parNode = xmlDoc.CreateElement("par");
					parNode.SetAttribute("pid", par[0].Trim());
					parNode.SetAttribute("logaddr", (logaddr + uint.Parse(par[1], NumberStyles.HexNumber)).ToString("X8"));
					parNode.SetAttribute("datatype", par[2].Trim());
					parNode.SetAttribute("datatypesize", par[3].Trim());
					parNode.SetAttribute("fieldtype", par[4].Trim());
					obj.AppendChild(parNode);
				}

				XmlNode parent = (XmlNode)objects[uint.Parse(fields[2], NumberStyles.HexNumber)];
				(parent != null ? parent : root).AppendChild(obj);
				objects[logaddr] = obj;
			}
		}

		public XmlNode XmlContent
		{
			get
			{
				return xmlDoc.DocumentElement;
			}
		}
	}
}
