/*
 * Keeps the drawing model of a ring of devices: the devices and connections, the pane size they
 * need and a facility label. It paints, hit-tests, selects and moves them for the panel that owns
 * it. SetFacilityConfiguration is the entry point. It places devices through a Layouter and links
 * and routes their connections. It then reads ring status parameters from an objpar XML tree and
 * flags ring breaks and error counters on devices and connectors, and finally tints the
 * connections. Pane growth and repaints reach the panel only through the ResizePane and
 * PaintComponents events, and a test path saves and reloads both component lists with a
 * SoapFormatter.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using Evberen.Utility.Logger;
using Evberen.Utility.MultiLanguage;

using System.Runtime.Serialization.Formatters.Soap;

namespace PDI_SercosVisu.SercosVisu
{
    [Serializable]
    public class GraphInfo
    {
        #region constants
        /// <summary>
        /// Device type codes compared with Device.DeviceType throughout the marking code. Some pick
        /// which Handle method runs for a device, and the controller codes let GetControllerDevice
        /// find the device that collects the summary flags.
        /// </summary>
        private const int MC4                   = 1;
        private const int SCL                   = 2;
        private const int PS4                   = 3;
        private const int ISH                   = 5;
        private const int PS5                   = 6;
        private const int PD8                   = 7;
        private const int DB5                   = 8;
        private const int UNKNOWN_DEVICE        = 9;
        private const int C200                  = 10;
        private const int C400                  = 11;
        private const int C600                  = 12;
        private const int MAX4                  = 13;
        private const int MC4_OLD               = 14;
        private const int SERCDRIVE             = 15;
        private const int SH                    = 16;
        private const int SM                    = 17;
        private const int MOTOR_X               = 18;
        private const int UNKNOWN_ISH_STRUCTURE = 19; //hier wird nicht geprüft
        private const int SCAN_DEVICE           = 20;
        private const int P600                  = 21;
        #endregion //constants


		#region properties
	
		/// <summary>
		/// Holds only Device objects, because AddComponent and LoadDeserializedComponents send
		/// connections to the separate list below. The marking code casts every entry to Device and
		/// treats list neighbours as ring neighbours, so the order of this list matters.
		/// </summary>
		[XmlArrayItem(typeof(Device))]
		private ArrayList components;
		/// <summary>
		/// Connections, each linking a Start and an End connector; they are painted before the
		/// devices.
		/// </summary>
		[XmlArrayItem(typeof(Connection))]
		private ArrayList connections;
		/// <summary>
		/// Set by SetFacilityConfiguration. GetParameterFromRTB reads from it, so error marking and
		/// label text depend on it being set first.
		/// </summary>
		private XmlNode objparNode;
		/// <summary>
		/// Starts at the panel size and only grows, through CheckBounds. It also sizes the bitmap
		/// returned by GetImageFromGraphics.
		/// </summary>
		private Size PaneSize;
		/// <summary>
		/// Hit offset stored by the last hit test in GetComponent and handed back by MoveComponent.
		/// </summary>
		private Point selectionOffsetPoint;
		private Layouter layouter;
		private ComponentDescriptionList componentDescriptionList;
		/// <summary>
		/// Margin in pixels that is added beyond an overflowing edge and that places the label.
		/// </summary>
		private int distanceToBorder;
		/// <summary>
		/// Previous value of offsetPoint, kept so that setting an empty offset can undo the last
		/// shift.
		/// </summary>
		private Point lastOffsetpoint;
		private Point offsetPoint;
		private SercosLabelField facilityInformation;
		/// <summary>
		/// False until the first paint after SetFacilityConfiguration has checked that the label
		/// fits inside the pane.
		/// </summary>
		private bool labelChecked;
        private bool onlyDeviceSelectable = false;
		private string applictionStartupPath;

		// Events
		public event PaintComponentsEventHandler PaintComponents;
		/// <summary>
		/// Raised by CheckBounds with the extra width and height that the pane now needs.
		/// </summary>
		public event ResizePaneEventHandler ResizePane;
		#endregion //properties

        #region Constructor
        /// <summary>
        /// An empty graph drawn on the given panel; SetFacilityConfiguration fills it.
        /// </summary>
        public GraphInfo(SercosPanel panel, ComponentDescriptionList componentDescriptionList)
        {
            this.componentDescriptionList = componentDescriptionList;
            components = new ArrayList();
            connections = new ArrayList();
            PaneSize = panel.Size;
            // A 20 pixel margin. The label starts at (20,20) until SetFacilityConfiguration moves
            // it to the right of the devices.
            distanceToBorder = 20;
            layouter = new Layouter();
            // The layouter gets a back-reference to this graph before any device is placed.
            layouter.SetGraphInfo(this);
            facilityInformation = new SercosLabelField(panel, new Point(distanceToBorder, distanceToBorder));
        }
        #endregion

        #region Public Properties
        public bool OnlyDevicesSelectable
        {
            get
            {
                return onlyDeviceSelectable;
            }
            set
            {
                onlyDeviceSelectable = value;
            }
        }

        public bool SetCXXXTop
        {
            get
            {
                return this.layouter.SetCXXXTop;
            }
            set
            {
                layouter.SetCXXXTop = value;
            }
        }

        public ComponentDescriptionList ComponentDescriptionList
        {
            get { return componentDescriptionList; }
            set { componentDescriptionList = value; }
        }

        /// <summary>
        /// The four layouter spacing properties forward to the layouter; they read as 0 and ignore
        /// writes while no layouter exists.
        /// </summary>
        public int LayouterVerticalDistance
        {
            get
            {
                if (layouter != null)
                {
                    return layouter.VerticalDistance;
                }
                return 0;
            }
            set
            {
                if (layouter != null)
                {
                    layouter.VerticalDistance = value;
                }
            }
        }

        public int LayouterHorizontalSpace
        {
            get
            {
                if (layouter != null)
                {
                    return layouter.HorizontalSpace;
                }
                return 0;
            }
            set
            {
                if (layouter != null)
                {
                    layouter.HorizontalSpace = value;
                }
            }
        }

        public int LayouterLeftBorder
        {
            get
            {
                if (layouter != null)
                {
                    return layouter.LeftBorder;
                }
                return 0;
            }
            set
            {
                if (layouter != null)
                {
                    layouter.LeftBorder = value;
                }
            }
        }

        public int LayouterTopBorder
        {
            get
            {
                if (layouter != null)
                {
                    return layouter.TopBorder;
                }
                return 0;
            }
            set
            {
                if (layouter != null)
                {
                    layouter.TopBorder = value;
                }
            }
        }

        /// <summary>
        /// Each non-empty value shifts every device by that amount from where the device stands
        /// now, so offsets add up. For example, (10,5) moves a device at (100,50) to (110,55), and
        /// a further (20,0) moves it to (130,55). Setting Point.Empty after a non-empty value
        /// subtracts only the last offset, here giving (110,55). Each move goes through
        /// MoveComponent, so every move reroutes the connections and raises a repaint.
        /// </summary>
        public Point DrawingOffsetPoint
        {
            get
            {
                return offsetPoint;
            }
            set
            {
                lastOffsetpoint = offsetPoint;
                offsetPoint = value;
                if (!offsetPoint.IsEmpty)
                {
                    foreach (Device d in components)
                    {
                        MoveComponent(d, new Point(d.Coordinates.X + offsetPoint.X, d.Coordinates.Y + offsetPoint.Y));
                    }
                }
                else if (offsetPoint.IsEmpty && !lastOffsetpoint.IsEmpty)
                {
                    foreach (Device d in components)
                    {
                        MoveComponent(d, new Point(d.Coordinates.X - lastOffsetpoint.X, d.Coordinates.Y - lastOffsetpoint.Y));
                    }
                }
            }
        }
        #endregion //Public Properties

        #region Private Methods

		/// <summary>
		/// Copies the flags that marking left on each connection's two end connectors onto the
		/// connection and recolours it from the Device_Drawing descriptions: 3 for SCI or PLC
		/// errors, 2 for ring breaks. The ring break test runs second, so a connection that has
		/// both gets the ring break colour. It reads flags set by MarkErrorsInComponents and has to
		/// run after it.
		/// </summary>
		private void MarkConnections()
		{
			foreach(Connection conn in connections)
			{
				if(conn.Start.SCIErrorDetected || conn.End.SCIErrorDetected || conn.Start.PLCErrorDetected || conn.End.PLCErrorDetected)
				{
					conn.SCIErrorDetected = true;
					conn.PLCErrorDetected = true;
					conn.NormalColor = System.Drawing.Color.FromName(this.ComponentDescriptionList.getComponentDescription("Device_Drawing", 3).FrameColor);
				}

				if(conn.Start.RingBreakHere || conn.End.RingBreakHere)
				{
					conn.RingBreakHere = true;
					conn.NormalColor = System.Drawing.Color.FromName(this.ComponentDescriptionList.getComponentDescription("Device_Drawing", 2).FrameColor);
				}
			}
		}

		/// <summary>
		/// sucht die gewünschte Eigenschaft aus Objektbaum 
		/// </summary>
		private string GetParameterFromRTB(string parameter)
		{
			XmlNodeList objects;
			// A leading // searches the whole document that objparNode belongs to, not only the
			// part below it. The object named RTB is tried first and RealTimeBus second.
			objects = objparNode.SelectNodes("//obj[@name='RTB']/par[@pid='" + parameter + "']");
			// Only an exact single match counts. No match or several matches fall through to the
			// next object name and finally to null.
			if(objects.Count == 1)
			{
				return ((XmlNode)objects[0].Attributes["value"]).Value;
			}

			objects  = objparNode.SelectNodes("//obj[@name='RealTimeBus']/par[@pid='" + parameter + "']");
			if(objects.Count == 1)
			{
				return ((XmlNode)objects[0].Attributes["value"]).Value;
			}
			
			return null;
		}

		
		/// <summary>
		/// Fehlermarkierung:
		/// 1. MC4, ISH, SCL, PS4, PS5
		/// 2. Hasardstellen markieren
		/// </summary>
		private void MarkErrorsInComponents()
		{
			// Code ends up as 0 for no ring fault, -1 for an unidentified break, or a positive
			// value that is matched against device addresses further below.
			int Code = 0;

			try
			{
				// RingStatusCode is read as a number. When it is absent, the RingStatus text is
				// interpreted instead, compared in lower case.
				string ringStatusCode = GetParameterFromRTB("RingStatusCode");

                //for backwards compatiblity
                if (ringStatusCode == null)
                {
                    string ringStatus = GetParameterFromRTB("RingStatus");
                    if (ringStatus == null)
                    {
                        Code = 0;
                    }
                    else if (ringStatus.ToLower() == "ok")
                    {
                        Code = 0;
                    }
                    else if (ringStatus.ToLower().StartsWith("not identified"))
                    {
                        Code = -1;
                    }
                    else if (ringStatus.ToLower().StartsWith("testmode"))
                    {
                        Code = 0;
                    }
                    else if (ringStatus.ToLower().StartsWith("ring check"))
                    {
                        Code = 0;
                    }
                    else 
                    {
                        try
                        {
                            // Any other text uses its last space-separated word as the code, so
                            // "abc 12" gives 12. A text that does not end in a number writes a
                            // debug entry and counts as 0.
                            string strCode = ringStatus.Substring(ringStatus.LastIndexOf(" ") + 1);
                            Code = Convert.ToInt32(strCode);
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.WriteDebug(ex, "Can not parse text '" + ringStatus + "'");						
                            Code = 0;
                        }
                    }
                }
                else
                {
                    if (ringStatusCode.Equals("-1"))
                    {
                        Code = -1;
                    }
                    else
                    {
                        // A non-numeric value throws here, and the outer catch logs it and ends
                        // the pass.
                        Code = System.Convert.ToInt32(ringStatusCode);
                    }
                }


				// For an unidentified break the marks run in placement order, before the list is
				// reversed. They start from the last placed device, walk up its parent chain, and
				// end on the 'in' connector of the first placed device, which the code names the
				// master clock.
				if(Code == -1)
				{
					Device d = (Device)components[components.Count - 1];
                    #region There are no other cases to be considered
					// An SM, SH or MOTOR_X device at the end is replaced by its parent before the
					// walk.
					if(d.DeviceType == SM || d.DeviceType == SH || d.DeviceType == MOTOR_X)
					{
						d = d.ParentDevice;
					}
                    #endregion //There are no other cases to be considered

                    #region There are no other cases to be considered
					int tmpConnectedConnector = -1;
					// From an SCL or an unknown device the walk climbs parents until it reaches a
					// PS4. From an ISH it climbs through ISH, DB5 and unknown-structure parents,
					// marking each one on 'in', until it reaches a PS5. These loops stop only on
					// those types, so a chain without one ends in an exception that the outer
					// catch logs.
					if(d.DeviceType == SCL || d.DeviceType == UNKNOWN_DEVICE)
					{
						while(d.DeviceType != PS4)
							d = d.ParentDevice;
					}
					if(d.DeviceType == ISH)
					{
						while(d.DeviceType != PS5)
						{
							if(d.DeviceType == ISH)
							{
                                    tmpConnectedConnector = GetConnectorIndexByFunction(d, "in");
							}
							else if(d.DeviceType == DB5 || d.DeviceType == UNKNOWN_ISH_STRUCTURE)
							{
								tmpConnectedConnector = GetConnectorIndexByFunction(d, "in");
							}
							else if(d.DeviceType == PS5)
							{
								tmpConnectedConnector = GetConnectorIndexByFunction(d, "out");
							}
							MarkOneComponent(components.IndexOf(d), tmpConnectedConnector, Code, false, false);
							d = d.ParentDevice;
						}
                      
					}
					// The device where the walk stopped gets its 'out' connector marked.
					tmpConnectedConnector = GetConnectorIndexByFunction(d, "out");
					MarkOneComponent(components.IndexOf(d),tmpConnectedConnector, Code, false, false);

					Device masterClockDevice = (Device)components[0];
					tmpConnectedConnector = GetConnectorIndexByFunction(masterClockDevice, "in");
					MarkOneComponent(0, tmpConnectedConnector, Code, false, false);
                    #endregion //There are no other cases to be considered
				}

				// From here the list is in reverse placement order, so index+1 in the Handle
				// methods means the device placed before. The Reverse after the catch turns the
				// list back.
				components.Reverse();

				for(int i = 0; i < components.Count; i++)
				{
					Device currentDevice = (Device)components[i];

					// A device counts as faulty when any of its five SCI or five PLC counters is
					// above zero. The two results stay separate, so MarkOneComponent sets SCI and
					// PLC flags independently.
					bool sciErrorCounter = (currentDevice.SCI_RDIST_Counter > 0 || currentDevice.SCI_RERR_Counter > 0 || currentDevice.SCI_FIBBR_Counter > 0 || currentDevice.SCI_MST_Early_Counter > 0 || currentDevice.SCI_MST_Late_Counter > 0);
					bool plcErrorCounter = (currentDevice.PLC_RDIST_Counter > 0 || currentDevice.PLC_RERR_Counter > 0 || currentDevice.PLC_FIBBR_Counter > 0 || currentDevice.PLC_MST_Early_Counter > 0 || currentDevice.PLC_MST_Late_Counter > 0);

					if(sciErrorCounter || plcErrorCounter) //Fehlerzähler muss hochgehen um ihn rot zu markieren
					{
						// Counter errors run through the type's Handle method with code 0, which
						// makes MarkOneComponent set error flags rather than ring breaks. Types
						// other than these five get no counter marks.
						switch(currentDevice.DeviceType)
						{
							case ISH:
								HandleISH(i, currentDevice, 0, sciErrorCounter, plcErrorCounter);
								break;

							case SCL:
								HandleSCL(i, currentDevice, 0, sciErrorCounter, plcErrorCounter);
								break;

							case PS4:
								HandlePS4(i, currentDevice, 0, sciErrorCounter, plcErrorCounter);
								break;

							case PS5:
								HandlePS5(i, currentDevice, 0, sciErrorCounter, plcErrorCounter);
								break; 

							case MC4:
								HandleMC4(i, currentDevice, 0, sciErrorCounter, plcErrorCounter);
								break;
						}
					}

					// A positive code names the device address where the ring break sits. The same
					// Handle method then runs with that code and no counter flags, so ring break
					// flags land on the same neighbours. For example, Code 12 matches only the
					// device whose Address is 12.
					if(Code > 0 && currentDevice.Address == Code)
					{
						switch(currentDevice.DeviceType)
						{
							case ISH:
								HandleISH(i, currentDevice, Code, false, false);
								break;

							case SCL:
								HandleSCL(i, currentDevice, Code, false, false);
								break;

							case PS4:
								HandlePS4(i, currentDevice, Code, false, false);
								break;

							case PS5:
								HandlePS5(i, currentDevice, Code, false, false);
								break; 

							case MC4:
								HandleMC4(i, currentDevice, Code, false, false);
								break;
						}

						if(sciErrorCounter || plcErrorCounter) //damit es rot und gelb im Master angezeigt wird
						{
							Device masterDevice = GetControllerDevice();
							if(masterDevice != null)
							{
								if(!masterDevice.DeviceParameters.ContainsKey("sercoscounterdetected"))
								{
									masterDevice.DeviceParameters.Add("sercoscounterdetected","");
								}
							}
						}
					}

					// The controller device collects summary flags as keys with empty values in
					// its DeviceParameters. ContainsKey makes sure each key is added only once,
					// however many devices trigger it. A non-zero DiagCode adds errordetected, and
					// MC4_OLD, SCAN_DEVICE, UNKNOWN_ISH_STRUCTURE and PD8 devices add
					// hintdetected. Without a controller device these flags are not stored.
					if(currentDevice.DiagCode != 0) //fehlerverdacht
					{
						Device masterDevice = GetControllerDevice();
						if(masterDevice != null)
						{
							if(!masterDevice.DeviceParameters.ContainsKey("errordetected"))
							{
								masterDevice.DeviceParameters.Add("errordetected","");
							}
						}
					}

					if(currentDevice.DeviceType == MC4_OLD)
					{
						Device masterDevice = GetControllerDevice();
						if(masterDevice != null)
						{
							if(!masterDevice.DeviceParameters.ContainsKey("hintdetected"))
							{
								masterDevice.DeviceParameters.Add("hintdetected","");
							}
						}
					}

					if(currentDevice.DeviceType == SCAN_DEVICE)
					{
						Device masterDevice = GetControllerDevice();
						if(masterDevice != null)
						{
							if(!masterDevice.DeviceParameters.ContainsKey("hintdetected"))
							{
								masterDevice.DeviceParameters.Add("hintdetected","");
							}
						}
					}

					if(currentDevice.DeviceType == UNKNOWN_ISH_STRUCTURE) //Unmapped structure (missing D-Bxx devices)
					{
						Device masterDevice = GetControllerDevice();
						if(masterDevice != null)
						{
							if(!masterDevice.DeviceParameters.ContainsKey("hintdetected"))
							{
								masterDevice.DeviceParameters.Add("hintdetected","");
							}
						}
					}
					if(currentDevice.DeviceType == PD8) //Device is not active, in topology removed or occured in a missing loop
					{
						Device masterDevice = GetControllerDevice();
						if(masterDevice != null)
						{
							if(!masterDevice.DeviceParameters.ContainsKey("hintdetected"))
							{
								masterDevice.DeviceParameters.Add("hintdetected","");
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				ErrorLog.WriteError(ex, "Error in MarkErrorsInComponent");
			}
			components.Reverse();
		}



		/// <summary>
		/// Marks the neighbours of an ISH in the reversed list. It marks its own 'in' connector,
		/// then the devices after a following PS5. After that it marks either a following DB5 pair,
		/// or the device wired to the ISH's first connector and the device beyond that one. Indexes
		/// currDevIndex+1 and +2 are read directly, so the method relies on at least two devices
		/// following the ISH.
		/// </summary>
		private void HandleISH(int currDevIndex, Device currentDevice, int ringStatusCode, bool sciErrorCounter, bool plcErrorCounter)
		{
			Connector connector = null;
			int idxIn = 0;
			int convIn = 0;
			int idxOut = 0;
			int index = 0;
			int connectedDevicePosition = 0;
			int index2 = 0;

			MarkOneComponent(currDevIndex, GetConnectorIndexByFunction((Device)components[currDevIndex], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);

			if(((Device)components[currDevIndex + 1]).DeviceType == PS5)
			{
				// With a PS5 next, the device two places on is marked on connector '1' in both
				// branches. If that device's PhysicalPosition is not one less than the ISH's, the
				// list is also scanned back toward index 0 for that position. The device found, or
				// index 0 if none matches, is marked on 'in'. For example, an ISH at position 7
				// looks for position 6.
				if(((Device)components[currDevIndex + 2]).PhysicalPosition == (((Device)components[currDevIndex]).PhysicalPosition - 1))
				{
					MarkOneComponent(currDevIndex + 2, GetConnectorIndexByFunction((Device)components[currDevIndex + 2], "1"), ringStatusCode, sciErrorCounter, plcErrorCounter);
				}
				else
				{
					MarkOneComponent(currDevIndex + 2, GetConnectorIndexByFunction((Device)components[currDevIndex + 2], "1"), ringStatusCode, sciErrorCounter, plcErrorCounter);
					index2 = currDevIndex + 2;
					while(((Device)components[index2]).PhysicalPosition != (((Device)components[currDevIndex]).PhysicalPosition - 1))
					{
						if(index2 == 0)
						{
							break;
						}
						index2--;
					}
					MarkOneComponent(index2, GetConnectorIndexByFunction((Device)components[index2], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);
				}
			}

			//ISH || DB5
			if(((Device)components[currDevIndex]).DeviceType == ISH && currDevIndex < components.Count && ((Device)components[currDevIndex + 1]).DeviceType == DB5)
			{
				MarkOneComponent(currDevIndex + 1, GetConnectorIndexByFunction((Device)components[currDevIndex + 1], "1"), ringStatusCode, sciErrorCounter, plcErrorCounter);
				MarkOneComponent(currDevIndex + 2, GetConnectorIndexByFunction((Device)components[currDevIndex + 2], "1"), ringStatusCode, sciErrorCounter, plcErrorCounter);
			}
			else
			{
				// Connector 0 of the ISH is followed to its partner connector. The partner's
				// Function becomes inFunction and its number becomes convIn, which is 0 when the
				// Function is not numeric. The partner's device is located by SercosPosition, and
				// index stays 0 when no device matches.
				string inFunction = ((Connector)((Device)components[currDevIndex]).Connectors[idxIn]).ConnectedConnector.Function;
				int.TryParse(inFunction, out convIn);
				connectedDevicePosition = ((Connector)((Device)components[currDevIndex]).Connectors[idxIn]).ConnectedConnector.ParentDevice.SercosPosition;

				// get index of connected device
				for(int i = 0; i < components.Count; i++)
				{
					if(((Device)components[i]).SercosPosition == connectedDevicePosition)
					{
						index = i;
						break;
					}
				}
				// idxOut picks which connector of the partner device to mark: 0 for 'in', 1 for
				// 'out', the number minus one on a DB5, the number itself on an unknown ISH
				// structure, and 0 otherwise. For example, partner function '3' on a DB5 gives 2,
				// and since that is at least 1, connector 1 is marked as well.
				if(inFunction.Equals("in"))
				{
					// dbp5-Fall | dbp5-Fehler in dbp5 (aktuelles device)
					idxOut = 0;
				}
				else if(inFunction.Equals("out"))
				{
					idxOut = 1;
				}
				else if(((Device)components[index]).DeviceType == DB5)
				{
					idxOut = Convert.ToInt32(convIn-1);
				}
				else if(((Device)components[index]).DeviceType == UNKNOWN_ISH_STRUCTURE)
				{
					idxOut = Convert.ToInt32(convIn);
				}

				MarkOneComponent(index, idxOut, ringStatusCode, sciErrorCounter, plcErrorCounter);
				if(idxOut >= 1)
				{
					MarkOneComponent(index, idxOut-1, ringStatusCode, sciErrorCounter, plcErrorCounter);
				}

				string result;
				// The next hop goes through the partner device's connector whose function is
				// convIn-1, with 0 written as 'in'; convIn 2, for instance, looks up connector
				// '1'. That connector's own partner device is then marked on 'in', and also on '2'
				// if it is a DB5. Each device that follows a DB5 in an unbroken run is marked on
				// '1'.
				if(currentDevice.DeviceType == ISH)
				{
					result = (convIn-1).ToString();
					if(result == "0")
						result = "in";

					idxIn = GetConnectorIndexByFunction((Device)components[index], result);
					connector = (Connector)((Device)components[index]).Connectors[idxIn];
				}

				int connectedIndex = connector.ConnectedConnector.ParentDevice.SercosPosition;

				for(int i = 0; i < components.Count; i++)
				{
					if(((Device)components[i]).SercosPosition == connectedIndex)
					{
						MarkOneComponent(i, GetConnectorIndexByFunction((Device)components[i], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);
						if(((Device)components[i]).DeviceType == DB5)
						{
							MarkOneComponent(i, GetConnectorIndexByFunction((Device)components[i], "2"), ringStatusCode, sciErrorCounter, plcErrorCounter);
						}
						index2 = i;
						while(((Device)components[index2]).DeviceType == DB5)
						{
							index2++;
							MarkOneComponent(index2, GetConnectorIndexByFunction((Device)components[index2], "1"), ringStatusCode, sciErrorCounter, plcErrorCounter);
						}
						break;
					}
				}
				// The device where that DB5 run ended is marked as a whole, with no connector.
				MarkOneComponent(index2, -1, ringStatusCode, sciErrorCounter, plcErrorCounter);
			}
		}


		/// <summary>
		/// Scans forward from the SCL to the first PS4 and marks that PS4 whole, then marks the
		/// SCL's 'in' connector. If a device precedes the SCL, either that SCL or the PS4's parent
		/// is marked, using the index of the current SCL's 'in' connector. Index 0 of the reversed
		/// list is the last placed device. For it, the PS4's parent is marked on 'in' and '1', and
		/// the next PS4, PS5 or MC4 after that parent is marked whole. With none left, the mark
		/// goes on the controller's 'out' connector.
		/// </summary>
		private void HandleSCL(int currDevIndex, Device currentDevice, int ringStatusCode, bool sciErrorCounter, bool plcErrorCounter)
		{
			int idxPS4 = currDevIndex;
			while(((Device)components[idxPS4]).DeviceType != PS4)
			{
				idxPS4++;
			}
			MarkOneComponent(idxPS4, -1, ringStatusCode, sciErrorCounter, plcErrorCounter);
			MarkOneComponent(currDevIndex, GetConnectorIndexByFunction((Device)components[currDevIndex], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);

			if(currDevIndex - 1 >= 0)
			{
				if(((Device)components[currDevIndex-1]).DeviceType == SCL)
				{
					MarkOneComponent(currDevIndex-1, GetConnectorIndexByFunction((Device)components[currDevIndex], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);
				}
				else
				{
					int PS4SCLDeviceIndex = components.IndexOf(((Device)components[idxPS4]).ParentDevice);
					MarkOneComponent(PS4SCLDeviceIndex, GetConnectorIndexByFunction((Device)components[currDevIndex], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);
				}
			}
			else
			{
				int PS4DeviceIndex = components.IndexOf(((Device)components[idxPS4]).ParentDevice);
				MarkOneComponent(PS4DeviceIndex, GetConnectorIndexByFunction((Device)components[PS4DeviceIndex], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);
				MarkOneComponent(PS4DeviceIndex, GetConnectorIndexByFunction((Device)components[PS4DeviceIndex], "1"), ringStatusCode, sciErrorCounter, plcErrorCounter);
				
				int countOfDevices = -1;
				Device connectedDevice = null;
				for(int i = PS4DeviceIndex+1; i < components.Count && connectedDevice == null; i++)
				{
					Device d = (Device)components[i];
					if(d.DeviceType == PS4 || d.DeviceType == PS5 || d.DeviceType == MC4)
					{
						countOfDevices = i;
						connectedDevice = d;	
					}
				}

				if(connectedDevice != null)
				{
					MarkOneComponent(countOfDevices, -1, ringStatusCode, sciErrorCounter, plcErrorCounter, true);
				}
				else
				{
					// there are no more devices, so the ring is broken between the PS4 and the SoftMasterPLC
					Device softMaster = GetControllerDevice();

					// search for the out connector
					int softMasterOutIndex = this.GetConnectorIndexByFunction(softMaster, "out");
								
					MarkOneComponent(components.IndexOf(softMaster), softMasterOutIndex, ringStatusCode, sciErrorCounter, plcErrorCounter);
				}
			}
		}


		/// <summary>
		/// Marks the PS4's connector '1', the device before it in the reversed list as a whole, and
		/// the device before that on its 'in' connector. Each step is skipped when its index would
		/// drop below 0. For example, a PS4 at index 2 marks index 1 whole and index 0 on 'in'.
		/// </summary>
		private void HandlePS4(int currDevIndex, Device currentDevice, int ringStatusCode, bool sciErrorCounter, bool plcErrorCounter)
		{
			MarkOneComponent(currDevIndex, GetConnectorIndexByFunction((Device)components[currDevIndex], "1"), ringStatusCode, sciErrorCounter, plcErrorCounter);

			int tIndex = currDevIndex - 1;
			if(tIndex >= 0)
			{
				MarkOneComponent(tIndex, -1, ringStatusCode, sciErrorCounter, plcErrorCounter); //ist richtig so, strich aber trotzdem vorm SCL zeichnen

				tIndex = tIndex - 1;
				if(tIndex >= 0)
				{
					MarkOneComponent(tIndex, GetConnectorIndexByFunction((Device)components[tIndex], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);
				}
			}
		}

		/// <summary>
		/// The last index of the reversed list is the first placed device, so there the ring
		/// closes: its 'out' connector and the 'in' of index 0 are marked. Otherwise the 'in'
		/// connector is marked and the next device decides the rest. An ISH leads to the next PS5,
		/// which is marked whole. An SCL leads to the next PS4, which is marked on 'out'. Anything
		/// else leads to the next device with HierarchyLevel 0, which is marked whole.
		/// </summary>
		private void HandlePS5(int currDevIndex, Device currentDevice, int ringStatusCode, bool sciErrorCounter, bool plcErrorCounter)
		{
			int i = 0;

			//Master-Clock
			if(currDevIndex == components.Count - 1)
			{
				MarkOneComponent(currDevIndex, GetConnectorIndexByFunction((Device)components[currDevIndex], "out"), ringStatusCode, sciErrorCounter, plcErrorCounter);
				MarkOneComponent(0, GetConnectorIndexByFunction((Device)components[0], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);
			}
			else
			{
				MarkOneComponent(currDevIndex, GetConnectorIndexByFunction((Device)components[currDevIndex], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);

				//FindDevice
				//PS5 || ISH
				if(((Device)components[currDevIndex + 1]).DeviceType == ISH)
				{
					MarkOneComponent(currDevIndex, GetConnectorIndexByFunction((Device)components[currDevIndex], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);
					int index = currDevIndex + 1;
					while(((Device)components[index]).DeviceType != PS5)
					{
						index++;
					}
					MarkOneComponent(index, -1, ringStatusCode, sciErrorCounter, plcErrorCounter, true);
					return;
				}

				//PS5 || SCL
				else if(((Device)components[currDevIndex + 1]).DeviceType == SCL)
				{
					int index = currDevIndex + 1;

					// Device = PS4
					while(((Device)components[index]).DeviceType != PS4)
					{
						index++;
					}
					MarkOneComponent(index, GetConnectorIndexByFunction((Device)components[index], "out"), ringStatusCode, sciErrorCounter, plcErrorCounter);
					return;
				}

				//Connektoren finden
                    i = 0;
					// Unlike GetConnectorIndexByFunction, this loop leaves i at 0 when no
					// connector has function 'in', so connector 0 gets marked.
					foreach(Connector c in currentDevice.Connectors)
					{
						if(c.Function.Equals("in"))
						{
							i = currentDevice.Connectors.IndexOf(c);
							break;
						}
					}

				MarkOneComponent(currDevIndex, i, ringStatusCode, sciErrorCounter, plcErrorCounter);	

				int index2 = currDevIndex + 1;
				// The scan stops at the last index even when no device there has level 0, and that
				// last device is then marked.
				while(((Device)components[index2]).HierarchyLevel != 0)
				{
					if(index2 >= components.Count - 1)
						break;

					index2++;
				}
				MarkOneComponent(index2, -1, ringStatusCode, sciErrorCounter, plcErrorCounter);	
			}
		}

		/// <summary>
		/// Takes the same steps as HandlePS5 for an MC4. That includes the wrap to index 0 when the
		/// MC4 is the last entry of the reversed list and the fallback to connector 0 when it has
		/// no 'in' connector.
		/// </summary>
		private void HandleMC4(int currDevIndex, Device currentDevice, int ringStatusCode, bool sciErrorCounter, bool plcErrorCounter)
		{
			int i = 0;

			//Master-Clock
			if(currDevIndex == components.Count - 1)
			{
				MarkOneComponent(currDevIndex, GetConnectorIndexByFunction((Device)components[currDevIndex], "out"), ringStatusCode, sciErrorCounter, plcErrorCounter);
				MarkOneComponent(0, GetConnectorIndexByFunction((Device)components[0], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);
			}
			else
			{
				MarkOneComponent(currDevIndex, GetConnectorIndexByFunction((Device)components[currDevIndex], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);

				//FindDevice
				//MC4 || ISH
				if(((Device)components[currDevIndex + 1]).DeviceType == ISH)
				{
					MarkOneComponent(currDevIndex, GetConnectorIndexByFunction((Device)components[currDevIndex], "in"), ringStatusCode, sciErrorCounter, plcErrorCounter);
					int index = currDevIndex + 1;
					while(((Device)components[index]).DeviceType != PS5)
					{
						index++;
					}
					MarkOneComponent(index, -1, ringStatusCode, sciErrorCounter, plcErrorCounter, true);
					return;
				}

				//MC4 || SCL 
				else if(((Device)components[currDevIndex + 1]).DeviceType == SCL)
				{
					int index = currDevIndex + 1;

					// Device = PS4
					while(((Device)components[index]).DeviceType != PS4)
					{
						index++;
					}
					MarkOneComponent(index, GetConnectorIndexByFunction((Device)components[index], "out"), ringStatusCode, sciErrorCounter, plcErrorCounter);
					return;
				}

				//Connektoren finden
				foreach(Connector c in currentDevice.Connectors)
				{
					if(c.Function.Equals("in"))
					{
						i = currentDevice.Connectors.IndexOf(c);
						break;
					}
				}

				MarkOneComponent(currDevIndex, i, ringStatusCode, sciErrorCounter, plcErrorCounter);	

				int index2 = currDevIndex + 1;
				while(((Device)components[index2]).HierarchyLevel != 0)
				{
					if(index2 >= components.Count - 1)
						break;

					index2++;
				}
				MarkOneComponent(index2, -1, ringStatusCode, sciErrorCounter, plcErrorCounter);	
			}
		}

		/// <summary>
		/// Shorthand for the overload below with forcemark false.
		/// </summary>
		private void MarkOneComponent(int componentToMark, int connectorToMark, int ringStatusCode, bool sciErrorCounter, bool plcErrorCounter)
		{
			MarkOneComponent(componentToMark, connectorToMark, ringStatusCode, sciErrorCounter, plcErrorCounter, false);
		}


		/// <summary>
		/// Markiert das Device und den jeweiligen Connector (hat ein Komponente 2 Connectoren zB ISH connector in, connector out)  
		/// </summary>
		private void MarkOneComponent(int componentToMark, int connectorToMark, int ringStatusCode, bool sciErrorCounter, bool plcErrorCounter, bool forcemark)
		{
			// With code 0, error flags are set on the device, and on the connector when
			// connectorToMark is 0 or more; SCI and PLC each follow their own counter flag. Code
			// -1 or a positive code sets RingBreakHere on the device and connector after a range
			// check and adds a ringbreak key to the controller. Other negative codes change
			// nothing. A connector index of -1, which GetConnectorIndexByFunction returns for no
			// match, marks the device alone. Errors are logged, not passed on.
			try
			{
				if(ringStatusCode == 0)
				{
					if(sciErrorCounter)
					{
						((Device)components[componentToMark]).SCIErrorDetected = true;
						if(connectorToMark >= 0)
						{
							((Connector)((Device)components[componentToMark]).Connectors[connectorToMark]).SCIErrorDetected = true;
						}
					}

					if(plcErrorCounter)
					{
						((Device)components[componentToMark]).PLCErrorDetected = true;
						if(connectorToMark >= 0)
						{
							((Connector)((Device)components[componentToMark]).Connectors[connectorToMark]).PLCErrorDetected = true;
						}
					}
				}
				else if(ringStatusCode > 0 || ringStatusCode == -1)
				{
					if(componentToMark >= 0 && componentToMark < components.Count)
					{
						if (ringStatusCode > 0 || ringStatusCode == -1 || forcemark)
						{
							Device d = (Device)components[componentToMark];
							d.RingBreakHere = true;
							if (connectorToMark >= 0)
							{
								((Connector)d.Connectors[connectorToMark]).RingBreakHere = true;
							}
						}
						Device masterDevice = GetControllerDevice();
						if (masterDevice != null)
						{
							if (!masterDevice.DeviceParameters.ContainsKey("ringbreak"))
							{
								masterDevice.DeviceParameters.Add("ringbreak", "");
							}
						}
					}
					else
					{
						// An index outside 0..Count-1 is only logged by the catch below, so the
						// caller continues with its next mark.
						throw new IndexOutOfRangeException("Argument 'componentToMark'='" + componentToMark + "' - Valid range: 0.." + (this.components.Count - 1));
					}
				}
			}
			catch(Exception ex)
			{
				ErrorLog.WriteError(ex, "Error in MarkOneComponent()");
			}
		}

		/// <summary>
		/// Sucht in diesem Device einen bestimmten Konnektor 
		/// </summary>
		private int GetConnectorIndexByFunction(Device d, string function)
		{
			// Returns the position of the first connector whose Function matches exactly, with
			// case counting. It returns -1 when none matches, and also -1, after logging, when the
			// device or a Function is null.
			try
			{
				foreach(Connector c in d.Connectors)
				{
					if(c.Function.Equals(function))
					{
						return d.Connectors.IndexOf(c);
					}
				}
			}
			catch(Exception ex)
			{
				ErrorLog.WriteError(ex, "Error in GetConnectorIndexByFunction()");
			}
			return -1;
		}
		#endregion //Private Methods

        #region Checks the given Rectangle an resizes the Pane if needed
        /// <summary>
        /// Grows PaneSize past each overflowing edge by the overflow plus distanceToBorder and
        /// reports the growth through ResizePane. For example, a width of 800 and a component whose
        /// right edge is at 830 give 50 more, for a width of 850. The pane never shrinks.
        /// </summary>
        private void CheckBounds(SercosVisuComponent component)
        {
            if (component.ComponentRectangle.Right > PaneSize.Width || component.ComponentRectangle.Bottom > PaneSize.Height)
            {
                ResizePaneEventArgs args = new ResizePaneEventArgs();
                if (component.ComponentRectangle.Right > PaneSize.Width)
                {
                    args.AdditionalWidth = component.ComponentRectangle.Right - PaneSize.Width + distanceToBorder;
                    PaneSize.Width += component.ComponentRectangle.Right - PaneSize.Width + distanceToBorder;
                }

                if (component.ComponentRectangle.Bottom > PaneSize.Height)
                {
                    args.AdditionalHeight = component.ComponentRectangle.Bottom - PaneSize.Height + distanceToBorder;
                    PaneSize.Height += component.ComponentRectangle.Bottom - PaneSize.Height + distanceToBorder;
                }

                if (ResizePane != null)
                {
                    ResizePane(this, args);
                }
            }
        }

        /// <summary>
        /// Applies the same growth rule to the facility label, measured from its GetSize and
        /// Coordinates.
        /// </summary>
        private void CheckBounds(SercosLabelField sercosLabel)
        {
            if (facilityInformation.GetSize().Width + facilityInformation.Coordinates.X > PaneSize.Width || facilityInformation.GetSize().Height + facilityInformation.Coordinates.Y > PaneSize.Height)
            {
                ResizePaneEventArgs args = new ResizePaneEventArgs();

                if (facilityInformation.GetSize().Width + facilityInformation.Coordinates.X > PaneSize.Width)
                {
                    args.AdditionalWidth = facilityInformation.GetSize().Width + facilityInformation.Coordinates.X - PaneSize.Width + distanceToBorder;
                    PaneSize.Width += facilityInformation.GetSize().Width + facilityInformation.Coordinates.X - PaneSize.Width + distanceToBorder;
                }

                if (facilityInformation.GetSize().Height + facilityInformation.Coordinates.Y > PaneSize.Height)
                {
                    args.AdditionalHeight = facilityInformation.GetSize().Height + facilityInformation.Coordinates.Y - PaneSize.Height + distanceToBorder;
                    PaneSize.Height += facilityInformation.GetSize().Height + facilityInformation.Coordinates.Y - PaneSize.Height + distanceToBorder;
                }

                if (ResizePane != null)
                {
                    ResizePane(this, args);
                }
            }
        }
        #endregion

        #region private status methods

        /// <summary>
        /// Builds a status text by counting the entries of components by runtime type.
        /// </summary>
        private string GetComponentCount()
		{
			int deviceCount = 0;
			int connectionCount = 0;

			foreach(SercosVisuComponent c in components)
			{
				if(c is Connection)
					connectionCount++;
				if (c is Device)
					deviceCount++;
			}

            return "Devices: " + deviceCount + " Connections: " + connectionCount;
		}

		/// <summary>
		/// Replaces each %name% in the label text with the RTB parameter of that name, or with
		/// nothing when the parameter is not found. It then removes the two-character sequence
		/// backslash-r and turns backslash-n into a line break. For example, "Cycle: %Cycle%"
		/// followed by backslash-n, with Cycle set to 250, gives "Cycle: 250" and a new line. Null
		/// text yields the localised noInfoAvailable string.
		/// </summary>
		private string CreateLabelText(string text)
		{
			string tReturn = text;

			if(text != null)
			{
				//split text into parameters
				ArrayList parameters = new ArrayList();
				bool firstPercant = false;
				string param = "";
				for(int i = 0; i < text.Length; i++)
				{
					// Percent signs toggle between being outside and inside a name. Text between a
					// pair is gathered and trimmed, and an unmatched last percent sign drops its
					// partial name. For example, "A %x% and %y%" yields x and y, while " and " is
					// skipped.
					if(text[i].ToString().Equals("%"))
					{
						if(!firstPercant)
						{
							param = null;
						}
						else
						{
							param = param.Trim();
							parameters.Add(param);
						}
						firstPercant = !firstPercant;
					}
					else if(firstPercant && i != 0)
					{
						param += text[i];
					}
				}

				foreach(string s in parameters)
				{
					if(this.GetParameterFromRTB(s) != null)
					{
						tReturn = tReturn.Replace("%" + s + "%", this.GetParameterFromRTB(s));
					}
					else
					{
						tReturn = tReturn.Replace("%" + s + "%", "");
					}
				}

				tReturn = tReturn.Replace("\\r", "");
				tReturn = tReturn.Replace("\\n", "\n");

			}
			else
			{
				string noInfoFound = MultiLanguageManager.Instance.GetResourceString(this, "noInfoAvailable");
				tReturn = noInfoFound;
			}
			return tReturn;
		}
		#endregion

        #region Serialization and Deserialization methods para las pruebas

        /// <summary>
        /// Writes every device and then every connection as separate SOAP messages into one file
        /// that the user picks; Cancel returns without writing. An exception stops further objects
        /// from being written, and the stream is still flushed and closed.
        /// </summary>
        public void SerializeDevices()
        {
            Stream myStream = null;
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
            // FilterIndex is 1-based, so 2 preselects the "All files" entry.
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;

            DialogResult dialogResult = saveFileDialog.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                if ((myStream = saveFileDialog.OpenFile()) == null)
                {
                    throw new Exception("Fehler beim Speichern der Datei!");
                }
            }
            else if (dialogResult == DialogResult.Cancel)
            {
                return;
            }

            SoapFormatter binFormat = new SoapFormatter();
            try
            {
                foreach (Device d in this.components)
                {
                    binFormat.Serialize(myStream, d);
                }

                foreach (Connection con in this.connections)
                {
                    binFormat.Serialize(myStream, con);
                }
            }
            catch (Exception)
            {

            }

            myStream.Flush();
            myStream.Close();
        }

        /// <summary>
        /// Reads SOAP messages one after another until the end of the chosen file, in the order
        /// SerializeDevices wrote them, and returns them in one list; Cancel returns null. Each
        /// Device then rebuilds its XML document through CreateDeviceXMLDocument. Pass the result
        /// to LoadDeserializedComponents to show it.
        /// </summary>
        public ArrayList DeserializeDevices()
        {
            Stream myStream = null;
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.InitialDirectory = "c:\\";
            openFileDialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
            openFileDialog.FilterIndex = 2;
            openFileDialog.RestoreDirectory = true;

            DialogResult dialogResult = openFileDialog.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                if ((myStream = openFileDialog.OpenFile()) == null)
                {
                    throw new Exception("Erroe while open file!");
                }
            }
            else if (dialogResult == DialogResult.Cancel)
            {
                return null;
            }


            SoapFormatter bin = new SoapFormatter();
            // The binder checks every type name found in the file before any object of that type
            // is created.
            bin.Binder = new DrawingTypesBinder();

            ArrayList resultArrayList = new ArrayList();

            while (myStream.Position < myStream.Length)
            {
                object graph = bin.Deserialize(myStream);
                resultArrayList.Add(graph);
            }

            myStream.Flush();
            myStream.Close();



            foreach (Object d in resultArrayList)
            {
                if (d is Device)
                {
                    ((Device)d).CreateDeviceXMLDocument();
                }
            }
            return resultArrayList;
        }

        /// <summary>
        /// Lets a loaded file create only the types that a saved drawing holds: those of this
        /// plug-in and of System.Drawing, strings, primitives and the collections, and arrays of
        /// them. Any other type in the file is refused before it is created.
        /// </summary>
        private sealed class DrawingTypesBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolving with throwOnError set to true turns an unknown type name into an
                // exception rather than a null.
                Type type = Type.GetType(typeName + ", " + assemblyName, true);
                Type element = type;
                // Array layers are removed so the element type is what gets checked; Device[][],
                // for example, is judged as Device.
                while (element.IsArray)
                    element = element.GetElementType();
                if (element.Assembly == typeof(Device).Assembly || element.Assembly == typeof(Color).Assembly || element.IsPrimitive
                    || element == typeof(string) || element == typeof(object) || element == typeof(ArrayList) || element == typeof(Hashtable))
                    return type;
                throw new System.Runtime.Serialization.SerializationException("The file holds the type " + typeName + ", which is not part of a drawing.");
            }
        }

        /// <summary>
        /// Replaces both lists with the devices and connections found in the given list, keeping
        /// their order and dropping any other objects. This bypasses AddComponent, so no frame
        /// styles, connector links or bounds checks are applied here, and no repaint event is
        /// raised.
        /// </summary>
        public void LoadDeserializedComponents(ArrayList deserializedComponents)
        {
            this.components.Clear();
            this.connections.Clear();
            foreach (Object d in deserializedComponents)
            {
                if (d is Device)
                {
                    components.Add(d);
                }
                else if (d is Connection)
                {
                    connections.Add(d);
                }
            }
        }

        /// <summary>
        /// Returns the first device whose type is one of the five controller codes, or null if
        /// there is none. The marking code stores its summary keys on this device.
        /// </summary>
        private Device GetControllerDevice()
        {
            foreach (SercosVisuComponent d in this.components)
            {
                if (d is Device)
                {
                    int type = ((Device)d).DeviceType;
                    if (type == C200 || type == C400 || type == C600 || type == P600 || type == MAX4)
                    {
                        return (Device)d;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Places the devices row by row, connects and routes them, marks the errors that the RTB
        /// parameters of objpar report and writes the facility label to the right of the devices.
        /// </summary>
        public void SetFacilityConfiguration(ArrayList devices, XmlNode objparNode)
        {
            this.objparNode = objparNode;
            components.Clear();
            connections.Clear();
            // labelChecked is cleared so that the next paint checks the label against the pane
            // again.
            labelChecked = false;
            layouter.ResetLayouter();

            // right tracks the rightmost device edge after placement, and the label goes
            // distanceToBorder pixels past it. Devices ending at 600 put it at (620,20); with no
            // devices it sits at (20,20).
            int right = 0;
            foreach (Device device in devices)
            {
                AddComponent(layouter.PlaceOneDevice(device));
                right = Math.Max(right, device.ComponentRectangle.Right);
            }
            // createConnections needs at least one device.
            if (devices.Count > 0)
            {
                foreach (Connection connection in layouter.LayoutAllConnections(layouter.createConnections(devices)))
                {
                    AddComponent(connection);
                }
            }
            // Marking follows the connector links that AddComponent just made. It must run before
            // MarkConnections, which copies the marks onto the connections.
            MarkErrorsInComponents();
            MarkConnections();

            ComponentDescription label = ComponentDescriptionList.getComponentDescription("Label", 0);
            facilityInformation.Coordinates = new Point(right + distanceToBorder, distanceToBorder);
            facilityInformation.SetApplictionStartupPath(applictionStartupPath);
            // The icon is taken only from a description in the Label category that has a file set;
            // otherwise the label keeps the icon it already had.
            if (label.ComponentCategory == "Label" && label.Iconfile != null)
            {
                facilityInformation.IconFilename = label.Iconfile;
            }
            facilityInformation.Content = CreateLabelText(label.LabelTexts == null ? null : label.LabelTexts.InnerText);
        }

        /// <summary>
        /// Stored and handed to the label at the next SetFacilityConfiguration, so set it before
        /// that call.
        /// </summary>
        public void SetApplictionStartupPath(string appStart)
        {
            this.applictionStartupPath = appStart;
        }

        /// <summary>
        /// Returns a new bitmap of the current pane size with a white background and everything
        /// that PaintAllComponents draws. The caller owns the bitmap and should dispose it.
        /// </summary>
        public System.Drawing.Bitmap GetImageFromGraphics()
        {
            using (Bitmap memImg = new Bitmap(this.PaneSize.Width, this.PaneSize.Height))
            {
                using (Graphics g = Graphics.FromImage(memImg))
                {
                    using (SolidBrush grayBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                    {
                        g.FillRectangle(grayBrush, 0, 0, this.PaneSize.Width, this.PaneSize.Height);
                    }
                    this.PaintAllComponents(g);
                }
            }

            Bitmap bmp = new Bitmap(this.PaneSize.Width, this.PaneSize.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                using (System.Drawing.SolidBrush grayBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                {
                    g.FillRectangle(grayBrush, 0, 0, this.PaneSize.Width, this.PaneSize.Height);
                }
                this.PaintAllComponents(g);
            }



            return bmp;
        }

        /// <summary>
        /// Objects that are neither a Device nor a Connection are ignored.
        /// </summary>
        public void AddComponent(SercosVisuComponent component)
        {
            #region Devices
            if (component is Device)
            {

                // Devices get their selected, ring break and error frame styles from
                // Device_Drawing descriptions 1, 2 and 3. A frame colour name that Color.FromName
                // does not know falls back to blue. Descriptions 2 and 3 are read only when
                // description 1 exists.
                ComponentDescription cd = this.ComponentDescriptionList.getComponentDescription("Device_Drawing", 1);
                if (cd != null)
                {
                    ((Device)component).SelectedThickness = cd.FrameThickness;
                    System.Drawing.Color color = System.Drawing.Color.FromName(cd.FrameColor.Trim());
                    if (color.IsKnownColor)
                    {
                        ((Device)component).SelectedColor = color;
                    }
                    else
                    {
                        ((Device)component).SelectedColor = System.Drawing.Color.Blue;
                    }
                    ((Device)component).SelectedX_Origin = cd.X_Origin;
                    ((Device)component).SelectedY_Origin = cd.Y_Origin;


                    cd = this.ComponentDescriptionList.getComponentDescription("Device_Drawing", 2);
                    if (cd != null)
                    {
                        ((Device)component).RingBreakThickness = cd.FrameThickness;
                        System.Drawing.Color color2 = System.Drawing.Color.FromName(cd.FrameColor.Trim());
                        if (color2.IsKnownColor)
                        {
                            ((Device)component).RingBreakColor = color2;
                        }
                        else
                        {
                            ((Device)component).RingBreakColor = System.Drawing.Color.Blue;
                        }
                        ((Device)component).RingBreakX_Origin = cd.X_Origin;
                        ((Device)component).RingBreakY_Origin = cd.Y_Origin;
                    }

                    cd = this.ComponentDescriptionList.getComponentDescription("Device_Drawing", 3);
                    if (cd != null)
                    {
                        ((Device)component).ErrorThickness = cd.FrameThickness;
                        System.Drawing.Color color3 = System.Drawing.Color.FromName(cd.FrameColor.Trim());
                        if (color3.IsKnownColor)
                        {
                            ((Device)component).ErrorColor = color3;
                        }
                        else
                        {
                            ((Device)component).ErrorColor = System.Drawing.Color.Blue;
                        }
                        ((Device)component).ErrorX_Origin = cd.X_Origin;
                        ((Device)component).ErrorY_Origin = cd.Y_Origin;
                    }


                }

                // The marking code treats list neighbours as ring neighbours, so the order in
                // which devices are appended matters.
                components.Add(component);
                CheckBounds(component);
            }
            #endregion //Devices
            #region Connections
			else if(component is Connection)
			{
				((Connection)component).Start.ConnectedConnector = ((Connection)component).End;
				((Connection)component).End.ConnectedConnector = ((Connection)component).Start;

				((Connection)component).Start.IsOccupied = true;
				((Connection)component).End.IsOccupied = true;

                // The two connectors were just pointed at each other and marked occupied, and the
                // marking code follows these links along the ring. The Start connector's type
                // picks the Connection description: Sercos 1, Hybrid 2, Power 3, anything else 0.
                switch (((Connection)component).Start.ConnectorType)
                {
                    case "Sercos":
                        ((Connection)component).CompDescription = this.ComponentDescriptionList.getComponentDescription("Connection", 1);
                        break;
                    case "Hybrid":
                        ((Connection)component).CompDescription = this.ComponentDescriptionList.getComponentDescription("Connection", 2);
                        break;
                    case "Power":
                        ((Connection)component).CompDescription = this.ComponentDescriptionList.getComponentDescription("Connection", 3);
                        break;
                    default:
                        ((Connection)component).CompDescription = this.ComponentDescriptionList.getComponentDescription("Connection", 0);
                        break;
                }

				connections.Add(component);
			}
            #endregion //Connections
        }

		/// <summary>
		/// A non-empty point from IsHit means a hit. Devices are tried before connections.
		/// </summary>
		public bool IsComponentHit(Point point)
		{
            foreach (SercosVisuComponent c in this.components)
            {
                Point tmpPoint = c.IsHit(point);
                if (!tmpPoint.IsEmpty)
                {
                    return true;
                }
            }

            foreach (SercosVisuComponent c in this.connections)
            {
                Point tmpPoint = c.IsHit(point);
                if (!tmpPoint.IsEmpty)
                {
                    return true;
                }
            }

			return false;
		}

        public bool IsDeviceHit(Point point)
        {
			foreach(SercosVisuComponent c in components)
			{

                if (c.IsHit(point).IsEmpty == false && c is Device)
                {
                    return true;
                }
			}
			return false;
        }

		/// <summary>
		/// Returns the hit offset inside the first device under the point, or (0,0) when there is
		/// none, which looks the same as IsHit's empty result.
		/// </summary>
		public Point GetOffsetOfSelection(Point point)
		{
			
			foreach(SercosVisuComponent c in components)
			{
				if(c is Device)
				{
					Point tmpPoint = c.IsHit(point);
					if(!tmpPoint.IsEmpty)
					{
						return tmpPoint;
					}
				}
			}
			return new Point(0, 0);
		}

		/// <summary>
		/// Gibt den Device oder Connection-Componenten an der angegeben Stelle oder null zurück
		/// </summary>
		public SercosVisuComponent GetComponent(Point point)
		{
			// Devices are searched first and win over connections lying beneath them. On a device,
			// a hit connector is returned instead unless OnlyDevicesSelectable is set; connections
			// are returned only when it is not set. Each test stores its result in
			// selectionOffsetPoint, which MoveComponent later returns, so after a miss it holds
			// Empty.
			foreach(SercosVisuComponent c in components)
			{
				selectionOffsetPoint = c.IsHit(point);
				if(!selectionOffsetPoint.IsEmpty)
				{
					if(c is Device)
					{
						Connector connector = ((Device)c).IsConnectorHit(point);
                        if (connector != null && OnlyDevicesSelectable == false)
                        {
                            return connector;
						}
                        return c;
					}
				}
			}

			foreach(SercosVisuComponent conn in connections)
			{
				selectionOffsetPoint = conn.IsHit(point);
                if (!selectionOffsetPoint.IsEmpty && OnlyDevicesSelectable == false)
				{
					if(conn is Connection)
					{
						return conn;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// For a device, it moves the device to newPoint, grows the pane if needed, reroutes every
		/// connection through the layouter and asks for a repaint. The repainted rectangle is
		/// copied before the move and grown by 5 pixels on each side, so it covers the area left
		/// behind. The method returns the offset kept by the last GetComponent. Connectors and
		/// other objects are not moved and give (0,0).
		/// </summary>
		public Point MoveComponent(SercosVisuComponent comp, Point newPoint)
		{
			if(comp is Device)
			{
				Rectangle toRePaint = ((Device)comp).ComponentRectangle;

				foreach(SercosVisuComponent component in components)
				{
					if(comp.Equals(component))
					{
						((Device)component).setToPos(newPoint.X, newPoint.Y);
						CheckBounds(component);
					}
				}

				foreach(SercosVisuComponent component in connections)
				{
					if(component is Connection)
					{
						((Connection)component).ConnectionPath = layouter.LayoutConnection((Connection)component).ConnectionPath;
					}
				}

				PaintComponentsEventArgs args = new PaintComponentsEventArgs();
				toRePaint.Inflate(5,5);
				args.ComponentRectangle = toRePaint;
				
				if(PaintComponents != null)
				{
					PaintComponents(this, args);
				}

				return new Point(this.selectionOffsetPoint.X, this.selectionOffsetPoint.Y);
			}
			else if(comp is Connector)
			{
				return new Point(0, 0);
			}
			return new Point(0, 0);
		}

		/// <summary>
		/// A device loses every connection attached to any of its connectors and then leaves the
		/// list. A connection has its two connectors unlinked and freed. Afterwards a repaint with
		/// an empty rectangle is raised.
		/// </summary>
		public void RemoveComponent(SercosVisuComponent component)
		{
			ArrayList list = new ArrayList();

			if(component is Connection)
			{
				((Connection)component).Start.ConnectedConnector = null;
				((Connection)component).End.ConnectedConnector = null;

				((Connection)component).Start.IsOccupied = false;
				((Connection)component).End.IsOccupied = false;
			}
			else if(component is Device)
			{
				foreach(Connector ctor in ((Device)component).Connectors)
				{
					foreach(SercosVisuComponent conn in connections)
					{
						if(conn is Connection)
						{
							Connection c = (Connection)conn;
							if(ctor.Equals(c.Start) || ctor.Equals(c.End))
							{
								list.Add(c);
							}
						}
					}
				}
			}
			foreach(SercosVisuComponent c in list)
			{
				connections.Remove(c);
			}
			components.Remove(component);

			PaintComponentsEventArgs args = new PaintComponentsEventArgs();
			args.ComponentRectangle = new Rectangle(0, 0, 0, 0);
        
			if(PaintComponents != null)
			{
				PaintComponents(this, args);
			}
		}
        
		/// <summary>
		/// Connections are drawn first so the devices are drawn over them, and the label is drawn
		/// last. The label's bounds check runs only on the first paint after
		/// SetFacilityConfiguration and may raise ResizePane.
		/// </summary>
		public void PaintAllComponents(Graphics g)
		{
			foreach(SercosVisuComponent conn in this.connections)
			{
				conn.Paint(g);
			}
			foreach(SercosVisuComponent device in this.components)
			{
				device.Paint(g);                       
			}
			facilityInformation.Paint(g);
			if(!labelChecked)
			{
				CheckBounds(facilityInformation);
				labelChecked = true;
			}
		}

		/// <summary>
		/// Sets the selection flag on a matching device or connection, or on a matching connector
		/// of any device, and then asks for a repaint of the component's rectangle.
		/// </summary>
		public void SelectComponent(SercosVisuComponent component)
		{
			if(component is Device || component is Connection)
			{
				foreach(SercosVisuComponent c in components)
				{
					if(component.Equals(c))
					{
						c.IsSelectedComponent = true;
					}
				}
				foreach(SercosVisuComponent conn in connections)
				{
					if(component.Equals(conn))
					{
						conn.IsSelectedComponent = true;
					}
				}
			}

			if(component is Connector)
			{
				foreach(SercosVisuComponent c in components)
				{
					if(c is Device)
					{
						foreach(Connector conn in ((Device)c).Connectors)
						{
							if(conn.Equals(component))
							{
								conn.IsSelectedComponent = true;
							}
						}
					}
				}
			}
			PaintComponentsEventArgs args = new PaintComponentsEventArgs();
			args.ComponentRectangle = component.ComponentRectangle;
        
			PaintComponents(this, args);
		}

		/// <summary>
		/// Works like SelectComponent in reverse: it clears the flag wherever the component is
		/// found and repaints its rectangle.
		/// </summary>
		public void DeselectComponent(SercosVisuComponent component)
		{
			foreach(SercosVisuComponent c in components)
			{
				if(component.Equals(c))
				{
					c.IsSelectedComponent = false;
				}
			}
			foreach(SercosVisuComponent conn in connections)
			{
				if(component.Equals(conn))
				{
					conn.IsSelectedComponent = false;
				}
			}
			if(component is Connector)
			{
				foreach(SercosVisuComponent c in components)
				{
					if(c is Device)
					{
						foreach(Connector conn in ((Device)c).Connectors)
						{
							if(conn.Equals(component))
							{
								conn.IsSelectedComponent = false;
							}
						}
					}
				}
			}
			PaintComponentsEventArgs args = new PaintComponentsEventArgs();
			args.ComponentRectangle = component.ComponentRectangle;
        
			PaintComponents(this, args);
		}
        #endregion
    }
}
