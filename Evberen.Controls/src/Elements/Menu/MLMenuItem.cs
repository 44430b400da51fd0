namespace Evberen.Controls.Elements.Menu
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Evberen.Utility.MultiLanguage;

	/// <summary>
	/// Zusammenfassung für MLMenuItem.
	/// </summary>
	public class MLMenuItem : MenuItem, IMultiLanguageMenu
	{
		public MLMenuItem()
		{
		}
		#region Fields
		[CLSCompliant(false)]
		protected string		name = "Unnamed";
		private System.Windows.Forms.Control	resourceControl;
		private string		url;
		#endregion

		#region Properties
		/// <summary>
		/// Wenn nicht gesetzt, ist abhängig von der Verbindung des MenuItems die entsprechende 
		/// Verbindung im IMultiLanguageMenu zu finden, ansonsten wird eine MultiLanguage-Resource
		/// erwartet
		/// </summary>
		[CLSCompliant(false)]
		public System.Windows.Forms.Control ResourceControl
		{
			// Without its own ResourceControl, the item takes the one of its ContextMenu, then of
			// its MainMenu, when they implement IMultiLanguageMenu; otherwise it returns null. A
			// value set here always wins.
			get
			{
				// kein Resource-Control angegeben? dann prüfen, ob dieser MenuItem einem ContextMenu oder 
				// MainMenu angehängt ist
				if(this.resourceControl == null)
				{
					// gehängt an IMultiLanguageMenu?
					ContextMenu cm = this.GetContextMenu();
					if(cm != null && cm is IMultiLanguageMenu)
					{
						return ((IMultiLanguageMenu)cm).ResourceControl;
					}
					// gehängt an MainMenu
					System.Windows.Forms.MainMenu mm = this.GetMainMenu();
					if(mm != null && mm is IMultiLanguageMenu)
					{
						return ((IMultiLanguageMenu)mm).ResourceControl;
					}
				}

				return this.resourceControl;
			}
			set
			{
				this.resourceControl = value;
			}
		}

		/// <summary>
		/// Liefert oder setzt den Namen des MenuItems. 
		/// </summary>
		[Browsable(true), DefaultValue(typeof(string), ""), Description("Liefert oder setzt den Namen des MenuItems."), CLSCompliant(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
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
		#endregion
		
		#region Overriden from MenuItem
		/// <summary>
		/// Aktualisiert die Menütexte aller ContextMenus
		/// </summary>
		protected override void OnPopup(System.EventArgs e)
		{			
			// Unlike the context menu, there is no ResourceControl check here. The refresh runs
			// before base.OnPopup raises Popup.
			MultiLanguageManager.Instance.RefreshMenu(this);			
			base.OnPopup(e);
		}
		#endregion

		#region IMultiLanguageMenu Members

		System.Windows.Forms.Menu.MenuItemCollection IMultiLanguageMenu.MenuItems
		{
			get
			{
				return base.MenuItems;
			}
		}

		string IMultiLanguageMenu.Text
		{
			get 
			{
				// Maps to MenuItem.Text, so a refreshed text becomes the visible caption, unlike
				// the menus, which keep Text in a field.
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		#endregion

		
	}
}
