/*
 * Registers the view plug-in: GetPlugInEntries returns one entry with this assembly, rank 10000
 * and tab "tabview", creating a new CtrlPlugInView and CtrlDetailView on each call.
 */
namespace PDI_View
{
    using System.Collections;
    using PDInfoPlugInBase;

    public class PlugInConfig : PlugInConfigBase
    {
        public ArrayList GetPlugInEntries()
        {
            ArrayList lst = new ArrayList();

            PlugInEntryDescription entry = new PlugInEntryDescription();
            entry.assembly = this.GetType().Assembly;
            entry.rank = 10000;
            entry.tabname = "tabview";
            entry.plugincontrol = new CtrlPlugInView();
            entry.menudetailcontrol = new CtrlDetailView();

            lst.Add(entry);

            return lst;
        }
    }
}
