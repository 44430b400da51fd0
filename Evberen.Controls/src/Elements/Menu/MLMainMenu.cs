/*
 * A main menu whose item texts are refreshed through the singleton multi-language manager whenever
 * that manager raises its language-changed event. The constructor subscribes and Dispose
 * unsubscribes, so the refresh follows each language change between the two. Name, resource path
 * and resource control are stored for the manager to read through the interface.
 */
namespace Evberen.Controls.Elements.Menu
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Evberen.Utility.MultiLanguage;

	/// <summary>
	/// MLMainMenu repräsentiert ein mehrsprachiges MainMenu
	/// </summary>
	public class MLMainMenu : MainMenu, IMultiLanguageMenu
	{
		[CLSCompliant(false)]
		protected string name = "mainMenu1";
		private System.Windows.Forms.Control resourceControl;
		private string url;
		private string text;
		
		public MLMainMenu() : this(null)
		{
		}

		/// <summary>
		/// Erzeugt ein MLMainMenu-Objekt
		/// </summary>
		/// <param name="resourceControl">Resource owned by resourceControl</param>
		public MLMainMenu(System.Windows.Forms.Control resourceControl)
		{
			this.resourceControl = resourceControl;

			// Through this handler the singleton holds a reference to the menu until Dispose
			// removes it.
			MultiLanguageManager.Instance.languageChanged += new EventHandler(OnLanguageChanged);
		}

		[CLSCompliant(false)]
		public System.Windows.Forms.Control ResourceControl
		{
			get
			{
				return this.resourceControl;
			}
			set
			{
				this.resourceControl = value;
			}
		}

		private void OnLanguageChanged(object sender, System.EventArgs e)
		{
			// Unlike MLContextMenu, this refreshes even when no resource control is set.
			MultiLanguageManager.Instance.RefreshMenu(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A new delegate for the same method and instance compares equal, so this removes
				// the handler added in the constructor.
				MultiLanguageManager.Instance.languageChanged -= new EventHandler(OnLanguageChanged);
			}
			base.Dispose(disposing);
		}
		#region Properties
		[Browsable(true), DefaultValue(typeof(string), ""), Description("Liefert oder setzt den Text"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}
		#endregion

		#region IMultiLanguageMenu Members

		/// <summary>
		/// Liefert/setzt den Namen des MainMenus. 
		/// </summary>
		[Browsable(true), DefaultValue(typeof(string), "mainMenu1"), Description("Liefert oder setzt den Namen des MainMenus."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Name
		{
			get{return this.name;}
			set{ this.name = value;}
		}

		/// <summary>
		/// Liefert/Setzt den Pfad innerhalb der ML-Resource-Datei. Z.B.: MyContextMenu.MyMenu1.MyMenu2
		/// </summary>
		[Browsable(true), DefaultValue(typeof(string), ""), Description("Liefert/Setzt den Pfad innerhalb der ML-Resource-Datei. Z.B.: MyContextMenu.MyMenu1.MyMenu2"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Url 
		{
			get{ return this.url;}
			set{ this.url = value;}
		}

		/// <summary>
		/// Explicit implementation that hands the manager the base item collection.
		/// </summary>
		System.Windows.Forms.Menu.MenuItemCollection IMultiLanguageMenu.MenuItems
		{
			get
			{
				return base.MenuItems;
			}
		}
		
		#endregion

		
	}
}
