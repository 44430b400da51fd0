using System;
using System.Collections;
using System.Windows.Forms;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.CommandBar
{
	/// <summary>
	/// Holds the command bars of a control in rows, each bar as wide as its buttons. The host adds
	/// the manager to its Controls. While the manager is on a form, the shortcuts of the bars' buttons
	/// work on the whole form.
	/// </summary>
	public class CommandBarManager : Control, IMultiLanguageCommandBarManager
	{
		private Control host;
		private CommandBarCollection commandBars;
		private Form form;

		public CommandBarManager(Control host) : this(host, DockStyle.Top)
		{
		}

		public CommandBarManager(Control host, DockStyle dock)
		{
			this.host = host;
			commandBars = new CommandBarCollection(this);
			Dock = dock;
		}

		public CommandBarCollection CommandBars
		{
			get {return commandBars;}
		}

		Control IMultiLanguageCommandBarManager.Parent
		{
			get {return host;}
		}

		IEnumerable IMultiLanguageCommandBarManager.CommandBars
		{
			get {return commandBars;}
		}

		/// <summary>
		/// Places the bars row by row and makes the manager as high as its rows.
		/// </summary>
		internal void LayoutBars()
		{
			int x = 0;
			int top = 0;
			int rowHeight = 0;
			for (int i = 0; i < commandBars.Count; i++)
			{
				CommandBarControl bar = commandBars[i];
				if (i > 0 && commandBars.StartsRow(i))
				{
					top += rowHeight;
					x = 0;
					rowHeight = 0;
				}
				bar.Location = new System.Drawing.Point(x, top);
				bar.Size = bar.GetPreferredSize(System.Drawing.Size.Empty);
				x += bar.Width;
				rowHeight = Math.Max(rowHeight, bar.Height);
			}
			if (commandBars.Count > 0)
				Height = top + rowHeight;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			form = FindForm();
			if (form != null)
			{
				form.KeyPreview = true;
				form.KeyDown += new KeyEventHandler(form_KeyDown);
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			if (form != null)
				form.KeyDown -= new KeyEventHandler(form_KeyDown);
			form = null;
			base.OnHandleDestroyed(e);
		}

		private void form_KeyDown(object sender, KeyEventArgs e)
		{
			if (!Visible || e.KeyData == Keys.None)
				return;
			foreach (CommandBarControl bar in commandBars)
			{
				if (bar.Visible && bar.PerformShortcut(e.KeyData))
				{
					e.Handled = true;
					return;
				}
			}
		}
	}
}
