using System.Collections;
using System.Windows.Forms;
using Evberen.Utility.Events;
using Evberen.Utility.Help;

namespace PDInfoPlugInBase
{
	/// <summary>
	/// Base of every plug-in page shown by the PD-Info host; a plug-in sets pagename in its
	/// constructor and overrides the page events it needs. Every event does nothing here.
	/// </summary>
	public class CtrlPlugInBase : UserControl, IEventPage, IHelpProvider
	{
		protected string pagename;

		#region IEventPage Members

		public string Pagename
		{
			get { return pagename; }
		}

		public virtual void ShowPageEvent(Hashtable parameters, bool isTop)
		{
		}

		public virtual void HidePageEvent()
		{
		}

		public virtual void ParamPageEvent(Hashtable parameters)
		{
		}

		public virtual bool ApproveHide()
		{
			return true;
		}

		public virtual ArrayList GetDataIds()
		{
			return null;
		}

		public virtual void DataChanged()
		{
		}

		#endregion

		#region IHelpProvider Members

		public virtual void HelpRequestedExt(object sender, HelpEventArgsExt helpEventArgsExt)
		{
		}

		#endregion
	}
}
