using System;
using System.Collections;
using Evberen.Netmanage.Core.Reference;
using Evberen.Netmanage.Core.Helper;
using Evberen.Utility.Misc;
using Evberen.Utility.Logger;


namespace Evberen.Netmanage.Core.List
{
	/// <summary>
	/// Collection of named ListColumnSets.
	/// </summary>
	public class ListColumnSetCollection : IXmlSet
	{	
		/// <summary>
		/// The collection of saved ListColumn sets.
		/// </summary>
		private Hashtable listColumnSets = new Hashtable();

		public ListColumnSetCollection()
		{
		}

		/// <summary>
		/// Gets the number of ListColumn sets in the collection.
		/// </summary>
		public int Count
		{
			get { return this.listColumnSets.Count; }
		}

		/// <summary>
		/// Gets or sets a specific ListColumn set based on the name.
		/// </summary>
		public ListColumnSet this[string name]
		{
			get { return Get(name); }
			set { Set(name, value); }
		}

		/// <summary>
		/// Gets a specific ListColumnSet.
		/// </summary>
		/// <param name="name">The name of the ListColumnSet to retrieve.</param>
		/// <returns>The ListColumnSet for a particular name, null if the item doesn't exist.</returns>
		public ListColumnSet Get(string name)
		{
			return (ListColumnSet) this.listColumnSets[name];
		}

		/// <summary>
		/// Sets or adds a ListColumnSet.
		/// </summary>
		/// <param name="name">The name of the ListColumnSet to set.</param>
		/// <param name="listColumnSet">The new ListColumnSet.</param>
		public void Set(string name, ListColumnSet listColumnSet)
		{
			// A null set is ignored and does not remove an existing entry.
			if (listColumnSet == null) return;

			// The parent is set on every store, including replacements.
			listColumnSet.ParentCollection = this;

			if (this.listColumnSets.Contains(name))
			{
				this.listColumnSets[name] = listColumnSet;
			}
			else
			{
				this.listColumnSets.Add(name, listColumnSet);
			}
		}

		/// <summary>
		/// Removes a specific ListColumnSet from the collection.
		/// </summary>
		/// <param name="name">Name of the item to remove</param>
		public void Remove(string name)
		{
			this.listColumnSets.Remove(name);
		}

		/// <summary>
		/// Returns all the names of the different ListColumnSets.
		/// </summary>
		/// <returns>An array of all the names</returns>
		public string[] GetNames()
		{
			// Names come in Hashtable order, not in insertion order.
			string[] names = new string[this.listColumnSets.Count];

			int i = 0;
			foreach (string key in this.listColumnSets.Keys)
			{
				names[i++] = key;
			}

			return names;
		}
		
		/// <summary>
		/// ListColumnSet for the default set, which is the subset of DataElements where HideInList = false and DefaultInList = true.
		/// </summary>
		public ListColumnSet GetDefaultListColumnSet(NetmanagePreferences netmanagePreferences)
		{
			// Built fresh on each call and never stored, so it is absent from GetNames and Count.
			// The parent is still set so the set can reach this collection.
			ListColumnSet defaultDataElementsColumnSet = new ListColumnSet("Default");
			defaultDataElementsColumnSet.ReadOnly = true;
			defaultDataElementsColumnSet.ParentCollection = this;
			
			// Columns follow the order of DataElements.
			foreach (DataElement dataElement in netmanagePreferences.DataElements)
			{
				if (!dataElement.HideInList && dataElement.DefaultInList)
				{
					ListColumn listColumn = defaultDataElementsColumnSet.AddControllerColumn(dataElement.Name);	
					listColumn.Title = dataElement.Name;
					listColumn.Width = dataElement.DefaultColumnWidth;
				}
			}

			return defaultDataElementsColumnSet;
		}

		/// <summary>
		/// ListColumnSet for the all set, which is the subset of DataElements where HideInList = false.
		/// </summary>
		public ListColumnSet GetAllListColumnSet(NetmanagePreferences netmanagePreferences)
		{
			// Same as the default set, but without the DefaultInList filter.
			ListColumnSet defaultDataElementsColumnSet = new ListColumnSet("All");
			defaultDataElementsColumnSet.ReadOnly = true;
			defaultDataElementsColumnSet.ParentCollection = this;
			
			foreach (DataElement dataElement in netmanagePreferences.DataElements)
			{
				if (!dataElement.HideInList)
				{
					ListColumn listColumn = defaultDataElementsColumnSet.AddControllerColumn(dataElement.Name);	
					listColumn.Title = dataElement.Name;
					listColumn.Width = dataElement.DefaultColumnWidth;
				}
			}

			return defaultDataElementsColumnSet;
		}

		#region IXmlSet Members

		/// <summary>
		/// Parses the xml node and adds the entries into the collection.
		/// </summary>
		/// <param name="node">The node with the serialized data.</param>
		public void FromXml(System.Xml.XmlNode node)
		{
			// A null node leaves the current sets untouched. Any other node replaces them all.
			if (node == null) return;

			this.listColumnSets.Clear();

			System.Xml.XmlNodeList setNodes = node.SelectNodes("listcolumnset");
			foreach (System.Xml.XmlNode setNode in setNodes)
			{
				// A node without a name attribute throws here. A duplicate name throws in
				// Hashtable.Add. Either way the sets read before it stay loaded.
				string name = setNode.Attributes["name"].InnerText;

				ListColumnSet listColumnSet = new ListColumnSet(name);
				listColumnSet.FromXml(setNode);
				listColumnSet.ParentCollection = this;

				this.listColumnSets.Add(name, listColumnSet);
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

				System.Xml.XmlNode docNode = newDoc.CreateElement("listcolumnsets");
				foreach (ListColumnSet listColumnSet in this.listColumnSets.Values)
				{
					System.Xml.XmlNode setNode = listColumnSet.ToXml();

					if (setNode != null)
					{
						// ImportNode is needed because the set node belongs to another document.
						// Sets that return null are left out.
						docNode.AppendChild(newDoc.ImportNode(setNode, true));
					}
				}

				// The node is owned by newDoc but not attached to it. On any error the exception
				// is logged and null is returned.
				return docNode;
			}
			catch(Exception ex)
			{
				ErrorLog.WriteError(ex);
				return null;
			}
		}

		#endregion
	}
}
