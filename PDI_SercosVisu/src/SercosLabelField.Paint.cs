using System;
using System.Drawing;

namespace PDI_SercosVisu.SercosVisu
{
	/// <summary>
	/// Drawing of the label: a half transparent box with the content lines, framed by the eight
	/// border images when they were loaded.
	/// </summary>
	public partial class SercosLabelField
	{
		private const float BORDER = 6f;

		public void Paint(Graphics g)
		{
			string[] lines = (Content == null ? "" : Content).Split('\n');

			// Measure first: every line adds its height, the widest line sets the width.
			SizeF size = new SizeF(0, 0);
			for (int i = 0; i < lines.Length; i++)
			{
				SizeF lineSize = DrawText(g, lines[i], 0, 0, size, i, false);
				size = new SizeF(Math.Max(size.Width, lineSize.Width), size.Height + lineSize.Height);
			}
			labelSize = GrowSize(size, new SizeF(0, 0), 2 * BORDER, 2 * BORDER);

			RectangleF box = new RectangleF(Coordinates.X, Coordinates.Y, labelSize.Width, labelSize.Height);
			using (SolidBrush brush = new SolidBrush(Color.FromArgb(BackgroundColorAlpha, BackgroundColor)))
			{
				g.FillRectangle(brush, box);
			}
			if (imgN != null && imgNO != null && imgO != null && imgSO != null && imgS != null && imgSW != null && imgW != null && imgNW != null)
			{
				float w = imgNW.Width, h = imgNW.Height;
				g.DrawImage(imgN, box.X + w, box.Y - h, box.Width - 2 * w, h);
				g.DrawImage(imgS, box.X + w, box.Bottom, box.Width - 2 * w, h);
				g.DrawImage(imgW, box.X - w, box.Y + h, w, box.Height - 2 * h);
				g.DrawImage(imgO, box.Right, box.Y + h, w, box.Height - 2 * h);
				g.DrawImage(imgNW, box.X - w, box.Y - h, w, h);
				g.DrawImage(imgNO, box.Right, box.Y - h, w, h);
				g.DrawImage(imgSW, box.X - w, box.Bottom, w, h);
				g.DrawImage(imgSO, box.Right, box.Bottom, w, h);
			}

			float y = box.Y + BORDER;
			for (int i = 0; i < lines.Length; i++)
			{
				y += DrawText(g, lines[i], box.X + BORDER, y, labelSize, i, true).Height;
			}
		}

		/// <summary>
		/// Measures one line of text and, when draw is set, writes it at curX, y.
		/// </summary>
		private SizeF DrawText(Graphics g, string text, float curX, float y, SizeF controlsize, int index, bool draw)
		{
			SizeF size = g.MeasureString(text, ContentFont, new PointF(curX, y), stringFormat);
			if (draw)
			{
				using (SolidBrush brush = new SolidBrush(TextColor))
				{
					g.DrawString(text, ContentFont, brush, curX, y, stringFormat);
				}
			}
			return size;
		}
	}
}
