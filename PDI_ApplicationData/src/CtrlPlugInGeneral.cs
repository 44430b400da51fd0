using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Evberen.Utility.Logger;
using Evberen.Utility.MultiLanguage;
using PDInfoPlugInBase;
using PDInfoManager.Misc;
using PDI_General;

namespace PDI_ApplicationData
{
	/// <summary>
	/// Zeigt die allgemeine Seite des Plugins an
	/// </summary>
	public class CtrlPlugInGeneral : CtrlPlugInBase
	{
		protected CtrlDetailGeneral menuDetailGeneral;
		private System.ComponentModel.Container components = null;

		public CtrlPlugInGeneral()
		{
			// Dieser Aufruf ist f黵 den Windows Form-Designer erforderlich.
			InitializeComponent();
			this.pagename = "general";

		}

		public CtrlPlugInGeneral(CtrlDetailGeneral menuDetailGeneral, string pagename, XmlNodeList viewNodes)
		{
			// Dieser Aufruf ist f黵 den Windows Form-Designer erforderlich.
			InitializeComponent();
			this.pagename = pagename;
			this.menuDetailGeneral = menuDetailGeneral;
			InitSubControls(viewNodes);
		}

		private void CtrlPlugInGeneral_Load(object sender, System.EventArgs e)
		{
		}

		public override void ShowPageEvent (Hashtable parameters, bool isTop)
		{
		    if (isTop)
		    {
			    this.menuDetailGeneral.LastFrameToggleButtons_Click();				
		    }
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode f黵 die Designerunterst黷zung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor ge鋘dert werden.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// CtrlPlugInGeneral
			// 
			this.Name = "CtrlPlugInGeneral";
			this.Size = new System.Drawing.Size(624, 400);
			this.Load += new System.EventHandler(this.CtrlPlugInGeneral_Load);

		}
		#endregion

		/// <summary>
		/// Removes all child controls first, then adds one view for each view node. Each view is
		/// given its own document holding a deep copy of its node, so CreateView sees that node as
		/// the root element.
		/// </summary>
		public void InitSubControls(XmlNodeList viewNodes)
		{
			try
			{
				this.Controls.Clear();

				XmlDocument document = GenericViewData.Instance.Content;

				foreach (XmlNode node in viewNodes)
				{
					XmlDocument docView = new XmlDocument();
					docView.AppendChild(docView.ImportNode(node, true));

					CtrlGenericView control = CtrlGenericView.CreateView(docView);
					// An unsupported view type is logged and skipped, and the rest of the views
					// are still built.
					if (control == null)
					{
						ErrorLog.WriteError(new Exception("Viewtype not supported"));
					}
					else
					{
						this.Controls.Add(control);
						control.Top = 0;
						control.Left = 0;
						// Every view is given the page's full size and anchored on all four sides,
						// so the views sit on top of each other and resize with the page.
						control.Height = this.Height;
						control.Width = this.Right;

						control.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
						// Any exception stops the loop, so the views already added stay and the
						// rest are not built.
						control.AutosizeLastColumn = true;
						// A view does not fill itself (see CtrlGenericView.XmlDescription): it is
						// filled here from the application data it is built for.
						control.DataChanged();
					}
				}
			}
			catch (Exception e)
			{
				ErrorLog.WriteError(e);
			}
		}
	}
}
