using System.Windows.Forms;

namespace Evberen.Controls.MultiLanguage
{
	/// <summary>
	/// Forms opened from within another form.
	/// </summary>
	public class NestedForm
	{
		/// <summary>
		/// The form that a new form is placed over and returns to when it closes.
		/// </summary>
		public class NewFormClose
		{
			public Form form;

			public NewFormClose(Form form)
			{
				this.form = form;
			}
		}
	}
}
