namespace Evberen.Netmanage.Core.Controller
{
	using System;
	using System.Collections;
	using System.Xml;
	using System.IO;
	using System.Text;
	using Evberen.Utility.Logger;
	
	public class ControllerCollection
	{
		/// <summary> Create an empty ControllerCollection object</summary>
		public ControllerCollection()
			: this(new ControllerDataCollection()) 
		{
		}
		
		/// <summary> Create a populated ControllerCollection from an existing list
		/// 
		/// </summary>
		/// <param name="controllersData">The existing controllers</param>
		public ControllerCollection(ControllerDataCollection controllersData)
			: this( new ControllerDefinition(), controllersData)
		{
		}
		
		/// <summary> Create a populated ControllerCollection from an existing list.  Use passed in controller definition.
		/// 
		/// </summary>
		/// <param name="controllerDefinition">The controller definition to use.</param>
		/// <param name="controllers">The existing controllers</param>
		public ControllerCollection(ControllerDefinition controllerDefinition, ControllerDataCollection controllers)
		{
			// Both references are stored as given, so the collection shares the caller's list and
			// definition.
			this.controllerDefinition = controllerDefinition;
			this.controllersData = controllers;
		}

		/// <summary>Count of number of controllers</summary> 
		public int Count 
		{ 
			get { return controllersData.Count; } 
		}
		
	
		/// <summary>Count of number of controllers marked as deletable</summary>
		public int CountDeletables 
		{ 
			get { return CountDeletableControllers(); } 
		}

		/// <summary>Return the Controller data</summary> 
		public ControllerDataCollection DataList 
		{ 
			get { return controllersData; } 
		}
		
		/// <summary> Return the Controller object with the specified id
		/// 
		/// </summary>
		/// <param name="id">The id of the requested Controller</param>
		/// <returns>The requested Controller</returns>
		public Controller this[string id]
		{ 
			get { return GetController(id); }
		}
				
		/// <summary> Return the Controller object at the specified index
		/// 
		/// </summary>
		/// <param name="index">The index of the requested Controller</param>
		/// <returns>The requested Controller</returns>
		public Controller this[int index] 
		{ 
			get { return GetController(index); }
		}
		
		/// <summary> Get the list of controllers.
		/// 
		/// </summary>
		/// <returns>An IEnumerable list of the controllers</returns>
		public ArrayList GetAllController() 
		{
			ArrayList tmpList = new ArrayList();
			
			foreach(ControllerData controllerData in controllersData ) 
			{
				// Each entry is cloned before wrapping, so changes made through the returned
				// controllers do not alter the stored data.
				tmpList.Add(new Controller(controllerDefinition, (ControllerData) controllerData.Clone()));
			}
			
			return tmpList;
		}
		
		/// <summary> Get the controller with the specified id
		/// 
		/// </summary>
		/// <param name="id">The id of the requested Controller</param>
		/// <returns>The requested Controller or null if no matching controller found.</returns>
		public Controller GetController(string id)
		{
			try 
			{
				//traverse object collection to find matching controller
				foreach(ControllerData controllerData in controllersData) { 		
					// The id is matched only against the first value of each entry; the first
					// entry whose first value equals the id wins, so duplicate ids return the
					// earliest one. Any exception thrown while scanning is swallowed and reported
					// as not found (null).
					if( controllerData.GetValues()[0] == id) 
					{
						return new Controller(controllerDefinition, (ControllerData) controllerData.Clone());
					}
				}
			} 
			catch( Exception )
			{
			}
			
			return null;
		}
		
		/// <summary> Return the Controller object at the specified index</summary>
		/// <param name="index">The index of the desired controller</param>
		/// <returns>The controller found at the specified index or null if no controller found.</returns>
		public Controller GetController(int index) 
		{
			try
			{
				// Unlike the id lookup and GetAllController, this wraps the stored data without
				// cloning it, so changes through the returned Controller reach the collection. An
				// index out of range gives null rather than an exception.
				return new Controller(controllerDefinition, (ControllerData) controllersData[index]);
			}
			catch( Exception )
			{
			}
			
			return null;
		}
		
		
		/// <summary> Save the Controllers raw data to an XML file.
		/// </summary>
		public void SaveControllersRawDataToXml(string path)
		{
			XmlDocument doc = new XmlDocument();
			// The fixed skeleton guarantees that the "Netmanage/controllers" lookup below finds a
			// node, even when the list is empty.
			doc.LoadXml("<Netmanage><controllers></controllers></Netmanage>");
			
			XmlNode rootNode = doc.SelectSingleNode("Netmanage/controllers");
			
			//Loop thru controller list
			foreach(ControllerData controller in controllersData)
			{
				XmlNode curControllerNode = doc.CreateElement("controllerData");
				// This counter indexes column headers, not controllers; it is reset for each
				// entry.
				int controllersCount = 0;

				//Loop thru each value representing a column
				foreach(string val in controller.GetValues())
				{
					//get column header (xml node name)	
					try 
					{
						// Values are mapped to column headers by position: the nth value takes the
						// nth header's name as its attribute name. A value with no matching header
						// throws, is logged, and is left out, while the rest of the entry is still
						// written.
						ControllerDefinition.ColumnHeader columnHeader = this.controllerDefinition.ColumnHeaderDefinitions[controllersCount++];
						string name= columnHeader.Name;
						
						//insert into row procedure
						XmlAttribute xmlAttribute = doc.CreateAttribute(name);
						xmlAttribute.InnerText = val;
						curControllerNode.Attributes.Append( xmlAttribute );
					}
					catch (Exception ex) 
					{
						ErrorLog.WriteError( ex);
					}
				}
				
				rootNode.AppendChild( curControllerNode );
			}
			
			// An empty list still produces a file holding the empty skeleton. Any existing file at
			// the path is overwritten.
			doc.Save(path);
		}
		
		/// <summary> Save this controller collection to a text file.</summary>
		public void SaveToTextFile(String path) 
		{
			// The file is overwritten. If a write throws, the writer is never closed.
			StreamWriter writer = new StreamWriter(path);
			
			writer.WriteLine("EVBEREN PacDrive Controller Netmanage ");
			writer.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
			writer.WriteLine("================================================================================");
			writer.WriteLine("");
			// The header lines above come first, then the per-item report built by ToString.
			writer.Write(ToString());
			
			writer.Close();;
		}
		
		/// <summary> Return this object as a String.</summary>
		public override System.String ToString()
		{
			StringBuilder theString = new StringBuilder();
			int count= 1;
			
			foreach(ControllerData curCtrlr in controllersData) 
			{
				// Built without the collection's controller definition, so the text report may lay
				// out fields differently from the XML export.
				Controller controller = new Controller(curCtrlr);
				
				// Items are numbered from 1 in list order, e.g. the third entry prints "ITEM_NR
				// 3".
				theString.Append("ITEM_NR " + count.ToString());
				theString.Append(Environment.NewLine);
				theString.Append("--------------------------------------------------------------------------------");
				theString.Append(Environment.NewLine);
				theString.Append(controller.ToString());
				theString.Append(Environment.NewLine);
				count++;
			}
			
			return theString.ToString();
		}
		
		/// <summary> Count the number of controllers marked as deletable</summary>
		/// <returns> deletableCount - total number of controllers marked as deletable</returns>
		private int CountDeletableControllers()
		{
			// A null list counts as zero here, although Count and the other members would throw on
			// it.
			if( controllersData==null)
			{
				return 0;
			}

			int deletableCount= 0;
			
			foreach (ControllerData controllerData in controllersData) 
			{
				if (controllerData.ControllerLifeState == ControllerData.LifeState.DELETABLE) 
				{
					deletableCount++;
				}
			}
			
			return deletableCount;
		}
		
		/// <summary>Controller Data</summary> 
		private ControllerDataCollection controllersData;
		
		/// <summary>Used to manage the schema of the controller data.</summary> 
		private ControllerDefinition controllerDefinition;
	}
}
