using System.Windows.Forms;

namespace Evberen.Controls.Forms.Design
{
	/// <summary>
	/// Something that shows a caption for a control.
	/// </summary>
	public interface IToolTip
	{
		void SetToolTip(Control control, string caption);
	}
}
