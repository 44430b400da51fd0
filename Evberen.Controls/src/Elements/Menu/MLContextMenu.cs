/*
 * Holds the resource control, name, resource path and text that the multi-language manager reads,
 * and refreshes the item texts through that manager each time the menu pops up. The refresh is
 * skipped while no resource control is set, which is the state after the parameterless constructor
 * until ResourceControl is assigned.
 */
namespace Evberen.Controls.Elements.Menu
{
	using System;
	using Evberen.Utility.MultiLanguage;
	using System.Windows.Forms;
	using System.ComponentModel;

	/// <summary>
	/// Zusammenfassung für MLContextMenu.
	/// </summary>
	public class MLContextMenu : ContextMenu, IMultiLanguageMenu
	{
		/// <summary>
		/// Also serves MLMenuItem children that have no resource control of their own, since their
		/// ResourceControl getter falls back to this value.
		/// </summary>
		private System.Windows.Forms.Control resourceControl;
		[CLSCompliant(false)]
		protected string name="contextMenu1";
		private string url;
		private string text;
		
		[CLSCompliant(false)]
		public System.Windows.Forms.Control ResourceControl
		{
			get{ return this.resourceControl;}
			set {this.resourceControl = value;}
		}

		public MLContextMenu(System.Windows.Forms.Control resourceControl)
		{
			this.resourceControl = resourceControl;
		}

		public MLContextMenu() : this(null)
		{
		}

		/// <summary>
		/// Liefert/setzt den Namen des ContextMenus. 
		/// </summary>
		[Browsable(true), DefaultValue(typeof(string), "contextMenu1"), Description("Liefert oder setzt den Namen des ContextMenus."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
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
		/// Aktualisiert die Menütexte aller ContextMenus
		/// </summary>
		protected override void OnPopup(EventArgs e)
		{
			// Refreshing before base.OnPopup means handlers of the Popup event already see the
			// updated texts.
			if(this.resourceControl != null)
			{
				MultiLanguageManager.Instance.RefreshMenu(this);
			}
			
			base.OnPopup(e);
		}
		#region IMultiLanguageMenu Members

		/// <summary>
		/// The explicit implementation lets the manager reach the item collection through the
		/// interface.
		/// </summary>
		System.Windows.Forms.Menu.MenuItemCollection IMultiLanguageMenu.MenuItems
		{
			get
			{
				return base.MenuItems;
			}
		}

		public string Text
		{
			get
			{
				// Kept in a private field of its own.
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		#endregion

	}
}
