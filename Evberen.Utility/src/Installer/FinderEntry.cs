/*
 * Holds one found program: where it is installed, its executable path and arguments, and its
 * product details.
 */
using System;

namespace Evberen.Utility.Installer
{
  public class FinderEntry
  {
    public string InstallLocation;
    public string InstallLocationWithExe;
    public string ProductName;
    public string Version;
    public string Publisher;
    public string PathWithExe;
    public string CommandLineArgs;
    public string GUID;
  }
}
