/*
 * Models one node of the visualization as a drawable Device. It is built from a
 * ComponentDescription and a hashtable of read-in attributes, keeps its position, size and
 * connectors, and paints itself onto a Graphics. The constructor copies geometry, tooltip template
 * and connector definitions from the description and gives each connector an arrow orientation
 * from where it sits on the rectangle. It then maps known attribute keys onto typed properties and
 * also stores every attribute in DeviceParameters, both under its own key and under a "SCI_"
 * prefixed key. CreateDeviceXMLDocument builds the XML view for a parameter grid and reruns
 * whenever LogAdrString or the parameter table is replaced. Paint layers icon, error frames,
 * texts, a cached rotated name bitmap, the diagnostic mark, connectors and the selection overlay,
 * in that order.
 */
using System;
using System.Drawing;
using PDI_SercosVisu.SercosVisu;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using Evberen.Utility.MultiLanguage;


namespace PDI_SercosVisu.SercosVisu
{
    /// <summary>
    /// This class contains all relevant data on one (device) node showed in the sercos visualization.
    /// </summary>
    [XmlIncludeAttribute(typeof(Connector))]
    [Serializable()]
    public class Device : SercosVisuComponent, IDisposable
    {
    	#region Fields (45) 

        private string deviceName;
        /// <summary>
        /// Icon drawn by Paint; stays null when the icon file could not be loaded, and Paint then
        /// draws a plain black outline instead.
        /// </summary>
        private System.Drawing.Image deviceImage;
        /// <summary>
        /// Image shown beside the diagnostic code; null if its file failed to load, in which case
        /// Paint gives it zero width and draws only the number.
        /// </summary>
        private System.Drawing.Image trafficLightImage;
        /// <summary>
        /// Logical address text taken from the "LogAdr" attribute with its first two characters cut
        /// off after trimming; substituted for %%LOGADR%% in the generic view and passed to every
        /// exchange-data XPath.
        /// </summary>
        private string logAdrString;
        /// <summary>
        /// Path of the icon from the description; the DeviceTextualDescription setter rewrites
        /// ".png" to "_name.png" in this string.
        /// </summary>
        private string iconFileName;
        /// <summary>
        /// Public location record; the description constructor sets both its relative position and
        /// its parent device position to -1.
        /// </summary>
        public SercosLocation sercosLocation;
        /// <summary>
        /// Vertical text direction, used only when the name is rendered into nameBitmap.
        /// </summary>
        private System.Drawing.StringFormat stringFormat;
        /// <summary>
        /// Bold 10pt Arial base font for the name label; Paint renders with four times this size
        /// and then draws the result scaled down by four.
        /// </summary>
        private System.Drawing.Font font;
        /// <summary>
        /// White brush for the name label; released together with font in Dispose(true).
        /// </summary>
        private System.Drawing.Brush stringBrush;

        /// <summary>
        /// Pen colors for the selection frame, the ring-break frame and the error marks; only
        /// selectedColor receives a value in the constructor.
        /// </summary>
        private Color selectedColor;
        private Color ringBreakColor;
        private Color errorColor;

        /// <summary>
        /// Pen widths for the same three frames, read by Paint on every call.
        /// </summary>
        private int selectedThickness;
        private int ringBreakThickness;
        private int errorThickness;

        /// <summary>
        /// Horizontal inset of each frame; Paint draws the frame this far in from both the left and
        /// the right edge, so its width shrinks by twice the value.
        /// </summary>
        private int selectedX_Origin;
        private int ringBreakX_Origin;
        private int errorX_Origin;

        /// <summary>
        /// Vertical inset of each frame, applied at the top and bottom in the same way, so the
        /// frame height shrinks by twice the value.
        /// </summary>
        private int selectedY_Origin;
        private int ringBreakY_Origin;
        private int errorY_Origin;

        /// <summary>
        /// Result of the last getToolTipText call, with its placeholders filled in.
        /// </summary>
        private string toolTipText;
        /// <summary>
        /// Raw tooltip template from the description in the current language, possibly holding
        /// %key% placeholders that CreateToolTipText fills from DeviceParameters.
        /// </summary>
        private string toolTipTextFromDescription;

        /// <summary>
        /// Outer XML of the description's generic view; when it and LogAdrString are both set, it
        /// replaces the built-in grid layout.
        /// </summary>
        private String genericView;

        /// <summary>
        /// XPath fragments, one per exchange-data entry of the description, completed with
        /// LogAdrString once in the constructor.
        /// </summary>
        private ArrayList xpathExpressions;

        /// <summary>
        /// Grid view document; excluded from binary serialization and rebuilt by
        /// CreateDeviceXMLDocument.
        /// </summary>
        [NonSerialized]
        private XmlDocument deviceXMLDocument;

        private int x_coordinate = 0;
        private int y_coordinate = 0;
        private int deviceWidth = 0;
        private int deviceHeight = 0;
        /// <summary>
        /// Stays -1 until a "HierarchyLevel" attribute or the property setter supplies a level.
        /// </summary>
        private int hierarchyLevel = -1;
        private int sercosPosition;

        /// <summary>
        /// Name label rendered once on the first Paint that finds it null; later paints reuse this
        /// bitmap.
        /// </summary>
        private System.Drawing.Bitmap nameBitmap;

        private Device parentDevice = null;
        /// <summary>
        /// Margin in pixels that decides whether a connector lies on an edge of the device
        /// rectangle; with 1, a connector counts as on the west edge only when its x is below 1.
        /// </summary>
        private int connectorOrientationDecisionVariable = 1;
        private ArrayList connectors = null;
        /// <summary>
        /// All read-in attributes keyed both by name and by "SCI_" + name; these values fill the
        /// tooltip placeholders.
        /// </summary>
        private Hashtable deviceParameters = null;
        private String connectorInUpperDevice = null;
        private String connectorToUpperDevice = null;

        /// <summary>
        /// XML node handed in under the "DB5XmlNode" attribute; excluded from binary serialization.
        /// </summary>
        [NonSerialized]
        private XmlNode ps5ci_db5XmlNode = null;

        /// <summary>
        /// Numeric logical address, parsed from the hexadecimal "LogAdr" attribute.
        /// </summary>
        private UInt32 logAdr = 0;
        private int deviceType = 0;
        private int physicalPosition = 0;
        private int address = 0;
        private String controllerType = null;
        private String serialNumberController = null;
        private String motorType = null;
        private String serialNumberMotor = null;
        private String fwVersion = null;
        private String hwVersion = null;
        private String bootloaderVersion = null;
        /// <summary>
        /// Filled from the unprefixed counter attributes such as "RDISTCounter".
        /// </summary>
        private int SCI_rdistCounter = 0;
        private int SCI_rerrCounter = 0;
        private int SCI_fibbrCounter = 0;
        private int SCI_mstLateCounter = 0;
        private int SCI_mstEarlyCounter = 0;
        /// <summary>
        /// The constructor maps no attribute to these; they change only through the PLC_
        /// properties.
        /// </summary>
        private int PLC_rdistCounter = 0;
        private int PLC_rerrCounter = 0;
        private int PLC_fibbrCounter = 0;
        private int PLC_mstLateCounter = 0;
        private int PLC_mstEarlyCounter = 0;
        private String db5Id = null;
        private bool ISHerrorDetected = false;
        private int diagCode = 0;
        private string deviceTextualDescription = null;
        /// <summary>
        /// Holds the caller's attribute hashtable itself once the constructor has run with non-null
        /// attributes, so the caller's later changes show through here.
        /// </summary>
        private Hashtable sercosConfigInfoHT = new Hashtable();

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Parameterless constructor, as XmlSerializer requires; it leaves font, connectors,
        /// deviceParameters and the other drawing objects null, and Paint, IsConnectorHit,
        /// GetConnectorByFunction and the Coordinates setter all use those.
        /// </summary>
        public Device()
        {
        }

        /// <summary>
        /// Use this constructor to create a Device.
        /// </summary>
        /// <param name="attributes">
        /// See objectParameters. This hashtable will be added to/merged with deviceParameters.
        /// </param>
        /// <param name="description">
        /// Contains the information in the device description file.
        /// </param>
        /// <param name="x_coordinate">
        /// Upper left corner, x-coordinate of device-rectangle (origin in top, left corner).
        /// </param>
        /// <param name="y_coordinate">
        /// Upper left corner, y-coordinate of device-rectangle (origin in top, left corner).
        /// </param>
        public Device(
            Hashtable attributes,
            ComponentDescription description,
            int _x_coordinate,
            int _y_coordinate
            )
        {
            // Resets every field to the same values its initializer gives before the description
            // and attributes are applied.
            x_coordinate = 0;
            y_coordinate = 0;
            deviceWidth = 0;
            deviceHeight = 0;
            hierarchyLevel = -1;
            parentDevice = null;
            connectorOrientationDecisionVariable = 1;
            connectors = null;
            deviceParameters = null;
            connectorInUpperDevice = null;
            connectorToUpperDevice = null;

            ps5ci_db5XmlNode = null;
            logAdr = 0;
            deviceType = 0;
            physicalPosition = 0;
            address = 0;
            controllerType = null;
            serialNumberController = null;
            motorType = null;
            serialNumberMotor = null;
            fwVersion = null;
            hwVersion = null;
            bootloaderVersion = null;

            SCI_rdistCounter = 0;
            SCI_rerrCounter = 0;
            SCI_fibbrCounter = 0;
            SCI_mstLateCounter = 0;
            SCI_mstEarlyCounter = 0;

            PLC_rdistCounter = 0;
            PLC_rerrCounter = 0;
            PLC_fibbrCounter = 0;
            PLC_mstLateCounter = 0;
            PLC_mstEarlyCounter = 0;

            db5Id = null;
            ISHerrorDetected = false;
            diagCode = 0;

            deviceTextualDescription = null;
            sercosConfigInfoHT = new Hashtable();


            // Drawing objects for the rotated name label; font and stringBrush are released in
            // Dispose(true).
            stringFormat = new StringFormat();
            stringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
            font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold);
            stringBrush = new SolidBrush(Color.White);

            // A description without a generic view leaves genericView null, which sends
            // CreateDeviceXMLDocument to the built-in layout.
            if (description.GenericView != null)
            {
                genericView = description.GenericView.OuterXml;
            }

            // Default selection color; the ring-break and error colors keep their default value
            // until set through their properties.
            selectedColor = Color.FromArgb(0, 110, 175);

            x_coordinate = _x_coordinate;
            y_coordinate = _y_coordinate;
            // DeviceSize must be set before ComponentRectangle below, because the rectangle is
            // built from deviceWidth and deviceHeight.
            DeviceSize = new Size(description.Width, description.Height);
            DeviceName = description.Name;
            DeviceType = description.DeviceType;
            // Marks the device as not yet placed in the bus structure.
            sercosLocation.RelativePosition = -1;
            sercosLocation.ParentDevicePosition = -1;

            // Fresh parameter table, filled by the attribute loop below; the PhysicalPosition case
            // already writes into it through DeviceParameters.
            deviceParameters = new Hashtable();

            ComponentRectangle = new Rectangle(x_coordinate, y_coordinate,
                deviceWidth, deviceHeight);
            HelpTopic = description.HelpTopic;

            // Tooltip lookup order: an entry for the current UI language, then one marked
            // "default", then a fixed English text. The XPath starts with "//", so the search
            // covers the whole document that owns tempNode.
            XmlNode tempNode = description.ToolTip;
            XmlNode langNode = null;

            if (tempNode != null)
            {
                // If not empty, get accoring to the current language.
                langNode = tempNode.SelectSingleNode("//" + "Param[@Language='" + MultiLanguageManager.Instance.Language.Name + "']");
            }

            if (langNode != null)
            {
                // Language node with current language tags available.
                toolTipTextFromDescription = langNode.InnerText;
            }
            else
            {
                // Get default language.
                if (tempNode != null)
                {
                    langNode = tempNode.SelectSingleNode("//" + "Param[@Language='default']");
                }

                if (langNode != null)
                {
                    toolTipTextFromDescription = langNode.InnerText;
                }
                else
                {
                    // Because this branch supplies a fixed text, toolTipTextFromDescription is
                    // never null after this constructor, so CreateToolTipText always takes its
                    // placeholder path for such a device.
                    toolTipTextFromDescription = "No information available";
                }
            }

            // A description without connectors leaves an empty but non-null list, so the foreach
            // loops in Paint and the hit tests still work.
            connectors = new ArrayList();

            if (description.Connectors != null)
            {
                for (int i = 0; i < description.Connectors.Length; i++)
                {
                    // Connectors are numbered from 1 in description order and hold a reference
                    // back to this device.
                    Connector tmpConnector = new Connector(description.Connectors[i].X_coordinate,
                        description.Connectors[i].Y_coordinate,
                        description.Connectors[i].ConnectorSize,
                        description.Connectors[i].Function,
                        description.Connectors[i].ConnectorType);
                    tmpConnector.ParentDevice = this;
                    tmpConnector.ConnectorNumber = i + 1;
                    // figure out the orientation of arrow and set it to each connector
                    // we assume orientation to the center of the device rectangle box

                    if (tmpConnector.X_coordinate < connectorOrientationDecisionVariable
                        && tmpConnector.Y_coordinate < description.Height - connectorOrientationDecisionVariable && tmpConnector.Y_coordinate > connectorOrientationDecisionVariable)
                        tmpConnector.ConnectorOrientation = ConnectorOrientation.West;
                    else if ((tmpConnector.X_coordinate > description.Width - connectorOrientationDecisionVariable)
                        && tmpConnector.Y_coordinate < description.Height - connectorOrientationDecisionVariable && tmpConnector.Y_coordinate > connectorOrientationDecisionVariable)
                        tmpConnector.ConnectorOrientation = ConnectorOrientation.East;
                    else if ((tmpConnector.Y_coordinate < connectorOrientationDecisionVariable)
                        && tmpConnector.X_coordinate > connectorOrientationDecisionVariable && tmpConnector.X_coordinate < description.Width - connectorOrientationDecisionVariable)
                        tmpConnector.ConnectorOrientation = ConnectorOrientation.North;
                    else if ((tmpConnector.Y_coordinate > description.Height - connectorOrientationDecisionVariable)
                        && tmpConnector.X_coordinate > connectorOrientationDecisionVariable && tmpConnector.X_coordinate < description.Width - connectorOrientationDecisionVariable)
                        tmpConnector.ConnectorOrientation = ConnectorOrientation.South;
                    else if ((tmpConnector.X_coordinate < description.Width / 2) && (tmpConnector.Y_coordinate < description.Height / 2))
                        tmpConnector.ConnectorOrientation = ConnectorOrientation.NorthWest;
                    else if ((tmpConnector.X_coordinate >= description.Width / 2) && (tmpConnector.Y_coordinate < description.Height / 2))
                        tmpConnector.ConnectorOrientation = ConnectorOrientation.NorthEast;
                    else if ((tmpConnector.X_coordinate >= description.Width / 2) && (tmpConnector.Y_coordinate >= description.Height / 2))
                        tmpConnector.ConnectorOrientation = ConnectorOrientation.SouthEast;
                    else if ((tmpConnector.X_coordinate < description.Width / 2) && (tmpConnector.Y_coordinate >= description.Height / 2))
                        tmpConnector.ConnectorOrientation = ConnectorOrientation.SouthWest;

                    // Orientation is chosen by edge tests first (x below 1 West, x above Width-1
                    // East, y below 1 North, y above Height-1 South, each only away from the
                    // corners), otherwise by the quadrant around the centre. On a 60x80 device:
                    // (0,40) is West; (0,0) fails every edge test and becomes NorthWest; (45,50)
                    // is interior and, with 45 ≥ 30 and 50 ≥ 40, becomes SouthEast. The four
                    // quadrant tests cover every point, so one orientation is always set.
                    connectors.Add(tmpConnector);
                }
            }

            ID = this.GetID();

            //create the deviceParameters Hashtable
            if (attributes != null)
            {
                // The caller's table is kept as is, not copied.
                sercosConfigInfoHT = attributes;
                foreach (DictionaryEntry entry in attributes)
                {
                    // Keys are cast to string, so a non-string key throws InvalidCastException;
                    // unrecognized keys skip the switch but are still copied into DeviceParameters
                    // below.
                    switch ((string)entry.Key)
                    {
                        case "SercosPosition":
                            // Convert.ToInt32 throws FormatException on non-numeric text, which
                            // aborts construction.
                            SercosPosition = Convert.ToInt32(entry.Value);
                            break;

                        case "LogAdr":
                            // Parsed as hexadecimal; Convert.ToUInt32 with base 16 accepts an
                            // optional "0x" prefix. The string form drops the first two characters
                            // after trimming, so "0x1A" gives LogAdr 26 and LogAdrString "1A". The
                            // LogAdrString setter rebuilds the XML document now, while
                            // xpathExpressions is still null; without a generic view that interim
                            // document stays empty until the rebuild after the XPath list is
                            // filled.
                            LogAdr = Convert.ToUInt32(entry.Value.ToString(), 16);
                            LogAdrString = entry.Value.ToString().Trim().Substring(2);
                            break;

                        case "DeviceType":
                            // Overrides the device type copied from the description.
                            DeviceType = Convert.ToInt32(entry.Value);
                            break;

                        case "PhysicalPosition":
                            // Also exposes the value as "RealTimeBusPosition"; the ContainsKey
                            // guard keeps the first value if the key already exists.
                            PhysicalPosition = Convert.ToInt32(entry.Value);
                            if (!DeviceParameters.ContainsKey("RealTimeBusPosition"))
                            {
                                DeviceParameters.Add("RealTimeBusPosition", entry.Value);
                            }
                            break;

                        case "Address":
                            Address = Convert.ToInt32(entry.Value);
                            break;

                        case "ControllerType":
                            ControllerType = (string)entry.Value;
                            break;

                        case "MotorType":
                            MotorType = (string)entry.Value;
                            break;

                        case "SerialNumberController":
                            SerialNumberController = (string)entry.Value;
                            break;

                        case "SerialNumberMotor":
                            SerialNumberMotor = (string)entry.Value;
                            break;

                        case "FW_Version":
                            FW_Version = (string)entry.Value;
                            break;

                        case "HW_Version":
                            HW_Version = (string)entry.Value;
                            break;

                        case "BootloaderVersion":
                            BootloaderVersion = (string)entry.Value;
                            break;

                        case "RDISTCounter":
                            // The unprefixed counter attributes fill the SCI_ counter properties.
                            SCI_RDIST_Counter = Convert.ToInt32(entry.Value);
                            break;

                        case "RERRCounter":
                            SCI_RERR_Counter = Convert.ToInt32(entry.Value);
                            break;

                        case "FIBBRCounter":
                            SCI_FIBBR_Counter = Convert.ToInt32(entry.Value);
                            break;

                        case "MSTLateCounter":
                            SCI_MST_Late_Counter = Convert.ToInt32(entry.Value);
                            break;

                        case "MSTEarlyCounter":
                            SCI_MST_Early_Counter = Convert.ToInt32(entry.Value);
                            break;

                        case "Db5Id":
                            Db5Id = (string)entry.Value;
                            break;

                        case "HierarchyLevel":
                            HierarchyLevel = Convert.ToInt32(entry.Value);
                            break;

                        case "DB5XmlNode":
                            // The value is cast to XmlNode, so any other type throws
                            // InvalidCastException.
                            Ps5ci_db5Node = (XmlNode)entry.Value;
                            break;
                    }

                    // Every attribute is stored twice, as "SCI_" + key and as the key itself; the
                    // ContainsKey guards mean a key that already exists, such as
                    // "RealTimeBusPosition" added above, keeps its first value.
                    if (!DeviceParameters.ContainsKey("SCI_" + entry.Key))
                    {
                        DeviceParameters.Add("SCI_" + entry.Key, entry.Value);
                    }

                    if (!DeviceParameters.ContainsKey(entry.Key))
                    {
                        DeviceParameters.Add(entry.Key, entry.Value);
                    }
                }
            }


            //create the xpathExpressions ArrayList
            xpathExpressions = new ArrayList();
            {
                // Each exchange-data entry yields one XPath fragment completed with LogAdrString,
                // which is still null at this point if no "LogAdr" attribute was given.
                if (description.ExchangeData != null)
                {
                    for (int i = 0; i < description.ExchangeData.Length; i++)
                    {
                        xpathExpressions.Add(description.ExchangeData[i].CompleteXpathStatement(LogAdrString));
                    }
                }

                //Create the DeviceXMLDocument for the attached DataTable (for respective Device-Device DataGrid)
                CreateDeviceXMLDocument();

                //Try to get the corresponding icon from description directory
                iconFileName = description.getCompleteIconFilename();

                // Any failure while loading the icon (missing file, bad format, null path) leaves
                // deviceImage null, which Paint answers with a plain outline.
                try
                {
                    deviceImage = System.Drawing.Image.FromFile(iconFileName, true);
                }
                catch (Exception)
                {
                    deviceImage = null;
                }

                //Try to get the corresponding diagCode traffic light (yello, orange, red) from description directory
                {
                    // Same pattern for the diagnostic image: a failed load leaves
                    // trafficLightImage null, and Paint then draws only the code number.
                    string iconDiagCodeFilename = description.GetCompleteDiagCodeFilename();

                    try
                    {
                        trafficLightImage = System.Drawing.Image.FromFile(iconDiagCodeFilename, true);
                    }
                    catch (Exception)
                    {
                        trafficLightImage = null;
                    }
                }
            }
        }

        /// <summary>
        /// Destructor, call Dispose, you're done.
        /// </summary>
        ~Device()
        {
            // Releases the drawing objects through the same path as an explicit Dispose call.
            Dispose();
        }

        #endregion Constructors 

        #region Properties (73) 

        public string ToolTipText
        {
            get
            {
                return toolTipText;
            }
            set
            {
                toolTipText = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps the table out of XML serialization, since XmlSerializer cannot serialize
        /// types implementing IDictionary such as Hashtable.
        /// </summary>
        [XmlIgnoreAttribute]
        public Hashtable DeviceParameters
        {
            get
            {
                return deviceParameters;
            }
            set
            {
                deviceParameters = value;
            }
        }

        /// <summary>
        /// Setting a non-null text switches the icon to the "_name.png" variant of the current icon
        /// path, so "drive.png" becomes "drive_name.png"; if that file cannot be loaded the
        /// previous image is kept. Setting null leaves the path unchanged and reloads that icon.
        /// Paint draws a non-null text in the top-left corner.
        /// </summary>
        public string DeviceTextualDescription
        {
            get
            {
                return deviceTextualDescription;
            }
            set
            {
                deviceTextualDescription = value;
                Image imageOld = deviceImage; // in case we can not find the proper picture at least we have the old one

                if (DeviceTextualDescription != null && iconFileName != null)
                {
                    iconFileName = iconFileName.Replace(".png", "_name.png");
                }

                try
                {
                    deviceImage = System.Drawing.Image.FromFile(iconFileName, true);
                }
                catch (Exception)
                {
                    // if not found ... leave it
                    deviceImage = imageOld;
                }
            }
        }

        /// <summary>
        /// Positive values make Paint draw the diagnostic mark with this number; zero or negative
        /// values draw nothing.
        /// </summary>
        public int DiagCode
        {
            get
            {
                return diagCode;
            }
            set
            {
                diagCode = value;
            }
        }

        /// <summary>
        /// Color of the selection frame and, at alpha 50, of the translucent overlay that Paint
        /// lays over a selected device.
        /// </summary>
        public Color SelectedColor
        {
            get
            {
                return selectedColor;
            }
            set
            {
                selectedColor = value;
            }
        }
        public Color RingBreakColor
        {
            get
            {
                return ringBreakColor;
            }
            set
            {
                ringBreakColor = value;
            }
        }
        public Color ErrorColor
        {
            get
            {
                return errorColor;
            }
            set
            {
                errorColor = value;
            }
        }

        /// <summary>
        /// Pen width for the selection frame; the ring-break and error widths below work the same
        /// way for their frames.
        /// </summary>
        public int SelectedThickness
        {
            get
            {
                return selectedThickness;
            }
            set
            {
                selectedThickness = value;
            }
        }
        public int RingBreakThickness
        {
            get
            {
                return ringBreakThickness;
            }
            set
            {
                ringBreakThickness = value;
            }
        }
        public int ErrorThickness
        {
            get
            {
                return errorThickness;
            }
            set
            {
                errorThickness = value;
            }
        }
        
        /// <summary>
        /// Inset used by Paint; for example SelectedX_Origin 3 on a 60-wide device at x 100 draws
        /// the frame from x 103 with width 54.
        /// </summary>
        public int SelectedX_Origin
        {
            get
            {
                return selectedX_Origin;
            }
            set
            {
                selectedX_Origin = value;
            }
        }

        public int RingBreakX_Origin
        {
            get
            {
                return ringBreakX_Origin;
            }
            set
            {
                ringBreakX_Origin = value;
            }
        }

        public int ErrorX_Origin
        {
            get
            {
                return errorX_Origin;
            }
            set
            {
                errorX_Origin = value;
            }
        }

        public int SelectedY_Origin
        {
            get
            {
                return selectedY_Origin;
            }
            set
            {
                selectedY_Origin = value;
            }
        }

        public int RingBreakY_Origin
        {
            get
            {
                return ringBreakY_Origin;
            }
            set
            {
                ringBreakY_Origin = value;
            }
        }
        public int ErrorY_Origin
        {
            get
            {
                return errorY_Origin;
            }
            set
            {
                errorY_Origin = value;
            }
        }

        /// <summary>
        /// Replaced as a whole by CreateDeviceXMLDocument; GetXMLParameterNode returns this
        /// document.
        /// </summary>
        public XmlDocument DeviceXMLDocument
        {
            get
            {
                return deviceXMLDocument;
            }
            set
            {
                deviceXMLDocument = value;
            }
        }

        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
            }
        }

        public int HierarchyLevel
        {
            get
            {
                return hierarchyLevel;
            }
            set
            {
                hierarchyLevel = value;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so additions through it change what Paint and the hit
        /// tests see.
        /// </summary>
        public ArrayList Connectors
        {
            get
            {
                return connectors;
            }
        }

        /// <summary>
        /// Each get builds a new Size; setting it does not update ComponentRectangle, which only
        /// the constructor, Coordinates and setToPos rebuild.
        /// </summary>
        public Size DeviceSize
        {
            get
            {
                return new Size(deviceWidth, deviceHeight);
            }
            set
            {
                deviceWidth = value.Width;
                deviceHeight = value.Height;
            }
        }

        /// <summary>
        /// Moving the device sets both coordinates, rebuilds the component rectangle at the current
        /// size and then tells every connector that its parent moved; this needs a non-null
        /// connector list.
        /// </summary>
        public Point Coordinates
        {
            get
            {
                return new Point(x_coordinate, y_coordinate);
            }

            set
            {
                x_coordinate = value.X;
                y_coordinate = value.Y;
                this.ComponentRectangle = new Rectangle(x_coordinate, y_coordinate,
                    deviceWidth, deviceHeight);
                NotifyConnectorsOfChangedLocation();
            }
        }

        ///<summary>
        ///Hash aller eingelesenen Attribute = rel. Kennung eines Device
        ///</summary>
        public string HashValue
        {
            // The leading empty string turns the int from GetHashCode into its decimal text.
            get
            {
                return "" + this.GetHashCode();
            }
        }

        public int SercosPosition
        {
            get
            {
                return sercosPosition;
            }
            set
            {
                sercosPosition = value;
            }
        }

        public Device ParentDevice
        {
            get
            {
                return parentDevice;
            }
            set
            {
                parentDevice = value;
            }
        }

        /// <summary>
        /// Set from the "DB5XmlNode" attribute during construction.
        /// </summary>
        public XmlNode Ps5ci_db5Node
        {
            get
            {
                return ps5ci_db5XmlNode;
            }
            set
            {
                ps5ci_db5XmlNode = value;
            }
        }

        public String ConnectorInUpperDevice
        {
            get
            {
                return connectorInUpperDevice;
            }
            set
            {
                connectorInUpperDevice = value;
            }
        }

        public String ConnectorToUpperDevice
        {
            get
            {
                return connectorToUpperDevice;
            }
            set
            {
                connectorToUpperDevice = value;
            }
        }

        public bool ISH_ErrorDetected
        {
            get
            {
                return ISHerrorDetected;
            }
            set
            {
                ISHerrorDetected = value;
            }
        }

        #region objectParameters

        /// <summary>
        /// Logical adress.
        /// </summary>
        [CategoryAttribute("Device info"),
        DescriptionAttribute("Logical adress"), BrowsableAttribute(true)]
        public UInt32 LogAdr
        {
            // Numeric form of the logical address; setting it does not change LogAdrString or the
            // XML document.
            get
            {
                return logAdr;
            }
            set
            {
                logAdr = value;
            }
        }


        public string LogAdrString
        {
            get
            {
                return logAdrString;
            }
            // Every assignment rebuilds DeviceXMLDocument, because the generic view embeds the
            // address through %%LOGADR%%. The XPath fragments are not recomputed here; they keep
            // the address they received in the constructor.
            set
            {
                logAdrString = value;
                CreateDeviceXMLDocument();
            }
        }

        /// <summary>
        /// Device Type. No further explanation here.
        /// </summary>
        [CategoryAttribute("Device info"),
        DescriptionAttribute("Device type"), BrowsableAttribute(true)]
        public int DeviceType
        {
            get
            {
                return deviceType;
            }
            // Paint draws the short controller name and the address only when this equals 20; the
            // constructor first takes it from the description and then from a "DeviceType"
            // attribute.
            set
            {
                deviceType = value;
            }
        }

        /// <summary>
        /// Physical position. No further explanation here.
        /// </summary>
        [CategoryAttribute("Device info"),
        DescriptionAttribute("Physical position"), BrowsableAttribute(true)]
        public int PhysicalPosition
        {
            get
            {
                return physicalPosition;
            }
            set
            {
                physicalPosition = value;
            }
        }

        /// <summary>
        /// Adress. No further explanation here.
        /// </summary>
        [CategoryAttribute("Device info"),
        DescriptionAttribute("Adress"), BrowsableAttribute(true)]
        public int Address
        {
            get
            {
                return address;
            }
            // Shown by Paint under the short controller name for device type 20.
            set
            {
                address = value;
            }
        }

        /// <summary>
        /// Controller type. No further explanation here.
        /// </summary>
        [CategoryAttribute("Device info"),
        DescriptionAttribute("Controller Type"), BrowsableAttribute(true)]
        public String ControllerType
        {
            get
            {
                return controllerType;
            }
            // Paint shows up to its first three characters for device type 20; null is shown as an
            // empty string.
            set
            {
                controllerType = value;
            }
        }

        /// <summary>
        /// Serial number of the controller. No further explanation here.
        /// </summary>
        [CategoryAttribute("Device info"),
        DescriptionAttribute("Serial number controler"), BrowsableAttribute(true)]
        public String SerialNumberController
        {
            get
            {
                return serialNumberController;
            }
            set
            {
                serialNumberController = value;
            }
        }

        /// <summary>
        /// Motor type. No further explanation here.
        /// </summary>
        [CategoryAttribute("Device info"),
        DescriptionAttribute("Motor Type"), BrowsableAttribute(true)]
        public String MotorType
        {
            get
            {
                return motorType;
            }
            set
            {
                motorType = value;
            }
        }

        /// <summary>
        /// Serial number of the motor. No further explanation here.
        /// </summary>
        [CategoryAttribute("Device info"),
        DescriptionAttribute("Serial number motor"), BrowsableAttribute(true)]
        public String SerialNumberMotor
        {
            get
            {
                return serialNumberMotor;
            }
            set
            {
                serialNumberMotor = value;
            }
        }

        /// <summary>
        /// Firmware version. No further explanation here.
        /// </summary>
        [CategoryAttribute("Device info"),
        DescriptionAttribute("Firmware version"), BrowsableAttribute(true)]
        public String FW_Version
        {
            get
            {
                return fwVersion;
            }
            set
            {
                fwVersion = value;
            }
        }

        /// <summary>
        /// Hardware version. No further explanation here.
        /// </summary>
        [CategoryAttribute("Device info"),
        DescriptionAttribute("Hardware version"), BrowsableAttribute(true)]
        public String HW_Version
        {
            get
            {
                return hwVersion;
            }
            set
            {
                hwVersion = value;
            }
        }

        /// <summary>
        /// Bootloader version. No further explanation here.
        /// </summary>
        [CategoryAttribute("Device info"),
        DescriptionAttribute("Bootloader version"), BrowsableAttribute(true)]
        public String BootloaderVersion
        {
            get
            {
                return bootloaderVersion;
            }
            set
            {
                bootloaderVersion = value;
            }
        }


        /// <summary>
        /// Filled from the "RDISTCounter" attribute; the same values are also stored in
        /// DeviceParameters.
        /// </summary>
        public int SCI_RDIST_Counter
        {
            get
            {
                return SCI_rdistCounter;
            }
            set
            {
                SCI_rdistCounter = value;
            }
        }
        public int SCI_RERR_Counter
        {
            get
            {
                return SCI_rerrCounter;
            }
            set
            {
                SCI_rerrCounter = value;
            }
        }
        public int SCI_FIBBR_Counter
        {
            get
            {
                return SCI_fibbrCounter;
            }
            set
            {
                SCI_fibbrCounter = value;
            }
        }
        public int SCI_MST_Late_Counter
        {
            get
            {
                return SCI_mstLateCounter;
            }
            set
            {
                SCI_mstLateCounter = value;
            }
        }
        public int SCI_MST_Early_Counter
        {
            get
            {
                return SCI_mstEarlyCounter;
            }
            set
            {
                SCI_mstEarlyCounter = value;
            }
        }

        /// <summary>
        /// Changed only through this setter; no attribute maps to the PLC counters.
        /// </summary>
        public int PLC_RDIST_Counter
        {
            get
            {
                return PLC_rdistCounter;
            }
            set
            {
                PLC_rdistCounter = value;
            }
        }
        public int PLC_RERR_Counter
        {
            get
            {
                return PLC_rerrCounter;
            }
            set
            {
                PLC_rerrCounter = value;
            }
        }
        public int PLC_FIBBR_Counter
        {
            get
            {
                return PLC_fibbrCounter;
            }
            set
            {
                PLC_fibbrCounter = value;
            }
        }
        public int PLC_MST_Late_Counter
        {
            get
            {
                return PLC_mstLateCounter;
            }
            set
            {
                PLC_mstLateCounter = value;
            }
        }
        public int PLC_MST_Early_Counter
        {
            get
            {
                return PLC_mstEarlyCounter;
            }
            set
            {
                PLC_mstEarlyCounter = value;
            }
        }

        /// <summary>
        /// This is the DB5 Id (useful only under SI2M2). No further explanation here.
        /// </summary>
        public String Db5Id
        {
            get
            {
                return db5Id;
            }
            set
            {
                db5Id = value;
            }
        }

        #endregion

        #endregion Properties 

        #region Methods (16) 

        //<Implement SercosVisuComponent>

        /// <summary>
        /// Returns the deviceParameters Hashtable when it's not empty. Inherited from
        /// the GetParameterHashtable in class SercosVisuComponent.
        /// <see cref="SercosVisuComponent.GetParameterHashtable"/>
        /// </summary>
        /// <returns>deviceParameters Hashtable, deviceParameters.
        /// <see cref="deviceParameters"/>
        /// </returns>
        public override Hashtable GetParameterHashtable()
        {
            // Returns the stored table as is, with or without entries, and null for a Device made
            // with the parameterless constructor.
            return deviceParameters;
        }

        /// <summary>
        /// Sets the the deviceParameters hashtable. Inherited from
        /// the SetParameterHashtable in class SercosVisuComponent.
        /// <see cref="SercosVisuComponent.SetParameterHashtable"/>
        /// </summary>
        /// <param name="par">
        /// deviceParameters Hashtable
        /// </param>
        public override void SetParameterHashtable(Hashtable par)
        {
            // Replacing the table rebuilds the XML view; the new table also feeds later tooltip
            // texts.
            deviceParameters = par;
            CreateDeviceXMLDocument();
        }

        /// <summary>
        /// Returns the deviceXMLDocument. Inherited from the function GetXMLParameterNode in
        /// class SercosVisuComponent.
        /// <see cref="SercosVisuComponent.GetXMLParameterNode"/>
        /// </summary>
        /// <returns>
        /// Complete deviceXMLDocument.
        /// <see cref="deviceXMLDocument"/>
        /// </returns>
        public override XmlDocument GetXMLParameterNode()
        {
            // Returns the document last built by CreateDeviceXMLDocument or set through
            // DeviceXMLDocument.
            return this.DeviceXMLDocument;
        }
        //</Implement SercosVisuComponent>

        /// <summary>
        /// Checks if a Point <c>p</c> which represents the mouse position is near
        /// a connector of this Device.
        /// </summary>
        /// <param name="p">
        /// Represents the mouse position.
        /// </param>
        /// <returns>
        /// Represents near connector to the mouse position. Returns null if no connector is
        /// at the position of Point <c>p</c>.
        /// </returns>
        public Connector IsConnectorHit(Point p)
        {
            // Returns the first connector in list order whose hit test does not give Point.Empty,
            // so where connectors overlap the one with the lower number wins.
            foreach (Connector connector in connectors)
            {
                if (!connector.IsHit(p).IsEmpty)
                {
                    return connector;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks if the string <c>func</c> and the functions of all connectors of
        /// the device are equal.
        /// </summary>
        /// <param name="func">
        /// The function of a connector.
        /// </param>
        /// <returns>
        /// Represents the connector with the function described in string <c>func</c>.
        /// Returns null if no connector with function <c>func</c>.
        /// </returns>
        public Connector GetConnectorByFunction(string func)
        {
            // String.Equals compares ordinally and case-sensitively; a null func never matches,
            // and connectors without a function are skipped.
            foreach (Connector connector in connectors)
            {
                if (func != null && connector.Function != null && connector.Function.Equals(func))
                {
                    return connector;
                }
            }

            return null;
        }

        /// <summary>
        /// Changes parameters of the Device
        /// </summary>
        public void setToPos(int x_coordinate, int y_coordinate)
        {
            // The Coordinates setter already rebuilds ComponentRectangle and notifies the
            // connectors; the next assignment sets the same rectangle again.
            this.Coordinates = new System.Drawing.Point(x_coordinate, y_coordinate);
            this.ComponentRectangle = new Rectangle(x_coordinate, y_coordinate,
                this.DeviceSize.Width, this.DeviceSize.Height);
        }

        /// <summary>
        /// Paint routine for each device node in the sercos visu where it draws the name of the device
        /// and a short device description for the isynetH slaves. Checks also if SCI, PLC, Ringbreak or 
        /// ISH error flag is set and draws the necessary things on the Graphics <c>g</c>.
        /// </summary>
        /// <param name="g">
        /// The Graphics object specific for the Sercos visualization.
        /// </param>
        public override void Paint(System.Drawing.Graphics g)
        {
            //Draw device image
            if (deviceImage == null)
            {
                // Without an icon the device appears as a 1-pixel black outline of its size.
                using (Pen p = new Pen(Color.Black, 1))
                {
                    g.DrawRectangle(p, x_coordinate, y_coordinate, DeviceSize.Width, DeviceSize.Height);
                }
            }
            else
            {
                // If drawing the icon throws, Paint falls back to the outline plus the name in
                // 11pt bold, starting 6 pixels above the vertical middle.
                try
                {
                    g.DrawImage(deviceImage, new Rectangle(this.Coordinates, this.DeviceSize));
                }
                catch (Exception)
                {
                    using (Pen p = new Pen(Color.Black, 1))
                    {
                        g.DrawRectangle(p, x_coordinate, y_coordinate, DeviceSize.Width, DeviceSize.Height);
                        using (System.Drawing.Font font = new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Bold))
                        {
                            g.DrawString(deviceName + "", font, Brushes.Black, new PointF((float)Coordinates.X, (float)Coordinates.Y + (float)(ComponentRectangle.Height / 2) - 6));
                        }
                    }
                }
            }

            //Draw ErrorMarks
            if (SCIErrorDetected)
            {
                // SCI errors show as a dashed frame with rounded caps, drawn as four separate
                // lines at the error inset. With insets (4,4) on a 60x80 device at (100,200), the
                // corners are (104,204) and (156,276).
                using (Pen p = new Pen(ErrorColor, ErrorThickness))
                {
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    p.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                    p.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                    p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                    g.DrawLine(p, Coordinates.X + ErrorX_Origin, Coordinates.Y + ErrorY_Origin, Coordinates.X + ErrorX_Origin, Coordinates.Y + ErrorY_Origin + ComponentRectangle.Height - (ErrorY_Origin * 2));
                    g.DrawLine(p, Coordinates.X + ErrorX_Origin + ComponentRectangle.Width - (ErrorX_Origin * 2), Coordinates.Y + ErrorY_Origin, Coordinates.X + ErrorX_Origin, Coordinates.Y + ErrorY_Origin);
                    g.DrawLine(p, Coordinates.X + ErrorX_Origin + ComponentRectangle.Width - (ErrorX_Origin * 2), Coordinates.Y + ErrorY_Origin + ComponentRectangle.Height - (ErrorY_Origin * 2), Coordinates.X + ErrorX_Origin + ComponentRectangle.Width - (ErrorX_Origin * 2), Coordinates.Y + ErrorY_Origin);
                    g.DrawLine(p, Coordinates.X + ErrorX_Origin, Coordinates.Y + ErrorY_Origin + ComponentRectangle.Height - (ErrorY_Origin * 2), Coordinates.X + ErrorX_Origin + ComponentRectangle.Width - (ErrorX_Origin * 2), Coordinates.Y + ErrorY_Origin + ComponentRectangle.Height - (ErrorY_Origin * 2));
                }
            }

            if (PLCErrorDetected)
            {
                using (Pen p = new Pen(ErrorColor, ErrorThickness))
                {
                    // PLC errors use a solid rectangle with the same inset, color and width, so
                    // when both errors are set the two marks coincide.
                    g.DrawRectangle(p, Coordinates.X + ErrorX_Origin, Coordinates.Y + ErrorY_Origin, ComponentRectangle.Width - (ErrorX_Origin * 2), ComponentRectangle.Height - (ErrorY_Origin * 2));
                }
            }

            if (RingBreakHere)
            {
                using (Pen p = new Pen(RingBreakColor, RingBreakThickness))
                {
                    // Ring breaks get their own rectangle with their own color, width and inset,
                    // drawn over any error marks.
                    g.DrawRectangle(p, Coordinates.X + RingBreakX_Origin, Coordinates.Y + RingBreakY_Origin, ComponentRectangle.Width - (RingBreakX_Origin * 2), ComponentRectangle.Height - (RingBreakY_Origin * 2));
                }
            }

            // draw the textual description of the deviceName
            if (DeviceTextualDescription != null)
            {
                // Text wider than the inner width (rectangle width minus 9) is shortened:
                // character 3 is replaced by "..", then each pass removes the two characters after
                // the first five until it fits. "ABCDEFGHIJ" becomes "ABC..EFGHIJ", then
                // "ABC..GHIJ", "ABC..IJ" and so on; once the text is too short for Substring, the
                // exception is caught and the last shortened text is drawn.
                string sdevTextDesc = DeviceTextualDescription;
                using (System.Drawing.Font fdevTextDesc = new System.Drawing.Font("Arial", 7, System.Drawing.FontStyle.Bold))
                {
                    SizeF stringSize = g.MeasureString(sdevTextDesc, fdevTextDesc);
                    try
                    {
                        // make sure it's pretty much inside the device
                        if (stringSize.Width > this.ComponentRectangle.Width - 5 - 4)
                        {
                            sdevTextDesc = sdevTextDesc.Substring(0, 3) + ".." + sdevTextDesc.Substring(4);
                            while (stringSize.Width > this.ComponentRectangle.Width - 5 - 4)
                            {
                                sdevTextDesc = sdevTextDesc.Substring(0, 5) + sdevTextDesc.Substring(7);
                                stringSize = g.MeasureString(sdevTextDesc, fdevTextDesc);
                            }
                        }
                    }
                    catch { } // doesn't matter ... we get just no shortened textual description 

                    g.DrawString(sdevTextDesc, fdevTextDesc, new SolidBrush(Color.FromArgb(50, 50, 50)), this.ComponentRectangle.X + 5, this.ComponentRectangle.Y + 3);
                }
            }

            // draw diep DeviceType, short name and sercos adress when possible
            if (DeviceType == 20)
            {
                // For device type 20 the label is up to three characters of ControllerType above
                // the address, centred in a rectangle inset 7 from the top-left and reduced by 32
                // in width and 15 in height. ControllerType "ABCDE" with Address 5 gives "ABC\n5".
                string sName = ControllerType == null ? "" : ControllerType;
                sName = sName.Length > 3 ? sName.Substring(0, 3) : sName;

                string sType = sName + "\n" + Address.ToString();
                using (StringFormat drawFormat = new StringFormat())
                {
                    drawFormat.LineAlignment = StringAlignment.Center;
                    drawFormat.Alignment = StringAlignment.Center;
                    using (System.Drawing.Font fMultilineName = new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Bold))
                    {
                        g.DrawString(sType, fMultilineName, new SolidBrush(Color.FromArgb(50, 50, 50)),
                            new RectangleF(this.ComponentRectangle.X + 7, this.ComponentRectangle.Y + 7, this.ComponentRectangle.Width - (32), this.ComponentRectangle.Height - (15)),
                            drawFormat);
                    }
                }
            }

            // The name is rendered once at four times the font size into a bitmap whose sides are
            // the measured string's height and width swapped, because DirectionVertical lays the
            // text top to bottom. RotateNoneFlipXY turns it by 180 degrees, so it reads from
            // bottom to top.
            if (nameBitmap == null)
            {
                using (System.Drawing.Font tempFont = new System.Drawing.Font(font.FontFamily, font.Size * 4, font.Style))
                {
                    SizeF stringSize = g.MeasureString(DeviceName, tempFont);
                    nameBitmap = new Bitmap((int)stringSize.Height + 1, (int)stringSize.Width + 1);
                    using (Graphics tempG = Graphics.FromImage(nameBitmap))
                    {
                        tempG.DrawString(DeviceName, tempFont, stringBrush, 0, 0, stringFormat);
                        nameBitmap.RotateFlip(RotateFlipType.RotateNoneFlipXY);
                    }
                }
            }

            //Draw device name (to the lower right side of the device icon
            if (nameBitmap != null)
            {
                // Draws the label at a quarter of the bitmap size in the lower right corner with a
                // 3-pixel margin. A 33x161 bitmap on a 60x80 device at (100,200) gives an 8x40
                // label at (149,237).
                int offsetName = 3;
                int nameWidth = nameBitmap.Width / 4;
                int nameHeight = nameBitmap.Height / 4;
                int nameX = this.Coordinates.X + this.ComponentRectangle.Width - nameWidth - offsetName;
                int nameY = this.Coordinates.Y + this.ComponentRectangle.Height - nameHeight - offsetName;

                Rectangle deviceNameRectangle = new Rectangle(nameX, nameY,
                    nameWidth, nameHeight);

                g.DrawImage(nameBitmap, deviceNameRectangle);
            }

            //Draw diag code mark (to the lower left side of the device icon)
            if (DiagCode > 0)
            {
                // The traffic-light image is scaled to a height of 30, keeping its aspect ratio; a
                // 20x40 image gets width 15. Without an image the width stays 0 and the number
                // starts right at the left margin.
                float diagCodeHeight = 30;
                float diagCodeWidth = 0;

                if (trafficLightImage != null)
                {
                    diagCodeWidth = (float)(diagCodeHeight / (float)trafficLightImage.Height) * trafficLightImage.Width;
                }

                // Background strip starting 4 pixels from the left, 30 pixels high and ending 4
                // pixels above the bottom edge, as wide as the device minus 25.
                Rectangle ledRectangle = new Rectangle(
                    this.Coordinates.X + 4,
                    (int)(this.Coordinates.Y + this.ComponentRectangle.Height - 2 - diagCodeHeight - 2),
                    this.ComponentRectangle.Width - 25, (int)(diagCodeHeight + 2 - 2));

                // The gradient rectangle starts one pixel higher and is one pixel taller than the
                // strip, and it fades from opaque near-white to fully transparent along the
                // vertical axis.
                Rectangle shadowLedRecangle = new Rectangle(ledRectangle.X, ledRectangle.Y - 1, ledRectangle.Width, ledRectangle.Height + 1);
                using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(shadowLedRecangle,
                        Color.FromArgb(255, 249, 249, 249), Color.FromArgb(0, 249, 249, 249), -90.0f, true))
                {
                    g.FillRectangle(brush, ledRectangle);
                }

                if (trafficLightImage != null)
                {
                    // Image placed at 3 pixels from the left, with its bottom 2 pixels above the
                    // device's bottom edge.
                    g.DrawImage(trafficLightImage, this.Coordinates.X + 3, this.Coordinates.Y + this.ComponentRectangle.Height - 2 - diagCodeHeight, diagCodeWidth, diagCodeHeight);
                }

                using (System.Drawing.Font fdiagCode = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold))
                {
                    using (SolidBrush redBrush = new SolidBrush(Color.Red))
                    {
                        // The code number in red, right of the image, placed 6 pixels above the
                        // vertical middle of the 30-pixel mark.
                        g.DrawString(DiagCode.ToString(), fdiagCode, redBrush, this.Coordinates.X + 4 + diagCodeWidth, this.Coordinates.Y + this.ComponentRectangle.Height - diagCodeHeight / 2 - 6);
                    }
                }

            }

            //Draw Connectors
            foreach (Connector connector in connectors)
            {
                // Connectors are painted after the device body, so they appear on top of the icon
                // and the frames.
                connector.Paint(g);
            }

            //Draw selection rectangle if device is selected
            if (IsSelectedComponent)
            {
                // The selection frame uses its own inset, color and width.
                using (Pen p = new Pen(SelectedColor, SelectedThickness))
                {
                    g.DrawRectangle(p, Coordinates.X + SelectedX_Origin, Coordinates.Y + SelectedY_Origin, ComponentRectangle.Width - (SelectedX_Origin * 2), ComponentRectangle.Height - (SelectedY_Origin * 2));
                }

                // Alpha 50 of 255 tints the whole rectangle with the selection color; drawn last,
                // it covers icon, texts and connectors.
                Color overlayColor = Color.FromArgb(50, selectedColor);
                using (SolidBrush br = new SolidBrush(overlayColor))
                {
                    g.FillRectangle(br, this.ComponentRectangle);
                }
            }
        }

        /// <summary>
        /// Returns the Point <c>mouse</c> if the mouse is over the rectangle of the device.
        /// </summary>
        /// <param name="mouse">
        /// The Point representing the mouse.
        /// </param>
        /// <returns>
        /// The Point mouse, if mouse is over the device.
        /// </returns>
        public override System.Drawing.Point IsHit(System.Drawing.Point mouse)
        {
            // Returns the mouse position relative to the device's top-left corner, or (0,0) when
            // outside; the edges count as inside. A device at (100,200) sized 60x80 maps (130,210)
            // to (30,10) and (161,210) to (0,0). A click exactly on the top-left corner also
            // yields (0,0), which cannot be told apart from a miss.
            Point mouseToDevice = new Point(mouse.X - this.x_coordinate,
                mouse.Y - this.y_coordinate);

            if (mouseToDevice.X < 0 || mouseToDevice.X > this.DeviceSize.Width ||
                mouseToDevice.Y > this.DeviceSize.Height || mouseToDevice.Y < 0)
            {
                return new Point(0, 0);
            }
            return mouseToDevice;
        }

        /// <summary>
        /// Checks wether a rectangle <c>rect</c> is (completly) inside the Device.
        /// </summary>
        /// <param name="rect">
        /// The rectangle that is compared with the ComponentRectangle.
        /// </param>
        /// <returns>
        /// True if the rectangle <c>rect</c> is contained in the ComponentRectangle of
        /// this Device, else false.
        /// </returns>
        public override bool IsHit(Rectangle rect)
        {
            //if the two point are inside the rectangle of devide	
            if (this.ComponentRectangle.Contains(rect))
            {
                // Rectangle.Contains(Rectangle) requires full containment, so a rectangle that
                // only overlaps the device returns false.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Defines the string representation of this Device.
        /// </summary>
        /// <returns>
        /// Returns the string from DeviceType DeviceName, x_coordinate, y_coordinate and
        /// HierarchyLevel.
        /// </returns>
        public override string ToString()
        {
            // Starts with a newline, so several devices concatenated appear one per line.
            return "\nDeviceType: " + DeviceType + " name: " + DeviceName + " X: " + x_coordinate + " Y: " + y_coordinate + " H: " + HierarchyLevel;
        }

        public override string getToolTipText()
        {
            // Rebuilt from the current DeviceParameters on every call, so changed parameters
            // appear in the next text; the result is also kept in toolTipText.
            toolTipText = this.CreateToolTipText(toolTipTextFromDescription);
            return toolTipText;
        }

        /// <summary>
        /// Creates an XML document for each device to generate the DataGrid in addition to the
        /// sercosVisu main window.
        /// </summary>
        public void CreateDeviceXMLDocument()
        {
            // The generic view takes precedence when it and LogAdrString both exist: every
            // %%LOGADR%% is replaced by the address. A LoadXml failure in this branch is not
            // caught and reaches the caller.
            XmlDocument newXMLDocument = new XmlDocument();

            if (genericView != null && LogAdrString != null)
            {
                newXMLDocument.LoadXml(genericView.Replace("%%LOGADR%%", LogAdrString));
            }
            else
            {
                try
                {
                    // Without XPath fragments, as during the LogAdrString assignment inside the
                    // constructor, the document stays empty.
                    if (xpathExpressions != null)
                    {
                        // Built-in layout: one group header named Properties, then the fragments,
                        // then two columns read from the attributes pid and value.
                        String xmlString =
                        "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
                        "<view printrank=\"12\" name=\"sercosVisu\" showtype=\"parameter\" refreshevent=\"objectpar\" sortorder=\"none\" sortcolumn=\"0\" title=\"SercosVisu\" title.de=\"SercosVisu\" printtitle=\"SercosVisu\" printtitle.de=\"SercosVisu\" emptylisttext=\"No data available to show\" emptylisttext.de=\"Keine Daten zum Anzeigen vorhanden\">" +
                        "<showoptions showonlycolumnswithexistingdata=\"true\" />" +
                        "<xpaths>" +
                        "<xpath grouptext=\"Properties\" groupbackcolor=\"#006EAC\" groupforecolor=\"#FFFFFF\" groupfontbold=\"false\" groupsortorder=\"none\" groupsortcolumn=\"1\" />";

                        foreach (String xpath in xpathExpressions)
                        {
                            // Fragments are appended verbatim, so each must be well-formed XML; a
                            // malformed one makes LoadXml throw and sends control to the catch.
                            xmlString += xpath;
                        }

                        xmlString +=
                        "</xpaths>" +
                        "<columns> <column readmode=\"parameter\" attributename=\"pid\" coltext=\"Parameter\" colwidth=\"120\" /> <column readmode=\"parameter\" attributename=\"value\" coltext=\"Value\" colwidth=\"120\" /></columns>" +
                        "</view>";

                        newXMLDocument.LoadXml(xmlString);
                    }
                }
                catch (Exception ex)
                {
                    // Logs the exception and substitutes a minimal objectpar/device document, so
                    // this branch always ends with a loaded document.
                    Evberen.Utility.Logger.ErrorLog.WriteError(ex);

                    newXMLDocument = new XmlDocument();
                    String xmlString = "<objectpar><device></device></objectpar>";
                    newXMLDocument.LoadXml(xmlString);
                }
            }

            // Always assigned, even when empty, replacing whatever document was there before.
            DeviceXMLDocument = newXMLDocument;
            // richtiger deviceDocument ist erzeugt
        }

        /// <summary>
        /// Each connector is cast to Connector, so any other SercosVisuComponent in the list throws
        /// InvalidCastException.
        /// </summary>
        private void NotifyConnectorsOfChangedLocation()
        {
            foreach (SercosVisuComponent connector in connectors)
            {
                ((Connector)connector).ParentDeviceLocationChanged();
            }
        }

        /// <summary>
        /// Creates the string <c>text</c> that shows up the tooltip text inside the sercos visualization.
        /// </summary>
        /// <param name="text">
        /// The string that represents the infotext for the device in the sercos visualization.
        /// </param>
        /// <remarks>
        /// First the string <c>text</c> is tokenized and the tokens written in a ArrayList called token.
        /// Then each token is replaced in the string with the value of the token key from the hastable
        /// of the device.
        /// </remarks>
        /// <returns>
        /// String of the eturned tooltip text or "No information available".
        /// </returns>
        private string CreateToolTipText(string text)
        {
            // Scans the text for pairs of '%' signs: an odd '%' opens a token, the next closes it,
            // and the trimmed text between is a key. "Pos %SercosPosition%\nFW %FW_Version%"
            // yields the keys SercosPosition and FW_Version, each replaced in a second pass.
            string returnText = text;
            // Tests the stored template rather than the argument; getToolTipText passes that same
            // template.
            if (toolTipTextFromDescription != null)
            {
                //get a Token list for all valid keys in the string text
                ArrayList token = new ArrayList();
                bool valid = false;
                string tokenString = "";

                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i].ToString().Equals("%"))
                    {
                        if (valid)  // Close
                        {
                            tokenString = tokenString.Trim();
                            token.Add(tokenString);
                        }
                        else  // Open
                        {
                            tokenString = null; //Reset tokenString
                        }
                        valid = !valid;
                    }
                    else if (valid && i != 0)
                    {
                        tokenString += text[i];
                    }
                }

                //fill out the tokens with the device information	
                foreach (string key in token)
                {
                    // Values are cast to string before use; a missing, null or empty value erases
                    // the placeholder, so "%Db5Id%" becomes "" when no Db5Id attribute was read
                    // in.
                    if (DeviceParameters[key] != null && !(((string)DeviceParameters[key]).Equals("")))
                    {
                        returnText = returnText.Replace("%" + key + "%", (string)DeviceParameters[key]);
                    }
                    else
                    {
                        returnText = returnText.Replace("%" + key + "%", "");
                    }
                }

                // Literal backslash-r and backslash-n sequences in the template, two characters
                // each, become nothing and a real newline.
                returnText = returnText.Replace("\\r", "");
                returnText = returnText.Replace("\\n", "\n");
            }
            else
            {
                // Reached only when no template exists; the text comes from the "noInfoAvailable"
                // resource for the current language.
                string noInfoText = MultiLanguageManager.Instance.GetResourceString(this, "noInfoAvailable");
                returnText = noInfoText;
            }
            return returnText;
        }

        /// <summary>
        /// Disposes all for the Device created System.Drawing objects:
        /// - font
        /// - stringBrush
        /// 'if(disposing) SuppressFinalize is called.'
        /// </summary>
        public void Dispose()
        {
            // Releases the drawing objects, then tells the runtime the finalizer no longer needs
            // to run.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only a call with true releases font and stringBrush; with false nothing happens.
            if (disposing)
            {
                if (font != null) font.Dispose();
                if (stringBrush != null) stringBrush.Dispose();
            }
        }

        #endregion Methods 
    }
}
