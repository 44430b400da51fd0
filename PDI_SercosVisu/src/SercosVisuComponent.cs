using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;

namespace PDI_SercosVisu.SercosVisu
{
    /// <summary>
    /// Base class for All Visio Components
    /// </summary>
    [Serializable()]
    public class SercosVisuComponent
    {
        /// <summary>
        /// id_counter attribute holds the ids for the devices and connections 
        /// 
        /// </summary>
        static private int id_counter = 0;


        /// <summary>
        /// Rectangle of component portion that is out of the Parant Canvas coordinates
        /// </summary>
        private Rectangle componentRectangle;

        /// <summary>
        /// flag that is true if the ring is broken somewhere before this device/connection
        /// </summary>
        private bool ringBrokenHere;

        /// <summary>
        /// flag that is true if a sci error is detected
        /// </summary>
        private bool sciErrorDetected;

        /// <summary>
        /// flag that is true if the PLC signal Ring Break is set
        /// </summary>
        private bool plcErrorDetected;

        /// <summary>
        /// ident number for the xmlobjectpar node identification.
        /// </summary>
        private int id = 0;

        /// <summary>
        /// TopicName fopr a helpfile
        /// </summary>
        private string helpTopic;

        /// <summary>
        /// Flag if the component is selected and must be drwarn diffently
        /// </summary>
        private bool isSelectedComponent = false;


        /// <summary>
        /// Generic empty Constructor
        /// </summary>
        public SercosVisuComponent()
        {

        }

        /// <summary>
        /// Increments the static ID_counter property and sets 
        /// the id property with the new and unique number
        /// </summary>
        /// <returns>int index for the component</returns>
        protected int GetID()
        {
            // The counter is static and not guarded by a lock, so ids are only unique while
            // components are created on one thread. The value returned is the one before the
            // increment, so the first id is 0.
            id_counter++;
            return id_counter - 1;
        }

        #region Properties
        /// <summary>
        /// flag that is true if the ring is broken somewhere before this device/connection
        /// </summary>
        public bool RingBreakHere
        {
            // The underlying field is ringBrokenHere while the property is RingBreakHere; both
            // names refer to the same flag.
            get { return ringBrokenHere; }
            set { ringBrokenHere = value; }
        }
        
        /// <summary>
        /// flag that is true if the sci error is detected
        /// </summary>
        public bool SCIErrorDetected
        {
            get { return sciErrorDetected; }
            set { sciErrorDetected = value; }
        }
        
        /// <summary>
        /// flag that is true if the PLC error is sets.
        /// </summary>
        public bool PLCErrorDetected
        {
            get { return plcErrorDetected; }
            set { plcErrorDetected = value; }
        }

        /// <summary>
        /// ID of element to be shown in the xml-Workbench-Tree
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// Topicname fpor the helpfile for a classname
        /// </summary>
        public string HelpTopic
        {
            get { return helpTopic; }
            set { helpTopic = value; }
        }

        /// <summary>
        /// Rectangle in which the txt is shown
        /// </summary>
        [Browsable(true)]
        public Rectangle ComponentRectangle
        {
            get { return componentRectangle; }
            set { componentRectangle = value; }
        }

        /// <summary>
        /// Zustandsflag ob dieses Element gerade gezeichnet und berichtet wird
        /// </summary>
        [Browsable(false)]//Boolean
        public bool IsSelectedComponent
        {
            get { return isSelectedComponent; }
            set { isSelectedComponent = value; }
        }


        #endregion

        /// <summary>
        /// Returns true if the point is within the rectangle
        /// 
        /// </summary>
        /// <param name="p">
        /// Point coordinates to be tested</param>
        /// <returns>
        /// True if p is within object boundary rec false otherwise</returns>
        public virtual Point IsHit(Point p)
        {           
            // The base class is never hit: (0, 0) means "not hit" and subclasses return (1, 1) for
            // a hit, so the Point is used as a flag and not as a coordinate.
            return new Point(0, 0);
        }

        /// <summary>
        /// Zurückgest wird ob das Element von einer Box umschlossen ist.
        /// 
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public virtual bool IsHit(Rectangle rect)
        {
            // The base class is never enclosed by a selection box; subclasses override this.
            return false;
        }
        
        /// <summary>
        /// dummy method default rectangle
        /// 
        /// </summary>
        /// <param name="g"></param>
        public virtual void Paint(Graphics g)
        {
            // The pen is disposed after each paint so GDI handles are not leaked on every redraw.
            using (Pen p = new Pen(Color.Black, 1))
            {
                // With a negative width or height nothing is drawn, so the rectangle must be
                // normalized before it is painted.
                g.DrawRectangle(p, this.componentRectangle);
            }
        }


        /// <summary>
        /// Dummy method. Returns the text for the tool tip.
        /// </summary>
        /// <returns></returns>
        public virtual string getToolTipText()
        {
            // A placeholder text; callers showing tool tips should expect it from components that
            // do not override this.
            return "NOP";
        }


        /// <summary>
        /// Returns the parameter table in the hashtable for communication between component gui
        /// </summary>
        /// <returns></returns>
        public virtual Hashtable GetParameterHashtable()
        {
            // Null means the component has no parameters; callers must check for it.
            return null;
        }

        /// <summary>
        /// Area to set the parameter hashtable
        /// </summary>
        /// <param name="par"></param>
        public virtual void SetParameterHashtable(Hashtable par)
        {

        }

        /// <summary>
        /// Returns null in the base class; Connection returns its prepared parameter document.
        /// </summary>
        public virtual XmlDocument GetXMLParameterNode()
        {
            return null;
        }
    }
}
