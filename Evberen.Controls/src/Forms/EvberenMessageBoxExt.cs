using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Evberen.Controls.Elements;
using Evberen.Controls.MultiLanguage;

namespace Evberen.Controls.Forms
{
	/// <summary>
	/// Message box of the Evberen design with an optional check box below the text (shown once
	/// CheckBoxText is set), e.g. "don't show this again". Show it with ShowDialog and read
	/// IsCheckBoxChecked afterwards.
	/// </summary>
	public class EvberenMessageBoxExt : Form
	{
		private const int MARGIN = 16;
		private const int BUTTON_WIDTH = 80;
		private const int BUTTON_HEIGHT = 23;

		private PictureBox picIcon;
		private Label lblText;
		private CheckBox checkBox;
		private ArrayList buttons = new ArrayList();

		public EvberenMessageBoxExt(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			BackColor = Color.White;

			picIcon = new PictureBox();
			picIcon.Bounds = new Rectangle(MARGIN, MARGIN, 32, 32);
			picIcon.Image = GetIcon(icon);
			picIcon.Visible = picIcon.Image != null;
			Controls.Add(picIcon);

			lblText = new Label();
			lblText.Text = text;
			Controls.Add(lblText);

			checkBox = new CheckBox();
			checkBox.Visible = false;
			Controls.Add(checkBox);

			switch (buttons)
			{
				case MessageBoxButtons.OKCancel:
					AddButton("OK", DialogResult.OK);
					AddButton("Cancel", DialogResult.Cancel);
					break;
				case MessageBoxButtons.AbortRetryIgnore:
					AddButton("Abort", DialogResult.Abort);
					AddButton("Retry", DialogResult.Retry);
					AddButton("Ignore", DialogResult.Ignore);
					break;
				case MessageBoxButtons.YesNoCancel:
					AddButton("Yes", DialogResult.Yes);
					AddButton("No", DialogResult.No);
					AddButton("Cancel", DialogResult.Cancel);
					break;
				case MessageBoxButtons.YesNo:
					AddButton("Yes", DialogResult.Yes);
					AddButton("No", DialogResult.No);
					break;
				case MessageBoxButtons.RetryCancel:
					AddButton("Retry", DialogResult.Retry);
					AddButton("Cancel", DialogResult.Cancel);
					break;
				default:
					AddButton("OK", DialogResult.OK);
					break;
			}
			// Button2 and Button3 fall back to the first button when the box has fewer buttons.
			int defaultIndex = defaultButton == MessageBoxDefaultButton.Button3 ? 2 : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
			AcceptButton = (IButtonControl)this.buttons[defaultIndex < this.buttons.Count ? defaultIndex : 0];
			// Escape answers Cancel, or the only button of an OK box; a Yes/No box has no escape.
			foreach (Button button in this.buttons)
			{
				if (button.DialogResult == DialogResult.Cancel || this.buttons.Count == 1)
					CancelButton = button;
			}
			ActiveControl = (Control)AcceptButton;
		}

		/// <summary>
		/// Text of the check box below the message; the check box is shown only when it is set.
		/// </summary>
		public string CheckBoxText
		{
			get {return checkBox.Text;}
			set
			{
				checkBox.Text = value;
				checkBox.Visible = value != null && value != "";
			}
		}

		public bool IsCheckBoxChecked
		{
			get {return checkBox.Checked;}
			set {checkBox.Checked = value;}
		}

		private void AddButton(string textId, DialogResult result)
		{
			XPButton button = new XPButton();
			button.Text = MultiLanguageStringGetter.Instance.GetString(textId);
			button.DialogResult = result;
			button.Size = new Size(BUTTON_WIDTH, BUTTON_HEIGHT);
			buttons.Add(button);
			Controls.Add(button);
		}

		private static Image GetIcon(MessageBoxIcon icon)
		{
			switch (icon)
			{
				case MessageBoxIcon.Error:
					return SystemIcons.Error.ToBitmap();
				case MessageBoxIcon.Question:
					return SystemIcons.Question.ToBitmap();
				case MessageBoxIcon.Warning:
					return SystemIcons.Warning.ToBitmap();
				case MessageBoxIcon.Information:
					return SystemIcons.Information.ToBitmap();
				default:
					return null;
			}
		}

		/// <summary>
		/// Sizes the box to the text (at most 400 px wide) and puts the buttons centred below it.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			int left = picIcon.Visible ? picIcon.Right + MARGIN : MARGIN;
			Size textSize = TextRenderer.MeasureText(lblText.Text, lblText.Font, new Size(400, 0), TextFormatFlags.WordBreak);
			lblText.Bounds = new Rectangle(left, MARGIN, textSize.Width + 4, Math.Max(textSize.Height, picIcon.Visible ? picIcon.Height : 0));
			int bottom = lblText.Bottom + MARGIN;
			if (checkBox.Visible)
			{
				checkBox.Bounds = new Rectangle(left, bottom, Math.Max(lblText.Width, 200), 24);
				bottom = checkBox.Bottom + 8;
			}
			int buttonsWidth = buttons.Count * BUTTON_WIDTH + (buttons.Count - 1) * 8;
			int width = Math.Max(Math.Max(lblText.Right, checkBox.Visible ? checkBox.Right : 0) + MARGIN, buttonsWidth + 2 * MARGIN);
			int x = (width - buttonsWidth) / 2;
			foreach (Button button in buttons)
			{
				button.Location = new Point(x, bottom);
				x += BUTTON_WIDTH + 8;
			}
			ClientSize = new Size(width, bottom + BUTTON_HEIGHT + MARGIN);
			base.OnLoad(e);
		}
	}
}
