/*
 * Builds the ordered list of Device objects that the Sercos visualisation draws. It reads them
 * from the SCI_ENTRY elements of a SercosConfig XML node and the obj/par entries of an objpar XML
 * node. GetDevices turns each entry's attributes into a Device, adds diagnostic code and name from
 * the objpar node, orders the list by SercosPosition and puts a controller device built from the
 * objpar node in front. It then runs a fixed chain of private steps that insert implied entries,
 * reorder them and set HierarchyLevel, ParentDevice, sercosLocation, DeviceParameters and
 * connector fields. Each step returns the list or null, and a null from any step makes GetDevices
 * return null. SetComponentDescriptionList must be called before GetDevices, and several steps
 * reverse and re-sort the list, so the end that holds the controller changes from step to step.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using Evberen.Utility.Logger;

namespace PDI_SercosVisu.SercosVisu
{
	/// <summary>
	/// Retrieves all information from the SercosConfig needed to draw a sercos visualisation in the DeviceInformationView
	/// </summary>
	public class Xml2Components
	{
	#region DeviceTypeConstants
		/// <summary>
		/// Numeric device type codes, compared with Device.DeviceType and written as strings into
		/// the DeviceType entry of the attribute tables handed to the Device constructor; SH (16)
		/// also serves as the number base when SortDB5AndISH parses hexadecimal addresses.
		/// </summary>
		private const int MC4 = 1;
		private const int SCL = 2;
		private const int PS4 = 3;
		private const int ISH = 5;
		private const int PS5 = 6;
		private const int PD8 = 7;
		private const int DB5 = 8;
		private const int UNKNOWN_DEVICE = 9;
		private const int C200 = 10;
		private const int C400 = 11;
		private const int C600 = 12;
		private const int MAX4 = 13;
		private const int MC4_OLD = 14;
		private const int SERCDRIVE = 15;
		private const int SH = 16;
		private const int SM = 17;
		private const int MOTOR_X = 18;
		private const int UNKNOWN_ISH_STRUCTURE = 19;
		private const int SCAN_DEVICE = 20;
		private const int P600 = 21;
		#endregion DeviceTypeConstants

		#region privateFields
		/// <summary>
		/// Must be set through SetComponentDescriptionList before GetDevices runs; every Device
		/// built here, read or inserted, takes its description from
		/// getComponentDescription("Device", type) on this list.
		/// </summary>
		private ComponentDescriptionList componentDescriptionList = null;
		/// <summary>
		/// Set at the start of each GetDevices call and read afterwards by GetDiagCode,
		/// GetTextualDescription and SetAllDeviceParameters, so those helpers answer for the node
		/// passed to the latest call.
		/// </summary>
		private XmlNode objparNode = null;
		#endregion privateFields

		public Xml2Components()
		{

		}

		/// <summary>
		/// Finds all components in the SercosConfig, fills them with information and writes them into a ArrayList in the right order 
		/// </summary>
		/// <param name="sercosConfig"> ObjectNode of the SercosConfig.xml in the .pdi file</param>
		/// <param name="objparNode"> the objparNode from the .pdi file</param>
		/// <returns> ArrayList with all Device objects found in the SercosConfig</returns>
		public ArrayList GetDevices(XmlNode sercosConfig, XmlNode objparNode)
		{
			bool foundDeviceWithPhyPos = false;	// true wenn die Adresse >= 100 ist
			bool foundDeviceWithoutPhyPos = false; // true wenn ein Gerät mit physikalischer Position > 0 gefunden wurde
			bool foundDeviceWithUnknownLogAdr = false; // wenn es ein Gerät gibt bei dem die Sercosposition und die logischen Adresse also unbekannt sind

			// Starts as UNKNOWN_DEVICE and is later replaced by the controller type read from the
			// objpar node.
			int deviceType = UNKNOWN_DEVICE;

			ArrayList deviceList = new ArrayList();
			XmlNodeList nodes = null;
			Hashtable attributeCollection = null;

			this.objparNode = objparNode;

			if (sercosConfig == null)
			{
				throw new Exception("SercosConfig-XmlNode is null.");
			}
			
			// Relative path from the given node; each matching SCI_ENTRY is read together with
			// every element below it.
			nodes  = sercosConfig.SelectNodes("SERCOS_CONFIG_INFO_VERSION1/SCI/SCI_ENTRY");

			// Checked before the try block, so this exception reaches the caller instead of ending
			// in the message box and null return of the catch blocks below.
			if(componentDescriptionList == null)
			{
				throw new NullReferenceException("componentDescriptionList ist noch nicht gefllt");
			}
			
			try
			{
				foreach(XmlNode node in nodes)
				{
					// The reader walks the SCI_ENTRY node and all elements below it in document
					// order; every element that has attributes is treated as one device entry.
					XmlNodeReader nodeReader = new XmlNodeReader(node);

					while (nodeReader.Read()) 
					{
						// Reset for every node the reader visits, so only
						// foundDeviceWithUnknownLogAdr carries over between entries;
						// foundDeviceWithoutPhyPos is overwritten by each element with attributes.
						foundDeviceWithPhyPos = false;

						if (nodeReader.NodeType == XmlNodeType.Element)
						{
							// New table for each element; it becomes the attribute set of the
							// Device created for it, and SercosPosition may be added to it below.
							attributeCollection = new Hashtable();

							String nameSpace = nodeReader.NamespaceURI;
							String elementName = nodeReader.Name;


							if (nodeReader.HasAttributes) 
							{
								// Copies every attribute name and value. A missing key reads as
								// null, so a missing DeviceType, LogAdr or ControllerType makes
								// ToString throw and the catch below returns null, while
								// Convert.ToInt32 turns a missing Address or PhysicalPosition into
								// 0.
								for (int attrIndex = 0; attrIndex < nodeReader.AttributeCount; attrIndex++)
								{
									nodeReader.MoveToAttribute(attrIndex);
									attributeCollection.Add(nodeReader.Name, nodeReader.Value);
								}

								// An entry of type "0" whose LogAdr begins with "0xfe" becomes a
								// scan device; once one is seen, the ControllerType rewrites below
								// are skipped for it and every later entry, and GetDevices later
								// takes the short path.
								if(attributeCollection["DeviceType"].ToString().Equals("0") && attributeCollection["LogAdr"].ToString().StartsWith("0xfe"))
								{
									attributeCollection["DeviceType"] = (SCAN_DEVICE).ToString();
									foundDeviceWithUnknownLogAdr = true;
								}
									
								if(Convert.ToInt32(attributeCollection["Address"]) >= 100)
								{
									foundDeviceWithPhyPos = true;
								}
							
								// A PhysicalPosition of 0 clears the flag, a positive value sets
								// it, and a negative value throws, which the catch turns into a
								// null result.
								if (Convert.ToInt32(attributeCollection["PhysicalPosition"]) == 0)
								{
									foundDeviceWithoutPhyPos = false;
								}
								else if (Convert.ToInt32(attributeCollection["PhysicalPosition"]) > 0)
								{
									foundDeviceWithoutPhyPos = true;
								}
								else
								{
									throw new Exception("PhysicalPosition ist negativ");
								}

								// Outcome per entry: positive PhysicalPosition with Address below
								// 100 adds the device with SercosPosition copied from
								// PhysicalPosition; PhysicalPosition 0 with Address below 100 adds
								// it with no SercosPosition entry; Address 100 or more with
								// PhysicalPosition 0 is dropped here, and Address 100 or more with
								// positive PhysicalPosition is dropped by the continue below.
								if (foundDeviceWithoutPhyPos || !foundDeviceWithPhyPos)	// dann vor die Anderen setzten
								{
									if(!foundDeviceWithoutPhyPos && !foundDeviceWithPhyPos)
									{

										// Before any scan device was met, a ControllerType
										// starting with "MC4" or "SERCD" replaces the DeviceType
										// with MC4_OLD or SERCDRIVE.
										if (!foundDeviceWithUnknownLogAdr)
										{
									
											if(attributeCollection["ControllerType"].ToString().StartsWith("MC4"))
											{
												attributeCollection["DeviceType"] = (MC4_OLD).ToString();
											}
											else if(attributeCollection["ControllerType"].ToString().StartsWith("SERCD"))
											{
												attributeCollection["DeviceType"] = (SERCDRIVE).ToString();
											}
										}
									}
									else	// wenns davor schon gab
									{
										if (foundDeviceWithoutPhyPos && foundDeviceWithPhyPos)
										{
											continue;
										}
										else
										{
											// Entries that reach this branch get their
											// SercosPosition from PhysicalPosition; the others are
											// numbered later by SetUnpositionedDevices.
											attributeCollection.Add("SercosPosition", attributeCollection["PhysicalPosition"]); 
										}
									}
									// The stored DeviceType string, possibly rewritten above,
									// selects the component description.
									deviceList.Add(new Device(attributeCollection, this.componentDescriptionList.getComponentDescription("Device", Convert.ToInt32(attributeCollection["DeviceType"])), 0, 0));
 								}
							}
						}
					} // while(nodeReader)
				}
			}
			catch (System.Xml.XmlException e)
			{
				// Any failure while reading entries shows one message, logs the error and returns
				// null, so the caller never gets a partial list.
				MessageBox.Show("An error occured while reading the PDI file. Can't display a visualisation. Aborting...", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e, "Fehler beim auslesen der Devices: " + e.Message);
				return null;
			}
			catch (Exception e)
			{
				MessageBox.Show("An error occured while reading the PDI file. Can't display a visualisation. Aborting...", "Error");
				ErrorLog.WriteError(e, "Fehler beim auslesen der Devices: " + e.Message);
				return null;
			}

			// Diagnostic code and name are only looked up for devices with a logical address; scan
			// devices get DiagCode 0 instead of a lookup.
			foreach (Device device in deviceList)
			{
				if(device.LogAdrString != null)
				{
					//for all devices exept the scan device and scan table
					if (device.DeviceType != SCAN_DEVICE)
					{	
						device.DiagCode = this.GetDiagCode(device.LogAdrString);
					}
					else
					{
						device.DiagCode = 0;
					}

					device.DeviceTextualDescription = this.GetTextualDescription(device.LogAdrString);
				}
			}

			// Sorting first lets SetUnpositionedDevices find gaps by comparing each position with
			// its index plus one.
			deviceList.Sort(DeviceComparer.SercosPositionSorter);
			PrintDevices(deviceList);
			// Gives entries that still have SercosPosition 0 a free position and returns all
			// entries in one new list.
			if ((deviceList = this.SetUnpositionedDevices(deviceList)) == null) 
			{
				return null;
			}
			PrintDevices(deviceList);

			// A result of -1 means reading the objpar node failed, and GetDevices gives up; a
			// controller name that matches none of the five known names yields UNKNOWN_DEVICE
			// instead.
			deviceType = this.GetControllerType(objparNode);
			if (deviceType == -1) 
			{
				return null;
			}
			deviceList.Reverse();

			// The controller is built by hand with SercosPosition 1, HierarchyLevel 0 and a LogAdr
			// made of "0x" and the id of the objpar node's first child.
			Hashtable att = new Hashtable();
			att.Add("SercosPosition", "1");
			att.Add("DeviceType", deviceType.ToString());
			att.Add("HierarchyLevel", 0);
			att.Add("LogAdr", "0x" + this.GetControllerLogAdr(this.objparNode));
			deviceList.Insert(0, new Device(att, this.componentDescriptionList.getComponentDescription("Device", deviceType), 0, 0));

			// The controller gets its diagnostic code and name here because the lookup loop above
			// ran before it was added.
			if (((Device)deviceList[0]).LogAdrString != null)
			{
				((Device)deviceList[0]).DiagCode = this.GetDiagCode(((Device)deviceList[0]).LogAdrString);
				((Device)deviceList[0]).DeviceTextualDescription = this.GetTextualDescription(((Device)deviceList[0]).LogAdrString);
			}
			PrintDevices(deviceList);

			// Every entry after the controller with a nonzero position moves up by one so that
			// position 1 belongs to the controller alone; positions 1, 2, 3 become 2, 3, 4.
			foreach(Device device in deviceList.GetRange(1, deviceList.Count-1))
			{
				if(device.SercosPosition > 0)
				{
					device.SercosPosition = device.SercosPosition + 1;
				}
			}
			PrintDevices(deviceList);
			// Sorted again after the shift and then reversed, so the steps below receive the list
			// in the reverse of the sorter's order.
			deviceList.Sort(DeviceComparer.SercosPositionSorter);
			PrintDevices(deviceList);
			deviceList.Reverse();

			// With a scan device present, only hierarchy levels and sercos locations are set
			// before the list is reversed and returned; inserting implied devices, parents,
			// parameters and connectors are all skipped.
			if (foundDeviceWithUnknownLogAdr)
			{
				if ((deviceList = this.SetHierarchicalPositions(deviceList)) == null) 
				{
					return null;
				}
				if ((deviceList = this.SetSercosLocations(deviceList)) == null) 
				{
					return null;
				}
				deviceList.Reverse();
				return deviceList;
			}

			DebugPrintDevicesList("Init", deviceList);
			// Main chain: each step takes and returns the list, and the order matters, since
			// SetParentDevices uses the levels set by SetHierarchicalPositions, and
			// SetSercosLocations and SetAllDeviceParameters read ParentDevice.
			if ((deviceList = this.GetMissingDevices(deviceList, sercosConfig)) == null) 
			{
				return null;
			}
			DebugPrintDevicesList("GetMissingDevices", deviceList);
			// Runs after GetMissingDevices because it reads the DB5 entries that step inserted in
			// front of each PS5.
			if ((deviceList = this.SortDB5AndISH(deviceList, sercosConfig)) == null) 
			{
				return null;
			}
			DebugPrintDevicesList("SortDB5AndISH", deviceList);
			if ((deviceList = this.SetHierarchicalPositions(deviceList)) == null) 
			{
				return null;
			}
			DebugPrintDevicesList("SetHierarchicalPositions", deviceList);
			if ((deviceList = this.SetParentDevices(deviceList)) == null) 
			{
				return null;
			}
			DebugPrintDevicesList("SetParentDevices", deviceList);
			if ((deviceList = this.RearrangeSCLs(deviceList)) == null) 
			{
				return null;
			}
			DebugPrintDevicesList("RearrangeSCLs", deviceList);
			if ((deviceList = this.SetSercosLocations(deviceList)) == null) 
			{
				return null;
			}
			DebugPrintDevicesList("SetSercosLocations", deviceList);
			if ((deviceList = this.SetAllDeviceParameters(deviceList)) == null)
			{
				return null;
			}
			DebugPrintDevicesList("SetAllDeviceParameters", deviceList);
			if ((deviceList = this.GetConnectorInUpperDevices(deviceList)) == null) 
			{
				return null;
			}
			DebugPrintDevicesList("GetConnectorInUpperDevices", deviceList);
			PrintDevicesWithParentDevice(deviceList);
			PrintAllDevices(deviceList);

			int i = 0;
			int deviceTyp;

			// Finds the first entry that is not UNKNOWN_DEVICE; when it is not one of the five
			// controller types, the list is reversed before it is returned.
			while(((Device)deviceList[i]).DeviceType == UNKNOWN_DEVICE)
			{
				i++;
			}

			deviceTyp = ((Device)deviceList[i]).DeviceType;
			if(deviceTyp != C200 &&  deviceTyp != C400 && deviceTyp != C600 && deviceTyp != MAX4 && deviceTyp != P600)
			{
				deviceList.Reverse();
			}
			return deviceList;
		} // GetDevices

		private void DebugPrintDevicesList(string desc, ArrayList devices)
		{
			
		}

		/// <summary>
		/// Sets the componentDescriptionList, which contains information about all deviceComponents(e.g.:sercoslocation..) 
		/// </summary>
		/// <param name="ddl"> the componentDescriptionList from the packageinfotree </param>
		public void SetComponentDescriptionList(ComponentDescriptionList ddl)
		{
			// Only stores the reference; GetDevices throws NullReferenceException if this was
			// never called.
			this.componentDescriptionList = ddl;
		}

		/// <summary>
		/// Retrieves the diagCode of a device from the objpar node 
		/// </summary>
		/// <param name="logAdr"> the logAdr string of a device from which the diagcode is needed </param>
		/// <returns>the diagcode or -1 if at least one xml node is not found or something went wrong</returns>
		private int GetDiagCode(string logAdr)
		{
			int diagCode = -1;
			try 
			{
				// Selects the par with pid DiagCode under the obj whose id equals logAdr; the
				// address is put between single quotes inside the XPath expression.
				XmlNodeList nodes = objparNode.SelectNodes("//obj[@id='" + logAdr +"']/par[@pid='DiagCode']");
				// Exactly one match is required; zero or several matches give -1, and so do a
				// non-numeric value or a missing value attribute through the catch blocks.
				if (nodes.Count == 1) 
				{
					diagCode = Convert.ToInt32(nodes[0].Attributes["value"].Value);
				}
				else
				{
					//there is no Diagcode do nothing
					return -1;
				}
			}
			catch (System.Xml.XmlException e)
			{
				ErrorLog.WriteError(e);
				return -1;
			}
			catch (Exception e)
			{
				ErrorLog.WriteError(e);
				return -1;
			}
			return diagCode;
		}

		/// <summary>
		/// Retrieves the textual description of a device from the objpar node 
		/// </summary>
		/// <param name="logAdr"> the logAdr string of a device from which the description is needed </param>
		/// <returns>the text description or null if at least one xml node is not found or something went wrong</returns>
		private string GetTextualDescription(string logAdr)
		{
			string descriptionText = null;
			try 
			{
				// The device name is the name attribute of the single obj with this id; no match
				// or several matches give null.
				XmlNodeList nodes = objparNode.SelectNodes("//obj[@id='" + logAdr +"']");
				if (nodes.Count == 1) 
				{
					descriptionText = nodes[0].Attributes["name"].Value;
				}
				else
				{
					//there is no description do nothing
					return null;
				}
			}
			catch (System.Xml.XmlException e)
			{
				ErrorLog.WriteError(e);
				return null;
			}
			catch (Exception e)
			{
				ErrorLog.WriteError(e);
				return null;
			}
			return descriptionText;
		}

		/// <summary>
		/// copies the parameters of each device, or of its parent device if it has no logical address, into its DeviceParameters
		/// </summary>
		/// <param name="devices">the list of associated devices</param>
		/// <returns> devicelist with filled deviceParameters or null in case of an error</returns>
		private ArrayList SetAllDeviceParameters(ArrayList devices)
		{
			try 
			{
				foreach (Device device in devices) 
				{
					try
					{
						// Devices with their own address take parameters from their own obj;
						// entries without one borrow from their parent's obj, which needs
						// SetParentDevices to have run.
						if(device.LogAdrString != null)
						{
							//every device gets the PLCDeviceName Parameter, no matter whether the PLCDeviceName parameter is actually there or not
							device.DeviceParameters.Add("PLCDeviceName", this.GetTextualDescription(device.LogAdrString));
							XmlNodeList deviceParamNodes = objparNode.SelectNodes("//obj[@id='" + device.LogAdrString +"']/par");
							foreach (XmlNode deviceParam in deviceParamNodes) 
							{
								string paramName = deviceParam.Attributes["pid"].Value;
								string paramValue = deviceParam.Attributes["value"].Value;
								// The first value per pid wins, and the PLCDeviceName added above
								// is never replaced by a par with the same pid.
								if (!device.DeviceParameters.ContainsKey(paramName)) 
								{
									device.DeviceParameters.Add(paramName, paramValue);
								}
							}
						}
						else if (device.ParentDevice != null && device.ParentDevice.LogAdrString != null)
						{
							// Same copy as above, but from the parent's obj, including the
							// parent's name as PLCDeviceName.
							device.DeviceParameters.Add("PLCDeviceName", this.GetTextualDescription(device.ParentDevice.LogAdrString));
							XmlNodeList deviceParamNodes = objparNode.SelectNodes("//obj[@id='" + device.ParentDevice.LogAdrString +"']/par");
							foreach (XmlNode deviceParam in deviceParamNodes) 
							{
								string paramName = deviceParam.Attributes["pid"].Value;
								string paramValue = deviceParam.Attributes["value"].Value;
								if (!device.DeviceParameters.ContainsKey(paramName)) 
								{
									device.DeviceParameters.Add(paramName, paramValue);
								}
							}
						}
					}
					catch (Exception e)
					{
						// A failure for one device is logged and the loop continues with the next,
						// so one bad entry does not stop parameter filling for the rest.
						Evberen.Utility.Logger.ErrorLog.WriteError(e, "Can't copy DeviceParameters from parent device to device.");
					}
				} //foreach
			}
			catch (System.Xml.XmlException e)
			{
				ErrorLog.WriteError(e);
				return null;
			}
			catch (Exception e)
			{
				ErrorLog.WriteError(e);
				return null;
			}
			return devices;
		}

		/// <summary>
		/// moves the SCLs, so they are positioned behind their hosting PD8 and there are no more PS4s positioned after SCLs, 
		/// because thats the right structure to display the SCL information correctly
		/// </summary>
		/// <param name="devices"> the devicelist </param>
		/// <returns> the devicelist or null in case of an error </returns>
		private ArrayList RearrangeSCLs(ArrayList devices)
		{
			// start and end mark the first and the latest SCL seen since the last PD8; the flag
			// says such a run is open.
			bool PD8hasSCLs = false;
			int start = 0;
			int end = 0;

			for (int i=0; i < devices.Count; i++)
			{
				Device device = (Device)devices[i];
				int deviceType = device.DeviceType;
				switch (deviceType)
				{
					case SCL:
						if (!PD8hasSCLs)
						{
							PD8hasSCLs = true;
							start = i;
						}
						end = i;
						break;
					case PD8:
						if (PD8hasSCLs)
						{
							// Reverses everything from the first to the last SCL of the open run,
							// any non-SCL entries between them included; SCLs at indexes 3, 4, 5
							// followed by a PD8 at 6 end up in the order 5, 4, 3. SCLs after the
							// last PD8 stay as they are.
							devices.Reverse(start, end - start+1);
							PD8hasSCLs = false;
						}
						break;
				}
			}	// for
			return devices;
		}

		/// <summary>
		/// For each PS5, counts the ISH and DB5 entries right after it, raises each of their
		/// positions by one and lowers the PS5's by their count, then sorts and reverses; a PS5 at
		/// 10 followed by two such entries drops to 8 while they gain one each.
		/// </summary>
		private ArrayList RearrangePS5(ArrayList devices)
		{
			Device device = null;
			int start = 0;
			int end = 0;

			int howmanyToSort = 0;

			for (int i = 0; i < devices.Count; i++)
			{
				device = (Device)devices[i];
				if(device.DeviceType == PS5)
				{
					start = i+1;
					// Scans from the entry after the PS5 to the first one that is neither ISH nor
					// DB5; the loop has no end check, so it needs such an entry before the end of
					// the list.
					for(start = i+1; ((Device)devices[start]).DeviceType == ISH || ((Device)devices[start]).DeviceType == DB5; start++);
					end = start; //DB5_End
					howmanyToSort = end-i-1;

					if(howmanyToSort != 0)
					{
						for(int j = i + howmanyToSort; j > i; j--)
						{
							((Device)devices[j]).SercosPosition = ((Device)devices[j]).SercosPosition + 1;
						}
						device.SercosPosition = device.SercosPosition - howmanyToSort;
						// Skips the entries just adjusted.
						i=i+howmanyToSort;
					}
				}
			}	// for
			
			devices.Sort(DeviceComparer.SercosPositionSorter);
			devices.Reverse();

			return devices;
		}

		/// <summary>
		/// pins down controllerconnectors of ISHs and DB5s
		/// </summary>
		/// <param name="devices">the list of assosiated devices </param>
		/// <returns> the devicelist or null in case of an error </returns>
		private ArrayList GetConnectorInUpperDevices(ArrayList devices)
		{
			int intDeviceType = 0;
			string strLogAdr = null;
			string strDeviceDb5ID = null;
			Device nextDevice = null;
			XmlNode tempNode = null;
			XmlNodeList tempNodeList = null;
			IEnumerator ieNode = null;

			try 
			{
				int i = 0;
				int devType;

				// Same orientation check as in SetParentDevices, but here the list is reversed
				// when the first non-UNKNOWN_DEVICE entry is a C200, C400, C600 or MAX4.
				while(((Device)devices[i]).DeviceType == UNKNOWN_DEVICE)
				{
					i++;
				}

				devType = ((Device)devices[i]).DeviceType;
				if(devType == C200 ||  devType == C400 || devType == C600 || (devType == MAX4 && devType != P600))
				{
					devices.Reverse();
				}

				for (int j = 0; j < devices.Count; j++) 
				{
					intDeviceType = ((Device)devices[j]).DeviceType;
					switch (intDeviceType)
					{
							//ish
						case ISH:
							// An ISH followed by a PS5 in this order gets connector "1" and
							// direction "in".
							if (((Device)devices[j+1]).DeviceType == PS5)
							{
								((Device)devices[j]).ConnectorInUpperDevice = "1";
								((Device)devices[j]).ConnectorToUpperDevice = "in";
							}
							else
							{								
								// The ISH's address with a "0x" prefix, the form that the
								// Connected attribute of DB5 connectors is compared with.
								strLogAdr = "0x" + ((Device)devices[j]).LogAdrString;
								// The DB5 used for comparison is the first DB5 after this ISH in
								// the list.
								for (int k = j + 1; k < devices.Count; k++)
								{
									if (((Device)devices[k]).DeviceType == DB5)
									{
										nextDevice = ((Device)devices[k]);
										break;
									}
								}
							
								// With no DB5 found, connector "1" is set only when the ISH's
								// parent is a PS5; a null ParentDevice throws
								// NullReferenceException, handled by the catch below.
								if (nextDevice == null)
								{
									if (((Device)devices[j]).ParentDevice.DeviceType == PS5)
									{
										((Device)devices[j]).ConnectorInUpperDevice = "1";
										((Device)devices[j]).ConnectorToUpperDevice = "in";
									}
								}
								else if (nextDevice.Ps5ci_db5Node != null)
								{
									tempNode = nextDevice.Ps5ci_db5Node;
									strDeviceDb5ID = nextDevice.Db5Id;
									// The expression starts with //, so it searches the whole
									// document that holds the node, not only the node itself, for
									// the DB5 with that Db5Id.
									tempNodeList = tempNode.SelectNodes("//PS5CI_DB5[@DB5Id='" + strDeviceDb5ID+ "']/PS5CI_DB5_Connector");

									ieNode = tempNodeList.GetEnumerator();
									while (ieNode.MoveNext())
									{
										tempNode = (XmlNode)ieNode.Current;
										// X1 is skipped; among the other connectors only status 1
										// or -1 counts, and the first whose trimmed Connected
										// value equals the ISH's address gives the connector
										// number, the Name without its first character, so "X3"
										// gives "3".
										if(!(tempNode.Attributes["Name"].Value.Equals("X1")))
										{
											string status = tempNode.Attributes["Status"].Value;
											string connected = tempNode.Attributes["Connected"].Value;
											string name = tempNode.Attributes["Name"].Value;
											name = name.Substring(1);
											if (status.Equals("1") || status.Equals("-1"))
											{
												if (connected.Trim().Equals(strLogAdr))
												{
													((Device)devices[j]).ConnectorInUpperDevice = name;
													((Device)devices[j]).ConnectorToUpperDevice = "in";
													break;
												}
											}
										}
									} // while(iesNode)
								}
							} // else
							break;
						case DB5:
							strDeviceDb5ID = ((Device)devices[j]).Db5Id;
							// A DB5 under another DB5 looks for the parent DB5's connector whose
							// Connected value equals this DB5's Db5Id; unlike the ISH case it
							// checks no status, does not skip X1 and keeps the last match.
							if (((Device)devices[j]).ParentDevice.DeviceType == DB5 && ((Device)devices[j]).ParentDevice.Ps5ci_db5Node != null)
							{
								tempNode = ((Device)devices[j]).Ps5ci_db5Node;
								tempNodeList = tempNode.SelectNodes("//PS5CI_DB5[@DB5Id='" + ((Device)devices[j]).ParentDevice.Db5Id+ "']/PS5CI_DB5_Connector");

								ieNode = tempNodeList.GetEnumerator();
								while (ieNode.MoveNext())
								{
									tempNode = (XmlNode)ieNode.Current;
									string connected = tempNode.Attributes["Connected"].Value;
									string name = tempNode.Attributes["Name"].Value;
									name = name.Substring(1);
									if (connected == strDeviceDb5ID)
									{
										((Device)devices[j]).ConnectorInUpperDevice = name;
										((Device)devices[j]).ConnectorToUpperDevice = "1";
									}
								}
							}
							else if (((Device)devices[j]).ParentDevice.DeviceType == PS5)
							{
								((Device)devices[j]).ConnectorInUpperDevice = "1";
								((Device)devices[j]).ConnectorToUpperDevice = "1";
							}
							else
							{
								// A DB5 whose parent is neither a DB5 with an XML node nor a PS5
								// ends the whole step through the catch blocks, which return null.
								throw new Exception("Zum bergeordneten Device konnten keine XML-Informationen gefunden werten.");
							}
							break;
					} // switch
				}	// for
	
			}
			catch (System.IndexOutOfRangeException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}
			catch (System.NullReferenceException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}		
			catch (System.Xml.XmlException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}
			catch (Exception e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}

			return devices;
		}

		//--------------------------
		private ArrayList GetMissingDevices(ArrayList devices, XmlNode sercosConfigNode)
		{
			// Inserts entries the SercosConfig implies but does not list: one PD8 after a run of
			// more than one SCL behind a PS4, DB5 entries or one UNKNOWN_ISH_STRUCTURE in front of
			// a PS5, and one motor entry in front of each MC4 or MC4_OLD drive. Each insertion
			// raises the SercosPosition of the entries before it and moves i past what was
			// inserted.
			try
			{
				for (int i = 0; i < devices.Count; i++)
				{
					// Entries with position 0 are skipped.
					if(((Device)devices[i]).SercosPosition != 0)
					{
						switch (((Device)devices[i]).DeviceType)
						{
							case PS4:

								((Device)devices[i]).HierarchyLevel = 0;
								float anzSCLs = 0;
								int anzSCLsEntfernen = 0;
								int i1 = i + 1;
								int j = 0;

								// Counts the SCL and UNKNOWN_DEVICE entries right after the PS4;
								// the run must be followed by another entry, otherwise the index
								// passes the end and the step returns null.
								while (((Device)devices[i1]).DeviceType == SCL || ((Device)devices[i1]).DeviceType == UNKNOWN_DEVICE)
								{
									anzSCLs = anzSCLs + 1f;
									i1++;
								}

								((Device)devices[i]).SercosPosition = ((Device)devices[i]).SercosPosition - (int)anzSCLs;
								// The PS4 takes the position of the last run entry and each run
								// entry moves up by one; a PS4 at 7 with SCLs at 6 and 5 ends at 5
								// while the SCLs get 7 and 6, so after re-sorting the PS4 sits on
								// the far side of its run.
								for (int k = i + 1; k <= i + anzSCLs; k++)
								{
									((Device)devices[k]).SercosPosition = ((Device)devices[k]).SercosPosition + 1;
								}
								devices.Sort(DeviceComparer.SercosPositionSorter);
								devices.Reverse();
								j = i1;
								// j still holds the index found before the re-sort. More than one
								// SCL leads to one PD8 insertion after the run; otherwise the
								// entry at j gets level 2 unless it is a controller.
								if (anzSCLs > 1)
								{
									anzSCLsEntfernen = 1;
								}
								else if (((Device)devices[j]).DeviceType != C600 && ((Device)devices[j]).DeviceType != C400 && ((Device)devices[j]).DeviceType != C200 && ((Device)devices[j]).DeviceType != P600 && ((Device)devices[j]).DeviceType != MAX4)
								{									
									((Device)devices[j]).HierarchyLevel = 2;
								}

								if(anzSCLsEntfernen > 0)
								{
									devices = AddPD8s(devices, i + (int)anzSCLs, anzSCLsEntfernen);
								}
								// Skips the inserted PD8.
								i += anzSCLsEntfernen;
								break;
							case PS5:
							UInt32 logAdr = ((Device)devices[i]).LogAdr;
							Device curDevice = (Device)devices[i];
							//Der Knoten wird immer zurck gegeben auch wenn er nicht existiert, dann besteht er aus einem '\n'
							XmlNodeList ishNodes = sercosConfigNode.SelectNodes("//SERCOS_CONFIG_INFO_VERSION1/PS5CI/PS5CI_PS5[@LogAdr='0x" + logAdr.ToString("X") + "']/PS5CI_DB5");
						
							// The PS5CI_PS5 entry is selected by LogAdr in upper-case hex, so
							// LogAdr 26 gives "0x1A"; a PS5 at index 0 is left alone.
							if (i > 0)
							{
								//Nur wenn DB5 Knoten vorhanden sind oder ein ISH davor steht
								if (ishNodes.Count != 0 || ((Device)devices[i-1]).DeviceType == ISH)
								{									
									if (i - 1 >= 0)
									{
										// With no DB5 nodes but an ISH in front, one
										// UNKNOWN_ISH_STRUCTURE is inserted at the PS5's index
										// with the PS5's position plus one, all entries before it
										// move up by one, and i++ keeps i on the PS5.
										if (ishNodes.Count == 0 && ((Device)devices[i-1]).DeviceType == ISH)
										{
											//Fall ISH Strukturen am PS5 aber ohne Gert
											Hashtable attr = new Hashtable();
											attr.Add("SercosPosition", curDevice.SercosPosition + 1);
											attr.Add("DeviceType", UNKNOWN_ISH_STRUCTURE.ToString());
											Device unknownISHStructure = new Device(attr, this.componentDescriptionList.getComponentDescription("Device", UNKNOWN_ISH_STRUCTURE), 0, 0); 
											devices.Insert(i, unknownISHStructure);
											for (int z = 0; z < i; z++)
											{
												((Device)devices[z]).SercosPosition = ((Device)devices[z]).SercosPosition + 1;
											}
											i++;
											break;
										}
										else if (((Device)devices[i-1]).DeviceType == ISH && (i < 2 || ((Device)devices[i-2]).DeviceType != ISH))
										{
											// An ISH right before the PS5 that is not itself
											// preceded by an ISH leaves the PS5 unchanged.
											break;	// nichts machen
										}
									}

									// keine Stukturen zwischen PS5 und DB5Nodes
									IEnumerator ieSercosConfigNode = ishNodes.GetEnumerator();
									int numInserted = 1; // wichtig: hier 1, damit hier bei mehreren ISHs im hinteren AbschnitteBearbeitung richtig ist, sonst muss nochmal modifiziert werden

									// Each DB5 node becomes a DB5 entry inserted at index i, so
									// later nodes land in front of earlier ones; positions run PS5
									// + 1, PS5 + 2 and so on, Db5Id comes from the node's first
									// attribute, and the node itself is passed as DB5XmlNode.
									while (ieSercosConfigNode.MoveNext())
									{	// first xml DB5 node, second in while loop, etc.
										XmlNode tempNode = (XmlNode)ieSercosConfigNode.Current;
										Hashtable db5Attributes = new Hashtable();
										
										db5Attributes.Add("Db5Id", tempNode.Attributes.Item(0).Value);
										db5Attributes.Add("SercosPosition", curDevice.SercosPosition + numInserted);
										db5Attributes.Add("DeviceType", DB5.ToString());
										db5Attributes.Add("DB5XmlNode", tempNode);	// der xml desc node, der von der sercosConfig stammt, siehe PropertiesView Beschreibungstext mit Anzeige

										Device db5 = new Device(db5Attributes, this.componentDescriptionList.getComponentDescription("Device", DB5), 0, 0); 
										devices.Insert(i, db5);
										
										numInserted++;	//inserted eins pro loop im loop
									} // while(ieSercosConfigNode)
									
									// Entries before the inserted block rise by numInserted, which
									// ends one above the number of DB5s; a PS5 at index 4 with
									// position 10 and two DB5 nodes gets DB5s with 12 at index 4
									// and 11 at index 5, moves to index 6, and indexes 0 to 3 rise
									// by 3.
									for(int z=0; z<i; z++)
									{
										((Device)devices[z]).SercosPosition += numInserted;
									}
									
									// Puts i on the PS5's new index, 6 in that example.
									i += numInserted -1;
								} // inner if
							} // outer if (i > 0)
							break;	// case PS5

						case MC4:
						case MC4_OLD:
							string mtyp = "";

							// The first two characters of MotorType choose the motor entry: "SM"
							// gives an SM whose PhysicalPosition equals its SercosPosition, "SH"
							// an SH, and anything else, a MotorType shorter than two characters
							// included, a MOTOR_X.
							if (((Device)devices[i]).MotorType.Length >= 2)
							{
								mtyp = ((Device) devices[i]).MotorType.Substring(0, 2);
							}

							if (mtyp.Equals("SM"))
							{
								Hashtable motorAttr = new Hashtable();
								motorAttr.Add("SercosPosition", ((Device)devices[i]).SercosPosition + 1);
								motorAttr.Add("PhysicalPosition", motorAttr["SercosPosition"]);
								motorAttr.Add("DeviceType", SM.ToString());
								Device motor = new Device(motorAttr, this.componentDescriptionList.getComponentDescription("Device", SM), 0, 0);
								
								devices.Insert(i, motor);
							}
							else if (mtyp.Equals("SH"))
							{
								Hashtable motorAttr = new Hashtable();
								motorAttr.Add("SercosPosition", ((Device)devices[i]).SercosPosition + 1);
								motorAttr.Add("DeviceType", SH.ToString());
								Device motor = new Device(motorAttr, this.componentDescriptionList.getComponentDescription("Device", SH), 0, 0);
								
								devices.Insert(i, motor);
							}
							else
							{
								Hashtable motorAttr = new Hashtable();
								motorAttr.Add("SercosPosition", ((Device)devices[i]).SercosPosition + 1);
								motorAttr.Add("DeviceType", MOTOR_X.ToString());
								Device motor = new Device(motorAttr, this.componentDescriptionList.getComponentDescription("Device", MOTOR_X), 0, 0);
								
								devices.Insert(i, motor);
							}	
							
							// The motor was inserted at the drive's index with the drive's
							// position plus one; entries before it move up by one, and i++ keeps i
							// on the drive.
							for (int z = 0; z < i; z++) 
							{
								((Device)devices[z]).SercosPosition = ((Device)devices[z]).SercosPosition+1;
							}

							i++;
							break;
						} // switch
					} // SercosPosition != 0
				} // for
				PrintDevices(devices);

				return devices;
			}
			catch (System.IndexOutOfRangeException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}
			catch (System.NullReferenceException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}		
			catch (Exception e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}
		} // GetMissingDevices

		/// <summary>
		/// Fills gaps in SercosPosition, assuming ascending order, by inserting entries with the
		/// UNKNOWN_DEVICE description; for positions 3 then 6, entries for 4 and 5 are inserted in
		/// front of the 6 and i moves past them.
		/// </summary>
		private ArrayList CheckForGapInPhysPos(ArrayList devices)
		{
			bool isFirst = true;
			int curPhysPos = 0; //aktuelle phys. Position
			int lastPhysPos = 0; //letzte phys. Position
			int physPosDiff = 0;  //Differenz zischen aktueller und letzter phys. Position

			int k = 0;		
			
			try 
			{
				for (int i = 0; i < devices.Count; i++)
				{
					curPhysPos = ((Device)devices[i]).SercosPosition;

					if (isFirst)
					{
						lastPhysPos = curPhysPos;
						isFirst = false;
					}

					//Wird diese Stelle besucht, so wurde eine fehlende phys. Position gefunden
					if (curPhysPos - lastPhysPos > 1)
					{
						physPosDiff = curPhysPos - lastPhysPos - 1;

						Hashtable attributeCollection = new Hashtable();
						attributeCollection.Add("DeviceType", UNKNOWN_DEVICE.ToString());

						for (k = 0; k < physPosDiff; k++)
						{
							attributeCollection.Add("SercosPosition", lastPhysPos + k + 1);
							devices.Insert(i + k, new Device(attributeCollection, this.componentDescriptionList.getComponentDescription("Device", UNKNOWN_DEVICE), 0, 0));
							attributeCollection.Clear();
						}
						i = i + physPosDiff;
					}
					lastPhysPos = ((Device)devices[i]).SercosPosition;
				}
			}
			catch (System.IndexOutOfRangeException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}
			catch (System.NullReferenceException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}		

			catch (Exception e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				ErrorLog.WriteError(e);
				return null;
			}
			return devices;
		}

		/// <summary>
		/// moves the devices connected to the DB5s of each PS5 behind these DB5s
		/// </summary>
		/// <param name="devices">the list of associated devices</param>
		/// <param name="sercosConfigNode">the SercosConfig node</param>
		/// <returns> the devicelist or null in case of an error </returns>
		private ArrayList SortDB5AndISH(ArrayList devices, XmlNode sercosConfigNode)
		{
			// Holds the LogAdr of the PS5 being handled; switchCount counts connected devices
			// placed so far in the whole call.
			UInt32 logAddr = 0;
			int switchCount = 0; //gibt an wie oft eine Ebene in der DB5 Hierarchie nach oben gewechselt wird

			try
			{
				ArrayList newList = new ArrayList();

				for (int i = 0; i < devices.Count; i++)
				{
					//PS5 soll nach vorne gesetzt werden
					if (((Device)devices[i]).DeviceType == PS5)
					{
						logAddr = ((Device)devices[i]).LogAdr;

						//PS5 Befindet sich am Ende der DB5 Struktur also muss nichts getan werden
						if (((Device)devices[i+1]).DeviceType == UNKNOWN_ISH_STRUCTURE)
						{
							// A PS5 followed by an UNKNOWN_ISH_STRUCTURE ends the whole scan, so
							// PS5 entries after it are not handled.
							break;
						}
						// Same PS5CI_DB5 lookup as in GetMissingDevices, by the PS5's LogAdr in
						// hex.
						XmlNodeList tempNodeList = sercosConfigNode.SelectNodes("//SERCOS_CONFIG_INFO_VERSION1/PS5CI/PS5CI_PS5[@LogAdr='0x" + logAddr.ToString("X") + "']/PS5CI_DB5");
						
						IEnumerator ieSercosNode = tempNodeList.GetEnumerator();
					
						int nodeCount = 0;
						while (ieSercosNode.MoveNext())
						{
							XmlNode tempNode = tempNodeList[nodeCount];
							// GetMissingDevices put the DB5 entries in front of the PS5, so the
							// one for this node is read at i - nodeCount - switchCount - 1; the //
							// expression searches the whole document for its Db5Id.
							XmlNodeList tempNodeList2 = tempNode.SelectNodes("//PS5CI_DB5[@DB5Id='" + ((Device)devices[i - nodeCount - switchCount - 1]).Db5Id + "']/PS5CI_DB5_Connector");

							IEnumerator ieSercosNode2 = tempNodeList2.GetEnumerator();
							while (ieSercosNode2.MoveNext())
							{
								XmlNode tempNode2 = (XmlNode)ieSercosNode2.Current;
								if(!(tempNode2.Attributes["Name"].Value.Equals("X1")))
								{
									string status = tempNode2.Attributes["Status"].Value; //Der Status gibt die Art der Verbindung an
									// Only status 1 or -1 counts; status -1 also sets
									// ISH_ErrorDetected on the device whose LogAdrString equals
									// Connected without its first two characters, and a missing
									// device ends the step with null.
									if (status.Equals("1") || status.Equals("-1"))
									{
										if (status.Equals("-1"))
										{
											string connectString = tempNode2.Attributes["Connected"].Value;
											int index = GetDeviceByLogAddress(devices, connectString.Substring(2));							
											if (index == -1)
											{
												throw new Exception("Error: Device with LogAdr " + connectString + " not found. Propably an error in the .pdi file");
											}
											((Device)devices[index]).ISH_ErrorDetected = true;
										}
										// SH equals 16 here, so Connected without its "0x" prefix
										// is read as hex; "0x1A" gives 26.
										newList.Add(Convert.ToUInt32(tempNode2.Attributes["Connected"].Value.Trim().Substring(2), SH)); //16 = HEX
									}
								}//if(!(tempNode2.Attributes["Name"].Value.Equals("X1")))
							}//while(ieSercosNode2.MoveNext())

							//Ordnet die gefundenen ISH Bzw. Adressen die in der Liste stehen um
							foreach (uint addr in newList)
							{
								// Each connected device gets position PS5 + switchCount +
								// nodeCount + 2; after re-sorting, the entries from index i -
								// switchCount - nodeCount - 2 down to 0 are renumbered upward from
								// that same value. For a PS5 at 10 with both counters at 0, the
								// device gets 12 and those entries 12, 13, 14 and so on.
								int tempDeviceIndex = GetDeviceByLogAddress(devices, addr);
								if (tempDeviceIndex == -1)
								{
									throw new Exception("Error: Device with LogAdr " + addr + " not found. Propably an error in the .pdi file");
								}

								((Device)devices[tempDeviceIndex]).SercosPosition = ((Device)devices[i]).SercosPosition + switchCount + nodeCount +2;
								devices.Sort(DeviceComparer.SercosPositionSorter);
								devices.Reverse();

								int helpCounter = 2;

								for (int j = i - switchCount - nodeCount - 2; j >= 0; j--)
								{
									((Device)devices[j]).SercosPosition = ((Device)devices[i]).SercosPosition + switchCount + nodeCount + helpCounter;

									if (helpCounter < devices.Count)
									{
										helpCounter++;
									}
								}
								// switchCount grows by one per placed device and is never reset,
								// so it shifts every later index and position in this call.
								switchCount++;
							}

							nodeCount++;
							// The address list is emptied for the next DB5 node.
							newList.Clear();
						}//while(ieSercosNode.MoveNext())
					}
				}

				PrintDevices(devices);
				// Reversed once after all PS5 entries are handled.
				devices.Reverse();
			}
			catch (System.IndexOutOfRangeException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}
			catch (System.NullReferenceException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}		
			catch (System.Xml.XmlException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				ErrorLog.WriteError(e);
				return null;
			}
			catch (Exception e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				ErrorLog.WriteError(e);
				return null;
			}
				
			return devices;
		}	// end of SortDB5AndISH

		/// <summary>
		/// Adds the given number of PD8 Devices to the given location in the devices list
		/// </summary>
		/// <param name="_devices">the list of associated devices</param>
		/// <param name="_index"> index of the device behind which the PD8s are inserted</param>
		/// <param name="_count"> how many devices of this type are added</param>
		/// <returns> the devicelist or null in case of an error</returns>
		private ArrayList AddPD8s(ArrayList _devices, int _index, int _count)
		{
			try
			{
				Hashtable attributeCollection = new Hashtable();
				
				ArrayList devices = _devices;
				int count = _count;
				int i = _index;

				PrintDevices(devices);

				// Each PD8 goes directly after the previous insertion, with the anchor's position
				// plus 1, 2 and so on, while the anchor keeps its position; an anchor at index 5
				// with position 8 and count 1 gives a PD8 at index 6 with position 9.
				for (int j = 0; j < count; j++)
				{
					attributeCollection.Add("SercosPosition", ((Device)devices[i]).SercosPosition + j + 1);
					attributeCollection.Add("DeviceType", PD8.ToString());
					devices.Insert((i + j + 1), new Device(attributeCollection, this.componentDescriptionList.getComponentDescription("Device", PD8), 0, 0));
					attributeCollection.Clear();
				}

				// Only entries before the anchor rise by count; entries after the inserted PD8s
				// keep their positions.
				for (int j = 0; j < i; j++)
				{
					((Device)devices[j]).SercosPosition = ((Device)devices[j]).SercosPosition + (count);
				}
				return devices;
			}
			catch (System.IndexOutOfRangeException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}
			catch (System.NullReferenceException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}		
			catch (Exception e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}
		}

		/// <summary>
		/// Gives every entry with SercosPosition 0 a position. The other entries keep their order,
		/// which must be ascending, and each unpositioned one is inserted at the first index j
		/// whose entry does not hold j + 1, or else appended. With positions 1 and 3 and two
		/// unpositioned entries, the first goes in at index 1 as 2 and the second is appended as 4.
		/// Returns a new list and never null.
		/// </summary>
		private ArrayList SetUnpositionedDevices(ArrayList devices)
		{
			ArrayList positionedDevices = new ArrayList();
			ArrayList unpositionedDevices = new ArrayList();

			int i;
			bool allPositioned = false;
			for (i = 0; i < devices.Count; i++)
			{
				if (((Device)devices[i]).SercosPosition == 0)
				{
					unpositionedDevices.Add(devices[i]);
				}
				else
				{
					positionedDevices.Add(devices[i]);
				}
			}

			if (positionedDevices.Count > 0)
			{
				for (i = 0; i < unpositionedDevices.Count; i++)
				{
					allPositioned = false;
					for (int j = 0; j < positionedDevices.Count; j++)
					{	// unbekannte Geräte werden in die erste Lücke der Positionen eingefügt
						if (((Device)positionedDevices[j]).SercosPosition != (j + 1))
						{
							positionedDevices.Insert(j, unpositionedDevices[i]);
							((Device)positionedDevices[j]).SercosPosition = (j + 1);
							allPositioned =true;
							break;
						}
					}
					if (!allPositioned)
					{
						positionedDevices.Add(unpositionedDevices[i]);
						((Device)unpositionedDevices[i]).SercosPosition = positionedDevices.Count;
					}
				}
			}
			else
			{
				// With no positioned entries, the unpositioned ones are numbered 1, 2, 3 in list
				// order.
				for (i = 0; i < unpositionedDevices.Count; i++)
				{
					positionedDevices.Add(unpositionedDevices[i]);
					((Device)unpositionedDevices[i]).SercosPosition = positionedDevices.Count;
				}
			}

			return positionedDevices;
		}

		/// <summary>
		///  after all devices were reordered, their position on the sercos ring is calculated here
		/// </summary>
		/// <param name="devices"> the list of associated devices</param>
		/// <returns> the devicelist or null in case of an error </returns>
		private ArrayList SetSercosLocations(ArrayList devices)
		{
			int locationValue = 1;
			int parentPS5Number = 1;
			try
			{
				for (int i = 0; i < devices.Count; i++)
				{
					// Level-0 entries are numbered 1, 2, 3 in list order; the listed child types
					// start a run numbered from 1 on their level, each entry also taking its
					// ParentDevice's SercosPosition.
					if (((Device)devices[i]).HierarchyLevel == 0)
					{
						((Device)devices[i]).sercosLocation.RelativePosition = parentPS5Number;
						parentPS5Number++;
						continue;
					}
					locationValue = 1;
				
					// Types not listed here get no location unless they are on level 0.
					switch (((Device)devices[i]).DeviceType)
					{
						case DB5:
						case MOTOR_X:
						case SH:
						case SM:
						case ISH:
						case PD8:
						case UNKNOWN_ISH_STRUCTURE:
						case SCL:
						case UNKNOWN_DEVICE:
							((Device)devices[i]).sercosLocation.ParentDevicePosition = ((Device)devices[i]).ParentDevice.SercosPosition;
							((Device)devices[i]).sercosLocation.RelativePosition = locationValue;
							locationValue++;
							int count5 = i + 1;

							int devType = ((Device)devices[count5]).DeviceType;

							// Walks the following entries while they share the first entry's
							// HierarchyLevel; each needs a ParentDevice, otherwise
							// NullReferenceException ends the step with null, and the end of the
							// list stops the walk through the break below.
							while (((Device)devices[count5]).HierarchyLevel == ((Device)devices[i]).HierarchyLevel)
							{
								((Device)devices[count5]).sercosLocation.ParentDevicePosition = ((Device)devices[count5]).ParentDevice.SercosPosition;
								((Device)devices[count5]).sercosLocation.RelativePosition = locationValue;
								// Under a PD8 the numbering starts over after 8: the eighth entry
								// gets 8 and the ninth gets 1 again.
								if (((Device)devices[i]).ParentDevice.DeviceType == PD8 && locationValue == 8)
								{
									locationValue = 0;
								}
								locationValue++;
								if (count5 < devices.Count -1)
								{
									count5++;
								}
								else
								{
									break;
								}
							}

							// When the run held more entries and does not reach the end of the
							// list, i is set to the last run entry so the next pass starts at the
							// first entry after the run; when that entry is on level 0, i moves
							// back one more.
							if (count5 > (i + 1))
							{
								if ((i + (count5 - i)) < (devices.Count -1))
								{
									i = (i + (count5 - i)) - 1;
									if ((i + 1) < devices.Count)
									{	
										if (((Device)devices[i + 1]).HierarchyLevel == 0)
										{
											i = i - 1;
										}
									}
								}
							}
							break;
					}
				}
				return devices;
			}
			catch (System.IndexOutOfRangeException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}
			catch (System.NullReferenceException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}		
			catch (Exception e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				ErrorLog.WriteError(e);
				return null;
			}
		}

		/// <summary>
		/// sets HierarchyLevels
		/// </summary>
		/// <param name="devices">the list of associated devices</param>
		/// <returns> the devicelist or null in case of an error </returns>
		private ArrayList SetHierarchicalPositions(ArrayList devices)
		{
			// Stays 0 throughout this method, so MC4, MC4_OLD and PS5 entries get level 0.
			int parentPS4Number = 0;
			
			int deviceType = UNKNOWN_DEVICE;
			try 
			{
				for (int i = 0; i < devices.Count; i++)
				{
					// Entries with position 0 keep whatever level they had.
					if(((Device)devices[i]).SercosPosition != 0)
					{

						deviceType = ((Device)devices[i]).DeviceType;

						switch (deviceType)
						{
							// The controller types and scan devices form level 0.
							case SCAN_DEVICE:
								((Device)devices[i]).HierarchyLevel = 0;
								break;
							case C200:
								((Device)devices[i]).HierarchyLevel = 0;
								break;
							case C400:
								((Device)devices[i]).HierarchyLevel = 0;
								break;
							case C600:
								((Device)devices[i]).HierarchyLevel = 0;
								break;
							case P600:
								((Device)devices[i]).HierarchyLevel = 0;
								break;
							case MAX4:
								((Device)devices[i]).HierarchyLevel = 0;
								break;
							case MC4:
							case MC4_OLD:
								((Device)devices[i]).HierarchyLevel = parentPS4Number;
								break;
							// Motor entries sit one level below their drive.
							case SH:
								((Device)devices[i]).HierarchyLevel = 1;
								break;
							case SM:
								((Device)devices[i]).HierarchyLevel = 1;
								break;
							case MOTOR_X:
								((Device)devices[i]).HierarchyLevel = 1;
								break;
							// A PS4 is level 0, the PD8s right after it level 1, and the SCL or
							// UNKNOWN_DEVICE run after those level 2, or level 1 when no PD8 came
							// between; i-- leaves i on the last entry handled so the for loop
							// continues after it.
							case PS4:

								try
								{
									((Device)devices[i]).HierarchyLevel = 0;

									bool hasPD8 = false;

									// A PS4 in last place gets only its own level.
									if (i != devices.Count - 1)
									{
										i++;
										while (((Device)devices[i]).DeviceType == PD8)
										{
											((Device)devices[i]).HierarchyLevel = 1;
											hasPD8 = true;
											i++;
										}
										while ((((Device)devices[i]).DeviceType == SCL || ((Device)devices[i]).DeviceType == UNKNOWN_DEVICE))
										{
											if (hasPD8)
											{
												((Device)devices[i]).HierarchyLevel = 2;
											}
											else
											{
												((Device)devices[i]).HierarchyLevel = 1;
											}
											
											i++;
											if (i == devices.Count)
											{
												break;
											}
										}
										i--;

									}
								}
								catch(System.IndexOutOfRangeException e)
								{
									MessageBox.Show("An error occured while setting the HierarchyLevel of the devices. Aborting", "Error");
									ErrorLog.WriteError(e, "Fehler in SetHierarchicalPosition aufgetreten");
								}
								PrintDevices(devices);
								break;

							case PS5:
								int hL = parentPS4Number;
								bool first = true;
								((Device)devices[i]).HierarchyLevel = hL;

								if ( i != devices.Count-1)
								{
									// Walks the DB5, ISH and UNKNOWN_ISH_STRUCTURE run after the
									// PS5: an ISH in first place gets level 1 and ends the walk;
									// otherwise each DB5 or structure takes the current level and
									// deepens it for what follows, and each ISH takes the current
									// level. For PS5, DB5, ISH, ISH, DB5, ISH the levels are 0, 1,
									// 2, 2, 2, 3.
									if (((Device)devices[i+1]).DeviceType == DB5 || ((Device)devices[i+1]).DeviceType == ISH || ((Device)devices[i+1]).DeviceType == UNKNOWN_ISH_STRUCTURE)
									{
										hL = 1;
										i++;
										deviceType = ((Device)devices[i]).DeviceType;
										while (deviceType == ISH || deviceType == UNKNOWN_ISH_STRUCTURE || deviceType == DB5)
										{
											if (first && deviceType ==  ISH)
											{
												((Device)devices[i]).HierarchyLevel = hL;
												break;
											}
											if (deviceType == DB5 || deviceType == UNKNOWN_ISH_STRUCTURE)
											{
												((Device)devices[i]).HierarchyLevel = hL;
												hL = hL + 1;
											}
											else
											{
												((Device)devices[i]).HierarchyLevel = hL;
											}

											if (i >= devices.Count - 1)
											{
												break;
											}
											if (((Device)devices[i+1]).DeviceType == ISH || ((Device)devices[i+1]).DeviceType == DB5 || ((Device)devices[i+1]).DeviceType == UNKNOWN_ISH_STRUCTURE)
											{
												i++;
												deviceType = ((Device)devices[i]).DeviceType;
											}
											else
											{
												// When the next device is not an ISH, DB5 or unknown
												// structure, deviceType is set to that type without
												// advancing i, which ends the loop.
												deviceType = ((Device)devices[i + 1]).DeviceType;
											}
											first = false;
										}
									}
								}
								break;

							// Other types only get a level when reached through a PS4 or PS5 run
							// above.
							default:
								continue;
								
						} // switch
					}	// SercosPosition != 0


				}	// for

				// Die hierarchyLevels aller Gerten ohne HierarchyLevel anpassen
				for (int i = 0; i < devices.Count; i++)
				{
					// Second pass for UNKNOWN_DEVICE entries: same level as a preceding SCL, one
					// below a preceding PD8, otherwise the next entry's level, or the previous
					// one's when it is last; one at index 0 makes the lookup of index -1 throw and
					// the step return null.
					if (((Device)devices[i]).DeviceType == UNKNOWN_DEVICE)
					{
						if (((Device)devices[i - 1]).DeviceType == SCL)
						{
							((Device)devices[i]).HierarchyLevel = ((Device)devices[i - 1]).HierarchyLevel;
						}
						else if (((Device)devices[i - 1]).DeviceType == PD8)
						{
							((Device)devices[i]).HierarchyLevel = ((Device)devices[i - 1]).HierarchyLevel + 1;
						}
						else if (i < devices.Count - 1)
						{
							((Device)devices[i]).HierarchyLevel = ((Device)devices[i + 1]).HierarchyLevel;
						}
						else
						{
							((Device)devices[i]).HierarchyLevel = ((Device)devices[i - 1]).HierarchyLevel;
						}
					}
				}
				
				PrintDevices(devices);
				
				return devices;
			}
			catch (System.IndexOutOfRangeException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}
			catch (System.NullReferenceException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}		
			catch (Exception e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				ErrorLog.WriteError(e);
				return null;
			}
		}
		
		/// <summary>
		/// sets the Parent Devices for each device in that list, based on the list order and the hierarchy levels  
		/// </summary>
		/// <param name="devices">the list of associated devices</param>
		/// <returns> the devicelist or null in case of an error </returns>
		private ArrayList SetParentDevices(ArrayList devices)
		{
			int db5Pos = 0;
			int offset = 0;

			// Only the first DB5 in the whole list takes the entry right before it as parent;
			// later DB5s look past the ISHs above them.
			bool firstDB5Passed = true;
			
			try 
			{
				int i1 = 0;
				int devType;
				while(((Device)devices[i1]).DeviceType == UNKNOWN_DEVICE)
				{
					i1++;
				}

				// Reversed here when the first non-UNKNOWN_DEVICE entry is not a controller and
				// reversed again at the end, so in that case the list leaves in the order it came
				// in, and otherwise it leaves reversed.
				devType = ((Device)devices[i1]).DeviceType;
				if(devType != C200 &&  devType != C400 && devType != C600 && devType != MAX4 && devType != P600)
				{
					devices.Reverse();
				}

				// Index lists for the current run only; they are emptied after every pass.
				ArrayList SCLs = new ArrayList();
				ArrayList ISHs = new ArrayList(); 
				ArrayList PD8s = new ArrayList(); 

				for (int i = 0; i < devices.Count; i++)
				{
					switch (((Device)devices[i]).DeviceType)
					{
						#region PD8
					// A PD8 and all PD8s right after it get the entry before the first PD8 as
					// parent, and i jumps to the last of them; with a PS4 at 3 and PD8s at 4 and
					// 5, both get the PS4 and the next pass starts at 6.
					case PD8:
						//  row of PD8s: the master is set as the parentDevice of all of those pd8s
						((Device)devices[i]).ParentDevice = (Device)devices[i - 1];
						offset = i + 1;
						while (((Device)devices[offset]).DeviceType == PD8)
						{
							((Device)devices[offset]).ParentDevice = (Device)devices[i - 1];
							offset++;
						}
						i = i + offset-i-1;
						break;
						#endregion

						#region DB5
					case DB5:         
						{
							db5Pos = 0;
							if (!firstDB5Passed)
							{
								db5Pos = 1;
								// Counts the ISHs directly above; the parent is the device
								// just before them.
								while(((Device)devices[i-db5Pos]).DeviceType == ISH)
								{
									db5Pos++;
								}
							}

							// For DB5, ISH, ISH, DB5 at indexes 2 to 5, the count for the DB5 at 5
							// reaches 3, drops to 2, and the parent becomes the DB5 at 2.
							if (db5Pos > 0)
							{
								db5Pos--;
							}

							((Device)devices[i]).ParentDevice=(Device)devices[i - 1 - db5Pos];
							firstDB5Passed = false;
							break;
						}
						#endregion

						#region UNKNOWN_ISH_STRUCTURE
					case UNKNOWN_ISH_STRUCTURE:
						((Device)devices[i]).ParentDevice = (Device)devices[i - 1];
						break;
						#endregion

						#region SCL
					case SCL:
						SCLs.Add(i);
						// An SCL right after a PS4 takes the PS4 as parent; the SCLs after it are
						// handled in later passes.
						if (((Device)devices[i - 1]).DeviceType == PS4)
						{
							((Device)devices[i]).ParentDevice = (Device)devices[i - 1];
						}
						else
						{
							// Otherwise the run of SCL and UNKNOWN_DEVICE entries starting here is
							// collected, the entry right before it must be a PD8 or the step
							// fails, and the PD8s directly in front of the run are collected in
							// ascending index order.
							int next;
							for (next = i + 1; next < devices.Count; next++)
							{
								if (((Device)devices[next]).DeviceType != SCL && ((Device)devices[next]).DeviceType != UNKNOWN_DEVICE)
								{
									break;
								}
								SCLs.Add(next);
							}

							if (((Device)devices[next - SCLs.Count - 1]).DeviceType != PD8)
							{
								throw new Exception("invalid order of devices detected");
							}

							for (offset = next - SCLs.Count - 1; ((Device)devices[offset]).DeviceType == PD8; offset--)
							{
								PD8s.Add(offset);
							}
							PD8s.Reverse();

							// The inner loop covers the run, from the index after the last PD8
							// over SCLs.Count entries, and each outer pass overwrites the parent,
							// so every run entry ends with the PD8 right before the run.
							foreach (int pd8Index in PD8s)
							{
								for (int x = (int)PD8s[0] + PD8s.Count; x < (int)PD8s[0] + PD8s.Count + SCLs.Count; x++)
								{
									((Device)devices[x]).ParentDevice = (Device)devices[pd8Index];
								}
							}
							// Moves i to the last run entry.
							i += SCLs.Count - 1;
						}
						break;
						#endregion

						#region ISH
					case ISH:
						ISHs.Add(i);
						// An ISH after a PS5 takes it as parent; otherwise the ISH run starting
						// here takes the entry before it as parent only when that is a DB5 or
						// UNKNOWN_ISH_STRUCTURE.
						if (((Device)devices[i - 1]).DeviceType == PS5)
						{
							((Device)devices[i]).ParentDevice = (Device)devices[i - 1];
						}
						else
						{
							int next;
							for (next = i + 1; next < devices.Count; next++)
							{
								if (((Device)devices[next]).DeviceType != ISH)
								{
									break;
								}
								ISHs.Add(next);
							}

							Device upperDevice = (Device)devices[next - ISHs.Count - 1];
							if (upperDevice.DeviceType == DB5 || upperDevice.DeviceType == UNKNOWN_ISH_STRUCTURE)
							{
								foreach (int ishIndex in ISHs)
								{
									((Device)devices[ishIndex]).ParentDevice = upperDevice;
								}
							}
							i += ISHs.Count - 1;
						}
						break;
						#endregion

						#region motors
					// SH and SM motors take the entry before them as parent and copy its logical
					// address, which SetAllDeviceParameters then uses for their parameters;
					// MOTOR_X only takes the parent.
					case SH:
						((Device)devices[i]).ParentDevice = (Device)devices[i - 1];
						((Device)devices[i]).LogAdrString = ((Device)devices[i - 1]).LogAdrString;
						((Device)devices[i]).LogAdr = ((Device)devices[i - 1]).LogAdr;
						break;
					case SM:
						((Device)devices[i]).ParentDevice = (Device)devices[i - 1];
						((Device)devices[i]).LogAdrString = ((Device)devices[i - 1]).LogAdrString;
						((Device)devices[i]).LogAdr = ((Device)devices[i - 1]).LogAdr;
						break;
					case MOTOR_X:
						((Device)devices[i]).ParentDevice = (Device)devices[i - 1];
						break;
						#endregion

					// An UNKNOWN_DEVICE below level 0 takes the previous entry as parent when that
					// one is shallower, or shares its parent when both are on one level; a deeper
					// previous entry leaves the parent unset.
					case UNKNOWN_DEVICE:
						if (((Device)devices[i]).HierarchyLevel != 0)
						{
							if (((Device)devices[i-1]).HierarchyLevel < ((Device)devices[i]).HierarchyLevel)
							{
								((Device)devices[i]).ParentDevice = (Device)devices[i-1];
							}
							else if (((Device)devices[i-1]).HierarchyLevel == ((Device)devices[i]).HierarchyLevel)
							{
								((Device)devices[i]).ParentDevice = ((Device)devices[i-1]).ParentDevice;
							}
						}
						break;
					default:
						break;
					}	
				#region clearing
					SCLs.Clear();
					ISHs.Clear();
					PD8s.Clear();
				#endregion
				}
				devices.Reverse();
				return devices;
			}
			catch (System.IndexOutOfRangeException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}
			catch (System.NullReferenceException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return null;
			}		
			catch (Exception e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				ErrorLog.WriteError(e);
				return null;
			}
		}

		/// <summary>
		/// Retrieves the logical address of the controller
		/// </summary>
		/// <param name="objparNode"> the objparNode from the .pdi file</param>
		/// <returns> the logicalAdr string found or UNKNOWN LOGADR if there are errors </returns>
		private string GetControllerLogAdr(XmlNode objparNode)
		{
			try 
			{
				string logAdr ="";
				// The controller's address is the id of the objpar node's first child; a missing
				// child or attribute is caught and gives "UNKNOWN LOGADR", which GetDevices then
				// prefixes with "0x".
				XmlNode busNode = objparNode.FirstChild;
				logAdr = busNode.Attributes["id"].Value;

				return logAdr;
			}
			catch (System.Xml.XmlException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return "UNKNOWN LOGADR";
			}
			catch (System.NullReferenceException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return "UNKNOWN LOGADR";
			}		
			catch (Exception e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				ErrorLog.WriteError(e);
				return "UNKNOWN LOGADR";
			}
		}

		/// <summary>
		/// Retrieves the controller type
		/// </summary>
		/// <param name="objparNode"> the objparNode from the .pdi file</param>
		/// <returns> the controller device type or -1 if there are errors</returns>
		private int GetControllerType(XmlNode objparNode)
		{
			try 
			{
				string type = "UNKNOWN_DEVICE";
				XmlNode busNode = objparNode.FirstChild;
				// The objectid of the same first child names the controller; exact, case-sensitive
				// matches map to the five controller codes, any other text gives UNKNOWN_DEVICE,
				// and only errors give -1.
				type = busNode.Attributes["objectid"].Value;
				if (type.Equals("C200"))
				{
					return C200;
				}
				if (type.Equals("C400"))
				{
					return C400;
				}
				if (type.Equals("C600"))
				{
					return C600;
				}
				if (type.Equals("P600"))
				{
					return P600;
				}
				if (type.Equals("MAX4"))
				{
					return MAX4;
				}

			}
			catch (System.Xml.XmlException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return -1;
			}
			catch (System.NullReferenceException e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return -1;
			}		
			catch (Exception e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				ErrorLog.WriteError(e);
				return -1;
			}
			return UNKNOWN_DEVICE;
		}

		/// <summary>
		/// Retrieves the position of the device in the device array of the PDI file by its Logical Address
		/// </summary>
		/// <param name="devices"> the PDI File information about all devices </param>
		/// <param name="logAddr"> the devices logicaladdress</param>
		/// <returns> index of the device in the pdi file, -1 in case of an error</returns>				
		private int GetDeviceByLogAddress(ArrayList devices, UInt32 logAddr)
		{
			// The first entry with that numeric LogAdr wins; -1 when none matches.
			for (int i = 0; i < devices.Count; i++)
			{
				if (((Device)devices[i]).LogAdr == logAddr)
				{
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Retrieves the position of the device in the device array of the PDI file by its Logical Address
		/// </summary>
		/// <param name="devices"> the PDI File information about all devices </param>
		/// <param name="logAddr"> the devices logicalAdress</param>
		/// <returns> index of the device in the pdi file, -1 in case of an error</returns>				
		private int GetDeviceByLogAddress(ArrayList devices, string logAddr)
		{
			try 
			{
				for (int i = 0; i < devices.Count; i++)
				{
					// Exact string match on LogAdrString, skipping entries without one;
					// SortDB5AndISH passes Connected with its first two characters removed.
					if (((Device)devices[i]).LogAdrString != null && ((Device)devices[i]).LogAdrString.Equals(logAddr))
					{
						return i;
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show("An error occured while creating the visualisation. Aborting", "Error");
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
				return -1;
			}
			return -1;
		}

		/// <summary>
		/// converts the device typenumber into the device type name
		/// </summary>
		/// <param name="deviceType"> the device typenumber</param>
		/// <returns>the device name or null if the typenumber is not known </returns>
		private string DeviceTypeNumber2TypeName(int deviceType)
		{
   		    string typeString = null;

			// Maps a type code to a display name; PS4 gives "PS-4", and codes not listed, such as
			// SCAN_DEVICE, give null.
			switch (deviceType)
			{
				case MC4: //1
					typeString = "MC4";
					break;
				case SCL: //2
					typeString = "SCL";
					break;
				case PS4: //3
					typeString = "PS-4";
					break;
				case ISH: //5
					typeString = "ISH";
					break;
				case PS5: //6
					typeString = "PS5";
					break;
				case PD8: //7
					typeString = "PD8";
					break;
				case DB5:
					typeString = "DB5";
					break;
				case C200:
					typeString = "C200";
					break;
				case C400:
					typeString = "C400";
					break;
				case C600:
					typeString = "C600";
					break;
				case P600:
					typeString = "P600";
					break;
				case MAX4:
					typeString = "MAX4";
					break;
				case UNKNOWN_DEVICE:
					typeString = "UNKNOWN_DEVICE";
					break;
				case SH:
					typeString = "SH";
					break;
				case SM:
					typeString = "SM";
					break;
				case MOTOR_X:
					typeString = "MOTOR_X";
					break;
				case UNKNOWN_ISH_STRUCTURE:
					typeString = "UNKNOWN ISH STRUCTURE";
					break;
				case MC4_OLD:
					typeString = "MC4 OLD";
					break;
				case SERCDRIVE:
					typeString = "SERCDRIVE";
					break;
			}
			return typeString;

		}
			
		// -----------------------------------------------
		// debug stuff
		#region DebugPrinters

		private void PrintDevices(ArrayList devices)
		{
			try
			{
				int i = 0;
				foreach (Device device in devices)
				{
				}
			}
			catch (Exception)
			{
			}

		}

		private void PrintDevicesWithParentDevice(ArrayList devices)
		{
			try
			{
				int i = 0;
				foreach (Device device in devices)
				{
					if(device.ParentDevice != null)
					{
						int x = device.sercosLocation.RelativePosition;
					}
					i++;
				}
			}
			catch (Exception)
			{
			}
		}


		private void PrintDevicesWithParentDevice2(ArrayList devices)
		{
			try
			{
				int i = 0;
				foreach (Device device in devices)
				{
					i++;
				}
			}
			catch (Exception)
			{
			}
		}

		private void PrintAllDevices(ArrayList devices)
		{
			try
			{
				int i = 0;
				foreach (Device device in devices)
				{
					if(device.ParentDevice != null)
					{
						int x = device.sercosLocation.RelativePosition;
					}

					i++;
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion DebugPrinters
	}
}
