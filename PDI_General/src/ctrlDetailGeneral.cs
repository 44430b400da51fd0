/*
 * Builds a scrollable side panel of toggle buttons from a plugin XML entry: one button per
 * "pages/page" node, stacked vertically, each naming a view. Button captions and the tab's display
 * name come from language-keyed tables read from "text" attributes and are chosen by the current
 * UI language. Clicking a button marks it as the only toggled one, remembers it, and asks the
 * event manager to show the page "plugin/<plugin page>/<view name>". Each button re-reads its
 * caption whenever the language manager reports a change.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Evberen.Controls.Elements;
using Evberen.Utility.Events;
using Evberen.Utility.Logger;
using Evberen.Utility.MultiLanguage;
using Evberen.Controls.Elements.TabbedAdv.Properties.Senders;
using Evberen.Controls.Elements.TabbedAdv.Interfaces;


namespace PDI_General
{
	/// <summary>
	/// Zusammenfassung für ctrlDetailGeneral.
	/// </summary>
	public class CtrlDetailGeneral : TabDetailControl
	{
		private System.ComponentModel.Container components = null;

		private const int FRAMETOGGLEBUTTON_TOP_FIRST = 8;
		private const int FRAMETOGGLEBUTTON_HEIGHT = 24;
		protected string pagename;
		private ArrayList frameToggleButtons = new ArrayList();
		string tabtext = "";
		public Hashtable	ml_mainpageText = null;


		/// <summary>
		/// Returns the view names in the order the buttons were created, which is the XML page
		/// order minus pages that failed to load.
		/// </summary>
		public string[] UsedViewNames {
			get {
				string[] ret = new string[frameToggleButtons.Count];
				int counter = 0;
				foreach( FrameToggleButtonExt b in frameToggleButtons ) {
					ret[counter++] = b.ViewName;
				}
				return ret;
			}
		}

		/// <summary>
		/// Leaves the button list empty, so clicks and UsedViewNames have nothing to work on.
		/// </summary>
		public CtrlDetailGeneral() {
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
			pagename = "detailgeneral";
		}

		public CtrlDetailGeneral(string pagename, string pluginPagename, XmlNode pluginEntryNode, string tabtext) {

			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
			this.pagename = pagename;
			this.tabtext = tabtext;

			// Must run after InitializeComponent so the buttons are added to an already configured
			// control.
			Init( pluginPagename, pluginEntryNode);

		}


		/// <summary>
		/// A failure reading the main caption is logged and the tab name falls back to an empty
		/// string, while page buttons are still built.
		/// </summary>
		private void Init(string pluginPagename, XmlNode pluginEntryNode) {
			try {
				this.ml_mainpageText = ReadMultiLanguageText( pluginEntryNode.SelectSingleNode("button"), "text");
			}
			catch( System.Exception ex ) {
				ErrorLog.WriteError( ex );
			}

			XmlNodeList pages = pluginEntryNode.SelectNodes("pages/page");
			
			int counter = 0;
			FrameToggleButtonExt frameToggleButton;

			foreach( XmlNode page in pages ) {
				try {
					XmlNode buttonNode = page.SelectSingleNode("button");

					frameToggleButton = new FrameToggleButtonExt();
					frameToggleButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
					frameToggleButton.BackColor = System.Drawing.Color.Transparent;
					frameToggleButton.DrawImage = true;
					frameToggleButton.DrawText = true;
					frameToggleButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
					// Example: the third successfully created button (counter 2) sits at x 8, y 8
					// + 2*24 = 56.
					frameToggleButton.Location = new System.Drawing.Point(FRAMETOGGLEBUTTON_TOP_FIRST, FRAMETOGGLEBUTTON_TOP_FIRST + counter*FRAMETOGGLEBUTTON_HEIGHT);
					frameToggleButton.Name = "frameToggleButton_" + counter.ToString();
					frameToggleButton.Size = new System.Drawing.Size(136, FRAMETOGGLEBUTTON_HEIGHT);
					frameToggleButton.TabIndex = FRAMETOGGLEBUTTON_HEIGHT + counter;
					frameToggleButton.Toggled = false;
					frameToggleButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
					// Reads the "viewname" attribute, so a page without it throws, is logged and
					// gets no button.
					frameToggleButton.SendPageEventPagename = "plugin/" +pluginPagename + "/" + ((XmlNode)page.Attributes["viewname"]).InnerText;
					frameToggleButton.ViewName = ((XmlNode)page.Attributes["viewname"]).InnerText;
					frameToggleButtons.Add( frameToggleButton );
					((FrameToggleButtonExt)frameToggleButtons[frameToggleButtons.Count - 1]).Click += new System.EventHandler(this.frameToggleButtons_Click);

					InitMultilanguage( frameToggleButton, page );

					frameToggleButton.Text = GetMultiLanguageString( frameToggleButton.ml_text );
					MultiLanguageManager.Instance.languageChanged += new EventHandler(frameToggleButton.OnLanguageChanged);

					this.Controls.Add( frameToggleButton );

					// Counting only successes keeps the buttons packed with no gaps for skipped
					// pages.
					counter++;
				}
				catch( Exception ex ) {
					ErrorLog.WriteError(ex);
				}
			}


		}

		protected void InitMultilanguage(FrameToggleButtonExt frameToggleButton, XmlNode pageNode) {
			try {
				frameToggleButton.ml_text = ReadMultiLanguageText( pageNode.SelectSingleNode("button"), "text");
			}
			catch( System.Exception ex ) {
				ErrorLog.WriteError( ex );
			}
		}

		/// <summary>
		/// Collects "text" and "text.&lt;lang&gt;" attributes into a table keyed by the upper-cased
		/// language suffix, with an empty key for the bare attribute. Example: text="Info" and
		/// text.de-ch="Infos" give "" → "Info" and "DE-CH" → "Infos".
		/// </summary>
		protected static Hashtable ReadMultiLanguageText( XmlNode node, string name ) {
			Hashtable ht = new Hashtable();
			string namePath = name + ".";
			foreach( XmlAttribute attr in node.Attributes ) {
				if( attr.Name == name || attr.Name.StartsWith(namePath) ) {
					string lang = "";
					if( attr.Name.StartsWith(namePath) ) {
						lang = attr.Name.Substring(namePath.Length);
					}
					if( !ht.ContainsKey( lang ) ) {
						ht.Add(lang.ToUpper(), attr.InnerText);
					}
				}
			}
			return ht;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung - Ändern Sie den Inhalt nicht mit dem Code-Editor.
		/// </summary>
		private void InitializeComponent() 
		{
			this.AutoScroll = true;
			this.Name = "CtrlDetailGeneral";
		}

		#endregion


		public string Pagename{
			get{
				return pagename;
			}
		}

		/// <summary>
		/// Before any click lastFrameToggleButton is null, so this selects the first button.
		/// </summary>
		public void LastFrameToggleButtons_Click() {
			this.frameToggleButtons_Click( lastFrameToggleButton, null );
		}


		FrameToggleButtonExt lastFrameToggleButton = null;
		/// <summary>
		/// With a null sender the first button is selected, which is how programmatic selection
		/// works; an empty list does nothing.
		/// </summary>
		private void frameToggleButtons_Click(object sender, EventArgs e) {

			try {
				if( frameToggleButtons.Count <= 0 ) {
					return;
				}

				FrameToggleButtonExt frameToggleButton = null;

				if( sender == null ) {
					frameToggleButton = ((FrameToggleButtonExt)frameToggleButtons[0]);
				}
				else {
					frameToggleButton = ((FrameToggleButtonExt)sender);
				}

				// Stored so LastFrameToggleButtons_Click can restore this selection later.
				lastFrameToggleButton = frameToggleButton;

				// Exactly one button ends up toggled, giving radio-button behaviour.
				foreach( BlueToggleButton toggleButton in frameToggleButtons ) {
					if( frameToggleButton != toggleButton ){
						toggleButton.Toggled = false;
					} else {
						toggleButton.Toggled = true;
					}
				}
				EventManager.Instance.ShowPage( frameToggleButton.SendPageEventPagename );

			}
			catch( System.Exception ){}
		}

		public override string GetDisplayName() {
			return GetMultiLanguageString( this.ml_mainpageText );
		}

		/// <summary>
		/// Tries the exact language name, then the part before a hyphen, then the empty-key
		/// default. Example: "de-CH" becomes "DE-CH", then "DE", then "". If none matches, or the
		/// table is null and the lookup throws, the error is logged where it occurs and an empty
		/// string is returned.
		/// </summary>
		protected static string GetMultiLanguageString( Hashtable hashtable ) {
			try {
				// current language
				string curLang = MultiLanguageManager.Instance.Language.Name;
				curLang = curLang.ToUpper();
				// find exact language
				string text = (string)hashtable[curLang];
				// find if there is language country
				if( text == null && curLang.IndexOf("-")!=-1 ) {
					text = (string)hashtable[curLang.Substring(0, curLang.IndexOf("-"))];
				}
				// find default
				if( text == null ) {
					text = (string)hashtable[""];
				}
				// result
				if( text != null ) {
					return text;
				}
			}
			catch( System.Exception ex ) {
				ErrorLog.WriteError( ex );
			}
			return "";
		}

		/// <summary>
		/// Toggle button that carries its view name, target page name and caption table.
		/// </summary>
		protected class FrameToggleButtonExt : BlueToggleButton {
			public string ViewName;

			protected string sendPageEventPagename;
			public string SendPageEventPagename {
				get { return sendPageEventPagename; }
				set { sendPageEventPagename = value; }
			}

			public System.Collections.Hashtable ml_text = null;
			public System.Collections.Hashtable ml_tooltip = null;

			/// <summary>
			/// Subscribed for every button in Init, so captions follow language switches without
			/// rebuilding the panel.
			/// </summary>
			public void OnLanguageChanged(object sender, System.EventArgs e){
				try {
					this.Text = CtrlDetailGeneral.GetMultiLanguageString( this.ml_text );
				}
				catch( System.Exception ex ) {
					ErrorLog.WriteError( ex );
				}
			}

			public FrameToggleButtonExt() {
			}
		}
	
	}
}
