/*
 * A diagnostics window for event traffic. Other threads call NewUrl, NewDataChangedEvent and
 * PageChanged, which only queue records in ArrayLists and set volatile flags under lock(this). Two
 * Windows Forms timers tick on the UI thread every two seconds. They check those flags, then
 * either move the queued records into the two list views or rebuild the page tree from
 * EventManager.Instance.RootPageNode, and clear the buffers and flags. Selecting a tree node shows
 * the data ids kept in its Tag in the read-only text box.
 */
namespace Evberen.Utility.Events {
    /// <summary>
    /// Monitor für Eventregistrierung
    /// </summary>
    public class FrmEventDiagnosticsMonitor : System.Windows.Forms.Form {
        /// <summary>
        /// Monitor
        /// </summary>
        System.Windows.Forms.TreeView treeViewEventReceiver;
        System.Windows.Forms.Label label1;
        System.Windows.Forms.Label label2;
        System.Windows.Forms.ListView listViewUrls;
        /// <summary>
        /// Für das Zeigen von Urls und Status
        /// </summary>
        System.Windows.Forms.Timer urltimer;
        /// <summary>
        /// Für das Zeigen der Subscribe-Seitenstruktur
        /// </summary>
        System.Windows.Forms.Timer pagetimer;
        /// <summary>
        /// Set by NewUrl and cleared by OnUrlEvent once the queued URL records have been moved into
        /// listViewUrls.
        /// </summary>
        volatile bool urlstate; //wurde ein Url/Status-Event ausgelöst
        /// <summary>
        /// The four URL lists are parallel: index i in each belongs to the same NewUrl call. They
        /// are always added to and cleared together under the lock, so their counts stay equal.
        /// </summary>
        System.Collections.ArrayList urltypes; //Typ der Urls
        System.Collections.ArrayList urls; //URLs, die angefodert wurden
        System.Collections.ArrayList urlstates; //Status der returnten Daten
        System.Collections.ArrayList urlstime; //Zeitpunkt des UrlEvents
        /// <summary>
        /// Carries no data, only marks that the whole tree must be rebuilt on the next page-timer
        /// tick.
        /// </summary>
        volatile bool pagestate; //Wurde EventManager die Subscribe-Seitenstruktur verändert?
        Evberen.Utility.Events.Parser.Parser parser;
        /// <summary>
        /// Liste der DataChanged-Events
        /// </summary>
		System.Windows.Forms.ListView listViewDataChanged;
		System.Windows.Forms.Label label4;
		System.Windows.Forms.TextBox tbDataIds;
		System.Windows.Forms.Label label5;
        /// <summary>
        /// Drained by OnUrlEvent as well, on the URL timer; there is no separate data timer.
        /// </summary>
        volatile bool datastate; //wurde ein DataChanged-Event ausgelöst
        /// <summary>
        /// dataids, datatimes and datasubs are parallel in the same way as the URL lists, filled by
        /// NewDataChangedEvent.
        /// </summary>
        System.Collections.ArrayList dataids;
        System.Collections.ArrayList datatimes;
        System.Collections.ArrayList datasubs;
    
        /// <summary>
        /// Benötigte Designer-Variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        internal FrmEventDiagnosticsMonitor() {
            //
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            urltimer = new System.Windows.Forms.Timer();
            pagetimer = new System.Windows.Forms.Timer();
            urlstate = false;
            urltypes = new System.Collections.ArrayList();
            urls = new System.Collections.ArrayList();
            urlstates = new System.Collections.ArrayList();
            urlstime = new System.Collections.ArrayList();
            pagestate = false;
            
            parser = new Evberen.Utility.Events.Parser.Parser();

            datastate = false;
            dataids = new System.Collections.ArrayList();
            datatimes = new System.Collections.ArrayList();
            datasubs = new System.Collections.ArrayList();
			
            InitializeComponent();

            // Both timers poll every 2000 ms, so a queued record appears after at most about two
            // seconds. Because Tick runs on the UI thread, only these handlers touch the controls.
            pagetimer.Interval = 2000;
            pagetimer.Tick += new System.EventHandler(OnPageTreeEventHandler);
            pagetimer.Enabled = true;

            urltimer.Interval = 2000;
            urltimer.Tick += new System.EventHandler(OnUrlEvent);
            urltimer.Enabled = true;

            // Position anpassen: links unten
            this.Location = new System.Drawing.Point(0, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.Height - 30);
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // Managed components are released only when called through Dispose(), not from a
            // finalizer.
            if( disposing ) {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. Der
        /// Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmEventDiagnosticsMonitor));
            this.treeViewEventReceiver = new System.Windows.Forms.TreeView();
            this.label1 = new System.Windows.Forms.Label();
            this.listViewUrls = new System.Windows.Forms.ListView();
            this.label2 = new System.Windows.Forms.Label();
            this.listViewDataChanged = new System.Windows.Forms.ListView();
            this.label4 = new System.Windows.Forms.Label();
            this.tbDataIds = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // treeViewEventReceiver
            // 
            this.treeViewEventReceiver.FullRowSelect = true;
            this.treeViewEventReceiver.ImageIndex = -1;
            this.treeViewEventReceiver.Location = new System.Drawing.Point(8, 24);
            this.treeViewEventReceiver.Name = "treeViewEventReceiver";
            this.treeViewEventReceiver.SelectedImageIndex = -1;
            this.treeViewEventReceiver.Size = new System.Drawing.Size(328, 320);
            this.treeViewEventReceiver.TabIndex = 0;
            this.treeViewEventReceiver.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewEventReceiver_AfterSelect);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(328, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Registrierte Eventempfänger:";
            // 
            // listViewUrls
            // 
            this.listViewUrls.Location = new System.Drawing.Point(344, 24);
            this.listViewUrls.Name = "listViewUrls";
            this.listViewUrls.Size = new System.Drawing.Size(520, 264);
            this.listViewUrls.TabIndex = 3;
            this.listViewUrls.View = System.Windows.Forms.View.Details;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(344, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(520, 16);
            this.label2.TabIndex = 1;
            this.label2.Text = "Events und Status:";
            // 
            // listViewDataChanged
            // 
            this.listViewDataChanged.Location = new System.Drawing.Point(344, 312);
            this.listViewDataChanged.Name = "listViewDataChanged";
            this.listViewDataChanged.Size = new System.Drawing.Size(520, 160);
            this.listViewDataChanged.TabIndex = 5;
            this.listViewDataChanged.View = System.Windows.Forms.View.Details;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(344, 296);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(520, 16);
            this.label4.TabIndex = 6;
            this.label4.Text = "DataChangedEvents:";
            // 
            // tbDataIds
            // 
            this.tbDataIds.Location = new System.Drawing.Point(8, 368);
            this.tbDataIds.Multiline = true;
            this.tbDataIds.Name = "tbDataIds";
            this.tbDataIds.ReadOnly = true;
            this.tbDataIds.Size = new System.Drawing.Size(328, 104);
            this.tbDataIds.TabIndex = 7;
            this.tbDataIds.Text = "";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 352);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(328, 16);
            this.label5.TabIndex = 8;
            this.label5.Text = "DataIds:";
            // 
            // FrmEventDiagnosticsMonitor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(872, 478);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tbDataIds);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.listViewDataChanged);
            this.Controls.Add(this.listViewUrls);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.treeViewEventReceiver);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FrmEventDiagnosticsMonitor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Event-Diagnose-Monitor";
            this.Load += new System.EventHandler(this.FrmEventDiagnosticsMonitor_Load);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Clean-Up
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(System.EventArgs e) {
            // Stopping both timers ends the polling, so no tick runs against a closed form.
            pagetimer.Enabled = false;
            urltimer.Enabled = false;
        }

        private void FrmEventDiagnosticsMonitor_Load(object sender, System.EventArgs e) {
            // Column order must match the subitem order built in OnUrlEvent: type, quoted URL,
            // time, then "true" or "false".
            this.listViewUrls.Columns.Add("Type", 80, System.Windows.Forms.HorizontalAlignment.Left);
            this.listViewUrls.Columns.Add("Url", 200, System.Windows.Forms.HorizontalAlignment.Left);
            this.listViewUrls.Columns.Add("Zeit", 80, System.Windows.Forms.HorizontalAlignment.Left);
            this.listViewUrls.Columns.Add("Status", 50, System.Windows.Forms.HorizontalAlignment.Left);
			this.listViewDataChanged.Columns.Add("DataId", 200, System.Windows.Forms.HorizontalAlignment.Left);
			this.listViewDataChanged.Columns.Add("Zeit", 80, System.Windows.Forms.HorizontalAlignment.Left);
			this.listViewDataChanged.Columns.Add("Subscriber", 400, System.Windows.Forms.HorizontalAlignment.Left);
        }

        /// <summary>
        /// Wird von der Vorgangsverwaltung beim Senden oder Versuch des Sendens ausgelöst, um einen Status anzuzeigen.
        /// </summary>
        /// <param name="type">src;inits;return;error</param>
        /// <param name="url">Url</param>
        /// <param name="time">Sendezeitpunkt</param>
        /// <param name="state">true/false</param>
        public void NewUrl(string type, string url, string time, bool state) {
            // Takes the same lock as the timer handlers, so a tick never reads the parallel lists
            // while they are half-appended. Nothing is displayed here; the record is only queued.
            lock (this) {
                urltypes.Add(type);
                urls.Add(url);
                urlstime.Add(time);
                urlstates.Add(state);
                urlstate = true;// -> NewUrlEvent wird wirksam
            }            
        }

        /// <summary>
        /// Wird vom EventManager aufgerufen, wenn sich die Subscribe-Seitenstruktur ändert.
        /// </summary>
        public void PageChanged() {
            // Only raises the flag, so several calls within one two-second interval lead to a
            // single rebuild.
            lock (this) {
                pagestate = true;// -> PageTreeEvent wird wirksam
            }
        }

		/// <summary>
		/// Fügt neuen DataId und Subscriber zu Liste hinzu
		/// </summary>
		/// <param name="dataid"></param>
		/// <param name="subscribers"></param>
        public void NewDataChangedEvent(string dataid, string time, string subscribers) {
            // The subscribers string is shown as given in the Subscriber column.
            lock (this) {
                dataids.Add(dataid);
                datatimes.Add(time);
                datasubs.Add(subscribers);
                datastate = true;
            }
        }

        private void OnPageTreeEventHandler(object sender, System.EventArgs e) {
            //WICHTIG: Die listViews sind nur in diesem Thread veränderbar,
            //weil die immer von diesem hier erstellt wurden. Die anderen
            //Threads können aber auf die Collections schreiben.
            lock (this) {
                if (pagestate) {
                    // Runs while holding the lock, so new calls to PageChanged wait until the
                    // rebuild is finished.
                    GlobalRefresh();
                    pagestate = false;
                }
            }
        }

        private void GlobalRefresh() {
            // The tree is cleared and rebuilt completely each time. The EventManager root itself
            // is shown as the fixed "Root" node, with its sub nodes below it.
            EventManager.PageNode root = EventManager.Instance.RootPageNode;
            treeViewEventReceiver.Nodes.Clear();
            try {
                //neues Wurzel TreeNode erstellen
                System.Windows.Forms.TreeNode treenode = new System.Windows.Forms.TreeNode("Root");
                treeViewEventReceiver.Nodes.Add(treenode);
                //alle Unterseiten eintragen
                foreach (EventManager.PageNode sub in root.SubNodes) RefreshTree(sub, treenode); //alle unteren Knoten eintragen
            } catch (System.Exception exc) {
                // After an error the log gets the exception, and the partly built tree stays and
                // is still expanded.
                Evberen.Utility.Logger.ErrorLog.WriteError(exc);
            }
            //treeview komplett
            treeViewEventReceiver.ExpandAll();
        }

        private void RefreshTree(EventManager.PageNode pagenode, System.Windows.Forms.TreeNode treenode) {
            // Builds the tree depth-first. Each node's Tag holds its page's data ids, each
            // followed by CRLF; for ids "a" and "b" it becomes "a\r\nb\r\n". If GetDataIds returns
            // null, the Tag is an empty string.
            System.Windows.Forms.TreeNode newnode = new System.Windows.Forms.TreeNode(pagenode.Pagename);
			string datas = "";

			System.Collections.ArrayList al = pagenode.Page.GetDataIds();
			if(al != null) {
				foreach(string data in al){
					datas += data + "\r\n";
				}
			}
			
			newnode.Tag = datas;

            treenode.Nodes.Add(newnode);
            // Recurses into every child page, attaching it below the node just created.
            foreach (EventManager.PageNode node in pagenode.SubNodes) RefreshTree(node, newnode); //alle unteren Knoten eintragen 
        }

        //neuer Url-Event wurde von der Vorgangsverwaltung asynchrom ausgelöst
        private void OnUrlEvent(object sender, System.EventArgs e) {
            lock (this) {//WICHTIG: Die listView ist nur in diesem Thread veränderbar, weil sie immer von diesem hier erstellt wurde. Die anderen Threads können aber auf die Collections schreiben.
                if (urlstate) {
                    // Each queued record becomes one row appended in arrival order; earlier rows
                    // stay in the list.
                    for (int i = 0; i < urls.Count; i++) {
                        System.Windows.Forms.ListViewItem litem = new System.Windows.Forms.ListViewItem((string)urltypes[i]);
                        litem.SubItems.Add("\"" + (string)urls[i] + "\"");
                        litem.SubItems.Add((string)urlstime[i]);
                        litem.SubItems.Add((bool)urlstates[i] ? "true" : "false");
                        listViewUrls.Items.Add(litem);
                    }
                    //aufräumen
                    urltypes.Clear();
                    // Clearing right after copying, inside the same lock, makes each record appear
                    // exactly once.
                    urls.Clear();
                    urlstime.Clear();
                    urlstates.Clear();
                    urlstate = false;
                }
                // Drains data-changed records the same way, into listViewDataChanged.
                if(datastate) {
                    for(int i = 0; i < dataids.Count; i++) {
                        System.Windows.Forms.ListViewItem litem = new System.Windows.Forms.ListViewItem((string)dataids[i]);						
                        litem.SubItems.Add((string)datatimes[i]);
						litem.SubItems.Add((string)datasubs[i]);
                        listViewDataChanged.Items.Add(litem);
                    }
                    //aufräumen
                    dataids.Clear();
                    datatimes.Clear();
                    datasubs.Clear();
                    datastate = false;
                }
            }
        }

        private void treeViewEventReceiver_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
            try {
                // Tag is the string set by RefreshTree. The "Root" node has no Tag, so selecting
                // it leaves the text box empty. Any exception here is ignored.
                this.tbDataIds.Text = (string)e.Node.Tag;
            } catch (System.Exception) {}
        }
    }
}
