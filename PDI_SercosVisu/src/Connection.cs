using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Evberen.Utility.Logger;

namespace PDI_SercosVisu.SercosVisu
{
    /// <summary>
    /// Class Connectoion to diplap ythe connections
    /// </summary>
    [Serializable()]
    public class Connection : SercosVisuComponent
    {
        /// <summary>
        /// Start-Connector nof the Connection
        /// </summary>
        private Connector start;
        
        /// <summary>
        /// End-Connector nof the Connection
        /// </summary>
        private Connector end;
        

        /// <summary>
        /// Array with pathpoints of the connection 
        /// from the start to the end
        /// </summary>
        private Point[] connectionPath;
               
        /// <summary>
        /// The XML document is not serialized, so after deserialization it is null until
        /// SetParameterHashtable rebuilds it.
        /// </summary>
        [NonSerialized]
        private XmlDocument ConnectionXMLDocument;

        private ComponentDescription compDesc;
        
        private bool antiAliasing;

        private bool chamferEdges;

        private Color normalColor;

        private Color selectedColor;

        private Color errorColor;

        private int thickness;

        /// <summary>
        /// Holds "From" and "To" after construction; its entries are written into the XML document
        /// for the tree browser.
        /// </summary>
        private Hashtable connectionParameters = null;


        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public Connection(Connector start, Connector end)
        {
            // Start is set while End is still null, so the Start setter skips its rectangle
            // update; the End setter then builds it from both connectors.
            Start = start;
            End = end;
            // Width and height are start minus end, so they are negative when the end lies right
            // of or below the start. For example start (10,10) and end (50,30) give size
            // (-40,-20).
            this.ComponentRectangle = new Rectangle(new Point(start.X_coordinate, start.Y_coordinate),
                                               new Size(start.X_coordinate - end.X_coordinate,
                                                        start.Y_coordinate - end.Y_coordinate));
            // The error color is never set here, so it stays an empty Color until a caller assigns
            // it.
            AntiAliasing = true;
            ChamferEdges = false;
            NormalColor = Color.Green;
            SelectedColor = Color.Red;
            ConnectionThickness = 2;
            // An empty path means a straight line between the connector centres is drawn and
            // hit-tested.
            ConnectionPath = new Point[0];
            connectionParameters = new Hashtable();
            // The values stored are the connector sizes, which the tree browser then shows as the
            // "From" and "To" parameters.
            connectionParameters.Add("From", Start.ConnectorSize);
            connectionParameters.Add("To", End.ConnectorSize);
            // Must come after the parameters are filled, because the document is built from them.
            this.CreateConnectionXMLDocument();
        }
        
        #region Properties

        /// <summary>
        /// Start point of the Connection-Line
        /// </summary>
        public Connector Start
        {
            get { return start; }
            set { start = value; if (this.End != null) this.ComponentRectangle = new Rectangle(new Point(start.X_coordinate, start.Y_coordinate), new Size(start.X_coordinate - this.End.X_coordinate, start.Y_coordinate - this.End.Y_coordinate)); }
        }

        /// <summary>
        /// end Connector of the Connection-Line
        /// </summary>
        public Connector End
        {
            get { return end; }
            set { end = value; if (this.Start != null) this.ComponentRectangle = new Rectangle(new Point(Start.X_coordinate, Start.Y_coordinate), new Size(Start.X_coordinate - end.X_coordinate, Start.Y_coordinate - end.Y_coordinate)); }
        }

        /// <summary>
        /// Point-Array with connection path point between start and end connector
        /// </summary>
        public Point[] ConnectionPath
        {
            get { return connectionPath; }
            set { connectionPath = value; }
        }

        /// <summary>
        /// Flag if antialiasingg should be used by painting the line
        /// </summary>
        public bool AntiAliasing
        {
            get { return antiAliasing; }
            set { antiAliasing = value; }
        }

        /// <summary>
        /// Flag if edge chamfering shguold be done wherer more than 2 connection points are given
        /// </summary>
        public bool ChamferEdges
        {
            get { return chamferEdges; }
            set { chamferEdges = value; }
        }

        /// <summary>
        /// Normal Color of the connection Line
        /// </summary>
        public Color NormalColor
        {
            get { return normalColor; }
            set { normalColor = value; }
        }
        
        /// <summary>
        /// color fo rthe selcted line
        /// </summary>
        public Color SelectedColor
        {
            get { return selectedColor; }
            set { selectedColor = value; }
        }

        /// <summary>
        /// Erro color of the line
        /// </summary>
        public Color ErrorColor
        {
            get { return errorColor; }
            set { errorColor = value; }
        }

        /// <summary>
        /// Thickness of the Lines
        /// </summary>
        public int ConnectionThickness
        {
            get { return thickness; }
            set { thickness = value; }
        }

        /// <summary>
        /// Speicher für weitere Verbindungsk
        /// </summary>
        public ComponentDescription CompDescription
        {
            get { return compDesc; }
            set
            {
                compDesc = value;
                // The description must not be null here, because ConnectionColor is read from it
                // without a check.
                if (compDesc.ConnectionColor != null)
                {
                    setConnectionColor(compDesc.ConnectionColor);
                }
                // A thickness of 0 in the description means "not given" and keeps the current
                // thickness (2 after construction).
                if (compDesc.ConnectionThickness != 0)
                {
                    this.ConnectionThickness = compDesc.ConnectionThickness;
                }
            }
        }

        #endregion

        /// <summary>
        /// Startpointof the displayimng in Xml-tree Browser
        /// </summary>
        private void CreateConnectionXMLDocument()
        {
            XmlDocument doc = new XmlDocument();

            try
            {
                // The text is built by concatenation without escaping, so a quote or '<' in a key
                // or value makes LoadXml fail and the fallback below is used.
                string xml_par = "<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>"
                    + "<objectpar>"
                    + "<connection>";
                
                // The order of a Hashtable is not defined, so the order of the par elements can
                // differ between runs.
                foreach (DictionaryEntry de in connectionParameters)
                {
                    // A null parameter value throws here and also leads to the empty fallback
                    // document.
                    xml_par += "<par pid = '" + de.Key.ToString() + "' value = '" + de.Value.ToString() + "'> </par>";
                }
                xml_par += "</connection></objectpar>";
                
                doc.LoadXml(xml_par);
             
            }
            catch (Exception xmlEx)
            {
                // Every failure is logged and replaced by an empty objectpar/connection document,
                // so GetXMLParameterNode never returns null after construction.
                ErrorLog.WriteError(xmlEx);
                
                doc = new XmlDocument();
                string dummyXml = "<objectpar>"
                  + "<connection>"
                  + "</connection>"
                  + "</objectpar>";
                doc.LoadXml(dummyXml);
            }
            ConnectionXMLDocument = doc;
        }

        /// <summary>
        /// converts the color name into color and sets the new color
        /// </summary>
        /// <param name="colorName"></param>
        public void setConnectionColor(string colorName)
        {
            // Color.FromName does not throw on an unknown name but returns a color that is not a
            // known color; such names leave the current color unchanged.
            Color toSet = Color.FromName(colorName);
            if (toSet.IsKnownColor)
            {
                NormalColor = toSet;
            }
        }

        /// <summary>
        /// returns the Hashtable of parameters for the xmlcommunications
        /// </summary>
        /// <returns></returns>
        public override Hashtable GetParameterHashtable()
        {
            return connectionParameters;
        }

        /// <summary>
        /// sets the Hashtable of parameters for the xmlcommunications
        /// </summary>
        /// <returns></returns>
        public override void SetParameterHashtable(Hashtable par)
        {
            // The table is stored as given and not copied, so later changes to it by the caller
            // only reach the XML after another call to this method. A null table leads to the
            // empty fallback document.
            connectionParameters = par;
            this.CreateConnectionXMLDocument();
        }
        
        public override XmlDocument GetXMLParameterNode()
        {
            return ConnectionXMLDocument;
        }

        /// <summary>
        /// Paints the component path between the connetors
        /// </summary>
        /// <param name="g"></param>
        public override void Paint(Graphics g)
        {
            // Antialiasing is set on the shared Graphics object and is not reset afterwards, so
            // later drawing with the same Graphics is smoothed as well.
            if (AntiAliasing)
                g.SmoothingMode = SmoothingMode.AntiAlias;
            
            using (Pen p = new Pen(NormalColor, ConnectionThickness))
            {
                // The selection color replaces the normal color for this paint only; the stored
                // NormalColor is left unchanged.
                if (this.IsSelectedComponent)
                    p.Color = SelectedColor;
                if (connectionPath.Length > 0)
                {
                    if (ChamferEdges)
                    {
                        try
                        {
                            // DrawCurve with a tension of 0.1 rounds the corners only slightly. If
                            // it throws, the plain polyline is drawn instead so the connection
                            // still appears.
                            g.DrawCurve(p, connectionPath, (float)0.1);

                        }
                        catch (Exception)
                        {
                            // A path of only one point makes DrawLines throw as well, and that
                            // exception is not caught here.
                            g.DrawLines(p, connectionPath);
                        }

                    }
                    else
                        g.DrawLines(p, connectionPath);
                }
                else
                    g.DrawLine(p, start.X_coordinate + start.ParentDevice.Coordinates.X + start.ConnectorSize / 2,
                                start.Y_coordinate + start.ParentDevice.Coordinates.Y + start.ConnectorSize / 2,
                                end.X_coordinate + end.ParentDevice.Coordinates.X + end.ConnectorSize / 2,
                                end.Y_coordinate + end.ParentDevice.Coordinates.Y + end.ConnectorSize / 2);

            }
        }

        public override bool IsHit(Rectangle rect)
        {
            // An empty path is never reported as enclosed, unlike the point test, which falls back
            // to the straight line.
            if (connectionPath.Length > 0)
            {
                for (int i = 0; i < connectionPath.Length - 1; i++)
                {
                    // The segment rectangle is not normalized, so a segment running left or up has
                    // a negative size.
                    Rectangle r1 = new Rectangle (connectionPath[i].X, connectionPath[i].Y, connectionPath[i + 1].X - connectionPath[i].X, connectionPath[i + 1].Y - connectionPath[i].Y);
                    // A straight vertical or horizontal segment has no area, so it is widened by 3
                    // pixels on each side to give it width, for example width 0 becomes 6.
                    if (r1.Width == 0)
                        r1.Inflate(new Size(3, 0));
                    if (r1.Height == 0)
                        r1.Inflate(new Size(0, 3));
                    // This checks whether the segment contains the given rectangle, not whether
                    // the rectangle contains the segment.
                    if (r1.Contains(rect))
                        return true;
                }
            }
            return false;           
        }
        
        /// <summary>
        /// Returns true if the Conection is put over the Point
        /// 
        /// </summary>
        /// <param name="mouse">
        /// Point to be tested</param>
        /// <returns>
        /// True if point is on Connection, False otgherwise</returns>
        public override Point IsHit(Point mouse)
        {

            Rectangle rect = new Rectangle(0, 0, 0, 0);
            if (ConnectionPath.Length > 0)
            {
                for (int i = 0; i < connectionPath.Length - 1; i++)
                {
                    // The rectangle is built so that its width is never negative; its height can
                    // still be negative when the segment runs up and to the right.
                    if (connectionPath[i + 1].X - connectionPath[i].X >= 0)
                    {
                        rect = new Rectangle(connectionPath[i].X, connectionPath[i].Y, connectionPath[i + 1].X - connectionPath[i].X, connectionPath[i + 1].Y - connectionPath[i].Y);
                    }
                    else
                    {
                        rect = new Rectangle(connectionPath[i + 1].X, connectionPath[i + 1].Y, connectionPath[i].X - connectionPath[i + 1].X, connectionPath[i].Y - connectionPath[i + 1].Y);
                    }

                    if (rect.Width == 0)
                        rect.Inflate(new Size(3, 0));
                    if (rect.Height == 0)
                        rect.Inflate(new Size(0, 3));

                    // The first segment that contains the point ends the search; (1, 1) is the
                    // "hit" flag.
                    if (rect.Contains(mouse))
                        return new Point(1, 1);
                }
                return new Point(0, 0);
            }
            else
            {
                // Implicit from:(start.X_coordinate , start.Y_coordinate)
                //          to: (end.X_coordinate, end.Y_coordinate)
                double gradient = 0;
                double y_abschnitt = 0;
                double deltaX = 0;
                double deltaY = 0;
                double x = mouse.X;
                double y = mouse.Y;

                double delta;
                double pixel = 2.5;

                // The straight-line test works in absolute coordinates: connector position plus
                // parent device position. The connector size is not added here, unlike in Paint.
                deltaX = (double)end.X_coordinate + (double)end.ParentDevice.Coordinates.X - (double)(start.X_coordinate + start.ParentDevice.Coordinates.X);
                deltaY = (double)end.Y_coordinate + (double)end.ParentDevice.Coordinates.Y - (double)(start.Y_coordinate + start.ParentDevice.Coordinates.Y);
                // A vertical line gives deltaX = 0 and has no finite gradient, so it is tested by
                // its horizontal distance instead.
                if (deltaX == 0)
                    return Math.Abs(x - ((double)start.X_coordinate + (double)start.ParentDevice.Coordinates.X)) <= pixel ? new Point(1, 1) : new Point(0, 0);
                gradient = deltaY / deltaX;
                y_abschnitt = (double)end.Y_coordinate + (double)end.ParentDevice.Coordinates.Y - ((double)end.X_coordinate + (double)end.ParentDevice.Coordinates.X) * gradient;
                // The tolerance grows with the slope: 2.5 times the gradient. A horizontal line
                // would give a tolerance of 0, so it uses 2.5 pixels instead.
                delta = Math.Abs(pixel * gradient);
                if (delta == 0)
                    delta = pixel;

                // The band around the line is not symmetric: it reaches delta on one side and 2 *
                // delta on the other. For example with gradient 1 a point counts as a hit if its
                // signed distance term lies between -2.5 and 5.
                if (x * gradient - y + y_abschnitt > -delta && x * gradient - y + y_abschnitt < 2 * delta)
                    return new Point(1, 1);
                return new Point(0, 0);
            }
        }

        /// <summary>
        /// Holt den Pfad aus einer Arraylist.
        /// </summary>
        /// <param name="pointsToAdd"></param>
        public void FillPathlist(ArrayList pointsToAdd)
        {
            // An empty list leaves the existing path unchanged instead of clearing it.
            if (pointsToAdd.Count > 0)
            {
                connectionPath = new Point[pointsToAdd.Count];

                for (int i = 0; i < pointsToAdd.Count; i++)
                {
                    // Every entry must be a boxed Point, otherwise the cast throws part way
                    // through and leaves the path only partly filled.
                    connectionPath[i] = (Point)pointsToAdd[i];
                }

            }
        }
        /// <summary>
        /// Generiert den Text für das ToolTip.
        /// </summary>
        /// <returns></returns>
        public override string getToolTipText()
        {
            // Connectors are named by the id of their parent device and their connector number, so
            // each connector must have its parent device set.
            return "From: DeviceID:"
                + start.ParentDevice.ID
                + " CNr:" + start.ConnectorNumber
                + "\nTo: DeviceID:"
                + end.ParentDevice.ID
                + " CNr:" + end.ConnectorNumber;
        }
        /// <summary>
        /// Debugging Information.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "From: DeviceID:"
                + start.ParentDevice.ID + "Name: " + start.ParentDevice.DeviceName
                + " CNr:" + start.ConnectorNumber
                + "\nTo: DeviceID:"
                + end.ParentDevice.ID + "Name: " + end.ParentDevice.DeviceName
                + " CNr:" + end.ConnectorNumber + "\n";
        }
    }
}
