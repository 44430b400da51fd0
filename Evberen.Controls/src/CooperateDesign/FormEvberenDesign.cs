/*
 * Base window that draws a branded frame around derived forms: a header band built from several
 * panels with a logo, a title and a language picker, an optional status bar, and a row of buttons
 * at the bottom right. CalcPanels works out the header and status bar geometry from the client
 * size and from which panels are visible. RecalcPosition places the registered buttons from right
 * to left. Both run on load, and the visibility and width setters run them again; CalcPanels also
 * runs on every resize. A help request builds a language-specific .chm path, offers it to
 * HelpRequestedExt subscribers first, and otherwise opens it through HtmlHelp. On load the window
 * position is read from the user settings file, and on dispose it is written back when
 * SaveWindowPosition is set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.IO;

using Evberen.Utility;
using Evberen.Utility.Misc;
using Evberen.Utility.Help;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Settings;

using Evberen.Controls.Elements;
using Evberen.Controls.Forms;
using Evberen.Controls.MultiLanguage;

namespace Evberen.Controls.CooperateDesign
{
	public class FormEvberenDesign : System.Windows.Forms.Form
	{
		#region Controls
		private XPButton btnHelpDefault;			// "Help" button, see to AddButton
		private XPButton btnInfoDefault;			// "Info" button, see to AddButton

		/// <summary>
		/// Added to the system menu after a separator; its click opens the same about box as the
		/// Info button, and its text is reloaded when the language changes.
		/// </summary>
		protected EvberenSystemMenuItem menuAbout;

		protected System.Windows.Forms.Panel panelHeadline;
		protected System.Windows.Forms.Panel panelStatusbar;
		private System.Windows.Forms.Panel panelStatusbarBlue;
		private System.Windows.Forms.Panel panelLanguageSelect;
		private System.Windows.Forms.PictureBox picLogo;
		private System.Windows.Forms.PictureBox picClaim;
		private System.Windows.Forms.Panel panelStatusGray;
		private System.Windows.Forms.PictureBox picHeadLineImage;
		private System.Windows.Forms.Label lblHeadLineText;
		private System.Windows.Forms.Panel panelHeadOL;
		private System.Windows.Forms.Panel panelHeadOR;
		private System.Windows.Forms.Panel panelHeadUR;
		private System.Windows.Forms.Panel panelHeadUL;
		/// <summary>
		/// The language picker sits in panelLanguageSelect, whose width CalcPanels subtracts from
		/// the title panel only while that panel is visible.
		/// </summary>
		private MultiLanguageSelect mlSelectLanguage1;
		private System.Windows.Forms.PictureBox picRedBox;
		#endregion

		/// <summary>
		/// Backing delegate for the HelpRequestedExt event; null while nobody subscribes, in which
		/// case help falls back to HtmlHelp directly.
		/// </summary>
		private HelpHandlerExt helpRequestedExt;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Container-Menü
		/// </summary>
		protected EvberenSystemMenu systemMenu = null;
		/// <summary>
		/// Tooltip-Objekt
		/// </summary>
		protected ToolTip toolTip = null;
		/// <summary>
		/// Tooltip-Objekt for bookmarks
		/// </summary>
		protected ToolTip bookmarkToolTip = null;
		/// <summary>
		/// True places the status bar above the button row, so the buttons sit at the bottom edge;
		/// false keeps the status bar at the bottom and lifts the buttons by its height while it is
		/// visible.
		/// </summary>
		private bool statusAboveButtons = true;
		/// <summary>
		/// Buttonliste mit Help und Info-Button
		/// </summary>
		private ArrayList buttonList = new ArrayList();
		private ArrayList languages = new ArrayList();
		/// <summary>
		/// Exakte Höhe (bleibt beim Resizen des Hauptformulars erhalten)
		/// </summary>
		protected int usabeleHeight = 0;

		private System.Windows.Forms.PictureBox picBookmarks;
		private System.Windows.Forms.Label lblSubHeadlineText;



		#region Some useful public members
		/// <summary>
		/// Directory searched for .chm files; null makes OnHelpEventHandler use the Help folder
		/// under the application's startup path.
		/// </summary>
		public static string HelpPath = null;

		public FormEvberenDesign()
		{
			InitializeComponent();

			lblSubHeadlineText.Text= "";

			InitializeSystemMenu();
			
			// Index 0 is laid out at the far right, so Help ends up right of Info; both start
			// hidden and take no room in the row until shown.
			buttonList.Add(this.btnHelpDefault);
			buttonList.Add(this.btnInfoDefault);

			this.bookmarkToolTip = CreateDefaultToolTip();
			this.bookmarkToolTip.SetToolTip(this.picBookmarks, "Bookmarks");
		}

		/// <summary>
		/// Button in die Button-Liste einfügen
		/// </summary>
		/// <param name="button">Button-Objekt</param>
		/// <returns>Index des eingefügeten Buttons</returns>
		public int AddButton(object button)
		{
			try 
			{
				((Control)button).Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
				// Mono's anchor layout does not move a hidden button, so the row is placed again
				// when one is shown or hidden.
				((Control)button).VisibleChanged += new EventHandler(Button_VisibleChanged);
			} 
			catch(Exception){}
			// Objects that are not Controls still enter the list; RecalcPosition skips them
			// through its catch, so they never move and never shift other buttons.
			int ret = buttonList.Add(button);
			RecalcPosition();
			return ret;
		}

		/// <summary>
		/// Prüft ob ein Button bereits registriert ist
		/// </summary>
		/// <param name="button">zu prüfender Button</param>
		/// <returns>true, wenn der Button in der Buttonliste enthalten ist</returns>
		public bool ContainsButton(object button)
		{
			return this.buttonList.Contains(button);
		}

		/// <summary>
		/// Button an bestimmter Stelle in die Button-Liste einfügen
		/// </summary>
		/// <param name="index">gewünschte Indexposition</param>
		/// <param name="button">Button-Objekt</param>
		public void InsertButton(int index, object button)
		{
			try 
			{
				((Control)button).Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
				((Control)button).VisibleChanged += new EventHandler(Button_VisibleChanged);
			} 
			catch(Exception){}

			this.buttonList.Insert(index, button);
			// Unlike AddButton, this also relays out the panels before placing the buttons.
			CalcPanels();
			RecalcPosition();
		}

		/// <summary>
		/// Button aus der Buttonliste entfernen
		/// </summary>
		/// <param name="button">zu entfernender Button</param>
		public void RemoveButton(object button)
		{
			buttonList.Remove(button);
			RecalcPosition();
		}

		/// <summary>
		/// Button an gegebener Stelle aus der Buttonliste entfernen
		/// </summary>
		/// <param name="index">zu löschende Indexposition</param>
		public void RemoveAtButton(int index)
		{
			buttonList.RemoveAt(index);
			RecalcPosition();
		}

		/// <summary>
		/// Hooked on every added or inserted Control so that showing or hiding one closes or
		/// reopens its gap in the row.
		/// </summary>
		private void Button_VisibleChanged(object sender, EventArgs e)
		{
			RecalcPosition();
		}

		/// <summary>
		/// Platziert alle Buttons der Buttonliste am unteren rechten Fensterrand
		/// </summary>
		private void RecalcPosition()
		{
			for(int i = 0; i < buttonList.Count; i++)
				try 
				{
					Control con = (Control)buttonList[i];
					// Example with the designer sizes 776x590 and a 23 px high button: 590 - 16 -
					// 23 = 551, with nothing subtracted while statusAboveButtons is true.
					int yPos = this.ClientSize.Height - 16 - con.Size.Height - (!this.statusAboveButtons && this.panelStatusbar.Visible ? this.panelStatusbar.Height : 0);
					int xPos = 0;
					// Only visible buttons earlier in the list push this one left, by their width
					// plus an 8 px gap. Hidden ones are still given a location but take no space.
					for(int j = 0;j < i; j++)
					{
						Control conCalc = (Control)buttonList[j];
						if (conCalc.Visible)
							xPos += 8 + conCalc.Size.Width;
					}				
					// With Help (80 px) and Info (80 px) both visible: Help x = 776 - 16 - 80 - 0
					// = 680, Info x = 776 - 16 - 80 - 88 = 592.
					con.Location = new Point(this.ClientSize.Width - 16 - con.Width - xPos, yPos);
				} 
				catch(Exception){}
		}
		#endregion

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// Writes the window position while the form still has its bounds, after the child
				// components are released.
				SaveSettings();
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormEvberenDesign));
			btnHelpDefault = new Evberen.Controls.Elements.XPButton();
			btnInfoDefault = new Evberen.Controls.Elements.XPButton();
			panelHeadline = new System.Windows.Forms.Panel();
			panelHeadOL = new System.Windows.Forms.Panel();
			panelLanguageSelect = new System.Windows.Forms.Panel();
			mlSelectLanguage1 = new Evberen.Controls.MultiLanguage.MultiLanguageSelect();
			panelHeadOR = new System.Windows.Forms.Panel();
			lblHeadLineText = new System.Windows.Forms.Label();
			picHeadLineImage = new System.Windows.Forms.PictureBox();
			picLogo = new System.Windows.Forms.PictureBox();
			panelHeadUR = new System.Windows.Forms.Panel();
			picBookmarks = new System.Windows.Forms.PictureBox();
			picRedBox = new System.Windows.Forms.PictureBox();
			lblSubHeadlineText = new System.Windows.Forms.Label();
			panelHeadUL = new System.Windows.Forms.Panel();
			panelStatusbar = new System.Windows.Forms.Panel();
			panelStatusGray = new System.Windows.Forms.Panel();
			picClaim = new System.Windows.Forms.PictureBox();
			panelStatusbarBlue = new System.Windows.Forms.Panel();
			panelHeadline.SuspendLayout();
			panelLanguageSelect.SuspendLayout();
			panelHeadOR.SuspendLayout();
			panelHeadUR.SuspendLayout();
			panelStatusbar.SuspendLayout();
			panelStatusGray.SuspendLayout();
			SuspendLayout();
			// 
			// btnHelpDefault
			// 
			btnHelpDefault.AdjustImageLocation = new System.Drawing.Point(0, 0);
			btnHelpDefault.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			btnHelpDefault.Location = new System.Drawing.Point(680, 552);
			btnHelpDefault.Name = "btnHelpDefault";
			btnHelpDefault.Size = new System.Drawing.Size(80, 23);
			btnHelpDefault.TabIndex = 0;
			btnHelpDefault.Text = "Help";
			btnHelpDefault.Visible = false;
			btnHelpDefault.Click += new System.EventHandler(btnHelpDefault_Click);
			// 
			// btnInfoDefault
			// 
			btnInfoDefault.AdjustImageLocation = new System.Drawing.Point(0, 0);
			btnInfoDefault.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			btnInfoDefault.Location = new System.Drawing.Point(592, 552);
			btnInfoDefault.Name = "btnInfoDefault";
			btnInfoDefault.Size = new System.Drawing.Size(80, 23);
			btnInfoDefault.TabIndex = 1;
			btnInfoDefault.Text = "Info";
			btnInfoDefault.Visible = false;
			btnInfoDefault.Click += new System.EventHandler(btnInfoDefault_Click);
			// 
			// panelHeadline
			// 
			panelHeadline.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			panelHeadline.BackColor = System.Drawing.Color.Transparent;
			panelHeadline.Controls.Add(panelHeadOL);
			panelHeadline.Controls.Add(panelLanguageSelect);
			panelHeadline.Controls.Add(panelHeadOR);
			panelHeadline.Controls.Add(panelHeadUR);
			panelHeadline.Controls.Add(panelHeadUL);
			panelHeadline.Location = new System.Drawing.Point(0, 0);
			panelHeadline.Name = "panelHeadline";
			panelHeadline.Size = new System.Drawing.Size(776, 88);
			panelHeadline.TabIndex = 32;
			panelHeadline.Visible = false;
			// 
			// panelHeadOL
			// 
			panelHeadOL.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(109)), ((System.Byte)(174)));
			panelHeadOL.Location = new System.Drawing.Point(0, 0);
			panelHeadOL.Name = "panelHeadOL";
			panelHeadOL.Size = new System.Drawing.Size(168, 64);
			panelHeadOL.TabIndex = 40;
			// 
			// panelLanguageSelect
			// 
			panelLanguageSelect.BackColor = System.Drawing.Color.White;
			panelLanguageSelect.Controls.Add(mlSelectLanguage1);
			panelLanguageSelect.Location = new System.Drawing.Point(648, 0);
			panelLanguageSelect.Name = "panelLanguageSelect";
			panelLanguageSelect.Size = new System.Drawing.Size(128, 64);
			panelLanguageSelect.TabIndex = 41;
			// 
			// mlSelectLanguage1
			// 
			mlSelectLanguage1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			mlSelectLanguage1.Location = new System.Drawing.Point(8, 16);
			mlSelectLanguage1.Name = "mlSelectLanguage1";
			mlSelectLanguage1.Size = new System.Drawing.Size(112, 40);
			mlSelectLanguage1.TabIndex = 0;
			// 
			// panelHeadOR
			// 
			panelHeadOR.BackColor = System.Drawing.Color.White;
			panelHeadOR.Controls.Add(lblHeadLineText);
			panelHeadOR.Controls.Add(picHeadLineImage);
			panelHeadOR.Controls.Add(picLogo);
			panelHeadOR.Location = new System.Drawing.Point(168, 0);
			panelHeadOR.Name = "panelHeadOR";
			panelHeadOR.Size = new System.Drawing.Size(480, 64);
			panelHeadOR.TabIndex = 42;
			// 
			// lblHeadLineText
			// 
			lblHeadLineText.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			lblHeadLineText.BackColor = System.Drawing.Color.Transparent;
			lblHeadLineText.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			lblHeadLineText.Location = new System.Drawing.Point(120, 8);
			lblHeadLineText.Name = "lblHeadLineText";
			lblHeadLineText.Size = new System.Drawing.Size(360, 48);
			lblHeadLineText.TabIndex = 40;
			lblHeadLineText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// picHeadLineImage
			// 
			picHeadLineImage.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			picHeadLineImage.BackColor = System.Drawing.Color.Transparent;
			picHeadLineImage.Location = new System.Drawing.Point(120, 8);
			picHeadLineImage.Name = "picHeadLineImage";
			picHeadLineImage.Size = new System.Drawing.Size(360, 48);
			picHeadLineImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			picHeadLineImage.TabIndex = 39;
			picHeadLineImage.TabStop = false;
			// 
			// picLogo
			// 
			picLogo.Image = ((System.Drawing.Image)(resources.GetObject("picLogo.Image")));
			picLogo.Location = new System.Drawing.Point(16, 8);
			picLogo.Name = "picLogo";
			picLogo.Size = new System.Drawing.Size(88, 48);
			picLogo.TabIndex = 38;
			picLogo.TabStop = false;
			// 
			// panelHeadUR
			// 
			panelHeadUR.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(109)), ((System.Byte)(174)));
			panelHeadUR.Controls.Add(picBookmarks);
			panelHeadUR.Controls.Add(picRedBox);
			panelHeadUR.Controls.Add(lblSubHeadlineText);
			panelHeadUR.Location = new System.Drawing.Point(168, 64);
			panelHeadUR.Name = "panelHeadUR";
			panelHeadUR.Size = new System.Drawing.Size(608, 24);
			panelHeadUR.TabIndex = 41;
			// 
			// picBookmarks
			// 
			picBookmarks.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			picBookmarks.Image = ((System.Drawing.Image)(resources.GetObject("picBookmarks.Image")));
			picBookmarks.Location = new System.Drawing.Point(576, 4);
			picBookmarks.Name = "picBookmarks";
			picBookmarks.Size = new System.Drawing.Size(16, 16);
			picBookmarks.TabIndex = 2;
			picBookmarks.TabStop = false;
			picBookmarks.Click += new System.EventHandler(this.picBookmarks_Click);
			// 
			// picRedBox
			// 
			picRedBox.Image = ((System.Drawing.Image)(resources.GetObject("picRedBox.Image")));
			picRedBox.Location = new System.Drawing.Point(16, 8);
			picRedBox.Name = "picRedBox";
			picRedBox.Size = new System.Drawing.Size(8, 8);
			picRedBox.TabIndex = 1;
			picRedBox.TabStop = false;
			// 
			// lblSubHeadlineText
			// 
			lblSubHeadlineText.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			lblSubHeadlineText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			lblSubHeadlineText.ForeColor = System.Drawing.Color.White;
			lblSubHeadlineText.Location = new System.Drawing.Point(32, 0);
			lblSubHeadlineText.Name = "lblSubHeadlineText";
			lblSubHeadlineText.Size = new System.Drawing.Size(528, 24);
			lblSubHeadlineText.TabIndex = 0;
			lblSubHeadlineText.Text = "TestText";
			lblSubHeadlineText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelHeadUL
			// 
			panelHeadUL.BackColor = System.Drawing.Color.White;
			panelHeadUL.Location = new System.Drawing.Point(0, 64);
			panelHeadUL.Name = "panelHeadUL";
			panelHeadUL.Size = new System.Drawing.Size(168, 24);
			panelHeadUL.TabIndex = 43;
			// 
			// panelStatusbar
			// 
			panelStatusbar.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			panelStatusbar.Controls.Add(panelStatusGray);
			panelStatusbar.Controls.Add(panelStatusbarBlue);
			panelStatusbar.Location = new System.Drawing.Point(0, 512);
			panelStatusbar.Name = "panelStatusbar";
			panelStatusbar.Size = new System.Drawing.Size(928, 24);
			panelStatusbar.TabIndex = 33;
			panelStatusbar.Visible = false;
			// 
			// panelStatusGray
			// 
			panelStatusGray.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			panelStatusGray.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
			panelStatusGray.Controls.Add(picClaim);
			panelStatusGray.Location = new System.Drawing.Point(168, 0);
			panelStatusGray.Name = "panelStatusGray";
			panelStatusGray.Size = new System.Drawing.Size(608, 24);
			panelStatusGray.TabIndex = 2;
			// 
			// picClaim
			// 
			picClaim.Anchor = System.Windows.Forms.AnchorStyles.Left;
			picClaim.BackColor = System.Drawing.Color.Transparent;
			picClaim.Image = null;
			picClaim.Location = new System.Drawing.Point(16, 4);
			picClaim.Name = "picClaim";
			picClaim.Size = new System.Drawing.Size(200, 16);
			picClaim.TabIndex = 1;
			picClaim.TabStop = false;
			// 
			// panelStatusbarBlue
			// 
			panelStatusbarBlue.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			panelStatusbarBlue.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(109)), ((System.Byte)(174)));
			panelStatusbarBlue.Location = new System.Drawing.Point(0, 0);
			panelStatusbarBlue.Name = "panelStatusbarBlue";
			panelStatusbarBlue.Size = new System.Drawing.Size(168, 24);
			panelStatusbarBlue.TabIndex = 0;
			// 
			// FormEvberenDesign
			// 
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(776, 590);
			Controls.Add(panelStatusbar);
			Controls.Add(panelHeadline);
			Controls.Add(btnInfoDefault);
			Controls.Add(btnHelpDefault);
			Name = "FormEvberenDesign";
			Text = "FormEvberenDesign";
			Load += new System.EventHandler(FormEvberenDesign_Load);
			panelHeadline.ResumeLayout(false);
			panelLanguageSelect.ResumeLayout(false);
			panelHeadOR.ResumeLayout(false);
			panelHeadUR.ResumeLayout(false);
			panelStatusbar.ResumeLayout(false);
			panelStatusGray.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		#region OnXXX-Handler
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);
		}
		#endregion
		private void InitializeSystemMenu()
		{
			// The system menu is tied to this form; the entries below are appended to it.
			this.systemMenu = new EvberenSystemMenu(this);

			EvberenSystemMenuItem separatorMenu = new EvberenSystemMenuItem("-", systemMenu);
			this.menuAbout = new EvberenSystemMenuItem(MultiLanguageManager.Instance.GetResourceString(typeof(EvberenSystemMenu), "menuAbout"), systemMenu);
			
			systemMenu.Add(separatorMenu);
			systemMenu.Add(menuAbout);
			menuAbout.Click += new EventHandler(btnInfoDefault_Click);

			this.toolTip = CreateDefaultToolTip();

			// The form's own F1 requests go to OnHelpEventHandler; other forms can be wired the
			// same way through this public method.
			AddHelpHandler(this);
			MultiLanguageManager.Instance.languageChanged += new EventHandler(OnLanguageChanged);
		}

		private void OnLanguageChanged(object sender, EventArgs e)
		{
			menuAbout.Text = MultiLanguageManager.Instance.GetResourceString(typeof(EvberenSystemMenu), "menuAbout");
		}

		
		private void FormEvberenDesign_Load(object sender, System.EventArgs e)
		{
			// Layout must be computed before the buttons are placed, because both read the client
			// size and the visibility flags. The stored position is applied afterwards, with 0, 0,
			// 800, 600 passed alongside the user file.
			CalcPanels();
			RecalcPosition();
			
			// Set Position from Settings
			Utility.Settings.SettingsManager.SetFormPositionFromSettings(Utility.Settings.SettingsManager.UserFile, this, 0, 0, 800, 600);
		}

		// Workaround for Positon Parent On Screen
		private void OnPositonWorkaround(object sender, EventArgs e)
		{
			// The five cases cover every FormStartPosition value. Each centers the form within the
			// screen bounds: a 1024x768 screen and an 800x600 form give (112, 84).
			switch(this.StartPosition)
			{
				case FormStartPosition.WindowsDefaultLocation:
				case FormStartPosition.CenterScreen:
				case FormStartPosition.Manual:
				case FormStartPosition.WindowsDefaultBounds:
				case FormStartPosition.CenterParent:
					Rectangle r = System.Windows.Forms.Screen.GetBounds(this);
					this.Location = new Point((r.Width - this.Width)/2, (r.Height - this.Height)/2);
					break;
			}
		}

		/// <summary>
		/// Aufruf der Hilfe
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnHelpDefault_Click(object sender, System.EventArgs e)
		{
			// Uses the current mouse position as the help location, so the Help button goes
			// through the same path as F1.
			this.OnHelpEventHandler(this, new HelpEventArgs(Cursor.Position));
		}

		/// <summary>
		/// Anzeige der Info-Box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnInfoDefault_Click(object sender, System.EventArgs e)
		{
			Forms.AboutBox aboutBox = new Forms.AboutBox(this.Text);
			// Derived forms supply extra text by overriding AdditionalAboutInfo; the base returns
			// an empty string.
			aboutBox.AdditionalInfo = this.AdditionalAboutInfo;
			aboutBox.ShowDialog(this);
		}

		/// <summary>
		/// Überschreibbarer zusätzlicher Info-Text in der Info-Box
		/// </summary>
		protected virtual string AdditionalAboutInfo
		{
			get {return "";}
		}

		/// <summary>
		/// Sichtbarkeit der Sprachenauswahl
		/// </summary>
		protected bool LanguageSelectVisable
		{
			get {return this.panelLanguageSelect.Visible;}
			set {this.panelLanguageSelect.Visible = value; CalcPanels();}
		}

		protected bool UseImage
		{
			get {return this.picHeadLineImage.Visible;}
			// The headline image and the headline text share one spot, so turning one on hides the
			// other.
			set {this.picHeadLineImage.Visible = value; this.lblHeadLineText.Visible = !value;}
		}
		
		protected string HeadlineText
		{
			get {return this.lblHeadLineText.Text;}
			// Sets the text through InvokeProvider rather than assigning it directly.
			set {Utility.Misc.InvokeProvider.SetTextControl(this.lblHeadLineText, value);}
		}

		protected System.Drawing.Image HeadlineImage
		{
			set {this.picHeadLineImage.Image = value;}
		}

		public int BluePanelWidth
		{
			get {return this.panelHeadOL.Width;}
			set 
			{
				// The two header strips and the status bar's blue strip share one width so that
				// they line up in a column; CalcPanels then moves the title, sub-headline and gray
				// status panels to start after it.
				this.panelHeadOL.Width = value;
				this.panelHeadUL.Width = value;
				this.panelStatusbarBlue.Width = value;
				CalcPanels();
			}
		}

		public bool BluePanelVisible
		{
			get {return this.panelHeadOL.Visible;}
			set 
			{
				this.panelHeadOL.Visible = value;
				this.panelHeadUL.Visible = value;
				this.panelStatusbarBlue.Visible = value;
				CalcPanels();
			}
		}

		
		/// <summary>
		/// Lays out the header and status bar from ClientSize and from the visibility of the blue
		/// and language panels. It also sets usabeleHeight, the vertical space left between them
		/// for derived forms.
		/// </summary>
		private void CalcPanels()
		{
			this.panelHeadline.Top = 0;
			this.panelHeadline.Left = 0;
			this.panelHeadline.Width = this.ClientSize.Width;
			
			// Align LEFT
			this.panelHeadOL.Left = 0;
			this.panelHeadUL.Left = 0;
			// Align CENTER
			this.panelHeadOR.Left = this.panelHeadOL.Visible ? this.panelHeadOL.Width : 0;
			// Example: 776 - 168 (blue strip visible) - 128 (language picker visible) = 480, so
			// the language panel then starts at 168 + 480 = 648.
			this.panelHeadOR.Width = this.panelHeadline.Width - (this.panelHeadOL.Visible ? this.panelHeadOL.Width : 0) - (this.panelLanguageSelect.Visible ? this.panelLanguageSelect.Width : 0);
			// The gray status area starts after the blue strip only when the upper blue panel is
			// visible, because all three strips are toggled together by BluePanelVisible.
			this.panelStatusGray.Left = this.panelHeadOL.Visible ? this.panelStatusbarBlue.Width : 0;
			this.panelStatusGray.Width = this.panelStatusbar.Width - (this.panelHeadOL.Visible ? this.panelStatusbarBlue.Width : 0);

			this.panelHeadUL.Left = this.panelHeadOL.Left;
			this.panelHeadUR.Left = this.panelHeadOL.Visible ? this.panelHeadOL.Width : 0;
			this.panelHeadUR.Width = this.panelHeadline.Width - (this.panelHeadOL.Visible ? this.panelHeadUL.Width : 0);
			
			// Align RIGHT
			this.panelLanguageSelect.Left = this.panelHeadOR.Left + this.panelHeadOR.Width;
			
			this.panelHeadOR.Height = 62;
			this.panelHeadOL.Height = this.panelHeadOR.Height;
			this.panelLanguageSelect.Height = this.panelHeadOR.Height;
			this.panelHeadUR.Height = 24;
			this.panelHeadUL.Height = this.panelHeadUL.Height;
			
			// Header height is the upper row (62) plus the lower panel's height; with the
			// designer's 24 px that is 86.
			this.panelHeadline.Height = this.panelHeadOL.Height + this.panelHeadUL.Height;
			
			this.panelHeadOR.Top = 0;
			this.panelHeadOL.Top = this.panelHeadOR.Top;
			this.panelLanguageSelect.Top = this.panelHeadOR.Top;
			this.panelLanguageSelect.Top = this.panelHeadOR.Top;
			this.panelHeadUL.Top = this.panelHeadOL.Top + this.panelHeadOL.Height;
			this.panelHeadUR.Top = this.panelHeadOR.Top + this.panelHeadOR.Height;
			
			// Example at 590 px: 590 - 24 - (16 + 23 + 16) = 511 while statusAboveButtons holds,
			// which leaves room for the button row beneath the status bar.
			this.panelStatusbar.Top = this.ClientSize.Height - this.panelStatusbar.Height - (this.statusAboveButtons ? 16 + this.btnHelpDefault.Size.Height + 16 : 0);
			// Subtracts 16 px of margin below the header and 16 px above the status bar: 511 - 86
			// - 32 = 393.
			this.usabeleHeight = this.panelStatusbar.Top - this.panelHeadline.Height - 16 - 16;
			
			this.panelStatusbar.Width = this.ClientSize.Width;
			
			// Logo
			this.picHeadLineImage.Left = this.picLogo.Left + this.picLogo.Width + 8;
			// The image and the label start 8 px after the logo: 16 + 88 + 8 = 112, with width 480
			// - 112 - 8 = 360.
			this.picHeadLineImage.Width = this.panelHeadOR.Width - this.picHeadLineImage.Left - 8;
			this.lblHeadLineText.Left = this.picLogo.Left + this.picLogo.Width + 8;
			this.lblHeadLineText.Width = this.panelHeadOR.Width - this.lblHeadLineText.Left - 8;

			// Bookmarks
			this.picBookmarks.Left = this.panelHeadUR.Width - 16 - this.picBookmarks.Width;
			// The sub-headline ends 16 px before the bookmarks icon: 608 - 16 - 16 - 16 - 32 = 528
			// for the designer widths.
			this.lblSubHeadlineText.Width = this.panelHeadUR.Width - 16 - this.picBookmarks.Width - 16 - this.lblSubHeadlineText.Left;
		}

		protected override void OnResize(EventArgs e)
		{
			// Each resize recomputes the panel layout; the buttons keep their places through their
			// Bottom|Right anchors.
			CalcPanels();
		}

		protected bool StatusbarVisible
		{
			get {return this.panelStatusbar.Visible;}
			set 
			{
				this.panelStatusbar.Visible = value;
				CalcPanels();
				RecalcPosition();
			}
		}

		protected bool HeadlineVisible
		{
			get {return this.panelHeadline.Visible;}
			set 
			{
				this.panelHeadline.Visible = value;
				CalcPanels();
				RecalcPosition();
			}
		}

		protected bool AboutButtonVisable
		{
			get {return this.btnInfoDefault.Visible;}
			set {this.btnInfoDefault.Visible = value; RecalcPosition();}
		}

		protected bool SubHeadlineVisable
		{
			get {return this.lblSubHeadlineText.Visible;}
			set {this.lblSubHeadlineText.Visible = value; this.picRedBox.Visible = value; RecalcPosition();}
		}

		protected bool BookmarksVisable
		{
			get {return this.picBookmarks.Visible;}
			set {this.picBookmarks.Visible = value; RecalcPosition();}
		}
		protected bool HelpButtonVisable
		{
			get {return this.btnHelpDefault.Visible;}
			set {this.btnHelpDefault.Visible = value; RecalcPosition();}
		}

		public string SubHeadlineText
		{
			get {return this.lblSubHeadlineText.Text;}
			set {this.lblSubHeadlineText.Text = value;}
		}

		
		#region Tooltips
		/// <summary>
		/// Standard-Tooltip-Objekt mit 5 Sekunden Anzeigezeit
		/// </summary>
		/// <returns></returns>
		public static ToolTip CreateDefaultToolTip()
		{
			// Tooltips stay up for 5000 ms, appear after 10 ms, reappear 500 ms after moving to
			// another control, and also show while the form is inactive.
			return CreateToolTip(5000, 10, 500, true);
		}

		public static ToolTip CreateToolTip(int autoPopDelay, int initialDelay, int reshowDelay, bool showAlways)
		{
			ToolTip tooltip = new ToolTip();
			tooltip.AutoPopDelay = autoPopDelay;
			tooltip.InitialDelay = initialDelay;
			tooltip.ReshowDelay = reshowDelay;
			tooltip.ShowAlways = showAlways;
			return tooltip;
		}
		#endregion

		#region Help
		public void AddHelpHandler(Form form)
		{
			form.HelpRequested += new HelpEventHandler(OnHelpEventHandler);
		}

		public void OnHelpEventHandler(object sender, HelpEventArgs hlpevent)
		{
			// Choose correct helpfile acc. to language
			string langName = MultiLanguageManager.Instance.Language.Name;
			string fileName = System.IO.Path.GetFileName(Application.ExecutablePath);
			// Takes the text before the first dot, so "My.App.exe" yields "My".
			string helpFile = fileName.Split('.')[0];
			
			string helpDir = HelpPath;
			if (helpDir == null)
				helpDir = Application.StartupPath + "\\Help";

			// An empty language name gives "App.chm"; otherwise, for example, "de" gives
			// "App.de.chm". If that file is missing, the next line falls back to the plain name.
			string languageFile = helpDir + "\\" + helpFile + (langName == ""? "" :"." + langName) + ".chm";
			
			if (!File.Exists(languageFile))
				languageFile = helpDir + "\\" + helpFile + ".chm";

			// Create Extended Event Arg
			HelpEventArgsExt helpEventArgsExt = new HelpEventArgsExt(hlpevent);
			helpEventArgsExt.Parent = this;
			helpEventArgsExt.URL = languageFile;

			// Subscribers can change the URL or the command, or set Handled to show help
			// themselves.
			if (helpRequestedExt != null)
				helpRequestedExt(this, helpEventArgsExt);
			
			// Fallback
			if (!helpEventArgsExt.Handled)
				this.OnHelpEventHandler(sender, helpEventArgsExt);

			// Always marked handled, so the request stops here whether or not a file could be
			// opened.
			hlpevent.Handled = true;
		}

		private void picBookmarks_Click(object sender, EventArgs e)
		{
			Forms.EvberenMessageBox.Show(this
				, MultiLanguageManager.Instance.GetResourceString(this, "msgb_bookmnotimpl_message")
				, MultiLanguageManager.Instance.GetResourceString(this, "msgb_bookmnotimpl_caption")
				, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public event HelpHandlerExt HelpRequestedExt 
		{
			// The add and remove accessors lock on this instance, so concurrent subscriptions do
			// not lose each other's delegates.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				helpRequestedExt = (HelpHandlerExt)Delegate.Combine(helpRequestedExt, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove 
			{
				helpRequestedExt = (HelpHandlerExt)Delegate.Remove(helpRequestedExt, value);
			}
		}

		public void OnHelpEventHandler(object sender, HelpEventArgsExt helpEventArgsExt)
		{
			try
			{
				// The final flag is true only when the subscribers left the parameters unchanged.
				HtmlHelp.ShowHelp(this, helpEventArgsExt.URL, helpEventArgsExt.Command, helpEventArgsExt.Param, helpEventArgsExt.Reference, !helpEventArgsExt.ParameterChanged);
			}
			catch
			{
				// Any failure while opening the help file is reported to the user in a localized
				// message box instead of being thrown.
				Forms.EvberenMessageBox.Show(this
					, MultiLanguageManager.Instance.GetResourceString(this, "msgb_couldnohelp_message")
					, MultiLanguageManager.Instance.GetResourceString(this, "msgb_couldnohelp_caption")
					, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		#endregion
		/// <summary>
		/// Saves some settings (user Settings) after Closed
		/// </summary>
		protected void SaveSettings()
		{
			// Window position
			if (SaveWindowPosition)
			{
				// Runs from Dispose through SaveSettings, so the stored position is the one the
				// window had when it was disposed.
				Utility.Settings.SettingsManager.SetSettingsFromFormPosition(Utility.Settings.SettingsManager.UserFile, this);
			}
		}

		/// <summary>
		/// Determines, if the window's position shall be stored and restored from the settings file.
		/// </summary>
		public bool SaveWindowPosition = false;
	}
}
