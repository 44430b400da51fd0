using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace PDI_SercosVisu.SercosVisu
{
	/// <summary>
	/// Building the graph from a Sercos configuration, and panning and moving with the mouse.
	/// </summary>
	public partial class CtrlSercosVisu
	{
		/// <summary>
		/// Loads the component descriptions beside the executable and makes an empty graph.
		/// </summary>
		private void InitSercosVisu()
		{
			componentDescriptionList = getComponentDescriptionList(Path.Combine(Application.StartupPath, deviceDescriptionsFileName));
			xmlConverter = new Xml2Components();
			xmlConverter.SetComponentDescriptionList(componentDescriptionList);

			panDrawContentSize = panDrawContent.Size;
			graphInfo = new GraphInfo(panDrawContent, componentDescriptionList);
			graphInfo.SetApplictionStartupPath(Path.Combine(Application.StartupPath, iconpath));
			graphInfo.PaintComponents += new PaintComponentsEventHandler(graphInfo_PaintComponents);
			graphInfo.ResizePane += new ResizePaneEventHandler(graphInfo_ResizePane);

			panDrawContent.ContextMenu = contextMenu1;
			this.MouseWheel += new MouseEventHandler(CtrlSercosVisu_MouseWheel);
		}

		/// <summary>
		/// Draws the devices of the Sercos configuration, their connections and the facility
		/// label, and fits the drawing into the visible frame.
		/// </summary>
		public void SetFacilityConfiguration(XmlNode sercosConfig, XmlNode objPar)
		{
			ArrayList devices = xmlConverter.GetDevices(sercosConfig, objPar);
			if (devices == null)
			{
				return;
			}
			// The drawing keeps the size it has grown to; the graph's own pane size grew with it.
			selectedComponent = null;
			graphInfo.SetFacilityConfiguration(devices, objPar);
			FitContentToScreenInitially();
			panDrawContent.Invalidate();
		}

		/// <summary>
		/// Grows the unzoomed drawing by the given amounts.
		/// </summary>
		private void ExpandDrawContent(int additionalWidth, int additionalHeight)
		{
			panDrawContentSize = new Size(panDrawContentSize.Width + additionalWidth, panDrawContentSize.Height + additionalHeight);
			ResizeDrawContent(zoomFactor);
		}

		private void panDrawContent_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
			{
				return;
			}
			if (isPanMode)
			{
				// The origin is kept in frame coordinates, which do not move while scrolling.
				panOriginPoint = panDrawFrame.PointToClient(((Control)sender).PointToScreen(e.Location));
				return;
			}
			SelectComponent(e);
		}

		private void panDrawContent_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			if (isPanMode)
			{
				Point current = panDrawFrame.PointToClient(((Control)sender).PointToScreen(e.Location));
				panDrawFrame.AutoScrollPosition = new Point(
					Math.Abs(panDrawFrame.AutoScrollPosition.X) - (current.X - panOriginPoint.X),
					Math.Abs(panDrawFrame.AutoScrollPosition.Y) - (current.Y - panOriginPoint.Y));
				panOriginPoint = current;
			}
			else if (editMode && moveableObjects && selectedComponent is Device && sender == panDrawContent)
			{
				graphInfo.MoveComponent(selectedComponent, new Point(conv2Original(e.X) - offsetPoint.X, conv2Original(e.Y) - offsetPoint.Y));
				panDrawContent.Invalidate();
			}
		}
	}
}
