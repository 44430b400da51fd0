using System;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;

using Evberen.Utility.Logger;

namespace PDI_SercosVisu.SercosVisu
{
	/// <summary>
	/// Summary description for Connector.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(Device)), XmlInclude(typeof(Connector))]
	public class Connector:SercosVisuComponent
	{
		private int x_coordinate; 
		private int y_coordinate; 
		private int connectorSize; 
		private string function;
		private Color normalColor;
		private Color selectedColor;
		private string connectorType;
		/// <summary>
		/// Not serialized; after deserialization it is null until the parameter table is set again.
		/// </summary>
		[NonSerialized]
		private XmlDocument ConnectorXMLDocument;
		private Hashtable connectorParameters = null;
		private Device parentDevice = null;
		public bool isOccupied = false;
		private int connectorNumber = 0;
		private ConnectorOrientation connectorOrientation;
		/// <summary>
		/// Not serialized, so a deserialized connector has no link to its peer until it is set
		/// again.
		/// </summary>
		[NonSerialized]
		private Connector connectedConnector = null;
		private Brush connectionInColor;
		private Brush connectionOutColor;

		public Connector()
		{
		}

		public Connector(int x_coordinate, 
			int y_coordinate, 
			int size, 
			string function, 
			string type) 
		{
			this.X_coordinate = x_coordinate ;
			this.Y_coordinate = y_coordinate ;
			this.ConnectorSize = size ;
			this.Function = function ;
			this.ConnectorType = type ;
			this.NormalColor = Color.Blue ;
			this.SelectedColor = Color.Red ;
			// The table is filled once at construction; later changes to Function or IsOccupied
			// are not reflected in it or in the XML until SetParameterHashtable is called.
			this.connectorParameters = new Hashtable();
			this.connectorParameters.Add("Function",this.Function);
            // Adds the boxed flag as it is now, which is always false for a new instance.
            this.connectorParameters.Add("Occupied", this.IsOccupied);
			// Builds the XML after the table is filled so the export holds both entries.
			this.CreateConnectorXMLDocument();
			this.connectionInColor = Brushes.Black;
			this.connectionOutColor = Brushes.Black;
		}

		///<summary>Get or Set the connector type.</summary>
		public string ConnectorType
		{
			get{return connectorType;}
			set{connectorType = value;}
		}

		///<summary>Get or Set the connector orientatoin.</summary>
		public ConnectorOrientation ConnectorOrientation
		{
			get{return connectorOrientation;}
			set{connectorOrientation = value;}
		}


		///<summary>Get or Set the instance's function.</summary>
		public string Function
		{
			get{return function;}
			set{function = value;}
		}

		///<summary>Get or Set the instance's normalized color.</summary>
		public Color NormalColor
		{
			get{return normalColor;}
			set{normalColor = value;}
		}

		///<summary>Get or Set the instance's selected color.</summary>
		public Color SelectedColor
		{
			get{return selectedColor;}
			set{selectedColor = value;}
		}

		///<summary>Get or Set whether the connector is occupied.</summary>
		public bool IsOccupied
		{
			get{return isOccupied;}
			set{isOccupied = value;}
		}

		///<summary>Get or set the instance's X coordinate.</summary>
		public int X_coordinate
		{
			get{return x_coordinate;}
			set{x_coordinate = value;}
		}

		///<summary>Get or set the instance's Y coordinate.</summary>
		public int Y_coordinate
		{
			get{return y_coordinate;}
			set{y_coordinate = value;}
		}

		///<summary>Get or set the instance's connector size.</summary>
		public int ConnectorSize
		{
			get{return connectorSize;}
			set{connectorSize = value;}
		}

		///<summary>Get or set the instance's connector number (array index).</summary>
		public int ConnectorNumber
		{
			get{return connectorNumber;}
			set{connectorNumber = value;}
		}

		///<summary>Get the hash value of the connector's parent device.</summary>
		public string ParentHashValue
		{
			//NOTE: NO PARENT DEVICE WILL CAUSE AN EXCEPTION
			get{return ""+parentDevice.GetHashCode();}
		}
	
		///<summary>Get or set the instance's parent device.</summary>
		[System.ComponentModel.Browsable(false)]
		public Device ParentDevice
		{
			get{return parentDevice;}

			set
			{
				parentDevice = value;
				if(this.parentDevice != null)
				{
					// The drawn rectangle is the connector offset added to the parent's position;
					// a connector has no valid screen rectangle until a parent is assigned.
					this.ComponentRectangle = new Rectangle(X_coordinate+parentDevice.Coordinates.X,Y_coordinate+parentDevice.Coordinates.Y,ConnectorSize,ConnectorSize);
				}
			}
		}


		///<summary>Get or set the connected connector.</summary>
		public Connector ConnectedConnector
		{
			get{return connectedConnector;}
			set{connectedConnector = value;}
		}

		/// <summary>Returns a hashtable containing the instance's properties.</summary>
		public override Hashtable GetParameterHashtable()
		{
			return this.connectorParameters;
		}

		/// <summary>Sets the instance's properties back to a provided hashtable.</summary>
		public override void SetParameterHashtable(Hashtable par)
		{
			// The provided table is kept by reference, not copied, and the XML is rebuilt from it
			// right away; later edits to that table only appear in the XML after another call.
			this.connectorParameters = par;
			this.CreateConnectorXMLDocument();
		}

		/// <summary>Returns the instances's XMLDocument object.</summary>
		public override XmlDocument GetXMLParameterNode()
		{
			return this.ConnectorXMLDocument;
		}

		/// <summary>This metod:
		/// 1. Attempts to recreate an XMLDocument object
		/// representing the parent's instance's properties.
		/// 2. If a step fails a default value is supplied and no exception
		/// is thrown.  THIS MODULE SHOULD NOT CRASH.
		/// </summary>
		private void CreateConnectorXMLDocument()
		{
			XmlDocument mDoc = new XmlDocument();
			//  Code generates an xml document structure based on the Hashtable parameter
			try
			{
				string xmlStr = "<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><objectpar><connector>";
				// A null value in the table makes ToString throw here, which also leads to the
				// fallback document.
				foreach(DictionaryEntry tempEntry in this.connectorParameters)
				{
					// Keys and values are concatenated into single-quoted attributes without
					// escaping, so a quote or angle bracket in a value makes LoadXml throw and the
					// fallback document is used instead.
					xmlStr+="<par pid = '"+tempEntry.Key.ToString()+"' value = '"+tempEntry.Value.ToString()+"'> </par>";
				}
				xmlStr += "</connector></objectpar>";
				//	Load the new xml node into this.ConnectorXMLDocument
				mDoc.LoadXml(xmlStr); 
			}
			catch(Exception e)
			{
                ErrorLog.WriteError(e);
                //	if the try clause fails the node is set to a default
				//	empty structure.
				mDoc = new XmlDocument();
				// The fallback uses a connection element rather than connector and carries no
				// parameters.
				String defaultStr = "<objectpar><connection></connection></objectpar>"; 
				mDoc.LoadXml(defaultStr);
			}
			// The document is replaced in one assignment after building, so GetXMLParameterNode
			// never returns a partly built document.
			this.ConnectorXMLDocument = mDoc;
		}

		public void ParentDeviceLocationChanged()
		{
			if(this.ParentDevice != null)
			{
				// Must be called whenever the parent moves, otherwise ComponentRectangle keeps the
				// old absolute position while hit testing follows the new one.
				this.ComponentRectangle = new Rectangle(X_coordinate+ParentDevice.Coordinates.X,Y_coordinate+ParentDevice.Coordinates.Y,ConnectorSize,ConnectorSize);
			}
		}

		/// <summary>This method paints the connector.</summary>
		/// <param name="g">The graphics object.</param>
		public override void Paint(System.Drawing.Graphics g)
		{
			// Integer division: an odd size such as 9 gives 4.
			int globalHalfSize = (this.ConnectorSize)/2;
			int zOrderFactor = 0;
			switch (this.ConnectorType)
			{
				case "Sercos":
					// The four Sercos branches pick an arrow shape from Function ("out"/"in") and
					// whether the connector lies right or left of the parent's horizontal
					// midpoint; a connector exactly on the midpoint, or with any other Function,
					// falls through to the plain square. Example: size 10 gives globalHalfSize 5,
					// so the arrow is shifted half a size outward from the rectangle.
					if(this.Function.Equals("out") && this.ComponentRectangle.X>this.ParentDevice.Coordinates.X+this.ParentDevice.ComponentRectangle.Width/2)
					{
						Point[] out_xsc_Edges = {new Point(this.ComponentRectangle.X+globalHalfSize,this.ComponentRectangle.Y+zOrderFactor),
													new Point(this.ComponentRectangle.X+globalHalfSize,this.ComponentRectangle.Y+this.ConnectorSize+zOrderFactor),
													new Point(this.ComponentRectangle.X+this.ConnectorSize+globalHalfSize,this.ComponentRectangle.Y+this.ConnectorSize/2+zOrderFactor)};
						g.FillPolygon(connectionOutColor,out_xsc_Edges);
					}
					else if(this.Function.Equals("out") && this.ComponentRectangle.X<this.ParentDevice.Coordinates.X+this.ParentDevice.ComponentRectangle.Width/2)
					{
						Point[] out_xsc_Edges = {new Point(this.ComponentRectangle.X+ConnectorSize-globalHalfSize,this.ComponentRectangle.Y-zOrderFactor),
													new Point(this.ComponentRectangle.X+ConnectorSize-globalHalfSize,this.ComponentRectangle.Y+ConnectorSize-zOrderFactor),
													new Point(this.ComponentRectangle.X-globalHalfSize,this.ComponentRectangle.Y+ConnectorSize/2-zOrderFactor)};
						g.FillPolygon(connectionOutColor,out_xsc_Edges);
					}
					else if(this.Function.Equals("in") && this.ComponentRectangle.X>this.ParentDevice.Coordinates.X+this.ParentDevice.ComponentRectangle.Width/2)
					{
						Point[] in_xsc_Edges = {new Point(this.ComponentRectangle.X+ConnectorSize+globalHalfSize,this.ComponentRectangle.Y+zOrderFactor), 
												   new Point(this.ComponentRectangle.X+ConnectorSize+globalHalfSize,this.ComponentRectangle.Y+ConnectorSize+zOrderFactor), 
												   new Point(this.ComponentRectangle.X+globalHalfSize,this.ComponentRectangle.Y+ConnectorSize/2+zOrderFactor)};
						g.FillPolygon(connectionInColor,in_xsc_Edges);
					}
					else if(this.Function.Equals("in") && this.ComponentRectangle.X<this.ParentDevice.Coordinates.X+this.ParentDevice.ComponentRectangle.Width/2)
					{
						Point[] in_xsc_Edges = {new Point(this.ComponentRectangle.X-globalHalfSize,this.ComponentRectangle.Y-zOrderFactor), 
												   new Point(this.ComponentRectangle.X-globalHalfSize,this.ComponentRectangle.Y+ConnectorSize-zOrderFactor), 
												   new Point(this.ComponentRectangle.X+ConnectorSize-globalHalfSize,this.ComponentRectangle.Y+ConnectorSize/2-zOrderFactor)};
						g.FillPolygon(connectionInColor,in_xsc_Edges);
					}
					else
					{
						using (SolidBrush sb = new SolidBrush(this.NormalColor))
						{
							g.FillRectangle(sb, this.ComponentRectangle.X, this.ComponentRectangle.Y, this.ConnectorSize, 
								this.ConnectorSize);
						}
					}
					break;
								
				case "Hybrid":
					using (SolidBrush sb = new SolidBrush(this.NormalColor))
					{
						g.FillRectangle(sb, this.ComponentRectangle.X, this.ComponentRectangle.Y, this.ConnectorSize, 
							this.ConnectorSize);
					}
					break;

				case "Power":
					using (SolidBrush sb = new SolidBrush(this.NormalColor))
					{
						g.FillRectangle(sb, this.ComponentRectangle.X, this.ComponentRectangle.Y, this.ConnectorSize, 
						this.ConnectorSize);
					}
					break;
				default:
					using (SolidBrush sb = new SolidBrush(this.NormalColor))
					{
						g.FillRectangle(sb, this.ComponentRectangle.X, this.ComponentRectangle.Y, this.ConnectorSize, 
							this.ConnectorSize);
					}
					break;
			}
		}

		/// <summary>This method returns 
		/// a string representation of the instance's current state.</summary>
		public override string ToString()
		{
			// Reads ParentHashValue, so this throws when no parent device is set.
			return ("X: "+this.X_coordinate+" Y: "+this.Y_coordinate+" Size: "+this.ConnectorSize+" ParHV: "+this.ParentHashValue);
		}

		/// <summary>This method determines if a mouse point fell into the object space.</summary>
		/// <param name="mouse">Mouse Object.</param>		
		public override Point IsHit(Point mouse)
		{
			// Hit testing uses the stored offsets plus the parent's coordinates rather than
			// ComponentRectangle, so it requires a parent device and gives the same origin as
			// ParentDeviceLocationChanged computes.
			Point baseClickPoint = new Point(this.x_coordinate+this.parentDevice.Coordinates.X,this.y_coordinate+this.parentDevice.Coordinates.Y);
			Point returnPoint = new Point(mouse.X-baseClickPoint.X,mouse.Y-baseClickPoint.Y);
			// Both edges are inclusive: with size 10, offsets 0 through 10 count as hits, an 11 by
			// 11 area.
			if(returnPoint.X <0 || returnPoint.X >  ConnectorSize ||  returnPoint.Y> ConnectorSize || returnPoint.Y<0)
			{
				// (0,0) means a miss, so a click exactly on the top-left corner is also reported
				// as a miss by callers comparing against (0,0).
				return new Point(0,0);
			}
			else
			{
				return returnPoint;
			}
		}

		/// <summary>Gets the tool tip text to display for this instance.</summary>
		public override string getToolTipText()
		{
			return "Connector Function: "+this.Function;
		}
	}
}
