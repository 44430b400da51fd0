using System.Collections;
using PDInfoPlugInBase;
using Evberen.Controls.Elements.TabbedAdv.Interfaces;

namespace PDI_MessageLogger
{
	/// <summary>
	/// Registers the message logger page as one tab; it has no menu of its own, so its detail
	/// control is an empty one.
	/// </summary>
	public class PlugInConfig : PlugInConfigBase
	{
		public ArrayList GetPlugInEntries()
		{
			ArrayList pluginEntries = new ArrayList();

			PlugInEntryDescription entry = new PlugInEntryDescription();
			entry.assembly = this.GetType().Assembly;
			entry.rank = 20;
			entry.tabname = "tabmessagelogger";
			entry.plugincontrol = new CtrlPlugInMessageLogger();
			entry.menudetailcontrol = new TabDetailControl();

			pluginEntries.Add(entry);

			return pluginEntries;
		}
	}
}
