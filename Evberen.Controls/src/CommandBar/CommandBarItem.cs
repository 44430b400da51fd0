using System;
using System.Drawing;
using System.Windows.Forms;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.CommandBar
{
	/// <summary>
	/// An entry of a command bar or menu. It is a Control only so that the MultiLanguageManager
	/// can register and translate it (Name, Text); it is never placed on a form. The bar or menu
	/// that holds it shows it as a ToolStripItem or a MenuItem and builds that view anew whenever
	/// the item changes.
	/// </summary>
	public abstract class CommandBarItem : Control, IMultiLanguageCommandBarItem
	{
		private Image image;
		internal CommandBarItemCollection collection;

		protected CommandBarItem(string name, Image image, string text)
		{
			Name = name;
			this.image = image;
			Text = text;
		}

		public Image Image
		{
			get {return image;}
			set {image = value; OnChanged();}
		}

		/// <summary>
		/// Raised by a right mouse click on the item.
		/// </summary>
		public event EventHandler RightClick;

		public event EventHandler MouseLeftButtonUp;

		public event EventHandler MouseRightButtonUp;

		public new event EventHandler MouseMove;

		/// <summary>
		/// The bar, menu or context menu bar that holds the item.
		/// </summary>
		Control IMultiLanguageCommandBarItem.Parent
		{
			get {return collection != null ? collection.Owner : null;}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			OnChanged();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			OnChanged();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			OnChanged();
		}

		/// <summary>
		/// Lets the holder of the item show the change.
		/// </summary>
		protected void OnChanged()
		{
			if (collection != null)
				collection.OnChanged();
		}

		/// <summary>
		/// What a click on the item's view does: raise Click.
		/// </summary>
		internal virtual void PerformClick()
		{
			OnClick(EventArgs.Empty);
		}

		/// <summary>
		/// The view of the item in a tool bar (inDropDown false) or in a drop-down menu.
		/// </summary>
		internal abstract ToolStripItem CreateToolStripItem(bool inDropDown);

		/// <summary>
		/// The view of the item in a context menu.
		/// </summary>
		internal abstract MenuItem CreateMenuItem();

		/// <summary>
		/// Gives a view the item's state and routes its clicks and mouse events back to the item.
		/// A tool bar button with an image shows the image only, its text becomes the tool tip.
		/// </summary>
		protected ToolStripItem InitView(ToolStripItem view, bool inDropDown)
		{
			view.Name = Name;
			view.Text = Text;
			view.Image = image;
			view.Enabled = Enabled;
			view.Visible = Visible;
			if (!inDropDown && image != null)
			{
				view.DisplayStyle = ToolStripItemDisplayStyle.Image;
				view.ToolTipText = Text.Replace("&", "");
			}
			view.Click += new EventHandler(view_Click);
			view.MouseUp += new MouseEventHandler(view_MouseUp);
			view.MouseMove += new MouseEventHandler(view_MouseMove);
			return view;
		}

		protected MenuItem InitView(MenuItem view)
		{
			view.Text = Text;
			view.Enabled = Enabled;
			view.Visible = Visible;
			view.Click += new EventHandler(view_Click);
			return view;
		}

		private void view_Click(object sender, EventArgs e)
		{
			PerformClick();
		}

		private void view_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && MouseLeftButtonUp != null)
				MouseLeftButtonUp(this, EventArgs.Empty);
			if (e.Button == MouseButtons.Right)
			{
				if (MouseRightButtonUp != null)
					MouseRightButtonUp(this, EventArgs.Empty);
				if (RightClick != null)
					RightClick(this, EventArgs.Empty);
			}
		}

		private void view_MouseMove(object sender, MouseEventArgs e)
		{
			if (MouseMove != null)
				MouseMove(this, EventArgs.Empty);
		}
	}
}
