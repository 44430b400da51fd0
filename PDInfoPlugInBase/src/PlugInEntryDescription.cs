using System.Reflection;
using Evberen.Controls.Elements.TabbedAdv.Interfaces;
using Evberen.Utility.Events;

namespace PDInfoPlugInBase
{
	/// <summary>
	/// One tab of the plug-in page: the page control, the detail control of its tab, the tab name
	/// and the rank that orders the tabs (lowest first).
	/// </summary>
	public class PlugInEntryDescription
	{
		public Assembly assembly;
		public int rank;
		public string tabname;
		public IEventPage plugincontrol;
		public TabDetailControl menudetailcontrol;
	}
}
