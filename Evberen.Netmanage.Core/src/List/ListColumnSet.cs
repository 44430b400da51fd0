using System;
using System.Collections;
using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.Converter;
using Evberen.Netmanage.Core.Helper;
using Evberen.Utility.Misc;
using Evberen.Utility.Logger;

namespace Evberen.Netmanage.Core.List
{
	/// <summary>
	/// Contains a predefined list column set.
	/// </summary>
	public class ListColumnSet : IXmlSet
	{
		private ListColumnSetCollection parentCollection;
		private string name;
		private bool readOnly;
		private ControllerDefinition controllerDefinition = new ControllerDefinition();
		private ArrayList listColumns = new ArrayList(30);

		public ListColumnSet(string name)
		{
			this.name = name;
		}

		public ListColumnSet(string name, ListColumnSetCollection parentCollection)
		{
			this.name = name;
			this.parentCollection = parentCollection;
		}

		/// <summary>
		/// Gets or sets the parent ListColumnCollection.
		/// </summary>
		public ListColumnSetCollection ParentCollection
		{
			get { return this.parentCollection; }
			set { this.parentCollection = value; }
		}

		/// <summary>
		/// Gets or sets the name of the ListColumnSet.
		/// </summary>
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		/// <summary>
		/// Gets or sets if the ListColumnSet is read-only.
		/// </summary>
		public bool ReadOnly
		{
			get { return this.readOnly; }
			set { this.readOnly = value; }
		}

		/// <summary>
		/// Gets the number of ListColumns in the set.
		/// </summary>
		public int Count
		{
			get { return this.listColumns.Count; }
		}

		/// <summary>
		/// Gets a ListColumn at a given index.
		/// </summary>
		public ListColumn this[int index]
		{
			get { return (ListColumn) listColumns[index]; }
		}

		public ArrayList ListColumns
		{
			get { return this.listColumns; }
		}

		/// <summary>
		/// Adds a column for the specified controller value.
		/// </summary>
		/// <param name="valueName">The name of the controller value.</param>
		/// <returns>The new column.</returns>
		public ListColumn AddControllerColumn(string valueName)
		{
			int fieldIndex = controllerDefinition.GetFieldIndex(valueName);

			ListColumn listColumn = new ListColumn(valueName, fieldIndex);
			this.listColumns.Add(listColumn);

			return listColumn;
		}

		public void Clear()
		{
			this.listColumns.Clear();
		}

		public ListColumn AddUserDefinedColumn(string name, string title)
		{
			ListColumn newColumn = new ListColumn(name, title);
			this.listColumns.Add(newColumn);

			return newColumn;
		}
		
		#region IXmlSet Members

		/// <summary>
		/// Parses the xml node and adds the entries into the collection.
		/// </summary>
		/// <param name="node">The node with the serialized data.</param>
		public void FromXml(System.Xml.XmlNode node)
		{
			if (node == null) return;

			this.listColumns.Clear();

			this.Name = node.Attributes["name"].InnerText;
			this.readOnly = String.Compare(XmlHelper.GetAttribute(node, "readonly", "false"), "true", true, System.Globalization.CultureInfo.InvariantCulture) == 0;

			System.Xml.XmlNodeList listColumnNodes = node.SelectNodes("listcolumn");
			foreach (System.Xml.XmlNode listColumnNode in listColumnNodes)
			{
				ListColumn listColumn;

				if (String.Compare(XmlHelper.GetAttribute(listColumnNode, "columntype", "controllervalue"), "userdefined", true, System.Globalization.CultureInfo.CurrentCulture) == 0)
				{
					listColumn = this.AddUserDefinedColumn(listColumnNode.Attributes["name"].InnerText, listColumnNode.Attributes["title"].InnerText);
				}
				else
				{
					listColumn = this.AddControllerColumn(listColumnNode.Attributes["name"].InnerText);
				}

				try
				{
					listColumn.Width = int.Parse(listColumnNode.Attributes["width"].InnerText, System.Globalization.CultureInfo.CurrentCulture);
				}
				catch(Exception)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Returns the collection as an xml node.
		/// </summary>
		/// <returns>The collection serialized as an xml node.</returns>
		public System.Xml.XmlNode ToXml()
		{
			try
			{			
				System.Xml.XmlDocument newDoc = new System.Xml.XmlDocument();

				System.Xml.XmlNode setNode = newDoc.CreateElement("listcolumnset");
				
				System.Xml.XmlAttribute att = newDoc.CreateAttribute("name");
				att.InnerText = this.Name;
				setNode.Attributes.Append(att);

				att = newDoc.CreateAttribute("readonly");
				att.InnerText = this.readOnly.ToString(NetmanageConvertingCultureInfo.Instance);
				setNode.Attributes.Append(att);

				foreach (ListColumn listColumn in this.listColumns)
				{
					System.Xml.XmlNode listColumnNode = newDoc.CreateElement("listcolumn");
					
					att = newDoc.CreateAttribute("name");
					att.InnerText = listColumn.Name;
					listColumnNode.Attributes.Append(att);
					
					att = newDoc.CreateAttribute("title");
					att.InnerText = listColumn.Title;
					listColumnNode.Attributes.Append(att);

					att = newDoc.CreateAttribute("width");
					att.InnerText = listColumn.Width.ToString(System.Globalization.CultureInfo.CurrentCulture);
					listColumnNode.Attributes.Append(att);

					att = newDoc.CreateAttribute("columntype");
					att.InnerText = listColumn.ColumnType.ToString();
					listColumnNode.Attributes.Append(att);
					
					setNode.AppendChild(listColumnNode);
				}
				
				return setNode;
			}
			catch(Exception)
			{
				return null;
			}
		}

		#endregion
	}
}
