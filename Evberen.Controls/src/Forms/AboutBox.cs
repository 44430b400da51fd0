using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Security;
using System.Reflection;
using Evberen.Controls.Elements;
using System.IO;

using Evberen.Utility;
using Evberen.Utility.Logger;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Misc;

namespace Evberen.Controls.Forms {
	public class AboutBox : EvberenForm {
    private XPButton btnSave;
    private Label lblAppSysInfo;
    private CheckBox checkBoxExtendedInfos;
    private TextBox textBoxApplicationInfo;
    private Label lblBuild;
    private Label lblVersion;
    private Label lblCopyright;
    private Label lblProgrammTitle;
    private PictureBox picLogo;
    private XPButton btnOK;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Panel panel1;
    /// <summary>
    /// Shown in the title label and appended to the localized window caption.
    /// </summary>
    private string programName;
    /// <summary>
    /// Empty by default, so the report leaves out the additional components section until
    /// AdditionalInfo is set; separate entries with CRLF.
    /// </summary>
    private string additionalInfo = "";

    #region Konstruktoren

    /// <summary>
    /// All shorter overloads chain to the three-argument constructor, with no icon, the placeholder
    /// name "not set" and true for the base flag.
    /// </summary>
    public AboutBox() : this(null, "not set", true) {
    }

    public AboutBox(string programName) : this(null, programName, true) {
    }

    public AboutBox(string programName, bool elaudesign) : this(null, programName, elaudesign) {
    }

    public AboutBox(Icon ico) : this(ico, "not set", true) {
    }

    public AboutBox(Icon ico, string programName) : this(ico, programName, true) {
    }

    public AboutBox(Icon ico, string programName, bool elaudesign) : base(elaudesign, true) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The icon is replaced only when one is given; otherwise the form keeps the icon its
			// base sets.
			if (ico != null){
				this.Icon = ico;
			}
      ShowGrayBar = false;
      this.programName = programName;

      // Lets newly loaded assemblies appear in the report while the dialog is open; this is
      // removed again in OnClosed.
      AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(this.OnAssemblyLoadEventHandler);
      this.ShowSystemMenuIcon = false;

      MultiLanguageManager.Instance.RegisterControl(this); 
		}

    #endregion

    #region Destructor

    /// <summary>
    /// The AssemblyLoad handler is removed here and added again when the form loads.
    /// </summary>
    protected override void OnClosed(EventArgs e) {
      // A new delegate instance removes the earlier subscription because delegates compare equal
      // by target and method.
      AppDomain.CurrentDomain.AssemblyLoad -= new AssemblyLoadEventHandler(this.OnAssemblyLoadEventHandler);
      MultiLanguageManager.Instance.UnRegisterControl(this); 
      base.OnClosed (e);
    }

    #endregion

    #region Dispose

    /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutBox));
      this.btnSave = new Evberen.Controls.Elements.XPButton();
      this.lblAppSysInfo = new System.Windows.Forms.Label();
      this.checkBoxExtendedInfos = new System.Windows.Forms.CheckBox();
      this.textBoxApplicationInfo = new System.Windows.Forms.TextBox();
      this.lblBuild = new System.Windows.Forms.Label();
      this.lblVersion = new System.Windows.Forms.Label();
      this.lblCopyright = new System.Windows.Forms.Label();
      this.lblProgrammTitle = new System.Windows.Forms.Label();
      this.picLogo = new System.Windows.Forms.PictureBox();
      this.btnOK = new Evberen.Controls.Elements.XPButton();
      this.panel1 = new System.Windows.Forms.Panel();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnSave
      // 
      this.btnSave.AdjustImageLocation = new System.Drawing.Point(0, 0);
      this.btnSave.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.btnSave.Location = new System.Drawing.Point(400, 112);
      this.btnSave.Name = "btnSave";
      this.btnSave.Size = new System.Drawing.Size(80, 24);
      this.btnSave.TabIndex = 46;
      this.btnSave.Text = "Save";
      this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
      // 
      // lblAppSysInfo
      // 
      this.lblAppSysInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblAppSysInfo.Location = new System.Drawing.Point(16, 120);
      this.lblAppSysInfo.Name = "lblAppSysInfo";
      this.lblAppSysInfo.Size = new System.Drawing.Size(208, 16);
      this.lblAppSysInfo.TabIndex = 44;
      this.lblAppSysInfo.Text = "Application and system information";
      // 
      // checkBoxExtendedInfos
      // 
      this.checkBoxExtendedInfos.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.checkBoxExtendedInfos.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.checkBoxExtendedInfos.Location = new System.Drawing.Point(240, 120);
      this.checkBoxExtendedInfos.Name = "checkBoxExtendedInfos";
      this.checkBoxExtendedInfos.Size = new System.Drawing.Size(152, 16);
      this.checkBoxExtendedInfos.TabIndex = 45;
      this.checkBoxExtendedInfos.Text = "Extendended information";
      this.checkBoxExtendedInfos.CheckedChanged += new System.EventHandler(this.checkBoxExtendedInfos_CheckedChanged);
      // 
      // textBoxApplicationInfo
      // 
      this.textBoxApplicationInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxApplicationInfo.BackColor = System.Drawing.Color.White;
      this.textBoxApplicationInfo.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.textBoxApplicationInfo.Location = new System.Drawing.Point(16, 136);
      this.textBoxApplicationInfo.Multiline = true;
      this.textBoxApplicationInfo.Name = "textBoxApplicationInfo";
      this.textBoxApplicationInfo.ReadOnly = true;
      this.textBoxApplicationInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.textBoxApplicationInfo.Size = new System.Drawing.Size(464, 136);
      this.textBoxApplicationInfo.TabIndex = 47;
      this.textBoxApplicationInfo.Text = "";
      this.textBoxApplicationInfo.WordWrap = false;
      // 
      // lblBuild
      // 
      this.lblBuild.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblBuild.Location = new System.Drawing.Point(176, 56);
      this.lblBuild.Name = "lblBuild";
      this.lblBuild.Size = new System.Drawing.Size(304, 16);
      this.lblBuild.TabIndex = 42;
      this.lblBuild.Text = "Build: ";
      // 
      // lblVersion
      // 
      this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblVersion.Location = new System.Drawing.Point(176, 40);
      this.lblVersion.Name = "lblVersion";
      this.lblVersion.Size = new System.Drawing.Size(304, 16);
      this.lblVersion.TabIndex = 41;
      this.lblVersion.Text = "Version 1.0.0.0";
      // 
      // lblCopyright
      // 
      this.lblCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblCopyright.Location = new System.Drawing.Point(176, 80);
      this.lblCopyright.Name = "lblCopyright";
      this.lblCopyright.Size = new System.Drawing.Size(304, 24);
      this.lblCopyright.TabIndex = 43;
      this.lblCopyright.Text = "Copyright (C) 2004 by EVBEREN AG";
      // 
      // lblProgrammTitle
      // 
      this.lblProgrammTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblProgrammTitle.Font = new System.Drawing.Font("Arial", 11.25F, ((System.Drawing.FontStyle) ( System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.lblProgrammTitle.Location = new System.Drawing.Point(176, 16);
      this.lblProgrammTitle.Name = "lblProgrammTitle";
      this.lblProgrammTitle.Size = new System.Drawing.Size(304, 24);
      this.lblProgrammTitle.TabIndex = 40;
      this.lblProgrammTitle.Text = "<<ProgrammName>>";
      // 
      // picLogo
      // 
      this.picLogo.Image = ((System.Drawing.Image)(resources.GetObject("picLogo.Image")));
      this.picLogo.Location = new System.Drawing.Point(8, 8);
      this.picLogo.Name = "picLogo";
      this.picLogo.Size = new System.Drawing.Size(86, 48);
      this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.picLogo.TabIndex = 48;
      this.picLogo.TabStop = false;
      // 
      // btnOK
      // 
      this.btnOK.AdjustImageLocation = new System.Drawing.Point(0, 0);
      this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(400, 280);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(80, 23);
      this.btnOK.TabIndex = 39;
      this.btnOK.Text = "OK";
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.Color.White;
      this.panel1.Controls.Add(this.picLogo);
      this.panel1.Location = new System.Drawing.Point(16, 16);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(104, 64);
      this.panel1.TabIndex = 49;
      // 
      // AboutBox
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(496, 320);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.btnSave);
      this.Controls.Add(this.lblAppSysInfo);
      this.Controls.Add(this.checkBoxExtendedInfos);
      this.Controls.Add(this.textBoxApplicationInfo);
      this.Controls.Add(this.lblBuild);
      this.Controls.Add(this.lblVersion);
      this.Controls.Add(this.lblCopyright);
      this.Controls.Add(this.lblProgrammTitle);
      this.Controls.Add(this.btnOK);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Location = new System.Drawing.Point(0, 0);
      this.Name = "AboutBox";
      this.ShowSystemMenuIcon = true;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Info über PacDrive-Diag";
      this.Load += new System.EventHandler(this.FrmAbout_Load);
      this.Controls.SetChildIndex(this.btnOK, 0);
      this.Controls.SetChildIndex(this.lblProgrammTitle, 0);
      this.Controls.SetChildIndex(this.lblCopyright, 0);
      this.Controls.SetChildIndex(this.lblVersion, 0);
      this.Controls.SetChildIndex(this.lblBuild, 0);
      this.Controls.SetChildIndex(this.textBoxApplicationInfo, 0);
      this.Controls.SetChildIndex(this.checkBoxExtendedInfos, 0);
      this.Controls.SetChildIndex(this.lblAppSysInfo, 0);
      this.Controls.SetChildIndex(this.btnSave, 0);
      this.Controls.SetChildIndex(this.panel1, 0);
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
		#endregion

    #region Events

    /// <summary>
    /// Removing before adding leaves exactly one subscription whether or not the constructor's one
    /// is still attached, so each assembly load causes one rebuild.
    /// </summary>
    private void FrmAbout_Load(object sender, EventArgs e) {
      AppDomain.CurrentDomain.AssemblyLoad -= new AssemblyLoadEventHandler(this.OnAssemblyLoadEventHandler);
      AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(this.OnAssemblyLoadEventHandler);
      RefreshAppInfos();
      // RefreshAll fills the labels again and also sets the localized caption.
      RefreshAll();
      textBoxApplicationInfo.Text = ExtractInformation();
    }

    #endregion

    #region Private Methods

    private void RefreshAll() {
      // Refresh title
      this.Text = MultiLanguageManager.Instance.GetResourceString(this, "title") + " " + programName;

      RefreshAppInfos();
    }

    private void RefreshAppInfos() {
      lblProgrammTitle.Text = programName;
      lblVersion.Text       = "Version: " + VersionReader.GetMicrosoftVersion();
      lblBuild.Text         = "Build: "   + VersionReader.GetBuildDate2String();
      lblCopyright.Text     = VersionReader.GetCopyright();
    }

    /// <summary>
    /// Builds the CRLF-separated report shown in the text box; any exception is logged and an empty
    /// string is returned, which clears the box instead of failing the dialog.
    /// </summary>
    private string ExtractInformation() 
    {
      try {
        string text = "";
        System.OperatingSystem os     = System.Environment.OSVersion;

        // WorkingSet is in bytes; for example, 52,428,800 bytes gives 50, printed by "f" in
        // fixed-point form.
        double workingset             = System.Environment.WorkingSet / 1024.0 / 1024.0;

        // aktuelle Daten aus der Systemklasse holen und text zuweisen

        text += "Operating System  : " + os.ToString() + "\r\n";
        text += "Computername      : " + System.Environment.UserDomainName + "\r\n";
        text += "UserName          : " + System.Environment.UserName + "\r\n";
        text += ".NET-Framework    : " + System.Environment.Version + "\r\n";
        text += "Used RAM          : " + workingset.ToString("f") + " MB\r\n";
        text += "Executed Assembly : " + Assembly.GetEntryAssembly().GetName().Name + " (" + Assembly.GetEntryAssembly().GetName().Version + ")\r\n";


        text += "\r\n";
        text += "Installed languages: \r\n";
        // Each entry's value is cast to CultureInfo, so the language manager must store cultures
        // as dictionary values.
        foreach (DictionaryEntry entry in MultiLanguageManager.Instance.GetLanguages()) {
          text += " - ";
          text += ((CultureInfo) entry.Value).EnglishName;
          text += "\r\n";
        }

        text += "\r\n";
        text += "Loaded Assemblies: \r\n";
        foreach (Assembly entryAssembly in System.AppDomain.CurrentDomain.GetAssemblies()) {
          // When checked, each assembly's full Location path is shown; otherwise its simple name.
          // The version follows in parentheses either way.
          text += " - " + (checkBoxExtendedInfos.Checked ? ((entryAssembly.Location)) : ((entryAssembly.GetName().Name))) + " (" + entryAssembly.GetName().Version + ")\r\n";
        }

        // Additional Informations
        string additional = this.additionalInfo;
        // Text made only of whitespace counts as empty and adds no section.
        if (additional.Trim().Length > 0) {
          // remove ending carriage return
          if (additional.EndsWith("\r\n")) {
            // Dropping one trailing CRLF keeps the Replace below from adding an empty bullet; for
            // example, "A\r\nB\r\n" becomes " - A\r\n - B\r\n".
            additional = additional.Substring(0, additional.Length - 2);
          }
          text += "\r\n";
          text += "Additional components\r\n";
          text += " - " + additional.Replace("\r\n", "\r\n - ") + "\r\n";
        }
        
        // Ausgabe liefern
        return text;
      } catch(System.Exception ex) {
        ErrorLog.WriteError(ex);
      }
      return "";
    }

    /// <summary>
    /// Runs once for each assembly load in the domain while subscribed, and rebuilds the whole
    /// report each time.
    /// </summary>
    private void OnAssemblyLoadEventHandler(object sender, AssemblyLoadEventArgs e) {
      textBoxApplicationInfo.Text = ExtractInformation();
    }

    private void checkBoxExtendedInfos_CheckedChanged(object sender, System.EventArgs e) {
      // Rebuilt so the assembly list switches between paths and names at once.
      textBoxApplicationInfo.Text = ExtractInformation();
    }

    /// <summary>
    /// Writes a heading, its underline and then the text box content as shown, so the saved file
    /// follows the current extended setting; StreamWriter overwrites an existing file.
    /// </summary>
    private void btnSave_Click(object sender, System.EventArgs e) {
      SaveFileDialog dialog = new SaveFileDialog();

      dialog.Filter = "EVBEREN-Informationsdatei (*.txt)|*.txt|Alle Dateien (*.*)|*.*";

      if (dialog.ShowDialog(this) == DialogResult.OK) {

        TextWriter w = new StreamWriter(dialog.FileName);

        w.WriteLine("Application- und Systeminformation:");
        w.WriteLine("===================================");
        w.WriteLine("");
        w.Write(textBoxApplicationInfo.Text);
        w.Close();
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Write-only; the value is read only when the report is next rebuilt, so set it before the
    /// dialog loads.
    /// </summary>
    public string AdditionalInfo {
      set {
        additionalInfo = value;
      }
    }

    #endregion

	}
}
