/*
 * User control that builds an MDI-style shell: a DockPanel that fills the workspace, a
 * CommandBarManager holding a menu bar, and a status bar docked at the bottom that carries the
 * claim panel. The constructor creates these in that order, and each one is exposed through a
 * read-only property for designers and callers. ProcessCmdKey lets the command bar manager see key
 * messages before normal processing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Evberen.Controls.WinFormsUI;
using Evberen.Controls.CommandBar;
using Evberen.Controls.MultiLanguage;

namespace Evberen.Controls.CooperateDesign.MDIApp
{
	public class MDIApplication : UserControl
	{
		private DockPanel dockPanel;
		private StatusBar statusBar;

		private System.ComponentModel.Container components = null;
		private Evberen.Controls.CommandBar.CommandBarManager commandBarManager = null;
		private Evberen.Controls.CommandBar.CommandBarControl menuBar = null;

		public MDIApplication()
		{
			InitializeComponent();
			// The dock panel is added to Controls first; WinForms docks controls from the end of
			// the collection backwards, so the later command bar and status bar take their space
			// and the Fill dock panel gets what is left.
			InitializeDockPanel();
			InitializeCommandBar();
			InitializeStatusBar();
		}

		/// <summary>
		/// Only the designer container is disposed here; the child controls are disposed by the
		/// base class through the Controls collection.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			// 
			// MDIApplication
			// 
			this.Name = "MDIApplication";
			this.Size = new System.Drawing.Size(560, 368);

		}

		[
			Category("SubControls"),
			Browsable(true),
			Description("Liefert den CommandBarManager.")
		]
		public CommandBarManager CommandBarManager
		{
			get { return this.commandBarManager; }
		}

		[
			Category("SubControls"),
			Browsable(true),
			Description("Liefert die MenuBar.")
		]
		public CommandBarControl MenuBar
		{
			get { return this.menuBar; }
		}

		private void InitializeCommandBar()
		{
			// Suspending layout lets the manager and menu bar be added together, with a single
			// layout pass at ResumeLayout.
			SuspendLayout();
			
			//
			// CommandBarManager
			//
			this.commandBarManager = new CommandBarManager(this);
			//
			// MenuBar (CommandBarControl)
			//
			this.menuBar = new CommandBarControl(this.commandBarManager, 
				CommandBarStyle.Menu, true);
			new MultiLanguageSelect(this.MenuBar.LanguageSelectComboBox);
			this.commandBarManager.CommandBars.Add(this.menuBar);
			//
			// CommandBarManager			
			//
			this.Controls.Add(this.commandBarManager);
			
			ResumeLayout();				
		}

		/// <summary>
		/// A true result marks the key as handled and skips the base processing; commandBarManager
		/// is created in the constructor, so it is set by the time keys arrive.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Let the commandbar have a chance at handling the event first
			if (commandBarManager.PreProcessMessage(ref msg))
				return true;
	        
	        
			return base.ProcessCmdKey(ref msg, keyData);
		}

		[
			Category("SubControls"),
			Browsable(true),
			Description("Liefert die DockPanel.")
		]
		public DockPanel DockPanel
		{
			get { return this.dockPanel;}
		}

		private void InitializeDockPanel()
		{
			this.dockPanel = new DockPanel();
			this.SuspendLayout();
			// 
			// dockPanel
			//
			this.dockPanel.ActiveAutoHideContent = null;
			this.dockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dockPanel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular,
				System.Drawing.GraphicsUnit.World);
			this.dockPanel.Location = new System.Drawing.Point(0, 0);
			this.dockPanel.Name = "dockPanel";
			this.dockPanel.Size = new System.Drawing.Size(624, 462);
			this.dockPanel.TabIndex = 0;

			this.dockPanel.AppWorkspaceColor = System.Drawing.Color.FromArgb(250,250,250);
			this.dockPanel.ShowTabStrip = true;
			Stream stream;
			// GetManifestResourceStream returns null for a missing resource name; the logo is then
			// left unset, and the same holds for the tile image below.
			stream = GetType().Assembly.GetManifestResourceStream(
				"Evberen.Controls.CooperateDesign.MDIApp.AppWorkspace-BackgroundLogo.png");
			if (stream != null)
			{
				this.dockPanel.AppWorkspaceLogoImage = new Bitmap(stream);
			}
			stream = GetType().Assembly.GetManifestResourceStream(
				"Evberen.Controls.CooperateDesign.MDIApp.AppWorkspace-BackgroundTile.png");
			if (stream != null)
			{
				this.dockPanel.AppWorkspaceTillingImage = new Bitmap(stream);
			}
			this.dockPanel.AppWorkspaceLogoYOffset = 120;
			//
			// MDIApplication
			//
			this.Controls.Add(this.dockPanel);
			
			this.ResumeLayout();
		}
		
		private void InitializeStatusBar()
		{
			this.SuspendLayout();
			this.statusBar = new StatusBar();
			// 
			// statusBar
			//
			this.statusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.statusBar.Name = "dockPanel";
			this.statusBar.Size = new System.Drawing.Size(624, 22);
			this.statusBar.TabIndex = 0;
			// Without ShowPanels the status bar shows only its Text, and the claim panel would not
			// appear.
			this.statusBar.ShowPanels = true;
			// The claim panel subscribes to this bar's DrawItem, so it is created with the same
			// status bar it is added to.
			EvberenClaimStatusBarPanel claimStatusbarPanel = new EvberenClaimStatusBarPanel(this.statusBar);
			this.statusBar.Panels.Add(claimStatusbarPanel);
			// 
			// StatusBar
			//
			this.Controls.Add(this.statusBar);
			
			this.ResumeLayout();
		}

		[
			Category("SubControls"),
			Browsable(true),
			Description("Liefert die StatusBar.")
		]
		public StatusBar StatusBar
		{
			get { return this.statusBar;}
		}
	}
}
