/*
 * Window helpers: WindowWrapper turns a raw handle into an IWin32Window, for example to pass as a
 * dialog owner, and MainWindow wraps the current process's main window handle. GetApplicationTitle
 * builds a title from the name, part of the product version and an optional postfix read from the
 * app settings.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Configuration;

namespace Evberen.Controls.Forms {
  public class ApplicationExt  {
    internal class WindowWrapper : System.Windows.Forms.IWin32Window {
      private IntPtr hwnd;
      internal WindowWrapper(IntPtr handle) {
        hwnd = handle;
      }
      public IntPtr Handle {
        get {
          return hwnd;
        }
      }
    }

    public static IWin32Window MainWindow 
    {
      get 
      {
        // This is IntPtr.Zero when the process has no main window, and the wrapper is then built
        // around that zero handle.
        IntPtr ptr = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
        return ApplicationExt.GetWindow(ptr);
      }
    }

    public static IWin32Window GetWindow(IntPtr handle) 
    {
      return new ApplicationExt.WindowWrapper(handle);
    }

    public static string GetApplicationTitle(string applicationName) {
      string countTitleVersionDigitsStr = ConfigurationSettings.AppSettings["CountTitleVersionDigits"];
      string titlePostFix = ConfigurationSettings.AppSettings["TitlePostFix"];
      int countTitleVersionDigits = (countTitleVersionDigitsStr != null? int.Parse(countTitleVersionDigitsStr) : 2);
      string titlePostFix2 = (titlePostFix != null? titlePostFix : "");

      Version v = new Version(Application.ProductVersion);
      string versionStr = "V" + v.Major;

      if (countTitleVersionDigits >= 2) {
        versionStr += "." + v.Minor;
      }
      
      if (countTitleVersionDigits >= 3) {
        versionStr += "." + v.Build;
      }

      if (countTitleVersionDigits >= 4) {
        versionStr += "." + v.Revision;
      }
      
      // With no postfix, the result still ends in a space.
      return applicationName + " " + versionStr + " " + titlePostFix2;
    }
  }
}
