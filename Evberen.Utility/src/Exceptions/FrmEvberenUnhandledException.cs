using System;
using System.Drawing;
using System.Windows.Forms;

namespace Evberen.Utility.Exceptions
{
	/// <summary>
	/// Shows an unhandled exception with its details. Abort ends the application, Ignore goes on.
	/// </summary>
	public class FrmEvberenUnhandledException : Form
	{
		private Label labelMessage = new Label();
		private TextBox textBoxDetails = new TextBox();

		public FrmEvberenUnhandledException(Exception exception)
		{
			Text = Application.ProductName;
			ClientSize = new Size(480, 320);
			StartPosition = FormStartPosition.CenterScreen;

			labelMessage.Dock = DockStyle.Top;
			labelMessage.Height = 60;
			labelMessage.Text = exception.Message;

			textBoxDetails.Dock = DockStyle.Fill;
			textBoxDetails.Multiline = true;
			textBoxDetails.ReadOnly = true;
			textBoxDetails.ScrollBars = ScrollBars.Both;
			textBoxDetails.Text = exception.ToString();

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 35;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			Button buttonAbort = new Button();
			buttonAbort.Text = "Abort";
			buttonAbort.DialogResult = DialogResult.Abort;
			Button buttonIgnore = new Button();
			buttonIgnore.Text = "Ignore";
			buttonIgnore.DialogResult = DialogResult.Ignore;
			buttons.Controls.Add(buttonAbort);
			buttons.Controls.Add(buttonIgnore);

			Controls.Add(textBoxDetails);
			Controls.Add(labelMessage);
			Controls.Add(buttons);
			AcceptButton = buttonIgnore;
		}

		/// <summary>
		/// The text above the details; null keeps the exception's own message
		/// </summary>
		public string Message
		{
			get { return labelMessage.Text; }
			set { if (value != null) labelMessage.Text = value; }
		}
	}
}
