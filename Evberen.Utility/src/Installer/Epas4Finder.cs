/*
 * Finds installed EPAS-4 programs: it sets the executable name that the inherited SearchExe looks
 * for, and StartSearch runs that search.
 */
using System.Collections;

namespace Evberen.Utility.Installer
{
	public class Epas4Finder : FinderBase, IFinder
	{
    public Epas4Finder()
    {
      programExeToSearch = "EPAS-4.EXE";
    }

    public string ProgramExeToSearch
    {
      get
      {
        return programExeToSearch;
      }
      set
      {
        // ReadOnly
      }
    }

    // returns ArrayList of FinderEntries
    public ArrayList StartSearch()
    {
      return SearchExe();
    }
	}
}
