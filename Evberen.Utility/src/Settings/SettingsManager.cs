using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.IO;

using Evberen.Utility.Misc;

namespace Evberen.Utility.Settings
{
    /// <summary>
    /// This class handles the job of Settings Manager
    /// </summary>
    public sealed class SettingsManager
    {
        #region Private Member Variables

        private static object settingsManagerLock = new object();
        private static string applicationName = "";
        private static string version = "0.0.0.0";

        private static FileSettings allUsersInstance;
        private static RegistrySettings allUsersRegistryInstance;
        private static FileSettings userInstance;
        private static RegistrySettings userRegistryInstance;

        #endregion Private Member Variables

        #region Private Groups

        private const string ApplicationPositionGroupName = "applicationposition";

        #endregion Private Groups

        #region Private Constructors

        private SettingsManager() { }

        #endregion Private Constructors

        #region Public Properties

        /// <summary>
        /// Gets  an instance of current application from any where in the source code for all users
        /// </summary>
        public static FileSettings AllUsersFile
        {
            get
            {
                lock (settingsManagerLock)
                {
                    if (allUsersInstance == null)
                    {
                        allUsersInstance = new FileSettings();
                        // SetPath runs after the field is assigned, because it only updates
                        // instances that are already non-null.
                        SetPath(applicationName, version);
                        allUsersInstance.RootNodeName = "settings";
                    }
                    return allUsersInstance;
                }
            }
        }

        /// <summary>
        /// Gets  an instance of current application from any where in the source code for all users
        /// </summary>
        public static RegistrySettings AllUsersRegistry
        {
            get
            {
                lock (settingsManagerLock)
                {
                    if (allUsersRegistryInstance == null)
                    {
                        // The key path comes from the name and version current at first access.
                        // Later changes to ApplicationName or Version reach it through SetPath.
                        allUsersRegistryInstance = new RegistrySettings(EvberenPreferences.GetEvberenRegistryPath(applicationName, version), Microsoft.Win32.Registry.LocalMachine);
                    }
                    return allUsersRegistryInstance;
                }
            }
        }
        /// <summary>
        /// This updates every settings instance created so far. Instances created later get their
        /// paths when they are first accessed. Callers hold settingsManagerLock.
        /// </summary>
        private static string UserFilePath(string applicationName, string version)
        {
            return EvberenPreferences.GetEvberenUserApplicationDataPath(applicationName, version) + "\\User.Settings.xml";
        }

        private static string AllUsersFilePath(string applicationName, string version)
        {
            return EvberenPreferences.GetEvberenAllUsersApplicationDataPath(applicationName, version) + "\\Settings.xml";
        }

        private static void SetPath(string applicationName, string version)
        {
            if (allUsersInstance != null)
            {
                allUsersInstance.Path = AllUsersFilePath(applicationName, version);
                allUsersInstance.ApplicationName = applicationName;
            }
            if (userInstance != null)
            {
                userInstance.Path = UserFilePath(applicationName, version);
                userInstance.ApplicationName = applicationName;
            }
            if (allUsersRegistryInstance != null)
            {
                allUsersRegistryInstance.Path = EvberenPreferences.GetEvberenRegistryPath(applicationName, version);
            }
            if (userRegistryInstance != null)
            {
                userRegistryInstance.Path = EvberenPreferences.GetEvberenRegistryPath(applicationName, version);
            }
        }

        /// <summary>
        /// Gets  an instance of current application from any where in the source code for current user
        /// </summary>
        public static FileSettings UserFile
        {
            get
            {
                lock (settingsManagerLock)
                {
                    if (userInstance == null)
                    {
                        userInstance = new FileSettings();
                        SetPath(applicationName, version);
                        userInstance.RootNodeName = "settings";
                    }
                    return userInstance;
                }
            }
        }

        /// <summary>
        /// Gets  an instance of current application from any where in the source code for current user
        /// </summary>
        public static RegistrySettings UserRegistry
        {
            get
            {
                lock (settingsManagerLock)
                {
                    if (userRegistryInstance == null)
                    {
                        userRegistryInstance = new RegistrySettings(EvberenPreferences.GetEvberenRegistryPath(applicationName, version), Microsoft.Win32.Registry.CurrentUser);
                    }
                    return userRegistryInstance;
                }
            }
        }

        public static string ApplicationName
        {
            get
            {
                lock (settingsManagerLock)
                {
                    return applicationName;
                }
            }
            set
            {
                lock (settingsManagerLock)
                {
                    applicationName = value;
                    // Changing the name moves all existing settings instances to the new paths.
                    // Data already loaded is not reloaded.
                    SetPath(applicationName, version);
                }
            }
        }

        public static string Version
        {
            get
            {
                lock (settingsManagerLock)
                {
                    return version;
                }
            }
            set
            {
                lock (settingsManagerLock)
                {
                    version = value;
                    SetPath(applicationName, version);
                }
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The per-user file is saved before the all-users file. A failure in the first save stops
        /// the second from running.
        /// </summary>
        public static void SaveAll()
        {
            UserFile.Save();
            AllUsersFile.Save();
        }
        public static void SaveAll(string applicationName, string version)
        {
            // This saves to the files of the given name and version instead of the configured Path.
            UserFile.Save(UserFilePath(applicationName, version));
            AllUsersFile.Save(AllUsersFilePath(applicationName, version));
        }
        public static void LoadAll()
        {
            // A file that does not exist yet is skipped, so the first run starts with empty
            // settings and no error.
            if (File.Exists(UserFile.Path)) UserFile.Load();
            if (File.Exists(AllUsersFile.Path)) AllUsersFile.Load();
        }
        public static void LoadAll(string applicationName, string version)
        {
            // Loads the files of the given name and version; a file that does not exist yet is
            // skipped.
            string userPath = UserFilePath(applicationName, version);
            string allUsersPath = AllUsersFilePath(applicationName, version);
            if (File.Exists(userPath)) UserFile.Load(userPath);
            if (File.Exists(allUsersPath)) AllUsersFile.Load(allUsersPath);
        }

        /// <summary>
        /// Stores a form's location, size, and window state in the specified settings,
        /// in the application position group.
        /// Example call:
        ///   SettingsManager.SetSettingsFromFormPosition(mSettings,myForm);
        /// </summary>
        /// <param name="settings">the settings to modify</param>
        /// <param name="form">the form to associate</param>
        public static void SetSettingsFromFormPosition(ISettings settings, Form form)
        {
            // Preserve the width and height of the window only if it isn't minimized or
            // maximized. We don't want to get stuck with a 0 width/height window!
            if (form.WindowState == FormWindowState.Normal)
            {
                // Only a normal window records its geometry. A minimized or maximized window keeps
                // the last normal bounds already stored.
                settings.Set(ApplicationPositionGroupName, "left", form.Left);
                settings.Set(ApplicationPositionGroupName, "top", form.Top);
                settings.Set(ApplicationPositionGroupName, "width", form.Width);
                settings.Set(ApplicationPositionGroupName, "height", form.Height);
            }

            // Always preserve the current window state, even with a maximized Window. Windows
            // will remember the non-maximized position when the user restores the window.
            settings.Set(ApplicationPositionGroupName,"windowstate",form.WindowState.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Restores a form's location, size, and window state from the specified settings,
        /// in the application position group. If any of the settings are
        /// missing, the specified default value will be used.
        /// Example call:
        ///   SettingsManager.SetFormPositionFromSettings(mSettings,myForm,50,50,300,300);
        /// </summary>
        /// <param name="settings">the settings to modify</param>
        /// <param name="form">the form whose size is being managed</param>
        /// <param name="defaultLeft">the default left coordinate</param>
        /// <param name="defaultTop">the default top coordinate</param>
        /// <param name="defaultWidth">the default form width</param>
        /// <param name="defaultHeight">the default form height</param>
        public static void SetFormPositionFromSettings(ISettings settings, Form form, int defaultLeft, int defaultTop, int defaultWidth, int defaultHeight)
        {
            // Assume manual positioning
            form.StartPosition = FormStartPosition.Manual;

            // Any failure below, such as a stored value that cannot be read as an int, falls back
            // to the default bounds and a normal window state.
            try
            {
                // Use a rectangle to capture all the necessary values but not as
                // individual variables
                Rectangle windowBounds = new Rectangle(settings.Get(ApplicationPositionGroupName, "left", defaultLeft),
                    settings.Get(ApplicationPositionGroupName, "top", defaultTop),
                    settings.Get(ApplicationPositionGroupName, "width", defaultWidth),
                    settings.Get(ApplicationPositionGroupName, "height", defaultHeight));

                // for all screens combined
                int left = int.MaxValue;
                int top = int.MaxValue;
                int right = int.MinValue;
                int bottom = int.MinValue;

                // Find the combined area of all available screens
                Screen[] screens = Screen.AllScreens;
                foreach (Screen screen in screens)
                {
                    if (screen.Bounds.Left < left)
                    {
                        left = screen.Bounds.Left;
                    }
                    if (screen.Bounds.Top < top)
                    {
                        top = screen.Bounds.Top;
                    }
                    if (screen.Bounds.Right > right)
                    {
                        right = screen.Bounds.Right;
                    }
                    if (screen.Bounds.Bottom > bottom)
                    {
                        bottom = screen.Bounds.Bottom;
                    }
                }

                // This is the smallest rectangle that holds every screen, so a gap between
                // unevenly sized monitors still counts as visible. Example: screens at 0,0
                // 1920x1080 and 1920,0 1280x1024 give 0,0 3200x1080.
                Rectangle boundsWindow = new Rectangle(left, top, right - left, bottom - top);

                Rectangle newBounds = windowBounds;

                // To make sure the window will be displayed
                if (!boundsWindow.Contains(windowBounds))
                {
                    // adjust horizontal position
                    // This covers the cases when the size of the window is bigger than
                    // the available screen area (eg developers with dual-monitor setups!)
                    if (newBounds.Width > boundsWindow.Width)
                    {
                        // Clamping the width also pins the left edge, so the shrunk window starts
                        // exactly at the left edge of the combined area.
                        newBounds.Width = boundsWindow.Width;
                        newBounds.X = boundsWindow.Left;
                    }
                    else if (newBounds.Left < boundsWindow.Left)
                    {
                        // window is off on the left-hand side
                        newBounds.Offset(boundsWindow.Left - windowBounds.Left, 0);
                    }
                    else if (windowBounds.Right > boundsWindow.Right)
                    {
                        // window is off on the right-hand side
                        newBounds.Offset(boundsWindow.Right - windowBounds.Right, 0);
                    }

                    // now the vertical position
                    if (newBounds.Height > boundsWindow.Height)
                    {
                        // Same rule as for the width: clamp the height and pin the top edge.
                        newBounds.Height = boundsWindow.Height;
                        newBounds.Y = boundsWindow.Top;
                    }
                    else if (newBounds.Top < boundsWindow.Top)
                    {
                        // window is off above the top of the screen
                        newBounds.Offset(0, boundsWindow.Top - windowBounds.Top);
                    }
                    else if (windowBounds.Bottom > boundsWindow.Bottom)
                    {
                        // window is off below the bottom of the screen
                        newBounds.Offset(0, boundsWindow.Bottom - windowBounds.Bottom);
                    }
                }

                // Bounds are set before the window state, so a maximized window still has these
                // normal bounds to go back to when it is restored.
                form.Bounds = newBounds;

                // Set window maximized if required
                string watWindowState = settings.Get(ApplicationPositionGroupName, "windowstate", "normal");
                // The comparison ignores case, so the "Maximized" text that
                // SetSettingsFromFormPosition stores matches "maximized".
                if (String.Compare(watWindowState, "maximized", true) == 0)
                {
                    form.WindowState = FormWindowState.Maximized;
                }
                else
                {
                    // any other stored state is restored as a normal window
                    form.WindowState = FormWindowState.Normal;
                }
            }
            catch
            {
                // If there is any exception, go back to the preset default parameters

                form.Bounds = new Rectangle(defaultLeft, defaultTop, defaultWidth, defaultHeight);
                form.WindowState = FormWindowState.Normal;
            }
        }

        #endregion Public Methods
    }
}
