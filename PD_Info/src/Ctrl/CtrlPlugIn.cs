/*
 * Hosts plug-in pages beside a tab strip on the left, one tab and one control per plug-in entry.
 * On Load, InitializePlugIns scans DLLPATH for PDI_*.dll libraries, creates each library's
 * PlugInConfig type by reflection and collects the entries from its GetPlugInEntries method. It
 * sorts the entries, adds them to the form, and falls back to a default page when none were found.
 * The code uses a tab's position as an index into plugInList, so entries and tabs are inserted and
 * removed at matching indices. When the Manager reports new application data, the tabs whose
 * control comes from PDI_ApplicationData are rebuilt on the UI thread. Selecting a tab asks the
 * EventManager to show "plugin/<pagename>" and cancels the switch if that fails.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Evberen.Utility.Logger;
using Evberen.Utility.Events;
using Evberen.Utility.Help;

using PDInfoManager;
using PDInfoPlugInBase;
using Evberen.Controls.Elements.TabbedAdv.Controls;
using System.Reflection;

namespace PD_Info.Ctrl
{
	/// <summary>
	/// Summary description for CtrlPlugIn.
	/// </summary>
	public class CtrlPlugIn : UserControl, IEventPage, IHelpProvider
	{
		/// <summary>
		/// Tab strip docked at the left, 168 pixels wide; every plug-in control is placed to its
		/// right.
		/// </summary>
		private TabbedAdv tabbedAdv1;

        /// <summary>
        /// Folder searched for plug-in libraries, filled from Application.StartupPath on first read
        /// and cached for later reads.
        /// </summary>
        public static string DLLPATH
        {
            get 
            {
                if (DLLPATHintern == null) DLLPATHintern = Application.StartupPath;
                return DLLPATHintern;
            } 
        }
        private static string DLLPATHintern = null;
        
        
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// PlugInEntryDescription entries in tab order; SetPlugIns replaces the whole list and
		/// UpdateDynamicViewPlugInsInternal edits it in place.
		/// </summary>
		private ArrayList plugInList = new ArrayList();
		private string pagename = "plugin";

		/// <summary>
		/// Together with the lock on initializeLook, this flag makes the library scan run at most
		/// once, even for repeated or concurrent calls.
		/// </summary>
		private bool plugInsInizialised = false;
		private object initializeLook = new object();

		/// <summary>
		/// Last DataLoadedFromFile value seen, so the handler reacts only when the value actually
		/// changes.
		/// </summary>
		private bool lastDataLoadedFromFileState = false;

		public CtrlPlugIn()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // The handler can veto a tab switch through its ref cancel argument.
            this.tabbedAdv1.selectedIndexChanged += new Evberen.Controls.Elements.TabbedAdv.Controls.TabbedAdv.SelectedIndexChanged(this.OnSelectedIndexChanged);

			Manager manager = Manager.Instance;

			manager.DataLoadedFromFileChanged += 
				new Manager.DataLoadedFromFileEvent(OnDataLoadedFromFileEventHandler);

			// Data_DataChanged is the trigger for rebuilding the PDI_ApplicationData views.
			Manager.Instance.Data.DataChanged += new PDInfoManager.XmlData.DataChangedHandler(Data_DataChanged);

			//store current state
			lastDataLoadedFromFileState = Manager.Instance.DataLoadedFromFile;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // Only child components will be disposed
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tabbedAdv1 = new Evberen.Controls.Elements.TabbedAdv.Controls.TabbedAdv();
            this.SuspendLayout();
            // 
            // tabbedAdv1
            // 
            this.tabbedAdv1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.tabbedAdv1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.tabbedAdv1.Location = new System.Drawing.Point(0, 0);
            this.tabbedAdv1.Name = "tabbedAdv1";
            this.tabbedAdv1.SelectedIndex = -1;
            this.tabbedAdv1.Size = new System.Drawing.Size(168, 400);
            this.tabbedAdv1.TabIndex = 7;
            // 
            // CtrlPlugIn
            // 
            this.Controls.Add(this.tabbedAdv1);
            this.Name = "CtrlPlugIn";
            this.Size = new System.Drawing.Size(680, 400);
            this.Load += new System.EventHandler(this.CtrlPlugIn_Load);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Further Load events do nothing, because InitializePlugIns returns at once once its flag
		/// is set.
		/// </summary>
		private void CtrlPlugIn_Load(object sender, EventArgs e)
		{
			InitializePlugIns();
		}

		private void OnDataLoadedFromFileEventHandler()
		{
			//is dataloadedfromfileevent
			bool isDataLoadd = PDInfoManager.Manager.Instance.DataLoadedFromFile;

			// ReloadGenericViews has an empty body, so a change in state only updates the stored
			// value.
			if(isDataLoadd != lastDataLoadedFromFileState)
			{
				ReloadGenericViews();
				//write current state
				lastDataLoadedFromFileState = isDataLoadd;
			}
		}

		public void InitializePlugIns()
		{
			//Ensure init is done
            lock (initializeLook)
            {
                if (plugInsInizialised) return;
                // The flag is set before scanning, so a scan that throws is not retried on a later
                // call.
                plugInsInizialised = true;

                // Get plugin-dll's
                ArrayList complete = new ArrayList();
                try
                {
                    string[] dlls;
                    // If the folder cannot be read, the outer catch logs the error and the list
                    // stays empty, which leads to the default page below.
                    dlls = System.IO.Directory.GetFiles(DLLPATH, "PDI_*.dll");
                    foreach (string d in dlls)
                    {
                        try
                        {
                            // LoadFrom throws for an unloadable file, GetTypes for an assembly whose
                            // dependencies are missing; the empty catch skips that library without a
                            // message, and the scan goes on with the next file.
                            Assembly assembly = Assembly.LoadFrom(d);
                            Type[] allTypes = assembly.GetTypes();
                            // Types are matched by simple name only, whatever their namespace, and
                            // the break means only the first PlugInConfig in each library is used.
                            foreach (Type consideredType in allTypes)
                                if (consideredType.Name == "PlugInConfig")
                                {
                                    //initialize config
                                    try
                                    {
                                        // This needs a public parameterless constructor and a
                                        // public GetPlugInEntries returning an ArrayList. Any
                                        // failure is reported in a message box naming the library,
                                        // and that library then adds no entries.
                                        object config = System.Activator.CreateInstance(consideredType);
                                        System.Reflection.MethodInfo method = consideredType.GetMethod("GetPlugInEntries");
                                        ArrayList plugins = (ArrayList)method.Invoke(config, null);
                                        complete.AddRange(plugins);

                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBox.Show(this, "Error while loading plugin-dlls (" + d + "): \r\n" + ex);
                                    }
                                    //no need to continue
                                    break;
                                }
                        }
                        catch (Exception) { }

                    }
                }

                catch (Exception ex)
                {
                    ErrorLog.WriteError(ex);
                }

                try
                {
                    // With no entries found, a single default page is shown so the control is
                    // never empty; its rank is -1000.
                    if (complete.Count == 0)
                    {
                        //no plugin so show default page
                        PlugInEntryDescription desc = new PlugInEntryDescription();
                        // GetCallingAssembly returns the assembly of the method that called
                        // InitializePlugIns. GetAssemblyByName matches on this value.
                        desc.assembly = System.Reflection.Assembly.GetCallingAssembly();
                        desc.plugincontrol = new CtrlPlugInDefaultPage();
                        desc.menudetailcontrol = new Evberen.Controls.Elements.TabbedAdv.Interfaces.TabDetailControl();
                        desc.rank = -1000;
                        complete.Add(desc);
                    }

                    PlugInComparer comparer = new PlugInComparer();
                    // Sorting happens before SetPlugIns, so the tab order follows the order of
                    // PlugInComparer.
                    complete.Sort(comparer);


                    //set it on form
                    SetPlugIns(complete);

                }
                catch (Exception ex)
                {
                    ErrorLog.WriteError(ex);
                }
            }
		}

		private void ReloadGenericViews()
		{
		}

        /// <summary>
        /// Add plugins to the form at startup
        /// </summary>
        /// <param name="_plugInList"></param>
        private void SetPlugIns(ArrayList _plugInList)
        {
            // Layout is suspended while all controls and tabs are added, and resumed once at the
            // end.
            this.SuspendLayout();


            plugInList = _plugInList;
            foreach (PlugInEntryDescription pe in plugInList)
            {
                try
                {
                    Control plugIn = (Control)pe.plugincontrol;

                    // The control fills the area right of the strip. For example, a 680-wide
                    // control with a 168-wide strip puts the plug-in at x=168 with width 512. The
                    // four-way anchor makes it resize with this control.
                    plugIn.Left = tabbedAdv1.Width;
                    plugIn.Top = 0;
                    plugIn.Width = this.Width - tabbedAdv1.Width;
                    plugIn.Height = this.Height;
                    plugIn.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));

                    // Every plug-in control is added here, and none is hidden in this method.
                    this.Controls.Add((Control)pe.plugincontrol);


                    TabbedItem tabItem = new TabbedItem(pe.tabname, pe.menudetailcontrol);
                    // Tag keeps the plug-in control, and UpdateDynamicViewPlugInsInternal reads
                    // its type's assembly to find the dynamic views.
                    tabItem.Tag = pe.plugincontrol;
                    tabbedAdv1.TabPages.Add(tabItem);
                }

                catch (Exception ex)
                {
                    // A failing entry is logged, and the loop goes on with the next one.
                    ErrorLog.WriteError(ex);
                }
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// Compares the text before the first comma of FullName, which is the simple assembly name,
        /// ignoring case. For example, "PDI_Foo, Version=..." matches "pdi_foo". Returns the first
        /// match, or null.
        /// </summary>
        private Assembly GetAssemblyByName(string assemblyName)
		{
			foreach(PlugInEntryDescription tempEntry in plugInList)
			{
				if(String.Compare(tempEntry.assembly.FullName.Substring(0, tempEntry.assembly.FullName.IndexOf(",")), assemblyName, true) == 0)
				{
					return tempEntry.assembly;
				}
			}
			return null; //no information found
		}

        /// <summary>
        /// Delegate used by UpdateDynamicViewPlugIns to marshal the rebuild through Control.Invoke.
        /// </summary>
        delegate void VoidInvoker();
        /// <summary>
        /// Removes every tab whose control comes from PDI_ApplicationData, then reads that
        /// library's PlugInConfig entries again and inserts them by rank. Layout stays suspended
        /// throughout, and the finally block always refreshes and resumes it.
        /// </summary>
        private void UpdateDynamicViewPlugInsInternal()
        {
            try
            {
                tabbedAdv1.SuspendLayout();

                // Iterate through the tabs to remove obsoleted dynamic views
				ArrayList tabsToRemove = new ArrayList();
				// Remember the assemblies of the removed views for reloading
				ArrayList assemblyToRemove = new ArrayList();
                for (int i=0; i < this.tabbedAdv1.TabPages.Count; i++)
                {
                    TabbedItem tab = tabbedAdv1.TabPages[i];

					// Dynamic views are recognised by the assembly of the Tag's type. A null Tag
					// throws here, and the outer catch logs it.
					if(tab.Tag.GetType().Assembly.FullName.StartsWith("PDI_ApplicationData"))
					{
						// Indices are gathered first and removed afterwards in reverse order, so
						// earlier removals don't shift later indices. For example, [2, 4] removes
						// 4 and then 2.
						tabsToRemove.Add(i);
						assemblyToRemove.Add(tab.Tag.GetType().Assembly);
					}
                }

				// Actually remove the views
				for (int i=tabsToRemove.Count-1; i >= 0; i--)
				{
					int indexOfView = (int) tabsToRemove[i];
							
					// The page is unregistered, and its tab, control and list entry are removed at
					// the same index.
					EventManager.Instance.UnRegisterPage(((PlugInEntryDescription)plugInList[indexOfView]).plugincontrol);
					tabbedAdv1.TabPages.RemoveAt(indexOfView);
					this.Controls.Remove((Control)((PlugInEntryDescription)plugInList[indexOfView]).plugincontrol);
					plugInList.RemoveAt(indexOfView);
				}

				// Add Views
				Assembly assembly;
				// The assembly of a removed view is reused. Otherwise the library is loaded from
				// DLLPATH, and if it is missing the outer catch logs the error.
				if (assemblyToRemove.Count > 0)
					assembly = (Assembly)assemblyToRemove[0];
				else
					assembly = Assembly.LoadFrom(DLLPATH + "\\PDI_ApplicationData.dll");
                try
                {
                    // A failure in GetTypes is swallowed by the empty catch below, leaving the
                    // dynamic views removed and not re-added.
                    Type[] allTypes = assembly.GetTypes();
                    foreach (Type consideredType in allTypes)
                        if (consideredType.Name == "PlugInConfig")
                        {
                            //initialize config
                            try
                            {
                                object config = System.Activator.CreateInstance(consideredType);
                                System.Reflection.MethodInfo method = consideredType.GetMethod("GetPlugInEntries");
                                ArrayList plugins = (ArrayList)method.Invoke(config, null);

                                // Set plugins in this UserControl
                                foreach (PlugInEntryDescription pe in plugins)
                                {
                                    try
                                    {
                                        Control plugIn = (Control)pe.plugincontrol;

                                        plugIn.Left = tabbedAdv1.Width;
                                        plugIn.Top = 0;
                                        plugIn.Width = this.Width - tabbedAdv1.Width;
                                        plugIn.Height = this.Height;
                                        plugIn.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));

                                        this.Controls.Add((Control)pe.plugincontrol);

                                        // register event
                                        EventManager.Instance.RegisterPage(pe.plugincontrol, (IEventPage)this);

                                        TabbedItem tabItem = new TabbedItem(pe.tabname, pe.menudetailcontrol);
                                        tabItem.Tag = pe.plugincontrol;

                                        // Sort the Dynamic plugin positions by using the rank
                                        pe.rank = 0;
                                        bool foundPosition=false;
                                        int n = plugInList.Count;
                                        // The first entry with a higher rank sets the place: the new
                                        // entry goes at its index j, just before it. Example: with
                                        // ranks [-5, 3], the new entry goes to index 1.
                                        for (int j=0; j < n && !foundPosition; j++)
                                        {
                                            if (pe.rank < ((PlugInEntryDescription)plugInList[j]).rank)
                                            {
                                                plugInList.Insert(j, pe);
                                                tabbedAdv1.TabPages.Insert(j, tabItem);
											    foundPosition=true;
                                            }
                                        }
                                        // No existing entry had a higher rank, so the entry is
                                        // appended.
                                        if (!foundPosition)
                                        {
                                            // Insert at the end of the list
                                            plugInList.Add(pe);
                                            tabbedAdv1.TabPages.Add(tabItem);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ErrorLog.WriteError(ex);
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                // A config failure is shown to the user, and the break still ends
                                // the type scan.
                                MessageBox.Show(this, "Error while reloading plugin-dlls (PDI_ApplicationData): \r\n" + ex);
                            }
                            //no need to continue
                            break;
                        }
                }
                catch (Exception) { }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteError(ex, "Error in ReloadGenericViews()");
            }
            finally
            {
                tabbedAdv1.Refresh();
                tabbedAdv1.ResumeLayout();
            }
        }

		#region interface implementations

		#region IEventPage Members
		public string Pagename
		{
			get {return pagename; }
		}

		/// <summary>
		/// Remembered so ShowPageEvent can show the same plug-in page again when this page returns
		/// to the top.
		/// </summary>
		int lastSelectedIndex = 0;
		/// <summary>
		/// The tab index selects the entry in plugInList. Any exception, such as an index of -1 or
		/// one out of range, is swallowed and leaves cancel unchanged.
		/// </summary>
		private void OnSelectedIndexChanged(object sender, int index, ref bool cancel)
		{
            try
            {
                string pagename = ((PlugInEntryDescription)plugInList[index]).plugincontrol.Pagename;
                if (!EventManager.Instance.ShowPage("plugin/" + pagename))
                    //show page failed
                    cancel = true;
                else
                    lastSelectedIndex = index;
            }
            catch (Exception)
            { }
		}

		/// <summary>
		/// Finds the first tab named "tab" + viewName (for example "Foo" gives "tabFoo"), clicks
		/// its view button and returns true. Returns false when no tab matches.
		/// </summary>
		private bool ClickViewButton(string viewName)
		{
			for(int i = 0; i < this.tabbedAdv1.TabPages.Count; i++)
			{
				TabbedItem tab = tabbedAdv1.TabPages[i];
				
				//compare pagename to passed name
				if(tab.Name == "tab" + viewName)
				{
                    tab.ClickViewButton();
					return true;
				}
			}
			//no corresponding view found
			return false;
		}
        /// <summary>
        /// When this page is on top, the last selected plug-in page is shown again through the same
        /// path as a tab click. In every case the base page's refresh button is made visible.
        /// </summary>
        public void ShowPageEvent(System.Collections.Hashtable parameters, bool isTop)
        {
            if (isTop)
            {
                bool cancel = false;
                OnSelectedIndexChanged(this, lastSelectedIndex, ref cancel);
            }
            EventManager.Instance.ParamPage("basepage[btnrefreshdata='visible']");
        }
        /// <summary>
        /// Hides the refresh button that ShowPageEvent made visible.
        /// </summary>
        public void HidePageEvent()
        {
            EventManager.Instance.ParamPage("basepage[btnrefreshdata='invisible']");
        }
		/// <summary>
		/// Reacts only to the "ClickViewButton" key, whose value must be a string holding the view
		/// name; other keys are ignored.
		/// </summary>
		public void ParamPageEvent(System.Collections.Hashtable parameters)
		{
			if(parameters.ContainsKey("ClickViewButton"))
			{
				string strVal = (string)parameters["ClickViewButton"];

				ClickViewButton(strVal);
			}
		}
        /// <summary>
        /// This page never blocks hiding and reports no data ids.
        /// </summary>
        public bool ApproveHide() { return true; }
        public System.Collections.ArrayList GetDataIds() { return null; }
		#endregion

        public void DataChanged() {}

        #endregion



        /// <summary>
        /// Data change events may arrive off the UI thread. Invoke runs the rebuild on the
        /// control's thread and waits until it is done.
        /// </summary>
        private void UpdateDynamicViewPlugIns()
        {
            if (this.InvokeRequired) 
                this.Invoke(new VoidInvoker(this.UpdateDynamicViewPlugInsInternal));
            else
                UpdateDynamicViewPlugInsInternal();
        }

        #region IHelpProvider Members

        public void HelpRequestedExt(object sender, Evberen.Utility.Help.HelpEventArgsExt helpEventArgsExt)
        {
            // Do nothing
        }

        #endregion

		/// <summary>
		/// Rebuilds only for the application data id or "all", and only when the Manager currently
		/// holds application data.
		/// </summary>
		private void Data_DataChanged(object sender, string dataId)
		{
			if(dataId == "pdinfo/data/application_data" || dataId == "all")
			{
				if (Manager.Instance.Data.GetApplicationData() != null)
					UpdateDynamicViewPlugIns();
			}
		}
	}

}
