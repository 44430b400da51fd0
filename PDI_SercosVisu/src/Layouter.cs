/*
 * Computes where devices sit on screen and how the lines between them run. PlaceOneDevice puts
 * each device at the next free X of its hierarchy level's row and moves that edge on, so the order
 * of calls decides left-to-right order. ResetLayouter must run before any placement, because the
 * constructor leaves the row tables at zero. createConnections pairs connectors of a sorted device
 * list into Connection objects and marks them occupied, so a connector joins at most one
 * connection made there. LayoutConnection then builds each connection's point path, reading and
 * updating offset state that is kept in fields between calls.
 */
using System;
using System.Drawing;
using System.Collections;

namespace PDI_SercosVisu.SercosVisu
{

	public class Layouter
	{
		/// <summary>
		/// Row pitch between hierarchy levels: with the default 120, level 2 lies 240 below level
		/// 0.
		/// </summary>
		private int verticalDistance;
		public int VerticalDistance
		{
			get { return verticalDistance; }
			set {verticalDistance = value;}
		}

		/// <summary>
		/// Gap added after each placed device before the next device in the same row.
		/// </summary>
		private int horizontalSpace;
		public int HorizontalSpace
		{
			get { return horizontalSpace; }
			set {horizontalSpace = value;}
		}

		/// <summary>
		/// Y of the level-0 row, exposed as TopBorder and read by ResetLayouter when it rebuilds
		/// the rows.
		/// </summary>
		private int hierarchyLevelZeroVerticalStart;
		private int leftBorder;
		public int LeftBorder
		{
			get { return leftBorder; }
			set {leftBorder = value;}
		}

		/// <summary>
		/// A new value reaches the row table only at the next ResetLayouter.
		/// </summary>
		public int TopBorder
		{
			get { return hierarchyLevelZeroVerticalStart; }
			set {hierarchyLevelZeroVerticalStart = value;}
		}		

		/// <summary>
		/// Fixed corner for CXXX devices when SetCXXXTop is on; DrawingOffsetPoint does not shift
		/// it.
		/// </summary>
		private int hierarchyLevelZeroVerticalStartCXXXTop;
		private int leftBorderCXXXTop;
		/// <summary>
		/// Y of each of the 32 level rows, filled by ResetLayouter.
		/// </summary>
		private int[] hierarchyLevels;
		/// <summary>
		/// Next free X in each level row; PlaceOneDevice reads and advances it.
		/// </summary>
		private int[] rightSiteOfHierarchyLevel;
		private int[] leftSiteOfHierarchyLevel;

		/// <summary>
		/// Used for hit tests in LayoutConnection, so SetGraphInfo must come before laying out
		/// connections whose routes call IsDeviceHit.
		/// </summary>
		private GraphInfo graphInfo;
		private ArrayList tempDevices;
		private Device tempDevice;
		private Device lastDevice;
		private int tempSCLCounter;
		private bool underPD8 = false;

		private Point offsetPoint;
		public Point DrawingOffsetPoint
		{
			get { return offsetPoint; }
			set 
			{ 
				// The offset is added to the borders instead of replacing an earlier one: setting
				// (10,5) twice moves the borders by (20,10), while the getter returns only (10,5).
				offsetPoint = value;
				hierarchyLevelZeroVerticalStart += offsetPoint.Y;
				leftBorder += offsetPoint.X;
			}
		}

		private int numberOfDeviceUnderIdentDevice = 0;
		private Connector startConnector;
		private Connector endConnector;
		private Device startDevice;
		private Device endDevice;

		/// <summary>
		/// LayoutConnection uses this only to offset X values, as clearance beside a device.
		/// </summary>
		private int distanceToFollowingDeviceHorizontally;
		/// <summary>
		/// LayoutConnection uses this to offset Y values, and also X values when a start connector
		/// faces west.
		/// </summary>
		private int distanceToFollowingDeviceVertically;
		private Device preceedingStartDevice;
		/// <summary>
		/// Step by which additionalHorizontalDistance grows so that parallel lines stay apart.
		/// </summary>
		private int distanceBetweenTwoLines;
		private int tempDistanceToFollowingDeviceHorizontally;
		private int tempDistanceToFollowingDeviceVertically;
		/// <summary>
		/// Kept between LayoutConnection calls, together with the two counters below. It is set
		/// back to 0 whenever a connection fails the type 8/7/19 rightward test.
		/// </summary>
		private int additionalHorizontalDistance = 0;
		private int connectionsLeftDirection = 0;
		private int connectionsRightDirection = 0;

		/// <summary>
		/// The controller of a CXXX system takes the top left corner; the rows of the hierarchy
		/// levels start one row below it.
		/// </summary>
		public Layouter()
		{
			// Only levels 0 to 31 exist, because PlaceOneDevice and GetCoordinateByHierarchyLevel
			// index these arrays directly.
			hierarchyLevels = new int[32];
			rightSiteOfHierarchyLevel = new int[32];
			leftSiteOfHierarchyLevel = new int[32];
			verticalDistance = 120;
			horizontalSpace = 40;
			leftBorderCXXXTop = 20;
			hierarchyLevelZeroVerticalStartCXXXTop = 20;
			leftBorder = 20;
			// With the defaults, level 0 starts at 140, one row pitch below the CXXX corner.
			hierarchyLevelZeroVerticalStart = 20 + verticalDistance;
			distanceToFollowingDeviceHorizontally = 20;
			distanceToFollowingDeviceVertically = 20;
			distanceBetweenTwoLines = 5;
		}

		private bool setCXXXTop = false;
		public bool SetCXXXTop
		{
			get { return setCXXXTop; }
			set { setCXXXTop = value;}
		}

		/// <summary>
		/// Rebuilds every row's Y from TopBorder and VerticalDistance and moves every row's free X
		/// back to LeftBorder. With the defaults, level 3 gets 140 + 3*120 = 500.
		/// </summary>
		public void ResetLayouter() 
		{
			for (int i = 0; i < hierarchyLevels.Length; i++) 
			{
				hierarchyLevels[i] = hierarchyLevelZeroVerticalStart + VerticalDistance * i;
			}
			
			for (int x = 0; x < rightSiteOfHierarchyLevel.Length; x++) 
			{
				rightSiteOfHierarchyLevel[x] = leftBorder;
				leftSiteOfHierarchyLevel[x] = leftBorder;
			}
			lastDevice = null;
			numberOfDeviceUnderIdentDevice = 0;
			tempDevices = new ArrayList();
			tempDistanceToFollowingDeviceHorizontally = distanceToFollowingDeviceHorizontally;
			tempDistanceToFollowingDeviceVertically = distanceToFollowingDeviceVertically;

			lastDevice = null;
		}

		public void SetGraphInfo(GraphInfo gInfo)
		{
			graphInfo = gInfo;
		}

		public Point GetRectifiedCoordinate(Device dev) 
		{
			return new Point(0,0);
		} 

		/// <summary>
		/// hl must be 0 to 31. Devices placed by the CXXX branch carry level -1, which is not a
		/// valid index here.
		/// </summary>
		public int GetCoordinateByHierarchyLevel(int hl) 
		{
			return hierarchyLevels[hl];
		}

		/// <summary>
		/// Writes Coordinates from the row tables and advances them. It also stores the device as
		/// lastDevice and returns the same object.
		/// </summary>
		public Device PlaceOneDevice(Device device) 
		{
			// With SetCXXXTop on, types 10, 11, 12, 13 and 21 take this branch. They all get the
			// same fixed position and level -1.
			if (SetCXXXTop && (device.DeviceType== 10 || device.DeviceType == 11 || device.DeviceType == 12 || device.DeviceType == 13 || device.DeviceType == 21))
			{
				device.Coordinates = new Point(leftBorderCXXXTop, hierarchyLevelZeroVerticalStartCXXXTop);
				lastDevice = device;
				device.HierarchyLevel = -1;
				return device;
			}
			else if (device.HierarchyLevel == 0) 
			{  //SCL Kanal (ganz oben)
				// The device takes row 0's free X. Every deeper row is then set to that X, even if
				// this moves it left, so the descendants start beneath it. Example: row 0 free at
				// 20 and width 100 gives X 20, rows 1 to 31 at 20, and row 0 at 20+100+40 = 160.
				device.Coordinates = new Point(rightSiteOfHierarchyLevel[0] , hierarchyLevels[0]);
				for (int i = 1; i < rightSiteOfHierarchyLevel.Length; i++) 
				{
					rightSiteOfHierarchyLevel[i] = rightSiteOfHierarchyLevel[0];
				}
				rightSiteOfHierarchyLevel[0] = rightSiteOfHierarchyLevel[0] + device.ComponentRectangle.Width + HorizontalSpace;
			}
			else 
			{
				int currentLevel = device.HierarchyLevel;
				device.Coordinates = new Point(rightSiteOfHierarchyLevel[currentLevel], hierarchyLevels[currentLevel]);

				// For types 8 and 7, deeper rows are set to this device's X before its own row
				// advances, so their children start beneath them.
				if (device.DeviceType == 8 || device.DeviceType == 7)
				{
					for (int i = currentLevel+1; i < rightSiteOfHierarchyLevel.Length; i++) 
					{
						rightSiteOfHierarchyLevel[i] = rightSiteOfHierarchyLevel[currentLevel];
					}
				}	
				// The row's free edge becomes the device's right side plus HorizontalSpace.
				rightSiteOfHierarchyLevel[currentLevel] = device.Coordinates.X + device.ComponentRectangle.Width + HorizontalSpace;

				// Pushes the new edge up to every shallower row that lies left of it, so later
				// parents do not overlap this subtree. Example: a level-2 device ending at 400
				// moves rows 1 and 0 from 300 to 400.
				for (int j = currentLevel - 1; j >= 0; j--) 
				{
					if ( rightSiteOfHierarchyLevel[currentLevel] > rightSiteOfHierarchyLevel[j]) 
					{
						rightSiteOfHierarchyLevel[j] = rightSiteOfHierarchyLevel[currentLevel];
					}
				}
			}
			lastDevice = device;
			return device;
		}

		/// <summary>
		/// For each device at index counter, scans every later device at counter+c and tries up to
		/// four rules per pair. A rule adds a Connection only when both connectors exist and are
		/// free, and then marks both occupied. The scan for a source stops early after a type-7
		/// same-level break, or once the source has no free connector.
		/// </summary>
		public ArrayList createConnections(ArrayList sortedDev) 
		{
			int counter = 0;
			ArrayList createdConnections = new ArrayList();
			ArrayList readDevices = sortedDev;
			// The list must hold at least one item, because index 0 is read directly. Only that
			// first item's type is checked, and every other item is cast to Device.
			if (readDevices[0] != null && readDevices[0] is Device)
			{
				// The last device is never a source here. Its links come from earlier devices or
				// from the closing step below.
				for(; counter < readDevices.Count-1; counter++)
				{
					bool alreadyConnectedFromFaHead = false;
					bool alreadyConnectedSameHierarchies = false; 
					// Number of the next numbered connector ("1", "2", ...) to try on the source.
					// It advances only after a successful link.
					int numbOfUnderDev = 1;
					for(int c=1; c < readDevices.Count-counter;c++)//entweder ein Gerät unterhalb
					{
						#region FA Kopf
						//erster Part: "verbindet vom Kopf nach unten!"
						if (((Device)(readDevices[counter])).HierarchyLevel + 1 == ((Device)(readDevices[counter+c])).HierarchyLevel //dass es wirklich drunter ist
							&& -((Device)(readDevices[counter])).SercosPosition + ((Device)(readDevices[counter+c])).SercosPosition < 1000
							&& ((Device)(readDevices[counter])).DeviceType != 8 //Alles was einen FA-Kopf hat
							&& ((Device)(readDevices[counter])).DeviceType != 6 
							&& ((Device)(readDevices[counter])).DeviceType != 19)
						{
							// Rule 1 applies to a child exactly one level deeper whose
							// SercosPosition is less than the source's plus 1000, from a source
							// not of type 8, 6 or 19. The flag test passes unless rules 1 and 3
							// have both already fired for this source.
							if (alreadyConnectedFromFaHead == false && alreadyConnectedSameHierarchies == false || alreadyConnectedFromFaHead == false && alreadyConnectedSameHierarchies == true || alreadyConnectedFromFaHead == true && alreadyConnectedSameHierarchies == false)
							{
									alreadyConnectedFromFaHead = true;
									Connector fromHereDevice = null;
									Connector toThisDevice = null;
					
									// The first linked child takes connector "1", the second "2",
									// and so on.
									fromHereDevice =  ((Device)(readDevices[counter])).GetConnectorByFunction(Convert.ToString(numbOfUnderDev));
									// A type-1 source links only to the device at the next Sercos
									// position. Other sources link to any child that is not of
									// type 5.
									if (((Device)(readDevices[counter])).DeviceType == 1)
									{
										if (((Device)(readDevices[counter+c])).SercosPosition == ((Device)(readDevices[counter])).SercosPosition+1)
										{
											toThisDevice = ((Device)(readDevices[counter+c])).GetConnectorByFunction("in");
										}
									}
									else if (((Device)(readDevices[counter+c])).DeviceType != 5)//cpu
									{
										toThisDevice = ((Device)(readDevices[counter+c])).GetConnectorByFunction("in");
									}
					
									if (fromHereDevice != null && toThisDevice != null && ! fromHereDevice.IsOccupied && !toThisDevice.IsOccupied) 
									{
										createdConnections.Add(new Connection(fromHereDevice,toThisDevice));
										fromHereDevice.IsOccupied = true;
										toThisDevice.IsOccupied = true;
										numbOfUnderDev++;
									}
							}
						}
						#endregion
						//zweiter Part, VOm FA Kopf zum oberen des selben Gerätetyps
						if (((Device)(readDevices[counter])).HierarchyLevel + 1 == ((Device)(readDevices[counter+c])).HierarchyLevel )//dass es wirklich drunter ist
						{
											// Rule 2 covers sources of type 8, 6 or 19 and a child
											// one level deeper. Connector names come from the
											// child's ConnectorInUpperDevice and
											// ConnectorToUpperDevice, unless either side is of
											// type 19.
											if (((Device)(readDevices[counter])).DeviceType == 8//Alle FA-Köpfe
												|| ((Device)(readDevices[counter])).DeviceType == 6
												|| ((Device)(readDevices[counter])).DeviceType == 19)
											{
												Connector conInUp = null;
												Connector conToUp = null;
												if (((Device)(readDevices[counter+c])).DeviceType != 19 && ((Device)(readDevices[counter])).DeviceType != 19) 
												{
													string conUp = ((Device)(readDevices[counter+c])).ConnectorInUpperDevice;
													string toUp = ((Device)(readDevices[counter+c])).ConnectorToUpperDevice;
													if (conUp != null && toUp != null)
													{
														conInUp = ((Device)(readDevices[counter])).GetConnectorByFunction(conUp);
														conToUp = ((Device)(readDevices[counter+c])).GetConnectorByFunction(toUp);
													}
												}
												else if (((Device)(readDevices[counter+c])).DeviceType == 19) //PD06
												// SPECIAL HANDLING OF PD06 CONNECTORS!!
												{
													// A type-19 child always hangs on the parent's
													// connector "1". This branch wins even when the
													// parent is also of type 19.
													conInUp = ((Device)(readDevices[counter])).GetConnectorByFunction("1");
													conToUp = ((Device)(readDevices[counter+c])).GetConnectorByFunction("in");
												}
												// special handling of PD06 as the parent device
												else if (((Device)(readDevices[counter])).DeviceType == 19)
												{
													// A type-19 parent uses numbered connectors, as rule
													// 1 does.
													conInUp = ((Device)(readDevices[counter])).GetConnectorByFunction(Convert.ToString(numbOfUnderDev));
													conToUp = ((Device)(readDevices[counter+c])).GetConnectorByFunction("in");
												}
												// The link needs the child's ParentDevice to have
												// the source's SercosPosition. This test comes last,
												// so ParentDevice is read only when both connectors
												// are free.
												if (conInUp != null && conToUp != null && !conInUp.IsOccupied && !conToUp.IsOccupied && ((Device)(readDevices[counter+c])).ParentDevice.SercosPosition == ((Device)(readDevices[counter])).SercosPosition)
												{
													createdConnections.Add(new Connection(conInUp,conToUp));
													conInUp.IsOccupied = true;
													conToUp.IsOccupied = true;
													numbOfUnderDev++;
												}
											}
											}
						//dritter Part, das was im gleichen Slot (Parent plus 1) gehört
						if (((Device)(readDevices[counter])).HierarchyLevel == ((Device)(readDevices[counter+c])).HierarchyLevel) //Hierarchie ist die SO gleich!
						{
							// Rule 3 links the source's "out" to a same-level device's "in". The
							// flag is set even when no link results.
							alreadyConnectedSameHierarchies = true;
							Connector fromHereDevice = null;
							Connector toThisDevice = null;
			
							fromHereDevice =  ((Device)(readDevices[counter])).GetConnectorByFunction("out");
							toThisDevice = ((Device)(readDevices[counter+c])).GetConnectorByFunction("in");
			
							if (fromHereDevice != null && toThisDevice != null)
							{
								// Going from type 7 to a device of another type ends the whole
								// scan for this source.
								if (fromHereDevice.ParentDevice.DeviceType == 7 && toThisDevice.ParentDevice.DeviceType != 7)
									{
										break;
									}
				
								else
								{
									if (! fromHereDevice.IsOccupied && !toThisDevice.IsOccupied)
									{
										createdConnections.Add(new Connection(fromHereDevice,toThisDevice));
										fromHereDevice.IsOccupied = true;
										toThisDevice.IsOccupied = true;
									}
								}
							}
						}
										#region CXXX's
						// Rule 4 applies to CXXX-type sources (10, 11, 12, 13, 21), which link
						// "out" to "in" at any level. Once "out" is occupied, this rule adds
						// nothing more for the source.
						if (((Device)(readDevices[counter])).DeviceType == 10 || ((Device)(readDevices[counter])).DeviceType == 11 || ((Device)(readDevices[counter])).DeviceType == 12 || ((Device)(readDevices[counter])).DeviceType == 13 || ((Device)(readDevices[counter])).DeviceType == 21)//CXXXen->die sollen zusammen connecten!!!"
						{
							Connector fromHereDevice = null;
							Connector toThisDevice = null;
					
							fromHereDevice =  ((Device)(readDevices[counter])).GetConnectorByFunction("out");
							toThisDevice = ((Device)(readDevices[counter+c])).GetConnectorByFunction("in");
					
							if (fromHereDevice != null && toThisDevice != null && !fromHereDevice.IsOccupied && !toThisDevice.IsOccupied) 
							{
								createdConnections.Add(new Connection(fromHereDevice,toThisDevice));
								fromHereDevice.IsOccupied = true;
								toThisDevice.IsOccupied = true;
							}
						}
						#endregion
						// Becomes true if at least one connector of the source is still free.
						// False ends the scan.
						bool alreadyConnectedAll = false;
						foreach (Connector con in ((Device)readDevices[counter]).Connectors)
						{
							if (con.IsOccupied == false)
							{
								alreadyConnectedAll = true;
							}
						}
						if (alreadyConnectedAll == false)
						{
							break; //Sprung aus der FOR-Schleife wenn alle anghängt; 
				
						}
					}
					numbOfUnderDev = 1;
				}
			}
			// Finds the last level-0 device, falling back to index 0 if there is none. It links
			// that device's "out" to the first device's "in", but only when the first device has
			// SercosPosition 1.
			int invalidCounter = 0;
			foreach (Device d in readDevices)
			{
				if (d.HierarchyLevel == 0)
				{
					invalidCounter = readDevices.IndexOf(d);
				}
			}
			Connector ll1 = ((Device)(readDevices[invalidCounter])).GetConnectorByFunction("out");
			Connector ll2 = ((Device)(readDevices[0])).GetConnectorByFunction("in");
			if (ll1 != null && ll2 != null && ll2.ParentDevice.SercosPosition == 1 && !ll1.IsOccupied && !ll2.IsOccupied)  
			{
				createdConnections.Add(new Connection(ll1,ll2));
				ll1.IsOccupied = true;
				ll2.IsOccupied = true;
			}
			return createdConnections;
		}


		/// <summary>
		/// Builds the point path for one connection, stored by FillPathlist, from the connector
		/// centres and bend points chosen by end orientation. The shared offset makes the result
		/// depend on the order in which connections are laid out.
		/// </summary>
		public Connection LayoutConnection(Connection connection) 
		{
			ArrayList points = new ArrayList();
			int lineLength = 0;
			bool goingRight = false;
			startConnector = connection.Start;
			endConnector = connection.End;
			startDevice = startConnector.ParentDevice;
			endDevice = endConnector.ParentDevice;

			// Connector centre in absolute terms: a connector at X 10 with size 8 on a device at X
			// 200 gives 214.
			Point conStart = new Point(startConnector.X_coordinate + startConnector.ConnectorSize/2 + startConnector.ParentDevice.Coordinates.X,
				startConnector.Y_coordinate + startConnector.ConnectorSize/2 + startConnector.ParentDevice.Coordinates.Y);
			Point conEnd = new Point(endConnector.X_coordinate + endConnector.ConnectorSize/2 + endConnector.ParentDevice.Coordinates.X,
				endConnector.Y_coordinate + endConnector.ConnectorSize/2 + endConnector.ParentDevice.Coordinates.Y);

			#region SCLpos1 hat keine eintragbare Sercos-Pos
			// An east-facing start with a west-facing end at SercosPosition 1 goes right of the
			// start device, to a lane just above the end device, across, and down to the end.
			if (endConnector.ParentDevice.SercosPosition == 1)
			{
				if ((startConnector.ConnectorOrientation == ConnectorOrientation.East
					 || startConnector.ConnectorOrientation == ConnectorOrientation.SouthEast
					 || startConnector.ConnectorOrientation == ConnectorOrientation.NorthEast) &&
					 (endConnector.ConnectorOrientation == ConnectorOrientation.West
					 || endConnector.ConnectorOrientation == ConnectorOrientation.SouthWest
					 || endConnector.ConnectorOrientation == ConnectorOrientation.NorthWest))
				{
					points.Add(conStart);
					points.Add(new Point(startConnector.ParentDevice.Coordinates.X 
						+ startConnector.ParentDevice.ComponentRectangle.Width 
						+ distanceToFollowingDeviceVertically, conStart.Y));
					points.Add(new Point((startConnector.ParentDevice.Coordinates.X 
						+ startConnector.ParentDevice.ComponentRectangle.Width 
						+ distanceToFollowingDeviceVertically),
						endConnector.ParentDevice.Coordinates.Y - distanceToFollowingDeviceHorizontally));
					points.Add(new Point((endConnector.ParentDevice.Coordinates.X - distanceToFollowingDeviceVertically), 
						endConnector.ParentDevice.Coordinates.Y - distanceToFollowingDeviceHorizontally));
					points.Add(new Point((endConnector.ParentDevice.Coordinates.X - distanceToFollowingDeviceVertically), 
						conEnd.Y));
					points.Add(conEnd);
					connection.FillPathlist(points);
					return connection;
				}
				else
				{
					// Otherwise there are two bends: right of the start device, then straight
					// across at the end's Y.
					points.Add(conStart);
					points.Add(new Point(startConnector.ParentDevice.Coordinates.X 
						+ startConnector.ParentDevice.ComponentRectangle.Width 
						+ distanceToFollowingDeviceVertically, conStart.Y));
					points.Add(new Point((startConnector.ParentDevice.Coordinates.X 
						+ startConnector.ParentDevice.ComponentRectangle.Width 
						+ distanceToFollowingDeviceVertically),
						conEnd.Y));
					points.Add(conEnd);
					connection.FillPathlist(points);
					return connection;
				}
			}
			#endregion
			else
				if (endConnector.ConnectorOrientation == ConnectorOrientation.West
				|| endConnector.ConnectorOrientation == default(ConnectorOrientation)) 
			{
				// This branch handles end connectors facing west or left at the default
				// orientation.
				if (conStart.X < conEnd.X)
				{
					goingRight = true;
				}
				lineLength = conEnd.X - conStart.X;

				// Each further rightward connection from type 8, 7 or 19 raises the offset by
				// distanceBetweenTwoLines: successive ones get 0, 5, 10. Any other connection
				// resets the offset and counters.
				if ((startConnector.ParentDevice.DeviceType == 8 
					|| startConnector.ParentDevice.DeviceType == 7
					|| startConnector.ParentDevice.DeviceType == 19) && goingRight == true)
				{
					if (conStart.X - conEnd.X > 0)
					{
						if (connectionsLeftDirection == 0) 
						{
							connectionsLeftDirection++;
						}
						else
						{
							additionalHorizontalDistance = additionalHorizontalDistance - distanceBetweenTwoLines;
							connectionsLeftDirection++;
						}
					}
					else
					{
						if (connectionsRightDirection == 0) 
						{
							connectionsRightDirection++;
						}
						else
						{
							additionalHorizontalDistance = additionalHorizontalDistance + distanceBetweenTwoLines;
							connectionsLeftDirection++;
						}
					}
				}
				else
				{
					additionalHorizontalDistance = 0;
					connectionsLeftDirection = 0;
					connectionsRightDirection = 0;
				}

				points.Add(conStart);
				// On the same level the path forms a Z with its vertical at the midpoint: start X
				// 100 and end X 300 put it at X 200.
				if (startDevice.HierarchyLevel == endDevice.HierarchyLevel)
				{
					points.Add(new Point(conStart.X + lineLength/2, conStart.Y));
					points.Add(new Point(conStart.X + lineLength/2, conEnd.Y));
				}
				else
				{
					// North-facing starts add no bends, which leaves a single segment to the end.
					switch (startConnector.ConnectorOrientation)
					{
						case ConnectorOrientation.North:

							break;
						case ConnectorOrientation.South:
						case ConnectorOrientation.SouthWest:
						case ConnectorOrientation.SouthEast:
							if (connection.End.ConnectorOrientation == ConnectorOrientation.West)
							{
								// If the corner point at start X and end Y hits a device, the line
								// detours through a lane above the end device, raised by the
								// offset. It then runs left of the end device and down to the
								// end's Y.
								if(graphInfo.IsDeviceHit(new Point(conStart.X,conEnd.Y)) ||
									endConnector.ConnectorOrientation == ConnectorOrientation.West && 
									conEnd.X < conStart.X)
								{
									points.Add(new Point(conStart.X,
										conEnd.Y - endConnector.Y_coordinate 
										- distanceToFollowingDeviceHorizontally -
										additionalHorizontalDistance));
									points.Add(new Point(conEnd.X 
										- endConnector.X_coordinate 
										- distanceToFollowingDeviceVertically,
										conEnd.Y - endConnector.Y_coordinate 
										- distanceToFollowingDeviceHorizontally - 
										additionalHorizontalDistance));
									points.Add(new Point((conEnd.X 
										- endConnector.X_coordinate 
										- distanceToFollowingDeviceVertically),
										conEnd.Y));
								}
								else
								{
									// With no offset there is one corner. Otherwise two bends sit
									// at end Y minus the offset.
									if (additionalHorizontalDistance == 0)
									{
										points.Add(new Point(conStart.X, conEnd.Y));
									}
									else
									{
										points.Add(new Point(conStart.X, conEnd.Y - additionalHorizontalDistance));
										points.Add(new Point(conEnd.X, conEnd.Y - additionalHorizontalDistance));
									}
								}
							}
							else if (connection.End.ConnectorOrientation == default(ConnectorOrientation) && 
								conStart.X != conEnd.X)
							{
								// A default-oriented end at a different X gets a lane above it,
								// raised by clearance plus offset. Equal X adds no bends.
								points.Add(new Point(conStart.X,conEnd.Y - distanceToFollowingDeviceHorizontally -
									additionalHorizontalDistance));
								points.Add(new Point(conEnd.X,conEnd.Y - distanceToFollowingDeviceHorizontally -
									additionalHorizontalDistance));
							}
							break;
						case ConnectorOrientation.East:
						case ConnectorOrientation.NorthEast:
							// An east-facing start steps right, rises to a lane above the end
							// device, crosses, and drops beside the end.
							points.Add(new Point(conStart.X + distanceToFollowingDeviceVertically, conStart.Y));
							points.Add(new Point(conStart.X + distanceToFollowingDeviceVertically,
								endConnector.ParentDevice.Coordinates.Y - distanceToFollowingDeviceHorizontally));
							points.Add(new Point(conEnd.X - distanceToFollowingDeviceVertically,
								endConnector.ParentDevice.Coordinates.Y - distanceToFollowingDeviceHorizontally));
							points.Add(new Point(conEnd.X - distanceToFollowingDeviceVertically, conEnd.Y));
							break;
						case ConnectorOrientation.West:
						case ConnectorOrientation.NorthWest:
							// A west-facing start takes points left of both connectors by the
							// clearance.
							points.Add(new Point(conStart.X - distanceToFollowingDeviceHorizontally, conStart.Y));
							points.Add(new Point(conEnd.X - distanceToFollowingDeviceHorizontally, conEnd.Y));
							break;
					}
				}
				points.Add(conEnd);
				connection.FillPathlist(points);
				preceedingStartDevice = startConnector.ParentDevice;
				return connection;
			}

			else if (endConnector.ConnectorOrientation == ConnectorOrientation.South || 
				endConnector.ConnectorOrientation == ConnectorOrientation.SouthWest || 
				endConnector.ConnectorOrientation == ConnectorOrientation.SouthEast)
			{
				// For south-facing ends, a path is built only when the corner hits a device; it
				// finally approaches the end from below. Otherwise FillPathlist gets an empty
				// list.
				if(graphInfo.IsDeviceHit(new Point(conStart.X,conEnd.Y)) ||
					endConnector.ConnectorOrientation == ConnectorOrientation.West && 
					conEnd.X < conStart.X)
				{
					points.Add(conStart);
					points.Add(new Point(conStart.X,conEnd.Y - endConnector.Y_coordinate - 
						distanceToFollowingDeviceHorizontally - 
						additionalHorizontalDistance));
					points.Add(new Point(conEnd.X - endConnector.X_coordinate - 
						distanceToFollowingDeviceVertically,
						conEnd.Y - endConnector.Y_coordinate - 
						distanceToFollowingDeviceHorizontally - 
						additionalHorizontalDistance));
					points.Add(new Point(conEnd.X - endConnector.X_coordinate - distanceToFollowingDeviceVertically, 
						conEnd.Y + distanceToFollowingDeviceHorizontally));
					points.Add(new Point(conEnd.X, conEnd.Y + distanceToFollowingDeviceHorizontally));
					points.Add(conEnd);
				}
				connection.FillPathlist(points);

			}

			// For North, East, NorthEast and NorthWest ends, the connection is returned without
			// calling FillPathlist.
			return connection;
		}

		/// <summary>
		/// Lays out connections in list order, which matters because offset state carries over
		/// between calls. The new list holds the same Connection objects.
		/// </summary>
		public ArrayList LayoutAllConnections(ArrayList connections) 
		{
			ArrayList layoutedConnections = new ArrayList();
			foreach(Connection connection in connections) 
			{
				layoutedConnections.Add(LayoutConnection(connection));
			}
			return layoutedConnections;
		}
	}
}
