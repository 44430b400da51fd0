using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using Evberen.Controls.Forms;
using Evberen.Utility.CustomizeRegistry;
using Evberen.Utility.Events;
using Evberen.Utility.Misc;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Printing;
using Evberen.Utility.Settings;

namespace PDI_UserData
{
	public partial class CtrlPlugInUserData: PDInfoPlugInBase.CtrlPlugInBase, IPrintPage
	{
		private const string SETTINGS_COMPONENT = "machine_info";

		public CtrlPlugInUserData()
		{
			InitializeComponent();
			
			pagename = "userdata";
		}


        #region PlugIn Events

		/// <summary>
		/// Called after the page is activated
		/// </summary>
		/// <remarks>
		/// When the ShowPage call is caused by a detail, isTop will be false.
		/// </remarks>
		public override void ShowPageEvent(Hashtable parameters, bool isTop)
		{
			

		}

		/// <summary>
		/// Called when the page is about to hide
		/// </summary>
		/// <returns>True, if the page can be hidden</returns>
		public override bool ApproveHide()
		{	
			// Check controller hardware code
			if ("".CompareTo(this.txtControllerHardware.Text) == 0) {
				// Button2 makes "No" the default. Anything but an explicit Yes keeps the user on
				// this page, with focus in the hardware-code box.
				if (DialogResult.Yes != EvberenMessageBox.Show(this,
					MultiLanguageManager.Instance.GetResourceString(this,
					"msgb_noHwCode_message"),
					MultiLanguageManager.Instance.GetResourceString(this,
					"msgb_noHwCode_caption"),
					MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)) {
					this.txtControllerHardware.Focus();
					return false;
				}
			}

			// Builds the userinfo element stored with the collected data. DataChanged reads these
			// element names back, so keep them in step.
			XmlDocument doc = new XmlDocument();

			XmlNode uiNode = doc.CreateElement("userinfo");
			doc.AppendChild(uiNode);

			XmlNode tempNode = doc.CreateElement("username");
			tempNode.InnerText = this.txtUserName.Text;
			uiNode.AppendChild(tempNode);

			tempNode = doc.CreateElement("machinename");
			tempNode.InnerText = this.txtMachineName.Text;
			uiNode.AppendChild(tempNode);

			tempNode = doc.CreateElement("controllerhardware");
			tempNode.InnerText = this.txtControllerHardware.Text;
			uiNode.AppendChild(tempNode);

			tempNode = doc.CreateElement("machinename");
			tempNode.InnerText = this.txtMachineName.Text;
			uiNode.AppendChild(tempNode);

			tempNode = doc.CreateElement("comment");
			tempNode.InnerText = this.txtComment.Text;
			uiNode.AppendChild(tempNode);

			PDInfoManager.Manager.Instance.Data.SetUserInfo(doc.DocumentElement);

			// Safe the user name for future sessions
			SettingsManager.UserFile.Set(SETTINGS_COMPONENT, "username", this.txtUserName.Text);

			return true;
		}

		/// <summary>
		/// Called right after the last ApproveHide and the activation of the next page
		/// </summary>
		public override void HidePageEvent()
		{

		}
		#endregion
        #region IPDInfoPlugIn
		/// <summary>
		/// Called to query the needed PDInfo object instructions.
		/// </summary>
		public override ArrayList GetDataIds()
		{
			// These are the data paths this page reads: the user info and the general properties
			// behind the timestamp.
			ArrayList approved = new ArrayList();

			approved.Add("pdinfo/data/userinfo");
			approved.Add("pdinfo/pdinfoproperties");

			return approved;
		}

		/// <summary>
		/// Called when the PDInfo data changed.
		/// </summary>
		public override void DataChanged()
		{
			try {
				this.lblDatatime.Text = PDInfoManager.Manager.Instance.Data.PDInfoLastUpdated;

				// Fields are cleared first so a missing or unreadable user info never leaves
				// values from a previous data set. If reading throws, only the user name is
				// refilled.
				this.txtUserName.Text = "";
				this.txtMachineName.Text = "";
				this.txtControllerHardware.Text = "";
				this.txtMachineName.Text = "";
				this.txtComment.Text = "";

				XmlDocument doc = new XmlDocument();
				XmlNode node = doc.ImportNode(PDInfoManager.Manager.Instance.Data.GetUserInfo(), true);

				// If no name is stored in the data, it falls back to the saved settings value,
				// then to the Windows login name.
				this.txtUserName.Text = XmlHelper.GetValueByPath(node, "username",
					SettingsManager.UserFile.Get(SETTINGS_COMPONENT, "username", System.Environment.UserName));
				this.txtMachineName.Text = XmlHelper.GetValueByPath(node, "machinename", "");
				this.txtControllerHardware.Text = XmlHelper.GetValueByPath(node, "controllerhardware", "");
				this.txtComment.Text = XmlHelper.GetValueByPath(node, "comment", "");
			}
			catch (Exception) {
				this.txtUserName.Text = SettingsManager.UserFile.Get(SETTINGS_COMPONENT, "username", System.Environment.UserName);
			}

			// HW-Code from control param HW_Code
			string tPar = "";
			try {
				// A HW_Code parameter from the controller is the preferred hardware code. A
				// missing object or node throws or yields "", and both leave tPar empty.
				XmlNode node = PDInfoManager.Manager.Instance.Data.GetObjectPar().SelectSingleNode("/obj/par[@pid='HW_Code']");
				tPar = XmlHelper.GetAttribute(node, "value", "");
	
			}
			catch (Exception) {
				// keine HW-Code im PDInfo
			}

			// Both labels sit at the same position, so exactly one is visible. Without a
			// controller value, the hint label guides manual entry and the box stays editable.
			if (tPar == "") {
				this.txtControllerHardware.Enabled = true;
				this.lblControllerHardware.Visible = false;
				this.lblControllerHardwareMax4.Visible = true;
			}
			else {
				this.txtControllerHardware.Enabled = false;
				this.lblControllerHardware.Visible = true;
				this.lblControllerHardwareMax4.Visible = false;
			}

			// A hardware code already stored in the data wins. The controller value only fills an
			// empty field.
			if (this.txtControllerHardware.Text.CompareTo("") == 0) {
				this.txtControllerHardware.Text = tPar;
			}

		}
        #endregion

		#region Vom Komponenten-Designer generierter Code

		private void CtrlPlugInUserData_Load(object sender, EventArgs e)
		{
			
		}
		#endregion
        #region IPrintPage Member


		/// <summary>
		/// Der Titel der Seite.
		/// </summary>
		public string PrintPageName
		{
			get {return MultiLanguageManager.Instance.GetResourceString(this, "displayname");}
		}


		/// <summary>
		/// Den HTML-String des Inhaltes aufbereiten und in info ablegen.
		/// </summary>
		/// <param name="info">Informationen über den Druck</param>
		public bool PreparePrint(PrintInfo info)
		{
			// When this page is not on top, its fields may be stale, so they are reloaded from the
			// data before printing.
			if (! (EventManager.Instance.GetTopControl().Pagename == this.Pagename)) {
				DataChanged();
			}

			info.Title = MultiLanguageManager.Instance.GetResourceString(this, "displayname");

			// inizalisiere tabelle
			info.HTML = "<table>";
			// Rows use the current label texts and field contents. The timestamp is read fresh
			// from the data, not from lblDatatime.
			info.HTML += "<tr><td>"+MultiLanguageManager.Instance.GetResourceString(this, "lblTimestamp")+
				"</td><td>"+PDInfoManager.Manager.Instance.Data.PDInfoLastUpdated+"</td></tr>";
			info.HTML += "<tr><td>"+XmlHelper.ConvertText2Xml(this.lblUserName.Text)+"</td><td>"+XmlHelper.ConvertText2Xml(this.txtUserName.Text)+"</td></tr>";
			info.HTML += "<tr><td>"+XmlHelper.ConvertText2Xml(this.lblMachineName.Text)+"</td><td>"+XmlHelper.ConvertText2Xml(this.txtMachineName.Text)+"</td></tr>";
			info.HTML += "<tr><td>"+XmlHelper.ConvertText2Xml(this.lblControllerHardware.Text)+"</td><td>"+XmlHelper.ConvertText2Xml(this.txtControllerHardware.Text)+"</td></tr>";
			info.HTML += "<tr><td>"+XmlHelper.ConvertText2Xml(this.lblComment.Text)+"</td><td>"+XmlHelper.ConvertText2Xml(this.txtComment.Text)+"</td></tr>";
			// schließe tabelle
			info.HTML += "</table>";

			return true;
		}


		/// <summary>
		/// Position in der Druckerliste.
		/// </summary>
		public int PrintRank
		{
			// Its position among printed pages, with 2 placing it near the front. It also prints
			// as a header page.
			get {return 2;}
		}
		/// <summary>
		/// Item displays header or not.
		/// </summary>
		public bool IsHeaderPage
		{
			get {return true;}
		}
        #endregion
    }
}
