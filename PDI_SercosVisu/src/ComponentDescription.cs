using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace PDI_SercosVisu.SercosVisu
{
    /// <summary>
    /// Serializable and public read/write properties let this description be stored and loaded
    /// whole; the three XmlNode members are carried as loaded and never read by this class itself.
    /// </summary>
    [Serializable()]
    public class ComponentDescription
    {
        /// <summary>
        /// Every component shares this one file name for the diagnosis image, so it is not taken
        /// from the description.
        /// </summary>
        private const string TRAFFICLIGHT = "trafficlight.png";

        private string name;
        private string iconfile;
        private System.Xml.XmlNode toolTip;
        private string helpTopic;
        private Connector[] connectors;
        private SercosGenericViewExchangeData[] exchangeData;
        /// <summary>
        /// Stays null until setApplictionStartupPath is called; both filename helpers return null
        /// before that.
        /// </summary>
        private string applictionStartupPath;
        private int connectionType;
        private string connectionColor;
        private int connectionThickness;
        private string connectorOrientation;
        private System.Xml.XmlNode genericViewDescription;
        private System.Xml.XmlNode labelTexts;
        private int drawingType;
        private int frameThickness;
        private int x_origin;
        private int y_origin;

        /// <summary>
        /// Component category for which  
        /// (store, select,...)
        /// </summary>
        private string componentCategory = null;
        
        /// <summary>
        /// Device type key 
        /// From 1 to 4
        /// 1 Master, 2 Slave, 3 Slave First, 4 Slave Last
        /// </summary>
        private int deviceType = 0;

        /// <summary>
        /// overall Component Width
        /// </summary>
        private int width = 0;

        /// <summary>
        /// overall Component Height
        /// </summary>
        private int height = 0;

        /// <summary>
        /// Color of the device frame or the label Text
        /// </summary>
        private string frameColor = "Blue";

        /// <summary>
        /// Empty Constructor for events or pricipal default handlers
        /// </summary>
        public ComponentDescription()
        {

        }

        /// <summary>
        /// Construtor which takes the value and initializes the Component
        /// </summary>
        /// <param name="name"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="iconfile"></param>
        /// <param name="thickness"></param>
        /// <param name="color"></param>
        public ComponentDescription(
            string name,
            int width,
            int height,
            string iconfile,
            int thickness,
            string color)
        {
            // This constructor leaves the category, device type and connection type unset, so the
            // caller must set them before the description can be found by category and type.
            this.name = name;
            this.width = width;
            this.height = height;
            this.iconfile = iconfile;
            this.connectionThickness = thickness;
            this.connectionColor = color;
        }

        #region Properties

        /// <summary>
        /// Component Type of the Device (Master, Slave, First,or Last)
        /// </summary>
        public int DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        /// <summary>
        /// Component Category (Devices, Connections, oter Objects)
        /// </summary>
        public string ComponentCategory
        {
            get { return componentCategory; }
            set { componentCategory = value; }
        }

        /// <summary>
        /// Component Width in (Pixel)
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Component Height in (Pixel)
        /// </summary>
        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// Component-Name of the Component
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Filename of the Icon-Description
        /// </summary>
        public string Iconfile
        {
            get { return iconfile; }
            set { iconfile = value; }
        }

        /// <summary>
        /// XMLNode of the ToolTip-Descroption
        /// </summary>
        public System.Xml.XmlNode ToolTip
        {
            get { return toolTip; }
            set { toolTip = value; }
        }

        /// <summary>
        /// File of the HTML-Help
        /// </summary>
        public string HelpTopic
        {
            get { return helpTopic; }
            set { helpTopic = value; }
        }

        /// <summary>
        /// XMLNode of Connectors Array
        /// </summary>
        [
        XmlArray("ArrayOfConnector"),
        System.ComponentModel.Category("Connector"),
        System.ComponentModel.Browsable(true),
        System.ComponentModel.Description("Connectors")
        ]
        public Connector[] Connectors
        {
            get { return connectors; }
            set { connectors = value; }
        }

        /// <summary>
        /// XPathes arra of the Exchange Data
        /// </summary>
        [
        XmlArray("ArrayOfSercosGenericViewExchangeData"),
        System.ComponentModel.Category("XPath"),
        System.ComponentModel.Browsable(true),
        System.ComponentModel.Description("XPath")
        ]
        public SercosGenericViewExchangeData[] ExchangeData
        {
            get { return exchangeData; }
            set { exchangeData = value; }
        }
        
        /// <summary>
        /// Generic vieww  the Description
        /// </summary>
        public System.Xml.XmlNode GenericView
        {
            get { return genericViewDescription; }
            set { genericViewDescription = value; }
        }

        /// <summary>
        /// Type of a Connections
        /// 1 = Opt, 2 = Cu Coax, 3 = CU
        /// </summary>
        public int ConnectionType
        {
            get { return connectionType; }
            set { connectionType = value; }
        }

        /// <summary>
        /// Color of a Connection
        /// </summary>
        public string ConnectionColor
        {
            get { return connectionColor; }
            set { connectionColor = value; }
        }

        /// <summary>
        /// Thickness of a Connection
        /// </summary>
        public int ConnectionThickness
        {
            get { return connectionThickness; }
            set { connectionThickness = value; }
        }

        /// <summary>
        /// Orientation of the Connector fon right, left, up, down drawing
        /// </summary>
        public string ConnectorOrientation
        {
            get { return connectorOrientation; }
            set { connectorOrientation = value; }
        }

        /// <summary>
        /// XML-Node of LabelTexts
        /// </summary>
        public System.Xml.XmlNode LabelTexts
        {
            get { return labelTexts; }
            set { labelTexts = value; }
        }

        /// <summary>
        /// Type of Drawings
        /// </summary>
        public int DrawingType
        {
            get { return drawingType; }
            set { drawingType = value; }
        }

        /// <summary>
        /// thickness of a rectangle frame around the device
        /// </summary>
        public int FrameThickness
        {
            get { return frameThickness; }
            set { frameThickness = value; }
        }

        /// <summary>
        /// color of the Frame of the Device or label text
        /// </summary>
        public string FrameColor
        {
            get { return frameColor; }
            set { frameColor = value; }
        }

        /// <summary>
        /// X origin of the component
        /// </summary>
        public int X_Origin
        {
            get { return x_origin; }
            set { x_origin = value; }
        }

        /// <summary>
        /// Y origin of the component
        /// </summary>
        public int Y_Origin
        {
            get { return y_origin; }
            set { y_origin = value; }
        }
        #endregion

        /// <summary>
        /// complete filename wiith statup path of Icon image 
        /// </summary>
        /// <returns></returns>
        public string getCompleteIconFilename()
        {
            // Both parts must be present, otherwise Path.Combine would throw on a null argument. A
            // null result means "no icon" to the caller.
            if (Iconfile != null && applictionStartupPath != null )
            {
                return Path.Combine(applictionStartupPath, Iconfile);
            }
            else
                return null;
        }


        /// <summary>
        /// complete filename wiith statup path of Icon image 
        /// </summary>
        /// <returns></returns>
        public string GetCompleteDiagCodeFilename()
        {
            // The check is on Iconfile although the result does not use it, so a component without
            // an icon also gets no diagnosis image path.
            if (Iconfile != null && applictionStartupPath != null)
            {
                // For example a startup path of C:\App gives C:\App\trafficlight.png for every
                // component.
                return Path.Combine(applictionStartupPath, TRAFFICLIGHT);
            }
            else
                return null;
        }

        /// <summary>
        /// Propagates the application startup path to the Iconloessung
        /// </summary>
        /// <param name="appStart"></param>
        public void setApplictionStartupPath(string appStart)
        {
            applictionStartupPath = appStart;
        }

        /// <summary>
        /// Debugginginformation fpor Console.out()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Only the identifying fields are listed; connectors, colors and the XML nodes are
            // left out.
            return "\n"
                + "Device Type: " + DeviceType
                + "\nWidth: " + Width
                + "\nHeight: " + Height
                + "\nName: " + Name
                + "\nIconfile: " + Iconfile;
        }
    }
}
