/*
 * Lets any Windows Forms control act as an event page by hosting it docked to fill the adapter.
 * Every page event gets a do-nothing default that subclasses can override.
 */
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

namespace Evberen.Utility.Events.Page
{
	public class ControlPageAdapter : Control, IEventPage
	{
		Control control;
		string pageName;

		public ControlPageAdapter(Control control, string pageName)
		{
			this.control = control;
			this.pageName = pageName;

			control.Dock = DockStyle.Fill;
			Controls.Add(control);
		}

		public Control Control
		{
			get { return control; }
		}

		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				// Sets the color on both the adapter and the hosted control so they match, and
				// ForeColor does the same.
				base.BackColor = value;
				Control.BackColor = value;
			}
		}

		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
				Control.ForeColor = value;
			}
		}

		#region IEventPage Members

		public virtual string Pagename
		{
			get { return pageName;  }
		}

		public virtual void ShowPageEvent(Hashtable parameters, bool isTop)
		{
		}

		public virtual ArrayList GetDataIds()
		{
			return null;
		}

		public virtual void DataChanged()
		{
		}

		public virtual void ParamPageEvent(Hashtable parameters)
		{
		}

		public virtual bool ApproveHide()
		{
			// Returning true lets the page be hidden without any check.
			return true;
		}

		public virtual void HidePageEvent()
		{
		}

		#endregion
	}
}
