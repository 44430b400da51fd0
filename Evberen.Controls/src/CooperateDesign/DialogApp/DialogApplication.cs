/*
 * A WinForms user control that lays out a dialog frame in three stacked bands: a header with logo,
 * headline and language selector; a middle area split into a left menu panel and a right content
 * panel; and a bottom area with a status bar and a button bar. The visibility and width properties
 * write to the designer-built panels and then call UpdatePanelLocations, which recomputes every
 * dependent left edge, width and height from the current visibility of the top, left, bottom and
 * language panels. The main, navigator and button collections are created lazily and receive this
 * control. Through IEventPage it registers with the EventManager singleton only when
 * RegisterControlOnEventManager is called, and Dispose unregisters it. Its trigger methods then
 * forward page calls to its own C# events.
 */
using System;


using System.Windows.Forms;



using System.ComponentModel;

using System.Drawing;

using Evberen.Utility.Misc;

using Evberen.Utility.Events;

using Evberen.Utility.Logger;



namespace Evberen.Controls.CooperateDesign.DialogApp

{
	/// <summary>

	/// Dialog-Anwendung mit n Panels, wobei ein UserControll im mittleren, aktivierten Bereich aktiviert ist

	/// An den unteren Bereich werden ButtonsControlld eingehängt

	/// Der obere-Bereich wird genutzt, um die Daten der Maschine anzuzeigen.

	/// </summary>

	public class DialogApplication : System.Windows.Forms.UserControl, IEventPage

	{

		#region Controls

		private System.Windows.Forms.Label lblHeadLineText;

		/// <summary>
		/// Shares its bounds with lblHeadLineText; the HeadlineImage setter keeps exactly one of
		/// the two visible.
		/// </summary>
		private System.Windows.Forms.PictureBox picHeadLineImage;

		private System.Windows.Forms.PictureBox picLogo;

		private System.Windows.Forms.PictureBox picBookmarks;

		private System.Windows.Forms.PictureBox picRedBox;

		private System.Windows.Forms.Label lblSubHeadlineText;

		private System.Windows.Forms.PictureBox picClaim;

		private System.Windows.Forms.Panel panTop;

		private System.Windows.Forms.Panel panTopTopLeft;

		/// <summary>
		/// UpdatePanelLocations subtracts this panel's width from the headline panel only while it
		/// is visible.
		/// </summary>
		private System.Windows.Forms.Panel panTopTopRightLanguage;

		private System.Windows.Forms.Panel panTopTopRightHeadline;

		private System.Windows.Forms.Panel panTopBottomRight;

		private System.Windows.Forms.Panel panTopBottomLeft;

		private System.Windows.Forms.Panel panBottomLeft;

		private System.Windows.Forms.Panel panTopTopRight;

		private System.Windows.Forms.Panel panBottomStatusbar;

		private System.Windows.Forms.Panel panMiddleRight;

		private System.Windows.Forms.Panel panBottomButtonBar;

		private System.Windows.Forms.Panel panBottom;

		/// <summary>
		/// The width and visibility of this panel set the left column width of the header and
		/// status bar as well.
		/// </summary>
		private System.Windows.Forms.Panel panMiddleLeft;

		private System.Windows.Forms.Panel panBottomRight;

		private System.Windows.Forms.Panel panMiddle;

		private Evberen.Controls.MultiLanguage.MultiLanguageSelect multiLanguageSelect1;



		#endregion



		#region Properties

		/// <summary>

		/// Member

		/// </summary>

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Each of the three collection fields stays null until its property getter first creates
		/// it with this control as owner.
		/// </summary>
		private MainControllsCollection mainControllsCollection = null;

		private NavigatorControllsCollection navigatorControllsCollection = null;

		private ButtonsCollection buttonsCollection = null;

		/// <summary>
		/// The default 70x24 is only stored here; it reaches the buttons when the ButtonSizes
		/// setter calls ReorganizeButtons.
		/// </summary>
		private System.Drawing.Size buttonSizes = new Size(70,24);



		#endregion



		#region Initialisierung

		/// <summary>
		/// Nothing is registered with the EventManager here; registration happens only through
		/// RegisterControlOnEventManager.
		/// </summary>
		public DialogApplication()

		{

			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.

			InitializeComponent();

		}



		/// <summary>

		/// Die verwendeten Ressourcen bereinigen.

		/// </summary>

		protected override void Dispose( bool disposing )

		{

			// Unregistering runs on both the disposing and the finalizer path, and its try/catch
			// means an error is logged and disposal still reaches base.Dispose.
			try

			{

				UnRegisterControlOnEventManager();

			}

			catch(Exception ex)

			{

				ErrorLog.WriteError(ex, "UnRegisterError(Dispose) - CooperateDesign");

			}

			// Managed components are released only on an explicit Dispose, not from the finalizer.
			if( disposing )

			{

				if(components != null)

				{

					components.Dispose();

				}

			}

			base.Dispose( disposing );

		}



		/// <summary>

		/// Mit dem globalen EventManager dieses Control registrieren.

		/// </summary>

		public void RegisterControlOnEventManager(IEventPage basepage)

		{

			// Passes this control together with basepage to the singleton, and ParamPageEvent,
			// ShowPageEvent and the other IEventPage members become reachable from there.
			EventManager.Instance.RegisterPage(this, basepage);

		}



		/// <summary>

		/// Entfernt dieses Control vom EventManager

		/// </summary>

		public void UnRegisterControlOnEventManager()

		{

			// Called from Dispose, so it must tolerate being invoked for a page that was never
			// registered; any exception is caught there.
			EventManager.Instance.UnRegisterPage(this);

		}



		#region Vom Komponenten-Designer generierter Code

		/// <summary>

		/// Erforderliche Methode für die Designerunterstützung.

		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.

		/// </summary>

		private void InitializeComponent()

		{

			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DialogApplication));

			this.panTop = new System.Windows.Forms.Panel();

			this.panTopTopRight = new System.Windows.Forms.Panel();

			this.panTopTopRightHeadline = new System.Windows.Forms.Panel();

			this.picLogo = new System.Windows.Forms.PictureBox();

			this.picHeadLineImage = new System.Windows.Forms.PictureBox();

			this.lblHeadLineText = new System.Windows.Forms.Label();

			this.panTopTopRightLanguage = new System.Windows.Forms.Panel();

			this.multiLanguageSelect1 = new Evberen.Controls.MultiLanguage.MultiLanguageSelect();

			this.panTopTopLeft = new System.Windows.Forms.Panel();

			this.panTopBottomRight = new System.Windows.Forms.Panel();

			this.picBookmarks = new System.Windows.Forms.PictureBox();

			this.picRedBox = new System.Windows.Forms.PictureBox();

			this.lblSubHeadlineText = new System.Windows.Forms.Label();

			this.panTopBottomLeft = new System.Windows.Forms.Panel();

			this.panBottomStatusbar = new System.Windows.Forms.Panel();

			this.panBottomRight = new System.Windows.Forms.Panel();

			this.picClaim = new System.Windows.Forms.PictureBox();

			this.panBottomLeft = new System.Windows.Forms.Panel();

			this.panMiddleLeft = new System.Windows.Forms.Panel();

			this.panMiddleRight = new System.Windows.Forms.Panel();

			this.panBottom = new System.Windows.Forms.Panel();

			this.panBottomButtonBar = new System.Windows.Forms.Panel();

			this.panMiddle = new System.Windows.Forms.Panel();

			this.panTop.SuspendLayout();

			this.panTopTopRight.SuspendLayout();

			this.panTopTopRightHeadline.SuspendLayout();

			this.panTopTopRightLanguage.SuspendLayout();

			this.panTopBottomRight.SuspendLayout();

			this.panBottomStatusbar.SuspendLayout();

			this.panBottomRight.SuspendLayout();

			this.panBottom.SuspendLayout();

			this.panMiddle.SuspendLayout();

			this.SuspendLayout();

			// 

			// panTop

			// 

			this.panTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.panTop.BackColor = System.Drawing.Color.Transparent;

			this.panTop.Controls.Add(this.panTopTopRight);

			this.panTop.Controls.Add(this.panTopTopLeft);

			this.panTop.Controls.Add(this.panTopBottomRight);

			this.panTop.Controls.Add(this.panTopBottomLeft);

			this.panTop.Location = new System.Drawing.Point(0, 0);

			this.panTop.Name = "panTop";

			this.panTop.Size = new System.Drawing.Size(648, 88);

			this.panTop.TabIndex = 33;

			// 

			// panTopTopRight

			// 

			this.panTopTopRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.panTopTopRight.Controls.Add(this.panTopTopRightHeadline);

			this.panTopTopRight.Controls.Add(this.panTopTopRightLanguage);

			this.panTopTopRight.Location = new System.Drawing.Point(168, 0);

			this.panTopTopRight.Name = "panTopTopRight";

			this.panTopTopRight.Size = new System.Drawing.Size(480, 64);

			this.panTopTopRight.TabIndex = 44;

			// 

			// panTopTopRightHeadline

			// 

			this.panTopTopRightHeadline.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 

				| System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.panTopTopRightHeadline.BackColor = System.Drawing.Color.White;

			this.panTopTopRightHeadline.Controls.Add(this.picLogo);

			this.panTopTopRightHeadline.Controls.Add(this.picHeadLineImage);

			this.panTopTopRightHeadline.Controls.Add(this.lblHeadLineText);

			this.panTopTopRightHeadline.Location = new System.Drawing.Point(0, 0);

			this.panTopTopRightHeadline.Name = "panTopTopRightHeadline";

			this.panTopTopRightHeadline.Size = new System.Drawing.Size(352, 64);

			this.panTopTopRightHeadline.TabIndex = 42;

			// 

			// picLogo

			// 

			this.picLogo.Image = ((System.Drawing.Image)(resources.GetObject("picLogo.Image")));

			this.picLogo.Location = new System.Drawing.Point(16, 8);

			this.picLogo.Name = "picLogo";

			this.picLogo.Size = new System.Drawing.Size(88, 48);

			this.picLogo.TabIndex = 38;

			this.picLogo.TabStop = false;

			// 

			// picHeadLineImage

			// 

			this.picHeadLineImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 

				| System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.picHeadLineImage.BackColor = System.Drawing.Color.Transparent;

			this.picHeadLineImage.Location = new System.Drawing.Point(120, 8);

			this.picHeadLineImage.Name = "picHeadLineImage";

			this.picHeadLineImage.Size = new System.Drawing.Size(216, 48);

			this.picHeadLineImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;

			this.picHeadLineImage.TabIndex = 39;

			this.picHeadLineImage.TabStop = false;

			// 

			// lblHeadLineText

			// 

			this.lblHeadLineText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 

				| System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.lblHeadLineText.BackColor = System.Drawing.Color.Transparent;

			this.lblHeadLineText.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));

			this.lblHeadLineText.Location = new System.Drawing.Point(120, 8);

			this.lblHeadLineText.Name = "lblHeadLineText";

			this.lblHeadLineText.Size = new System.Drawing.Size(216, 48);

			this.lblHeadLineText.TabIndex = 40;

			this.lblHeadLineText.Text = "PacDrive™";

			this.lblHeadLineText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// 

			// panTopTopRightLanguage

			// 

			this.panTopTopRightLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.panTopTopRightLanguage.BackColor = System.Drawing.Color.White;

			this.panTopTopRightLanguage.Controls.Add(this.multiLanguageSelect1);

			this.panTopTopRightLanguage.Location = new System.Drawing.Point(352, 0);

			this.panTopTopRightLanguage.Name = "panTopTopRightLanguage";

			this.panTopTopRightLanguage.Size = new System.Drawing.Size(128, 64);

			this.panTopTopRightLanguage.TabIndex = 41;

			// 

			// multiLanguageSelect1

			// 

			this.multiLanguageSelect1.Location = new System.Drawing.Point(8, 12);

			this.multiLanguageSelect1.Name = "multiLanguageSelect1";

			this.multiLanguageSelect1.Size = new System.Drawing.Size(112, 40);

			this.multiLanguageSelect1.TabIndex = 0;

			// 

			// panTopTopLeft

			// 

			this.panTopTopLeft.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(109)), ((System.Byte)(174)));

			this.panTopTopLeft.Location = new System.Drawing.Point(0, 0);

			this.panTopTopLeft.Name = "panTopTopLeft";

			this.panTopTopLeft.Size = new System.Drawing.Size(168, 64);

			this.panTopTopLeft.TabIndex = 40;

			// 

			// panTopBottomRight

			// 

			this.panTopBottomRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 

				| System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.panTopBottomRight.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(109)), ((System.Byte)(174)));

			this.panTopBottomRight.Controls.Add(this.picBookmarks);

			this.panTopBottomRight.Controls.Add(this.picRedBox);

			this.panTopBottomRight.Controls.Add(this.lblSubHeadlineText);

			this.panTopBottomRight.Location = new System.Drawing.Point(168, 64);

			this.panTopBottomRight.Name = "panTopBottomRight";

			this.panTopBottomRight.Size = new System.Drawing.Size(480, 24);

			this.panTopBottomRight.TabIndex = 41;

			// 

			// picBookmarks

			// 

			this.picBookmarks.Anchor = System.Windows.Forms.AnchorStyles.Right;

			this.picBookmarks.Image = ((System.Drawing.Image)(resources.GetObject("picBookmarks.Image")));

			this.picBookmarks.Location = new System.Drawing.Point(448, 4);

			this.picBookmarks.Name = "picBookmarks";

			this.picBookmarks.Size = new System.Drawing.Size(16, 16);

			this.picBookmarks.TabIndex = 2;

			this.picBookmarks.TabStop = false;

			// 

			// picRedBox

			// 

			this.picRedBox.Anchor = System.Windows.Forms.AnchorStyles.Left;

			this.picRedBox.Image = ((System.Drawing.Image)(resources.GetObject("picRedBox.Image")));

			this.picRedBox.Location = new System.Drawing.Point(16, 8);

			this.picRedBox.Name = "picRedBox";

			this.picRedBox.Size = new System.Drawing.Size(8, 8);

			this.picRedBox.TabIndex = 1;

			this.picRedBox.TabStop = false;

			// 

			// lblSubHeadlineText

			// 

			this.lblSubHeadlineText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 

				| System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.lblSubHeadlineText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));

			this.lblSubHeadlineText.ForeColor = System.Drawing.Color.White;

			this.lblSubHeadlineText.Location = new System.Drawing.Point(32, 0);

			this.lblSubHeadlineText.Name = "lblSubHeadlineText";

			this.lblSubHeadlineText.Size = new System.Drawing.Size(400, 24);

			this.lblSubHeadlineText.TabIndex = 0;

			this.lblSubHeadlineText.Text = "SubHeadline";

			this.lblSubHeadlineText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// 

			// panTopBottomLeft

			// 

			this.panTopBottomLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top) 

				| System.Windows.Forms.AnchorStyles.Bottom));

			this.panTopBottomLeft.BackColor = System.Drawing.Color.White;

			this.panTopBottomLeft.Location = new System.Drawing.Point(0, 64);

			this.panTopBottomLeft.Name = "panTopBottomLeft";

			this.panTopBottomLeft.Size = new System.Drawing.Size(168, 24);

			this.panTopBottomLeft.TabIndex = 43;

			// 

			// panBottomStatusbar

			// 

			this.panBottomStatusbar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.panBottomStatusbar.Controls.Add(this.panBottomRight);

			this.panBottomStatusbar.Controls.Add(this.panBottomLeft);

			this.panBottomStatusbar.Location = new System.Drawing.Point(0, 0);

			this.panBottomStatusbar.Name = "panBottomStatusbar";

			this.panBottomStatusbar.Size = new System.Drawing.Size(648, 24);

			this.panBottomStatusbar.TabIndex = 34;

			// 

			// panBottomRight

			// 

			this.panBottomRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 

				| System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.panBottomRight.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));

			this.panBottomRight.Controls.Add(this.picClaim);

			this.panBottomRight.Location = new System.Drawing.Point(168, 0);

			this.panBottomRight.Name = "panBottomRight";

			this.panBottomRight.Size = new System.Drawing.Size(480, 24);

			this.panBottomRight.TabIndex = 2;

			// 

			// picClaim

			// 

			this.picClaim.Anchor = System.Windows.Forms.AnchorStyles.Left;

			this.picClaim.BackColor = System.Drawing.Color.Transparent;

			this.picClaim.Image = null;

			this.picClaim.Location = new System.Drawing.Point(16, 4);

			this.picClaim.Name = "picClaim";

			this.picClaim.Size = new System.Drawing.Size(200, 16);

			this.picClaim.TabIndex = 1;

			this.picClaim.TabStop = false;

			// 

			// panBottomLeft

			// 

			this.panBottomLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Bottom));

			this.panBottomLeft.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(109)), ((System.Byte)(174)));

			this.panBottomLeft.Location = new System.Drawing.Point(0, 0);

			this.panBottomLeft.Name = "panBottomLeft";

			this.panBottomLeft.Size = new System.Drawing.Size(168, 24);

			this.panBottomLeft.TabIndex = 0;

			// 

			// panMiddleLeft

			// 

			this.panMiddleLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Bottom));

			this.panMiddleLeft.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));

			this.panMiddleLeft.Location = new System.Drawing.Point(0, 0);

			this.panMiddleLeft.Name = "panMiddleLeft";

			this.panMiddleLeft.Size = new System.Drawing.Size(168, 280);

			this.panMiddleLeft.TabIndex = 35;

			// 

			// panMiddleRight

			// 

			this.panMiddleRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 

				| System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.panMiddleRight.BackColor = System.Drawing.Color.White;

			this.panMiddleRight.Location = new System.Drawing.Point(168, 0);

			this.panMiddleRight.Name = "panMiddleRight";

			this.panMiddleRight.Size = new System.Drawing.Size(480, 280);

			this.panMiddleRight.TabIndex = 36;

			// 

			// panBottom

			// 

			this.panBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.panBottom.BackColor = System.Drawing.Color.Transparent;

			this.panBottom.Controls.Add(this.panBottomButtonBar);

			this.panBottom.Controls.Add(this.panBottomStatusbar);

			this.panBottom.Location = new System.Drawing.Point(0, 368);

			this.panBottom.Name = "panBottom";

			this.panBottom.Size = new System.Drawing.Size(648, 80);

			this.panBottom.TabIndex = 37;

			// 

			// panBottomButtonBar

			// 

			this.panBottomButtonBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 

				| System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.panBottomButtonBar.Location = new System.Drawing.Point(0, 24);

			this.panBottomButtonBar.Name = "panBottomButtonBar";

			this.panBottomButtonBar.Size = new System.Drawing.Size(648, 56);

			this.panBottomButtonBar.TabIndex = 35;

			// 

			// panMiddle

			// 

			this.panMiddle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 

				| System.Windows.Forms.AnchorStyles.Left) 

				| System.Windows.Forms.AnchorStyles.Right));

			this.panMiddle.BackColor = System.Drawing.Color.Transparent;

			this.panMiddle.Controls.Add(this.panMiddleRight);

			this.panMiddle.Controls.Add(this.panMiddleLeft);

			this.panMiddle.Location = new System.Drawing.Point(0, 88);

			this.panMiddle.Name = "panMiddle";

			this.panMiddle.Size = new System.Drawing.Size(648, 280);

			this.panMiddle.TabIndex = 38;

			// 

			// DialogApplication

			// 

			this.BackColor = System.Drawing.Color.White;

			this.Controls.Add(this.panMiddle);

			this.Controls.Add(this.panBottom);

			this.Controls.Add(this.panTop);

			this.Name = "DialogApplication";

			this.Size = new System.Drawing.Size(648, 448);

			this.panTop.ResumeLayout(false);

			this.panTopTopRight.ResumeLayout(false);

			this.panTopTopRightHeadline.ResumeLayout(false);

			this.panTopTopRightLanguage.ResumeLayout(false);

			this.panTopBottomRight.ResumeLayout(false);

			this.panBottomStatusbar.ResumeLayout(false);

			this.panBottomRight.ResumeLayout(false);

			this.panBottom.ResumeLayout(false);

			this.panMiddle.ResumeLayout(false);

			this.ResumeLayout(false);



		}

		#endregion

		#endregion



		#region Properties

		

		/// <summary>

		/// Schaltet die ButtonBar visible/unvisible.

		/// </summary>

		[Browsable(true)]

		[DefaultValue(true)]

		[Category("Sichtbare Elemente"), Description("Schaltet die ButtonBar visible/unvisible.")]

		public bool PanelButtonBarVisible

		{

			get

			{

				return panBottomButtonBar.Visible;

			}

			set

			{

				panBottomButtonBar.Visible = value;

				// UpdatePanelLocations does not read this panel's visibility; the middle area's
				// height only changes when PanelBottomVisible changes.
				UpdatePanelLocations();

			}

		}



		/// <summary>

		/// Schaltet die Statusbar visible/unvisible.

		/// </summary>

		[Browsable(true)]

		[DefaultValue(true)]

		[Category("Sichtbare Elemente"), Description("Schaltet die Statusbar visible/unvisible.")]

		public bool PanelStatusBarVisible

		{

			get

			{

				return panBottomStatusbar.Visible;

			}

			set

			{

				panBottomStatusbar.Visible = value;

				// As with the button bar, the status bar's visibility is not used in the layout
				// calculation, so a gap is left inside panBottom.
				UpdatePanelLocations();

			}

		}



		/// <summary>

		/// Schaltet die Panel oben visible/unvisible.

		/// </summary>

		[Browsable(true)]

		[DefaultValue(true)]

		[Category("Sichtbare Elemente"), Description("Schaltet die Panel oben visible/unvisible.")]

		public bool PanelTopVisible

		{

			get

			{

				return panTop.Visible;

			}

			set

			{

				panTop.Visible = value;

				// With the header hidden, panMiddle moves to the top and grows by the header
				// height, 88 pixels at designer size.
				UpdatePanelLocations();

			}

		}



		/// <summary>

		/// Schaltet die Panel oben-rechts (Language) visible/unvisible.

		/// </summary>

		[Browsable(true)]

		[DefaultValue(true)]

		[Category("Sichtbare Elemente"), Description("Schaltet die Panel oben-rechts (Language) visible/unvisible.")]

		public bool PanelTopLanguageVisible

		{

			get

			{

				return panTopTopRightLanguage.Visible;

			}

			set

			{

				panTopTopRightLanguage.Visible = value;

				// Hiding the language panel lets the headline panel take the full top-right width,
				// for example 480 instead of 352.
				UpdatePanelLocations();

			}

		}



		/// <summary>

		/// Schaltet das Panel unten visible/unvisible.

		/// </summary>

		[Browsable(true)]

		[DefaultValue(true)]

		[Category("Sichtbare Elemente"), Description("Schaltet das Panel unten visible/unvisible.")]

		public bool PanelBottomVisible

		{

			get

			{

				return panBottom.Visible;

			}

			set

			{

				panBottom.Visible = value;

				// Hiding the bottom area adds its height, 80 pixels at designer size, to the
				// middle area.
				UpdatePanelLocations();

			}

		}



		/// <summary>

		/// Schaltet das Panel links (Menü) visible/unvisible.

		/// </summary>

		[Browsable(true)]

		[DefaultValue(true)]

		[Category("Sichtbare Elemente"), Description("Schaltet das Panel links (Menü) visible/unvisible.")]

		public bool PanelLeftVisible

		{

			get

			{

				return panMiddleLeft.Visible;

			}

			set

			{

				panMiddleLeft.Visible = value;

				// When hidden, the right content panel starts at 0 and spans the whole middle
				// width, while the header and status bar columns fall back to 168.
				UpdatePanelLocations();

			}

		}



		/// <summary>

		/// Schaltet das Bookmarks-Icon visible/unvisible.

		/// </summary>

		[Browsable(true)]

		[DefaultValue(false)]

		[Category("Sichtbare Elemente"), Description("Schaltet das Bookmarks-Icon visible/unvisible.")]

		public bool BookmarksVisible

		{

			get

			{

				return picBookmarks.Visible;

			}

			set

			{

				picBookmarks.Visible = value;

				// Layout does not depend on the icon; the recalculation only reapplies the current
				// sizes.
				UpdatePanelLocations();

			}

		}



		/// <summary>

		/// Legt die Breite des Panel links (Menü) fest.

		/// </summary>

		[Browsable(true)]

		[DefaultValue(168)]

		[Category("Sichtbare Elemente"), Description("Legt die Breite des Panel links (Menü) fest.")]

		public int PanelMiddleLeftWidth

		{

			get

			{

				return panMiddleLeft.Width;

			}

			set

			{

				panMiddleLeft.Width = value;

				// The width is kept even while the menu is hidden, and the other columns only
				// follow it once the menu is visible again.
				UpdatePanelLocations();

			}

		}



		/// <summary>

		/// Bild, welches in dem HeadlinePanel angezeigt wird.

		/// </summary>

		[Browsable(true)]

		[DefaultValue(null)]

		[Category("Headline"), Description("Bild, welches in dem HeadlinePanel angezeigt wird.")]

		public Image HeadlineImage

		{

			get

			{

				return picHeadLineImage.Image;

			}

			set

			{

				picHeadLineImage.Image = value;

				// Setting null hides the picture and shows the headline text again.
				picHeadLineImage.Visible = picHeadLineImage.Image != null;

				lblHeadLineText.Visible = picHeadLineImage.Image == null;

			}

		}



		/// <summary>

		/// Text, welcher im HeadlinePanel angezeigt wird.

		/// </summary>

		[Browsable(true)]

		[DefaultValue("PacDrive™")]

		[Category("Headline"), Description("Text, welcher im HeadlinePanel angezeigt wird.")]

		public string HeadlineText

		{

			get

			{

				return lblHeadLineText.Text;

			}

			set

			{

				// Text goes through InvokeProvider.SetTextControl rather than being assigned
				// directly, while the getter reads Text directly.
				InvokeProvider.SetTextControl(lblHeadLineText, value);

			}

		}



		/// <summary>

		/// Legt die Schriftart der Headline fest.

		/// </summary>

		[Browsable(true)]

		[DefaultValue("PacDrive™")]

		[Category("Headline"), Description("Legt die Schriftart der Headline fest.")]

		public Font HeadlineFont

		{

			get

			{

				return lblHeadLineText.Font;

			}

			set

			{

				lblHeadLineText.Font = value;

			}

		}



		/// <summary>

		/// Text, welcher im SubHeadlinePanel angezeigt wird.

		/// </summary>

		[Browsable(true)]

		[DefaultValue("PacDrive™")]

		[Category("Headline"), Description("Text, welcher im SubHeadlinePanel angezeigt wird.")]

		public string SubHeadlineText

		{

			get

			{

				return lblSubHeadlineText.Text;

			}

			set

			{

				// ParamPageEvent's "subheadline" key ends up here, so it takes the same
				// InvokeProvider path.
				InvokeProvider.SetTextControl(lblSubHeadlineText, value);

			}

		}



		/// <summary>

		/// Legt die Schriftart der SubHeadline fest.

		/// </summary>

		[Browsable(true)]

		[DefaultValue("SubHeadline")]

		[Category("Headline"), Description("Legt die Schriftart der SubHeadline fest.")]

		public Font SubHeadlineFont

		{

			get

			{

				return lblSubHeadlineText.Font;

			}

			set

			{

				lblSubHeadlineText.Font = value;

			}

		}



		/// <summary>

		/// Berechnet die Größe der einzelnen Panels neu.

		/// </summary>

		private void UpdatePanelLocations()

		{

			// Batches the many size changes below into one layout pass, which is released by
			// ResumeLayout at the end.
			this.SuspendLayout();



			//Panel TopLeft Width

			panTopTopLeft.Width = panMiddleLeft.Visible == true ? panMiddleLeft.Width:168;

			// The 168 fallback matches the designer width of the left columns, so the header keeps
			// its blue block even when the menu is hidden.
			panTopBottomLeft.Width = panMiddleLeft.Visible == true ? panMiddleLeft.Width:168;



			//Panel TopRight Width und Left

			panTopTopRight.Left = panTopTopLeft.Width;

			panTopBottomRight.Left = panTopBottomLeft.Width;

			// Widths are measured from panTop, which is anchored left and right; at width 648 with
			// a 200-pixel menu the right header part becomes left 200, width 448.
			panTopTopRight.Width = panTop.Width - panTopTopLeft.Width;

			panTopBottomRight.Width = panTop.Width - panTopBottomLeft.Width;



			//Panel MiddleRight Width und Left

			if(panMiddleLeft.Visible == true)

			{

				// With the default 168-pixel menu in a 648-wide middle area, the content panel
				// gets left 168 and width 480.
				panMiddleRight.Left = panMiddleLeft.Width;

				panMiddleRight.Width = panMiddle.Width - panMiddleLeft.Width;

			}

			else

			{

				// Menu hidden: the content takes the whole row, for example left 0 and width 648.
				panMiddleRight.Left = 0;

				panMiddleRight.Width = panMiddle.Width;

			}

			//panBottomLeft Width

			panBottomLeft.Width = panMiddleLeft.Visible == true? panMiddleLeft.Width:168;



			//panBottomRight Width und Left

			panBottomRight.Left = panBottomLeft.Width;

			// Uses panBottom's width, so the status bar's right part fills whatever the left
			// column leaves.
			panBottomRight.Width = panBottom.Width-panBottomLeft.Width;



			//panMiddle Top und Height

			panMiddle.Top = panTop.Visible == true? panTop.Height:0;

			// Height is the control height minus the visible bands: 448 - 88 - 80 = 280 with all
			// bands shown, or 368 with the header hidden.
			panMiddle.Height = this.Height - (panTop.Visible == true? panTop.Height:0) - (panBottom.Visible == true ? panBottom.Height:0);



			//panTopTopRightHeadline Width

			panTopTopRightHeadline.Width = panTopTopRight.Width - (panTopTopRightLanguage.Visible==true ? panTopTopRightLanguage.Width:0);



			// Resumes the layout that was suspended at the start of the method.
			this.ResumeLayout();

		}



		/// <summary>

		/// Liefert die MainControllsCollection, welche im Hauptbereich 

		/// dieses Controls eingehängt wird.

		/// </summary>

		[Browsable(false)]

		[Category("Angezeigte UserControls"), Description("Liefert die MainControllsCollection, welche im Hauptbereich dieses Controls eingehängt wird.")]

		public MainControllsCollection MainControllsCollection

		{

			get

			{

				// Created on first access and then reused, so every caller shares one collection
				// bound to this control.
				if(this.mainControllsCollection == null)

				{

					this.mainControllsCollection = new MainControllsCollection(this);

				}

				return this.mainControllsCollection;

			}

		}

        

		/// <summary>

		/// Liefert die NavigatorControllsCollection, welche im Hauptbereich 

		/// dieses Controls eingehängt wird.

		/// </summary>

		[Browsable(false)]

		[Category("Angezeigte UserControls"), Description("Liefert die NavigatorControllsCollection, welche im Hauptbereich dieses Controls eingehängt wird.")]

		public NavigatorControllsCollection NavigatorControllsCollection

		{

			get

			{

				// Same lazy, single-instance creation as the main collection.
				if(this.navigatorControllsCollection == null)

				{

					this.navigatorControllsCollection = new NavigatorControllsCollection(this);

				}

				return this.navigatorControllsCollection;

			}

		}

        

		/// <summary>

		/// Liefert die ButtonsCollection mit den Buttons, welche im unteren 

		/// Bereich deses Controls eingehängt werden.

		/// </summary>

		[Browsable(false)]

		[Category("Angezeigte UserControls"), Description("Liefert die ButtonsCollection mit den Buttons, welche im unteren Bereich deses Controls eingehängt werden.")]

		public ButtonsCollection ButtonsCollection

		{

			get

			{

				// Also created lazily by the ButtonSizes setter, so setting a size can be the
				// first thing that builds the collection.
				if(this.buttonsCollection == null)

				{

					this.buttonsCollection = new ButtonsCollection(this);

				}

				return this.buttonsCollection;

			}

		}

        

		/// <summary>

		/// Liefert das rechte Panel, welches die UserControls im Hauptbereich 

		/// aufnimmt. Kann für individuelle Einstellungen dieses Panels verwendet 

		/// werden.

		/// </summary>

		public Panel PanelMiddleRight

		{

			get

			{

				// Exposed directly; any change to its Left or Width is overwritten by the next
				// call to UpdatePanelLocations.
				return panMiddleRight;

			}

		}



		/// <summary>

		/// Liefert das linke Panel, welches die UserControls für den Menübereich 

		/// aufnimmt. Kann für individuelle Einstellungen dieses Panels verwendet 

		/// werden.

		/// </summary>

		public Panel PanelMiddleLeft

		{

			get

			{

				// Its Width is what PanelMiddleLeftWidth reads and writes, and
				// UpdatePanelLocations reuses it for the column widths.
				return panMiddleLeft;

			}

		}



		/// <summary>

		/// Liefert das untere Panel, welches die UserControls für die 

		/// Buttons aufnimmt. Kann für individuelle Einstellungen dieses 

		/// Panels verwendet werden.

		/// </summary>

		public Panel PanelBottomButtonBar

		{

			get

			{

				// Sits at y 24 inside panBottom, below the status bar strip.
				return panBottomButtonBar;

			}

		}



		/// <summary>

		/// Liefert/Setzt die größe der Buttons in der ButtonBar.

		/// </summary>

		[Category("Angezeigte UserControls"), Description("Liefert/Setzt die größe der Buttons in der ButtonBar.")]

		[Browsable(true)]

		public Size ButtonSizes

		{

			get

			{

				return buttonSizes;

			}

			set

			{

				buttonSizes = value;

				// Stores the size before reorganizing, so the getter already returns the new value
				// while the buttons are rearranged.
				this.ButtonsCollection.ReorganizeButtons(value);

			}

		}

		#endregion



		#region Eventdelegates

		public string Pagename

		{

			get

			{

				// A fixed name, so every instance reports the same page name.
				return "basepage";

			}

		}



		public delegate void ShowPageEventHandler(object sender, System.Collections.Hashtable parameters, bool isTop);

		public event ShowPageEventHandler DialogAppShowPageEvent;



		public delegate void ParamPageEventHandler(object sender, System.Collections.Hashtable parameters);

		public event ParamPageEventHandler DialogAppParamPageEvent;



		public delegate void ApproveHideHandler(object sender);

		public event ApproveHideHandler DialogAppApproveHide;



		public delegate void HidePageEventHandler(object sender);

		public event HidePageEventHandler DialogAppHidePageEvent;

		#endregion



		#region Eventtrigger

		public void ShowPageEvent(System.Collections.Hashtable parameters, bool isTop)

		{

			// Without subscribers the call does nothing.
			if(DialogAppShowPageEvent != null) 

			{

				DialogAppShowPageEvent(this, parameters, isTop);

			}

		}



		public System.Collections.ArrayList GetDataIds()

		{

			// Reports no data ids by returning null.
			return null;

		}



		public void DataChanged()

		{

		}



		public void ParamPageEvent(System.Collections.Hashtable parameters)

		{

			// parameters must not be null, because the indexer is read before any check. Each
			// recognized key is handled in its own try block, so a failed cast is logged and the
			// remaining keys are still processed.
			if(parameters["subheadline"] != null)

			{

				try

				{ 

					this.SubHeadlineText = (string) parameters["subheadline"];

				}

				catch(Exception ex)

				{

					ErrorLog.WriteError(ex, "Subheadline-Text kann nicht gesetzt werden");

				}

			}



			// A "tooltip" value is passed through SetToolTip, which raises ToolTipChanged.
			if(parameters["tooltip"] != null)

			{

				try

				{ 

					this.SetToolTip((string) parameters["tooltip"]);

				}

				catch(Exception ex)

				{

					ErrorLog.WriteError(ex, "ToolTip-Text kann nicht gesetzt werden");

				}

			}

			// The action keys carry the action name as a string and raise BeforeActionStarted or
			// AfterActionFinished.
			if(parameters["onbeforeactionstarted"] != null)

			{

				try

				{ 

					this.OnBeforeActionStarted((string) parameters["onbeforeactionstarted"]);

				}

				catch(Exception ex)

				{

					ErrorLog.WriteError(ex, "ToolTip-Text kann nicht gesetzt werden");

				}

			}

			if(parameters["onafteractionfinished"] != null)

			{

				try

				{ 

					this.OnAfterActionFinished((string) parameters["onafteractionfinished"]);

				}

				catch(Exception ex)

				{

					ErrorLog.WriteError(ex, "ToolTip-Text kann nicht gesetzt werden");

				}

			}



			// Subscribers get the full hashtable, including the keys already handled above.
			if(DialogAppParamPageEvent != null) 

			{

				DialogAppParamPageEvent(this, parameters);

			}

		}



		public delegate void ToolTipChangedEvent(object sender, string tooltip);

		public event ToolTipChangedEvent ToolTipChanged;



		public void SetToolTip(string toolTip)

		{

			// Only raises ToolTipChanged; the tooltip text is not stored or shown by this control.
			if(ToolTipChanged != null)

			{

				ToolTipChanged(this, toolTip);

			}

		}



		public event ActionHandler BeforeActionStarted;

		public event ActionHandler AfterActionFinished;



		public void OnBeforeActionStarted(string actionName)

		{

			if(BeforeActionStarted != null)

			{

				// Each call creates a new ActionEventArgs that wraps the action name.
				BeforeActionStarted(this, new ActionEventArgs(actionName));

			}

		}



		public void OnAfterActionFinished(string actionName)

		{

			if(AfterActionFinished != null)

			{

				AfterActionFinished(this, new ActionEventArgs(actionName));

			}

		}



		public bool ApproveHide()

		{

			// Handlers are notified, but their outcome is not read: the method returns false
			// whether or not anyone is subscribed.
			if(DialogAppApproveHide != null) 

			{

				DialogAppApproveHide(this);

			}

			return false;

		}



		public void HidePageEvent()

		{

			// Without subscribers, hiding the page raises nothing.
			if(DialogAppHidePageEvent != null) 

			{

				DialogAppHidePageEvent(this);

			}

		}

		#endregion

	}



}
