using System;
using System.Windows.Forms;

namespace Evberen.Netmanage.Controls
{
	/// <summary>
	/// Splits the mouse wheel events of a list into forward (away from the user) and backward
	/// turns.
	/// </summary>
	public class MouseEventManager
	{
		public event MouseEventHandler WheelForward;
		public event MouseEventHandler WheelBackward;

		public MouseEventManager(Control control)
		{
			control.MouseWheel += new MouseEventHandler(OnMouseWheel);
		}

		private void OnMouseWheel(object sender, MouseEventArgs e)
		{
			if (e.Delta > 0 && WheelForward != null)
			{
				WheelForward(sender, e);
			}
			else if (e.Delta < 0 && WheelBackward != null)
			{
				WheelBackward(sender, e);
			}
		}
	}
}
