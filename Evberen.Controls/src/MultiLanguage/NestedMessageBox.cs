using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.MultiLanguage
{
	/// <summary>
	/// Summary description for NestedMessageBox.
	/// </summary>
	public class NestedMessageBox
	{
		public NestedMessageBox()
		{}
		#region ShowDialog overload functions

		/// <summary>
		/// Displays a message box using the current parent window for a specific locale. The output is based on the text but using the Icon and MessageBoxButons given
		/// The form is returned to the call to be customized as the developer sees fit.
		/// </summary>
		/// <param name="text">The text to display</param>
		/// <param name="icon">The icon to display</param>
		/// <param name="button">The buttons on the message box</param>
		/// <returns></returns>
		static public Form CreateMLMessageBox(string text, MessageBoxIcon icon, MessageBoxButtons button)
		{
			// With no owner the form is centred on screen instead of being offset from a parent.
			return CreateMLMessageBox(text,icon,button,null);
		}

		/// <summary>
		/// Displays a message box using the given window for a specific locale. The output is based on the text but using the Icon and MessageBoxButons given
		/// The form is returned to the call to be customized as the developer sees fit.
		/// </summary>
		/// <param name="text">The text to display</param>
		/// <param name="icon">The icon to display</param>
		/// <param name="button">The buttons on the message box</param>
		/// <param name="ownerWindow">The parent window of this message box</param>
		/// <returns></returns>
		static public Form CreateMLMessageBox(string text, MessageBoxIcon icon, MessageBoxButtons button, NestedForm.NewFormClose ownerWindow)
		{
			string[] parameters = new string[]{text};
 
			// Splitting on both '\r' and '\n' turns each "\r\n" break into an extra empty element,
			// which becomes a blank label and also counts toward the height below.
			string[] displayText = MultiLanguageStringGetter.Instance.GetString(text,parameters).Split(new char[]{'\r','\n'});

			//Create our error Form
			Form errorForm = new Form();
			// A throwaway instance is needed only because GetIcon is an instance method.
			errorForm.Icon = new NestedMessageBox().GetIcon(icon);

			for(int i=0;i<displayText.Length;++i)
			{
				// Tabs are widened to four spaces before measuring, so the measured width matches
				// the text the labels show.
				displayText[i] = displayText[i].Replace("\t","    ");
			}

			errorForm.MaximizeBox = false;
			errorForm.MinimizeBox = false;
			errorForm.ShowInTaskbar = false;
			errorForm.Text = "Error...";

			string[] sizeText = displayText;

			// Graphics from the form itself, so measuring uses the same font the labels inherit.
			// It is disposed once measuring ends.
			Graphics g = errorForm.CreateGraphics();
			//This next part is used to size the MessageBox.  We could use CLR sizing, but it does not take into account trailing spaces.  This does.
			int height = (int)g.MeasureString(displayText[displayText.Length-1],errorForm.Font).Height;
			int width = 0;
			for(int i=0;i<sizeText.Length;++i)
			{	
				if((int)g.MeasureString(sizeText[i],errorForm.Font).Width > width)
				{
					width = (int)g.MeasureString(sizeText[i],errorForm.Font).Width;
				}
			}
			g.Dispose(); 
			// One line's height times the line count, plus fixed margins. For example, three lines
			// 13 high with the widest 200 wide give a 260 x 139 form.
			height *= displayText.Length;
			width += 60;
			height += 100;

			errorForm.Size =new Size(width,height);
			errorForm.Name = "QuicklyCreatedMessageBox";

			if(null != ownerWindow)
			{
				errorForm.Location = new Point(ownerWindow.form.Location.X+60,ownerWindow.form.Location.Y+50);
			}
			else
			{
				errorForm.StartPosition = FormStartPosition.CenterScreen;
			}


			foreach(string literalText in displayText)
			{
				Label labelHead2 = new Label();
				labelHead2.Tag = literalText;
				labelHead2.Text = literalText;
				labelHead2.Dock = DockStyle.Top;
				labelHead2.ForeColor = Color.Gray;
				errorForm.Controls.Add(labelHead2);
				labelHead2.BringToFront();
			}


			Panel buttonPanel = new Panel();
			buttonPanel.Height = 30;
			buttonPanel.Dock = DockStyle.Top;
			errorForm.Controls.Add(buttonPanel);
			buttonPanel.BringToFront();

			switch(button)
			{
				case (MessageBoxButtons.OK):
					Button okButton = new Button();
					okButton.Text = MultiLanguageStringGetter.Instance.GetString("OK");
					okButton.Size = new Size(100,22);
					okButton.DialogResult = DialogResult.OK;
					errorForm.AcceptButton = okButton;
					buttonPanel.Controls.Add(okButton);
					// Buttons are 100 wide, so subtracting 50 centres OK on the form's width.
					okButton.Location = new Point(width/2 - 50,0);
					break;
				case (MessageBoxButtons.OKCancel):
					Button okButton2 = new Button();
					okButton2.Text = MultiLanguageStringGetter.Instance.GetString("OK");
					okButton2.Size = new Size(100,22);
					errorForm.AcceptButton = okButton2;
					okButton2.DialogResult = DialogResult.OK;
					buttonPanel.Controls.Add(okButton2);
					okButton2.Location = new Point(width/2 - 50,0);

					Button cancelButton = new Button();
					cancelButton.Text = MultiLanguageStringGetter.Instance.GetString("Cancel");
					cancelButton.Size = new Size(100,22);
					cancelButton.DialogResult = DialogResult.Cancel;
					errorForm.CancelButton = cancelButton;
					cancelButton.Location = new Point(width/2 + 60,0);
					buttonPanel.Controls.Add(cancelButton);
					break;
				case (MessageBoxButtons.AbortRetryIgnore):
					Button abortButton = new Button();
					abortButton.Text = MultiLanguageStringGetter.Instance.GetString("Abort");
					abortButton.Size = new Size(100,22);
					break;
				case (MessageBoxButtons.RetryCancel):
					break;
				case (MessageBoxButtons.YesNo):
					Button yesButton = new Button();
					yesButton.Text = MultiLanguageStringGetter.Instance.GetString("Yes");
					yesButton.Size = new Size(100,22);
					yesButton.DialogResult = DialogResult.Yes;
					errorForm.AcceptButton = yesButton;
					// Yes ends 10 left of centre and No starts 10 right of it, leaving a 20 pixel
					// gap around the middle.
					yesButton.Location = new Point(width/2 - 110,0);
					buttonPanel.Controls.Add(yesButton);

					Button noButton = new Button();
					noButton.Text = MultiLanguageStringGetter.Instance.GetString("No");
					noButton.Size = new Size(100,22);
					noButton.DialogResult = DialogResult.No;
					noButton.Location = new Point(width/2+10,0);
					buttonPanel.Controls.Add(noButton);
					break;
				case (MessageBoxButtons.YesNoCancel):
					Button yesNoCancelButton = new Button();
					yesNoCancelButton.Text = MultiLanguageStringGetter.Instance.GetString("Yes");
					yesNoCancelButton.Size = new Size(100,22);
					yesNoCancelButton.DialogResult = DialogResult.Yes;
					errorForm.AcceptButton = yesNoCancelButton;
					// Offsets -165, -55 and +55 lay three 100-wide buttons side by side with 10
					// pixel gaps.
					yesNoCancelButton.Location = new Point(width/2 -165,0);
					buttonPanel.Controls.Add(yesNoCancelButton);

					Button noNoCancelButton = new Button();
					noNoCancelButton.Text = MultiLanguageStringGetter.Instance.GetString("No");
					noNoCancelButton.Size = new Size(100,22);
					noNoCancelButton.DialogResult = DialogResult.No;
					noNoCancelButton.Location = new Point(width/2 - 55,0);
					buttonPanel.Controls.Add(noNoCancelButton);
					
					Button cancelNoCancelButton = new Button();
					cancelNoCancelButton.Text = MultiLanguageStringGetter.Instance.GetString("Cancel");
					cancelNoCancelButton.Size = new Size(100,22);
					cancelNoCancelButton.DialogResult = DialogResult.Cancel;
					errorForm.CancelButton = cancelNoCancelButton;
					cancelNoCancelButton.Location = new Point(width/2 +55,0);
					buttonPanel.Controls.Add(cancelNoCancelButton);

					break;
			}
			// The form is returned unshown. The caller shows it and owns its disposal.
			return errorForm;
		}

		/// <summary>
		/// Question shares the red icon with the error kinds, and every other value gets green.
		/// Resource names must match the embedded paths exactly. A missing resource gives a null
		/// stream, and building the Icon then fails.
		/// </summary>
		private Icon GetIcon(MessageBoxIcon icon)
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			switch(icon)
			{
				case MessageBoxIcon.Question:
				case MessageBoxIcon.Error:
					return new Icon(asm.GetManifestResourceStream("Evberen.Controls.Resources.epr_red.ico"),new Size(22,20));
				default:
				return new Icon(asm.GetManifestResourceStream("Evberen.Controls.Resources.epr_green.ico"),new Size(22,20));
			}
		}
		#endregion
	}
}
