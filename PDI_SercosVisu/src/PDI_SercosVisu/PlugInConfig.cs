/*
 * Builds the plugin entry list for the host: one SercosVisu entry carrying this assembly, a rank,
 * a tab name and its main and detail controls.
 */
using System.Collections;
using System.Reflection;
using System.Resources;

namespace PDI_SercosVisu
{
	public class PlugInConfig : PDInfoPlugInBase.PlugInConfigBase
	{
		public ArrayList GetPlugInEntries()
		{
			ArrayList PlugInEntries = new ArrayList();

			// Create the SercosVisu plugin entry
			PDInfoPlugInBase.PlugInEntryDescription PlugInEntryVisu = new PDInfoPlugInBase.PlugInEntryDescription();
			PlugInEntryVisu.assembly = GetType().Assembly;
			PlugInEntryVisu.rank = 10;
			PlugInEntryVisu.tabname = "tabsercosvisu";

			// Each call creates new control instances, so entries from separate calls never share
			// controls.
			PlugInEntryVisu.plugincontrol = new CtrlPlugInSercosVisu();
			PlugInEntryVisu.menudetailcontrol = new CtrlDetailSercosVisu();

			PlugInEntries.Add(PlugInEntryVisu);
			
			return PlugInEntries;
		}
	}
}
