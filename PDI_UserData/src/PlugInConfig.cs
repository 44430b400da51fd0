/*
 * Builds this assembly's plug-in list: a single entry carrying the assembly, its rank and tab
 * name, and the user-data page and detail controls.
 */
using System.Collections;
using PDInfoPlugInBase;
using Evberen.Utility.Misc;
using Evberen.Utility.Settings;
using Evberen.Utility.MultiLanguage;


namespace PDI_UserData
{
	public class PlugInConfig: PlugInConfigBase
	{
        /// <summary>
        /// Gets the plug in entries.
        /// </summary>
		public ArrayList GetPlugInEntries()
		{
			ArrayList pluginEntries = new ArrayList();

			PlugInEntryDescription entry = new PlugInEntryDescription();

			entry.assembly = this.GetType().Assembly;

			entry.rank = 90;
			entry.tabname = "tabuserdata";

			// Every call constructs new control instances, so repeated calls return separate
			// controls.
			entry.plugincontrol = new CtrlPlugInUserData();
			entry.menudetailcontrol = new CtrlDetailUserData();

			pluginEntries.Add(entry);

			return pluginEntries;
		}
	}
}
