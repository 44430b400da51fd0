/*
 * Shows a zoomable, scrollable drawing of Sercos components. An auto-scrolling frame panel holds a
 * SercosPanel whose size is a base content size times the zoom factor, and painting scales the
 * graphics so graphInfo draws in unzoomed coordinates. Mouse positions are divided by the zoom
 * factor before components or help buttons are hit-tested, and the results leave through events
 * for selection, help, logical address and diagnostic code. Every zoom change passes through the
 * ZoomFactor setter, which clamps the value, resizes the content panel and raises
 * ZoomFactorChanged, while a context menu acts on the selected component.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;

using System.Security.AccessControl;
using Evberen.Utility.Logger;

namespace PDI_SercosVisu.SercosVisu
{
	public partial class CtrlSercosVisu : System.Windows.Forms.UserControl
	{
		private const int ONE_SCROLL_STEP = 1;		

		/// <summary>
		/// Relative path of the XML with the component descriptions.
		/// </summary>
		private const string deviceDescriptionsFileName = @"ExternalResource\PDI_SercosVisu\ComponentDescriptions.xml";
		// Built with the platform's separator: the icons are opened by GDI+, which MONO_IOMAP does not reach.
		private static readonly string iconpath = Path.Combine("ExternalResource", "PDI_SercosVisu", "icons");

		private System.Windows.Forms.Panel panDrawFrame;
		private SercosPanel panDrawContent;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem mDelete;
		private System.Windows.Forms.MenuItem goToLogAdr;
		private System.Windows.Forms.MenuItem addParameter;

		/// <summary>
		/// Holds the components, paints them and does their hit-testing, all in unzoomed
		/// coordinates.
		/// </summary>
		private GraphInfo        graphInfo;
		private Xml2Components   xmlConverter;
		public  ComponentDescriptionList componentDescriptionList;

		private bool scrollModeContrary = true;
		private bool isPanMode = false;
		private bool zoomingRectangle = false;
		private float zommFactorStep = 1.05f;
		private float zoomFactor = 1f;
		/// <summary>
		/// Zoom factor before the most recent change; the mouse-wheel handler uses it to keep the
		/// scroll position near the pointer.
		/// </summary>
		private float lastZoomFactor = 1f;
		private bool editMode = false;
		private bool moveableObjects = true;
		/// <summary>
		/// Offset of the click inside the selected component, in unzoomed coordinates; it is
		/// updated only when a different component becomes selected.
		/// </summary>
		private Point offsetPoint;
		/// <summary>
		/// Unzoomed size of the drawing; the content panel's size is this size times zoomFactor.
		/// </summary>
		private Size panDrawContentSize;
		private SercosVisuComponent selectedComponent;
		private Point panOriginPoint;
		private Point zoomRectStartPoint;
		/// <summary>
		/// Rubber-band rectangle in zoomed pixels; it is drawn only while RectangleZoom is on and
		/// the rectangle is not empty.
		/// </summary>
		private Rectangle zoomRectangle;
		private bool onlyDeviceSelectable = false;

		public event ComponentSelectedEventHandler CompSelected;
		public event ZoomFactorChangedEventHandler ZoomFactorChanged;    
		public event GotoLogAdrEventHandler GotoLogAdr;
		public event GotoDiagCodeHelpEventHandler GotoDiagCodeHelp;
		public event System.EventHandler ShowHelpEvent;

		private string namedHelpTopic;
		private System.Windows.Forms.MenuItem saveDevices;
		private System.Windows.Forms.MenuItem loadDevices;
		private System.Windows.Forms.MenuItem goToDiagCodeInHelp;
		private System.Windows.Forms.MenuItem mnuItemGoToDiagHelpSeparator;

		public CtrlSercosVisu()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			try
			{
				if (!DesignMode)
				{
					// Setup and the double-buffered user-paint styles apply only outside the
					// designer.
					InitSercosVisu();
				
					this.SetStyle(ControlStyles.UserPaint, true);
					this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);			
					this.SetStyle(ControlStyles.DoubleBuffer, true);
				}
			}
			catch
			{
			}			
			namedHelpTopic = "SercosVisuDefaultPage"; // default page if no help info is given/no element is clicked/selected in visu
			
			// The handler is called once right away, so the localized menu texts replace the
			// designer texts before the first display.
			Evberen.Utility.MultiLanguage.MultiLanguageManager.Instance.languageChanged  += new EventHandler(OnLanguageChanged);
			OnLanguageChanged(this, EventArgs.Empty);
		}

		private void OnLanguageChanged(object sender, System.EventArgs e)
		{
			string s;
			s = Evberen.Utility.MultiLanguage.MultiLanguageManager.Instance.GetResourceString(this,"goToLogAdr");
			goToLogAdr.Text = s;
			s = Evberen.Utility.MultiLanguage.MultiLanguageManager.Instance.GetResourceString(this, "goToDiagCodeInHelp");
			goToDiagCodeInHelp.Text = s;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
				
			// The references are dropped after base disposal so the graph and description objects
			// are not kept alive through this control.
			graphInfo = null;
			xmlConverter = null;
			componentDescriptionList = null;
			selectedComponent = null;
		}

		public string NamedHelpTopic
		{
			get { return namedHelpTopic; }
		}

		public bool OnlyDevicesSelectable
		{
			get{ return onlyDeviceSelectable; }
			// Also passed on to graphInfo, so graphInfo has to exist before this is set.
			set{ onlyDeviceSelectable = value; graphInfo.OnlyDevicesSelectable = value; }
		}
		public bool SetCXXXTop
		{
			get { return graphInfo.SetCXXXTop; }
			set { graphInfo.SetCXXXTop = value; }
		}

		public float ZoomFactorStep
		{
			get{return zommFactorStep;}
			set{zommFactorStep = value;}
		}
		
		public float ZoomFactor
		{
			get{return zoomFactor;}
			set
			{      
				// Clamped to the range 0.1 to 10, so setting 12 gives 10 and setting 0.05 gives
				// 0.1; the event reports the clamped value.
				float toset = value;      
				if(toset < 0.1)
					toset = 0.1f;
				
				if(toset > 10)
					toset = 10;
				
				// Saved before the change so the wheel handler can work out how far the content
				// grew.
				lastZoomFactor = zoomFactor;
				zoomFactor = toset;
				ResizeDrawContent(zoomFactor);

				ZoomFactorChangedEventArgs e = new ZoomFactorChangedEventArgs();
				e.ZoomFactor = toset;
				if (ZoomFactorChanged != null)
					ZoomFactorChanged(this,e);		
			}
		}
		public bool EditorMode 
		{
			get{return editMode;}
			set
			{
				editMode = value;
			}
		}
		public bool MoveableObjects 
		{
			get{return moveableObjects;}
			set{moveableObjects = value;}
		}
		public bool PanMode 
		{
			get{return isPanMode;}
			set
			{
				isPanMode = value;
				if(isPanMode)
				{
					this.Cursor = Cursors.Hand;
					panDrawFrame.Cursor = Cursors.Hand;
					panDrawContent.Cursor = Cursors.Hand;
					Invalidate();
				}
				else
				{
					this.Cursor = Cursors.Default;
					panDrawContent.Cursor = Cursors.Default;
					panDrawFrame.Cursor = Cursors.Default;
					Invalidate();
				}
			}
		}
		public bool RectangleZoom
		{
			get{return zoomingRectangle;}
			set{zoomingRectangle = value;}
		}
		private bool SelectComponent(MouseEventArgs e)
		{
			bool retFromSelection = false;
			// The click is scaled back to unzoomed coordinates, since graphInfo keeps component
			// positions unzoomed.
			if(graphInfo.GetComponent(new Point(conv2Original(e.X),conv2Original(e.Y))) != null)//selected some stuff
			{	
				// Only one component carries the selected flag: the old one is cleared before the
				// new one is marked.
				if(selectedComponent != null)
					selectedComponent.IsSelectedComponent = false;				

				SercosVisuComponent stemp = graphInfo.GetComponent(new Point(conv2Original(e.X),conv2Original(e.Y)));
				if(!stemp.Equals(selectedComponent))
				{
					selectedComponent = stemp;
					offsetPoint = graphInfo.GetOffsetOfSelection(new Point(conv2Original(e.X),conv2Original(e.Y)));
				}				

				selectedComponent.IsSelectedComponent = true;
				namedHelpTopic = selectedComponent.HelpTopic;
				retFromSelection = true;
			}
			else
			{
				if(selectedComponent != null)
					selectedComponent.IsSelectedComponent = false;
			
				selectedComponent = null;
				retFromSelection = false;
				// With nothing hit, help goes back to the default page and CompSelected still
				// fires, with a null component.
				namedHelpTopic = "SercosVisuDefaultPage";
			}		
			ComponentSelectedEventArgs e1 = new ComponentSelectedEventArgs();
			e1.SelectedComponent = selectedComponent; 
			if(CompSelected != null && e1 != null)
				CompSelected(this,e1);
			panDrawContent.Invalidate();		
			return retFromSelection;
		}
		
		private int conv2Original(int toConvert)
		{
			// Truncates toward zero: at zoom 2, pixel 101 maps to 50.
			return (int)(toConvert/ZoomFactor);
		}
		private int conv2Zoomed(int toConvert)
		{
			return (int)(toConvert * ZoomFactor);
		}
		private ComponentDescriptionList getComponentDescriptionList(string fileName)
		{
			XmlSerializer ser;
			FileStream fs;
			ComponentDescriptionList temp;
			string iconPath;
			try
			{
				ser = new XmlSerializer(typeof(ComponentDescriptionList));
				fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				temp = (ComponentDescriptionList)ser.Deserialize(fs);
				
				iconPath = Path.Combine(Application.StartupPath, iconpath);
				if(!Directory.Exists(iconPath))
				{
					// When the icons are not found beside the executable, a folder two levels
					// higher is tried.
					iconPath = Path.Combine(Application.StartupPath, @"..\..\" + iconpath);
				}
				temp.setApplicationStartupPath(iconPath);
				fs.Close();
				return temp;
			}
			catch(Exception ex)
			{
				ErrorLog.WriteError(ex);
				// On any failure the error is logged and an empty list is returned, so callers
				// always get a list.
				ComponentDescriptionList temp2 = new ComponentDescriptionList(); 
				return  temp2;
			}
		}
		private void ResizeDrawContent(float zoomFactor)
		{
			panDrawContent.Size = new Size((int)(panDrawContentSize.Width * zoomFactor),(int)(panDrawContentSize.Height * zoomFactor));
			panDrawContent.Invalidate();
		}
		private void FitContentToScreen()
		{
			graphInfo.DrawingOffsetPoint = new Point(0,0);

			// The unzoomed content size is found by dividing the zoomed panel size by the current
			// zoom. Example: frame 704 wide, unzoomed content 352 wide gives 2 − 0.005 = 1.995;
			// the smaller factor of the two axes is used so that both dimensions fit.
			float factor1 = ((float)panDrawFrame.Size.Width/(float)conv2Original(panDrawContent.Size.Width)) - 0.005F;
			float factor2 = ((float)panDrawFrame.Size.Height/(float)conv2Original(panDrawContent.Size.Height)) - 0.005F;
			ZoomFactor = System.Math.Min(factor1,factor2);
		}

		private void FitContentToScreenInitially()
		{
			// Zoom is reset to 1 first, so conv2Original returns the panel size unchanged.
			ZoomFactor = 1F;

			float factor1 = ((float)panDrawFrame.Size.Width/(float)conv2Original(panDrawContent.Size.Width));
			float factor2 = ((float)panDrawFrame.Size.Height/(float)conv2Original(panDrawContent.Size.Height));

			// If the content already fits at zoom 1 on both axes, it stays at 1; otherwise the
			// smaller factor is used, which is at most 1, so the first fit can only shrink.
			if(factor1 > ZoomFactor && factor2 > ZoomFactor)
                return;

			ZoomFactor = System.Math.Min(factor1,factor2);
		}

		public Bitmap CanvasToImage()
		{
			Bitmap picture = graphInfo.GetImageFromGraphics();
			return picture;
		}

		public void ResetZoom()
		{
			ZoomFactor = 1;
		}

		public void FitToScreen()
		{
			FitContentToScreen();
		}

		public void ZoomIn()
		{			
			ZoomFactor = ZoomFactor * ZoomFactorStep;
		}

		public void ZoomOut()
		{
			ZoomFactor = ZoomFactor / ZoomFactorStep;			
		}


		private void CtrlSercosVisu_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Delta < 0)
				ZoomFactor = ZoomFactor / ZoomFactorStep;			
			else
				ZoomFactor = ZoomFactor * ZoomFactorStep;

			int moveX=0,moveY=0;

			// Growth of the pointer's offset from the zoom change. Example: e.X = 200, zoom from 1
			// to 1.05 gives moveX = 10, and scrolling by that amount keeps the point under the
			// pointer roughly in place.
			moveX = (int)((e.X*ZoomFactor) - (e.X*lastZoomFactor));
			moveY = (int)((e.Y*ZoomFactor) - (e.Y*lastZoomFactor));

			// AutoScrollPosition reads back as negative values but is set with positive ones, so
			// Math.Abs turns it into a settable position.
			Point currAutoPos = new Point(Math.Abs(panDrawFrame.AutoScrollPosition.X)+ moveX, Math.Abs(panDrawFrame.AutoScrollPosition.Y)+ moveY);
			panDrawFrame.AutoScrollPosition = currAutoPos;
			
			lastZoomFactor = ZoomFactor;
		}

		private string CheckHelpButtonsHit(MouseEventArgs e)
		{
			// if a help button (one of the little circles with a question mark)
			// was clicked return the help topic id of the device
			IDictionaryEnumerator rit;
			rit = panDrawContent.HelpRectangles.GetEnumerator ();

			while (rit.MoveNext()) 
			{
				// Help rectangles are in unzoomed coordinates and their edges count as hits; the
				// first matching rectangle wins.
				SercosPanel.HelpRectangle r = (SercosPanel.HelpRectangle)rit.Value;
				if((conv2Original(e.X) >= r.Rect.X) && (conv2Original(e.X) <= r.Rect.X + r.Rect.Width)
					&& (conv2Original(e.Y) >= r.Rect.Y) &&  (conv2Original(e.Y) <= r.Rect.Y + r.Rect.Height))
				{
					return r.HelpTopicId;
				}
			}
			return null;
		}
		private void panDrawContent_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{			
			string strHelp=null; // if a help button was clicked
			strHelp = CheckHelpButtonsHit(e);
			// A help-button hit takes priority over everything else: the topic is stored first so
			// ShowHelpEvent handlers can read it from NamedHelpTopic.
			if(strHelp != null) // a help button was clicked
			{
				namedHelpTopic = strHelp;
				if (ShowHelpEvent != null)
					ShowHelpEvent(this,EventArgs.Empty);
				return;
			}

			if(!isPanMode)
			{
				this.panDrawContent.Cursor = Cursors.Default;
				this.panDrawFrame.Cursor = Cursors.Default;
			}

			// Repaints only the 6×6 area around the pan origin.
			panDrawContent.Invalidate(new Rectangle(panOriginPoint.X-3, panOriginPoint.Y-3, 6,6));
		}

		private void graphInfo_PaintComponents(object sender, PaintComponentsEventArgs e)
		{
			panDrawContent.Invalidate();
		}

		private void graphInfo_ResizePane(object sender, ResizePaneEventArgs e)
		{
			ExpandDrawContent(e.AdditionalWidth,e.AdditionalHeight);
		}

		private void panDrawContent_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			if(!zoomRectangle.IsEmpty && zoomingRectangle)
			{
				using(Pen p = new Pen(System.Drawing.Color.Blue,2f))
				{
					// Drawn before the scale transform, so the rectangle is in zoomed screen
					// pixels.
					g.DrawRectangle(p,zoomRectangle);
				}
			}
			// Components are painted under the zoom scale, so graphInfo can draw in unzoomed
			// coordinates; the second call undoes the scale.
			g.ScaleTransform(zoomFactor,zoomFactor);
			graphInfo.PaintAllComponents(g);			
			g.ScaleTransform(1/zoomFactor ,1/zoomFactor);						
		}
	
		private void goToLogAdr_Click(object sender, System.EventArgs e)
		{
			if(selectedComponent != null && (selectedComponent is Device))
			{
				// The event is raised only for a selected Device with a logical address above
				// zero.
				if(((Device)selectedComponent).LogAdr > 0)
				{
					GotoLogAdrEventArgs e1 = new GotoLogAdrEventArgs();
					e1.LogAdr = ((Device)selectedComponent).LogAdr;
					e1.LogAdrString = ((Device)selectedComponent).LogAdrString;
					if (GotoLogAdr != null)
						GotoLogAdr(this,e1);
				}
			}
		}

		private void goToDiagCodeInHelp_Click(object sender, System.EventArgs e)
		{
			if(selectedComponent != null && (selectedComponent is Device))
			{
				if(((Device)selectedComponent).LogAdr > 0)
				{
					GotoDiagCodeHelpEventArgs e1 = new GotoDiagCodeHelpEventArgs();
					e1.DiagCode = ((Device)selectedComponent).DiagCode;
					if(GotoDiagCodeHelp != null)
						GotoDiagCodeHelp(this,e1);
				}
			}
		}

		private void mDelete_Click(object sender, System.EventArgs e)
		{
			if(selectedComponent != null)
				graphInfo.RemoveComponent(selectedComponent);
		}

		private void addParameter_Click(object sender, System.EventArgs e)
		{
		}

		public void saveDevices_Click(object sender, System.EventArgs e)
		{			
			graphInfo.SerializeDevices();
		}

		public void loadDevices_Click(object sender, System.EventArgs e)
		{
			ArrayList al = graphInfo.DeserializeDevices();
			graphInfo.LoadDeserializedComponents(al);
			// After loading, the zoom is refit so the whole loaded set is visible.
			FitContentToScreen();
			panDrawContent.Invalidate();
		}
		#endregion

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panDrawFrame = new System.Windows.Forms.Panel();
			this.panDrawContent = new PDI_SercosVisu.SercosVisu.SercosPanel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.mDelete = new System.Windows.Forms.MenuItem();
			this.goToLogAdr = new System.Windows.Forms.MenuItem();
			this.addParameter = new System.Windows.Forms.MenuItem();
			this.loadDevices = new System.Windows.Forms.MenuItem();
			this.saveDevices = new System.Windows.Forms.MenuItem();
			this.mnuItemGoToDiagHelpSeparator = new System.Windows.Forms.MenuItem();
			this.goToDiagCodeInHelp = new System.Windows.Forms.MenuItem();
			this.panDrawFrame.SuspendLayout();
			this.SuspendLayout();
			// 
			// panDrawFrame
			// 
			this.panDrawFrame.AutoScroll = true;
			this.panDrawFrame.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
			this.panDrawFrame.Controls.Add(this.panDrawContent);
			this.panDrawFrame.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panDrawFrame.Location = new System.Drawing.Point(0, 0);
			this.panDrawFrame.Name = "panDrawFrame";
			this.panDrawFrame.Size = new System.Drawing.Size(704, 360);
			this.panDrawFrame.TabIndex = 0;
			this.panDrawFrame.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panDrawContent_MouseUp);
			this.panDrawFrame.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panDrawContent_MouseMove);
			this.panDrawFrame.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panDrawContent_MouseDown);
			// 
			// panDrawContent
			// 
			this.panDrawContent.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
			this.panDrawContent.Location = new System.Drawing.Point(0, 0);
			this.panDrawContent.Name = "panDrawContent";
			this.panDrawContent.Size = new System.Drawing.Size(248, 152);
			this.panDrawContent.TabIndex = 0;
			this.panDrawContent.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panDrawContent_MouseUp);
			this.panDrawContent.Paint += new System.Windows.Forms.PaintEventHandler(this.panDrawContent_Paint);
			this.panDrawContent.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panDrawContent_MouseMove);
			this.panDrawContent.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panDrawContent_MouseDown);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mDelete,
            this.goToLogAdr,
            this.addParameter,
            this.loadDevices,
            this.saveDevices,
            this.mnuItemGoToDiagHelpSeparator,
            this.goToDiagCodeInHelp});
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// mDelete
			// 
			this.mDelete.Index = 0;
			this.mDelete.Text = "Löschen";
			this.mDelete.Click += new System.EventHandler(this.mDelete_Click);
			// 
			// goToLogAdr
			// 
			this.goToLogAdr.Index = 1;
			this.goToLogAdr.Text = "Gehe zu LogAdr";
			this.goToLogAdr.Click += new System.EventHandler(this.goToLogAdr_Click);
			// 
			// addParameter
			// 
			this.addParameter.Index = 2;
			this.addParameter.Text = "Add Parameter";
			this.addParameter.Click += new System.EventHandler(this.addParameter_Click);
			// 
			// loadDevices
			// 
			this.loadDevices.Index = 3;
			this.loadDevices.Text = "Load";
			this.loadDevices.Click += new System.EventHandler(this.loadDevices_Click);
			// 
			// saveDevices
			// 
			this.saveDevices.Index = 4;
			this.saveDevices.Text = "Save";
			this.saveDevices.Click += new System.EventHandler(this.saveDevices_Click);
			// 
			// mnuItemGoToDiagHelpSeparator
			// 
			this.mnuItemGoToDiagHelpSeparator.Index = 5;
			this.mnuItemGoToDiagHelpSeparator.Text = "-";
			// 
			// goToDiagCodeInHelp
			// 
			this.goToDiagCodeInHelp.Index = 6;
			this.goToDiagCodeInHelp.Text = "Hilfe zu DiagCode";
			this.goToDiagCodeInHelp.Click += new System.EventHandler(this.goToDiagCodeInHelp_Click);
			// 
			// CtrlSercosVisu
			// 
			this.Controls.Add(this.panDrawFrame);
			this.Name = "CtrlSercosVisu";
			this.Size = new System.Drawing.Size(704, 360);
			this.panDrawFrame.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			try
			{
				// If the selection is null or not a Device, the cast throws, the catch logs it,
				// and the two items keep their earlier visibility.
				bool visibility = (((Device)selectedComponent).DiagCode != 0);
				goToDiagCodeInHelp.Visible = visibility;
				mnuItemGoToDiagHelpSeparator.Visible = visibility;
			}
			catch(Exception e1)
			{
				ErrorLog.WriteDebug(e1, "contextMenu1_Popup");
			}
		}
	}
	public partial class ComponentSelectedEventArgs : EventArgs
	{		
		/// <summary>
		/// Carries the newly selected component, or null when a click hit nothing.
		/// </summary>
		private SercosVisuComponent comp;

		public ComponentSelectedEventArgs()
		{
		}
		public SercosVisuComponent SelectedComponent
		{
			get
			{
				return comp;
			}
			set
			{
				comp = value;
			}
		}
	}
	/// <summary>
	/// Carries the zoom factor after clamping.
	/// </summary>
	public class ZoomFactorChangedEventArgs : EventArgs
	{		
		private float zoomFactor;

		public ZoomFactorChangedEventArgs()
		{
		}
		public float ZoomFactor
		{
			get
			{
				return zoomFactor;
			}
			set
			{
				zoomFactor = value;
			}
		}
	}
	/// <summary>
	/// Carries the diagnostic code of the selected Device.
	/// </summary>
	public class GotoDiagCodeHelpEventArgs : EventArgs
	{		
		private int diagCode;

		public GotoDiagCodeHelpEventArgs()
		{
		}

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
	}
	/// <summary>
	/// Carries the selected Device's logical address as a number and as text.
	/// </summary>
	public class GotoLogAdrEventArgs : EventArgs
	{		
		private uint logAdr;
		private string logAdrString;

		public GotoLogAdrEventArgs()
		{
			
		}

		public uint LogAdr
		{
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
			set
			{
				logAdrString = value;
			}
		}
	}
}
