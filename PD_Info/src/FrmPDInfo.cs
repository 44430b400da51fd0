/*
 * Main form and entry point of a diagnostics application. Main first turns the command line into
 * Command objects on the CommandLine singleton, then lets Batch try to run them without the
 * window, and only then shows the splash screen and runs FrmPDInfo. The form hosts four page
 * controls, registers itself as the root page with EventManager, and drives the Close, Print, Home
 * and Refresh buttons. It also follows Manager events for connection state, data changes and
 * update transfers. The static frmSplash field is shared between Main and the Load handler, and
 * the data-saved state lives in ctrlHome1.AreCurrentDataSaved, which both close paths check.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Evberen.Com;
using Evberen.Controls.CooperateDesign;
using Evberen.Controls.Elements;
using Evberen.Controls.Forms;
using Evberen.Controls.PLCConnect;
using Evberen.Controls.Printing;
using Evberen.Utility;
using Evberen.Utility.Events;
using Evberen.Utility.Help;
using Evberen.Utility.Logger;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Printing;
using Evberen.Utility.UpdateData;
using PD_Info.Commandline;
using PD_Info.Ctrl;
using PDInfoGUIServices.Communication;
using PDInfoManager;
using PDInfoPlugInBase;
using Settings=Evberen.Utility.Settings;
using File=System.IO.File;

namespace PD_Info
{
	/// <summary>
	/// Root page of the EventManager page tree: it implements IEventPage with the page name
	/// "basepage", so child pages such as the home page are reached through URLs below it.
	/// </summary>
	public class FrmPDInfo : FormEvberenDesign, IEventPage
	{
		#region Steuerelementvariablen
		private XPButton btnPrint;
		private XPButton btnMainPage;
		private CtrlHome ctrlHome1;
		private CtrlConnect ctrlConnect1;
		private CtrlPlugIn ctrlPlugIn1;
		private CtrlProgress ctrlProgress1;
		private XPButton btnClose;
		private System.Windows.Forms.PictureBox picPlugConnected;
		private System.Windows.Forms.PictureBox picPlugDisconnected;
		private System.Windows.Forms.Panel panConnectedDisconnected;
		private System.Windows.Forms.Label lConnectionState;
		private XPButton btnRefreshData;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		/// <summary>
		/// Guards Dispose so the page and language registrations are removed only once, even if
		/// Dispose is called again.
		/// </summary>
		private bool isDisposed = false;
		/// <summary>
		/// Cleared while Manager reports an update data transfer; OnClosing cancels every close
		/// attempt while it is false.
		/// </summary>
		private bool isClosable = true;
		protected string pagename;
		/// <summary>
		/// Last value from OnConnectStateChanged; SetConStateText reads it to choose the localized
		/// connected or not-connected text.
		/// </summary>
		bool connectionState = false;
		/// <summary>
		/// Connection detail appended after the state text, for example the target of a TCP/IP
		/// connection; empty while disconnected.
		/// </summary>
		string connectionStateEx = "";
		/// <summary>
		/// Static so Main can create the splash and the form's Load handler can dispose it once the
		/// window is ready.
		/// </summary>
		static FrmSpash frmSplash = null;

		/// <summary>
		/// Returns the process exit code: 0 after a normal run or -help, -1 for an unsupported
		/// language or a malformed argument, and Batch.LastError when the batch run handled the
		/// command line.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{

			// Language, application name, version and stored settings are set up before any
			// argument is parsed, because the -language and config handling below already use
			// MultiLanguageManager and the settings.
			MultiLanguageManager.GetBaseNameMode = MultiLanguageManager.BaseNameMode.Type;
			Settings.SettingsManager.ApplicationName = "PD-Diagnostics";
			Settings.SettingsManager.Version = "2.0";
			Settings.SettingsManager.LoadAll();

			Application.EnableVisualStyles();
			Application.DoEvents();
			const string StrAppName = @"PacDrive Diagnostics";
			bool isSplash = true;
			bool isUserconfigFileSet = false;
			//command line arguments

			try
			{
				// A bare existing file path as the first argument becomes an "open" command. With
				// no arguments args[0] throws and the empty catch skips this step.
				if (File.Exists(args[0]))
				{
					Command command = new Command("open");
					command.Parameters.Add("file", PrepareArg(args[0]));
					CommandLine.Instance.baseCommand.SubCommands.Add(command);
				}
			}
				// ReSharper disable EmptyGeneralCatchClause
			catch (Exception)
				// ReSharper restore EmptyGeneralCatchClause
			{
			}

			// Every token is compared against every switch, so value tokens are also checked but
			// only act if they equal a switch name. Reading past the end, as in "-connect ip" with
			// no target, throws into the outer catch, which prints "Unknown command" and returns
			// -1.
			for (int counter = 0; counter < args.Length; counter++)
			{
				try
				{
					if (args[counter] == "-userconfigfile")
					{
						InitConfigFile(args[counter + 1]);
						isUserconfigFileSet = true;
					}

					if (args[counter] == "-connect")
					{
						if (args[counter + 1] == "ip")
						{
							Command connect = new Command("connect");
							Command ip = new Command("ip");
							ip.Parameters.Add("ip", PrepareArg(args[counter + 2]));
							connect.SubCommands.Add(ip);
							CommandLine.Instance.baseCommand.SubCommands.Add(connect);
						}
						else if (args[counter + 1] == "com")
						{
							Command connect = new Command("connect");
							Command com = new Command("com");
							com.Parameters.Add("com", PrepareArg(args[counter + 2]));
							connect.SubCommands.Add(com);
							CommandLine.Instance.baseCommand.SubCommands.Add(connect);
						}
						else if (args[counter + 1] == "modem")
						{
							Command connect = new Command("connect");
							Command modem = new Command("modem");
							connect.SubCommands.Add(modem);
							CommandLine.Instance.baseCommand.SubCommands.Add(connect);
						}
						else if (args[counter + 1] == "gateway")
						{
							Command connect = new Command("connect");
							Command gateway = new Command("gateway");
							gateway.Parameters.Add("base64", PrepareArg(args[counter + 2]));
							connect.SubCommands.Add(gateway);
							CommandLine.Instance.baseCommand.SubCommands.Add(connect);
						}
					}

					// The ip, com and gateway forms expect "-save <kind> <value> file <path>",
					// with "file" at counter+3 and the path at counter+4. The modem form has no
					// value, so "file" sits at counter+2 and the path at counter+3. If the word
					// "file" is missing, nothing is added.
					if (args[counter] == "-save")
					{
						if ((args[counter + 1] == "ip") && (args[counter + 3] == "file"))
						{
							Command save = new Command("save");
							Command ip = new Command("ip");
							ip.Parameters.Add("ip", PrepareArg(args[counter + 2]));
							save.SubCommands.Add(ip);
							Command file = new Command("file");
							file.Parameters.Add("file", PrepareArg(args[counter + 4]));
							save.SubCommands.Add(file);
							CommandLine.Instance.baseCommand.SubCommands.Add(save);
						}
						else if ((args[counter + 1] == "com") && (args[counter + 3] == "file"))
						{
							Command save = new Command("save");
							Command com = new Command("com");
							com.Parameters.Add("com", PrepareArg(args[counter + 2]));
							save.SubCommands.Add(com);
							Command file = new Command("file");
							file.Parameters.Add("file", PrepareArg(args[counter + 4]));
							save.SubCommands.Add(file);
							CommandLine.Instance.baseCommand.SubCommands.Add(save);
						}
						else if ((args[counter + 1] == "modem") && (args[counter + 2] == "file"))
						{
							Command save = new Command("save");
							Command modem = new Command("modem");
							save.SubCommands.Add(modem);
							Command file = new Command("file");
							file.Parameters.Add("file", PrepareArg(args[counter + 3]));
							save.SubCommands.Add(file);
							CommandLine.Instance.baseCommand.SubCommands.Add(save);
						}
						else if ((args[counter + 1] == "gateway") && (args[counter + 3] == "file"))
						{
							Command save = new Command("save");
							Command gateway = new Command("gateway");
							gateway.Parameters.Add("base64", PrepareArg(args[counter + 2]));
							save.SubCommands.Add(gateway);
							Command file = new Command("file");
							file.Parameters.Add("file", PrepareArg(args[counter + 4]));
							save.SubCommands.Add(file);
							CommandLine.Instance.baseCommand.SubCommands.Add(save);
						}
					}

					if (args[counter] == "-open")
					{
						Command open = new Command("open");
						open.Parameters.Add("file", PrepareArg(args[counter + 1]));
						CommandLine.Instance.baseCommand.SubCommands.Add(open);
					}

					// -help stops parsing at once and returns 0 without starting the batch or the
					// window, even if earlier switches were already turned into commands.
					if (args[counter] == "-help")
					{
						Command help = new Command("help");
						CommandLine.Instance.baseCommand.SubCommands.Add(help);
						isSplash = false;
						PrintHelp();
						return 0;
					}

					if (args[counter] == "-nosplash")
					{
						Command nosplash = new Command("nosplash");
						CommandLine.Instance.baseCommand.SubCommands.Add(nosplash);
						isSplash = false;
					}

					if (args[counter] == "-language")
					{
						Command language = new Command("language");
						language.Parameters.Add("language", PrepareArg(args[counter + 1]));
						CommandLine.Instance.baseCommand.SubCommands.Add(language);

						try
						{
							// The argument must be a key of the table from GetLanguages; a missing
							// key lands in the catch and ends with -1.
							if (!MultiLanguageManager.Instance.GetLanguages().ContainsKey(args[counter + 1]))
								throw new ArgumentException("Language not supported");
							MultiLanguageManager.Instance.Language =
								(System.Globalization.CultureInfo) MultiLanguageManager.Instance.GetLanguages()[
								                                  	args[counter + 1]];
						}
// ReSharper disable EmptyGeneralCatchClause
						catch (Exception)
// ReSharper restore EmptyGeneralCatchClause
						{
							Console.WriteLine("Language not supported");
							isSplash = false;
							PrintHelp();
							return -1;
						}
					}
				}
				catch (Exception e)
				{
					ErrorLog.WriteError(e);
					Console.WriteLine("Unknown command");
					PrintHelp();
					return -1;
				}
			}
			// Batch gets the first look at the collected commands. When Start returns true the run
			// is finished without a window, so the communication layer is shut down and the batch
			// error code becomes the exit code.
			Batch batch = new Batch();
			if (batch.Start())
			{
				ComFactory.Instance.DeInit();
				Console.WriteLine("Destructoren von PD-ALI sollten gelaufen sein");
				return batch.LastError;
			}

			//Load userconfig file located in path of executable
			string usercfg = Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".config.xml";
			string startupPath = Application.StartupPath;
			if (!isUserconfigFileSet && File.Exists(startupPath + "\\" + usercfg))
				InitConfigFile(startupPath + "\\" + usercfg);

			if (isSplash)
			{
				frmSplash = new FrmSpash();
				frmSplash.Show();
				Application.DoEvents();
			}

			// Copy failures are only written to debug output, so startup continues with whatever
			// plug-in DLLs are already present.
			try
			{
				CopyPlugInDlls();
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.Message);
			}
			try
			{
				// Blocks until the main form closes. If it throws, the splash may still be open,
				// so it is disposed before the error box is shown.
				Application.Run(new FrmPDInfo(StrAppName));
			}
			catch (Exception ex)
			{
				if (frmSplash != null)
				{
					frmSplash.Dispose();
					frmSplash = null;
				}
				ErrorLog.WriteError(ex, "Internal error.");
				MessageBox.Show("Internal error\n" + ex.Message + "\n" + ex.StackTrace,
								StrAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Runs after both normal and failed runs, so settings are saved and the communication
			// layer is shut down in either case.
			Settings.SettingsManager.SaveAll();
			ComFactory.Instance.DeInit();
			Console.WriteLine("Destructoren von PD-ALI sollten gelaufen sein");
			return 0;
		}

		/// <summary>
		/// Removes one matching pair of surrounding double or single quotes. For example "\"a b\""
		/// gives a b, while a value with only a leading quote is returned unchanged.
		/// </summary>
		static string PrepareArg(string arg)
		{
			if (arg.StartsWith("\"") && arg.EndsWith("\"") || arg.StartsWith("'") && arg.EndsWith("'"))
				return arg.Substring(1, arg.Length-2);
			return arg;
		}

		/// <summary>
		/// Builds the designer controls, configures the FormEvberenDesign chrome, loads the
		/// headline image from an embedded resource and subscribes to Manager events. The Close
		/// button is inserted at index 0 and the others are appended after it.
		/// </summary>
		public FrmPDInfo(string applicationName)
		{
			SaveWindowPosition = true;
			pagename = "basepage";
			InitializeComponent();

			Text = applicationName;
			PrintManager.Instance.ApplicationTitle = Text;

			FormEvberenDesign.HelpPath = Global.InstallPath + @"\Help";
			LanguageSelectVisable = true;
			AboutButtonVisable = false;
			HelpButtonVisable = true;
			StatusbarVisible = true;
			HeadlineVisible = true;
			BluePanelVisible = true;

			//Symbol im Text rechts oben
			UseImage = true;
			BookmarksVisable = false;

			Stream imageStream = GetType().Assembly.GetManifestResourceStream(GetType(), "PacDriveTM-Diagnostics.png");
			Image headlineImage = Image.FromStream(imageStream);
			HeadlineImage = headlineImage;

			InsertButton(0, btnClose);
			AddButton(btnPrint);
			AddButton(btnMainPage);
			AddButton(btnRefreshData);

			//For Data.HasChanged
			Manager.Instance.Data.DataChanged += Data_DataChanged;
			HelpRequestedExt += FrmPDInfo_HelpRequestedExt;
			Manager.Instance.UpdateDataTransferStarted += Instance_CommunicationStarted;
			Manager.Instance.UpdateDataTransferFinished += Instance_CommunicationFinished;
		}

		void Instance_CommunicationStarted(object sender, EventArgs e)
		{
			RefreshButtons(true);
		}

		void Instance_CommunicationFinished(object sender, EventArgs e)
		{
			RefreshButtons(false);
		}

		/// <summary>
		/// Called with true when an update transfer starts and with false when it ends. Closing,
		/// Print and Home are blocked for the length of the transfer; the Refresh button is left as
		/// it is.
		/// </summary>
		void RefreshButtons(bool isInUpdateDataMode)
		{
			isClosable = !isInUpdateDataMode;
			Evberen.Controls.Forms.CloseButton.Enable(this, !isInUpdateDataMode);
			btnClose.Enabled = !isInUpdateDataMode;
			btnPrint.Enabled = !isInUpdateDataMode;
			btnMainPage.Enabled = !isInUpdateDataMode;
		}

		/// <summary>
		/// Forwards a help request to the current top page when it implements IHelpProvider,
		/// setting eventArgs.Reference to that page's name first. With no top page, or one without
		/// help, nothing happens.
		/// </summary>
		void FrmPDInfo_HelpRequestedExt(object sender, HelpEventArgsExt eventArgs)
		{
			IEventPage toppage = EventManager.Instance.GetTopControl();
			if (toppage != null)
				if (toppage is IHelpProvider)
				{
					eventArgs.Reference = toppage.Pagename;
					((IHelpProvider) toppage).HelpRequestedExt(this, eventArgs);
				}
		}

		/// <summary>
		/// Removes a leading and a trailing double quote independently, so "\"cfg.xml" becomes
		/// cfg.xml. Any load failure is shown as a localized warning box and reported as false;
		/// parsing then continues.
		/// </summary>
		static bool InitConfigFile(string path)
		{
			try
			{
				path = path.StartsWith("\"") ? path.Substring(1) : path;
				path = path.EndsWith("\"") ? path.Substring(0, path.Length - 1) : path;

				Settings.UserConfig.Instance.Load(path);
			}
			catch (Exception ex)
			{
				string text = String.Format(MultiLanguageManager.Instance.GetResourceString(typeof (FrmPDInfo), "msgb_userconfigerror"), path);
				MessageBox.Show(text + "\r\n" + ex.Message, MultiLanguageManager.Instance.GetResourceString(typeof(FrmPDInfo), "msgb_userconfigerror_caption"),
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		static private void PrintHelp()
		{
			Console.WriteLine("Dies ist die Hilfe.");
		}

		/// <summary>
		/// Looks three directories above the startup path for folders named PDI_*, and copies the
		/// plug-in DLLs from each one's bin\Debug folder tree into the startup path.
		/// </summary>
		static void CopyPlugInDlls()
		{
			string targetpath = Application.StartupPath;
			string[] dirs = Directory.GetDirectories(targetpath + "\\..\\..\\..\\", "PDI_*");
			foreach (string dir in dirs)
			{
					CopyRecursive(dir + "\\bin\\Debug", targetpath);
			}
		}

		/// <summary>
		/// Copies the PDI_*.dll files of one level with overwrite, then recreates each subdirectory
		/// under the target and recurses into it. Names are cut at the last backslash, so
		/// ...\PDI_A.dll is copied to targetpath + "\PDI_A.dll". A failed copy is logged and the
		/// remaining files are still copied.
		/// </summary>
		static void CopyRecursive(string sourcepath, string targetpath)
		{
			string[] files = Directory.GetFiles(sourcepath, "PDI_*.dll");
			foreach (string file in files)
			{
				try
				{
					File.Copy(file, targetpath + file.Substring(file.LastIndexOf("\\")), true);
				}
				catch (Exception e)
				{
					Debug.WriteLine(e.Message);
				}
			}
			string[] dirs = Directory.GetDirectories(sourcepath);
			foreach (string dir in dirs)
			{
				Directory.CreateDirectory(targetpath + dir.Substring(dir.LastIndexOf("\\")));
				CopyRecursive(dir, targetpath + dir.Substring(dir.LastIndexOf("\\")));
			}
		}

		/// <summary>
		/// Returns false only when the manifest file was missing, was written from the resource,
		/// and a new instance of the executable was started. Every other outcome, including an
		/// exception, returns true.
		/// </summary>
		static bool CreateManifest()
		{
			try
			{
				if (
					!File.Exists(Application.ExecutablePath + ".manifest") &&
					WriteRessource("PD_Info.Resource.PD-Info.exe.manifest", (Application.ExecutablePath + ".manifest")))
				{
					Process.Start(Application.ExecutablePath);
					return false;
				}
			}
			catch (Exception )
			{
				return true;
			}
			return true;
		}

		/// <summary>
		/// Copies the named embedded resource byte by byte into filename, replacing any existing
		/// file. Returns false when the resource is not found or any step throws.
		/// </summary>
		public static bool WriteRessource(string name, string filename)
		{
			try
			{
				string[] res = Assembly.GetExecutingAssembly().GetManifestResourceNames();
				Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
				if (s == null)
					return false;
				BinaryWriter bw = new BinaryWriter(new FileStream(filename, FileMode.Create));
				int data;
				while ((data = s.ReadByte()) != -1)
					bw.Write((byte) data);
				bw.Close();
				s.Close();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Closing the main form ends the message loop explicitly, which also covers any other open
		/// forms.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			Application.Exit();
		}

		/// <summary>
		/// The cancel flag is decided before base.OnClosing runs, so Closing subscribers see it.
		/// While a transfer runs, the base is not called at all. Otherwise the user is asked to
		/// save when data is unsaved or changed, and a false answer from QuestionSaveYesNoCancel
		/// keeps the form open.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (isClosable == false)
				e.Cancel = true;
			else
			{
				if (ctrlHome1.AreCurrentDataSaved == false || Manager.Instance.Data.HasDataChanged)
					if (!ctrlHome1.QuestionSaveYesNoCancel())
						e.Cancel = true;
				base.OnClosing(e);
			}
		}

		/// <summary>
		/// Adds the version reported by Manager.GetWin2PDVersion to the about text.
		/// </summary>
		protected override string AdditionalAboutInfo
		{
			get
			{
				return "Win2PacDrive: " + Manager.Instance.GetWin2PDVersion() + "\r\n";
			}
		}
		#region Initialisierung

		/// <summary>
		/// Plug-ins are initialized before the form registers as a page and shows the home page, so
		/// their pages exist when navigation starts. A "connect" command starts communication to
		/// the home page URL, with "[dataupdated,success]" as the success target and
		/// "[dataupdated]" as the other target. Otherwise an "open" command sends the home page a
		/// "commandLineOpen" parameter.
		/// </summary>
		private void FrmPDInfo_Load(object sender, EventArgs e)
		{
			ctrlPlugIn1.InitializePlugIns();

			GUIComManager.Instance.MessageboxOwner = this;

			EventManager.Instance.RegisterPage(this, null);
			MultiLanguageManager.Instance.RegisterControl(this);

			EventManager.Instance.topControlChanged += UpdateHeadline;
			MultiLanguageManager.Instance.languageChanged += OnLanguageChanged;
			EventManager.Instance.ShowPage(ctrlHome1.Pagename);

			Manager.Instance.ConnectStateChanged += OnConnectStateChanged;
			SetConStateText();

			Manager.Instance.DataLoadedFromFileChanged +=
				OnDataLoadedFromFileChanged;

			lock (this)
			{
				if (frmSplash != null)
				{
					frmSplash.Dispose();
					frmSplash = null;
				}
			}
			try
			{
				if (CommandLine.Instance.HasCommand("connect"))
				{
					string pagepath = EventManager.Instance.GetUrl(ctrlHome1);
					GUIComManager.Instance.DoCommunication(ExecuteCom.CommandLineUpdateData, pagepath + "[dataupdated,success]", pagepath + "[dataupdated]");
				}
				else if (CommandLine.Instance.HasCommand("open"))
					EventManager.Instance.ParamPage(EventManager.Instance.GetUrl(ctrlHome1) + "[commandLineOpen]");
			}
			catch (Exception exception)
			{
				ErrorLog.WriteError(exception);
			}
			// Sizes all four page controls to fill the space between their top and the status bar.
			// With the designer layout this is 444 - 86 = 358.
			int newHeightValue = panelStatusbar.Top - ctrlConnect1.Top;
			ctrlConnect1.Height = newHeightValue;
			ctrlHome1.Height = newHeightValue;
			ctrlPlugIn1.Height = newHeightValue;
			ctrlProgress1.Height = newHeightValue;
			RefreshControls();
		}

		/// <summary>
		/// Removes this form from EventManager and MultiLanguageManager only on the first disposing
		/// call, then disposes the designer components and the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!isDisposed)
				{
					EventManager.Instance.UnRegisterPage(this);
					MultiLanguageManager.Instance.UnRegisterControl(this);
					isDisposed = true;
				}
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (FrmPDInfo));
			this.btnClose = new XPButton();
			this.btnPrint = new XPButton();
			this.btnMainPage = new XPButton();
			this.ctrlHome1 = new CtrlHome();
			this.ctrlConnect1 = new CtrlConnect();
			this.ctrlPlugIn1 = new CtrlPlugIn();
			this.ctrlProgress1 = new CtrlProgress();
			this.lConnectionState = new System.Windows.Forms.Label();
			this.panConnectedDisconnected = new System.Windows.Forms.Panel();
			this.picPlugDisconnected = new System.Windows.Forms.PictureBox();
			this.picPlugConnected = new System.Windows.Forms.PictureBox();
			this.btnRefreshData = new XPButton();
			this.panConnectedDisconnected.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelHeadline
			// 
			this.panelHeadline.Name = "panelHeadline";
			this.panelHeadline.Size = new System.Drawing.Size(782, 86);
			// 
			// panelStatusbar
			// 
			this.panelStatusbar.BackColor = System.Drawing.Color.White;
			this.panelStatusbar.Location = new System.Drawing.Point(0, 444);
			this.panelStatusbar.Name = "panelStatusbar";
			this.panelStatusbar.Size = new System.Drawing.Size(782, 24);
			// 
			// btnClose
			// 
			this.btnClose.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnClose.Location = new System.Drawing.Point(560, 480);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(80, 23);
			this.btnClose.TabIndex = 33;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new EventHandler(btnClose_Click);
			this.btnClose.KeyDown += new KeyEventHandler(btnClose_KeyDown);
			// 
			// btnPrint
			// 
			this.btnPrint.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnPrint.Location = new System.Drawing.Point(472, 480);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(80, 23);
			this.btnPrint.TabIndex = 34;
			this.btnPrint.Text = "Print";
			this.btnPrint.Click += new EventHandler(btnPrint_Click);
			// 
			// btnMainPage
			// 
			this.btnMainPage.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnMainPage.Location = new System.Drawing.Point(384, 480);
			this.btnMainPage.Name = "btnMainPage";
			this.btnMainPage.Size = new System.Drawing.Size(80, 23);
			this.btnMainPage.TabIndex = 35;
			this.btnMainPage.Text = "Home";
			this.btnMainPage.Click += new EventHandler(btnMainPage_Click);
			// 
			// ctrlHome1
			// 
			this.ctrlHome1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
			                         | AnchorStyles.Left)
			                        | AnchorStyles.Right;
			this.ctrlHome1.Location = new System.Drawing.Point(0, 86);
			this.ctrlHome1.Name = "ctrlHome1";
			this.ctrlHome1.Size = new System.Drawing.Size(784, 362);
			this.ctrlHome1.TabIndex = 109;
			this.ctrlHome1.Visible = false;
			// 
			// ctrlConnect1
			// 
			this.ctrlConnect1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
			                            | AnchorStyles.Left)
			                           | AnchorStyles.Right;
			this.ctrlConnect1.Location = new System.Drawing.Point(0, 86);
			this.ctrlConnect1.Name = "ctrlConnect1";
			this.ctrlConnect1.Size = new System.Drawing.Size(784, 362);
			this.ctrlConnect1.TabIndex = 110;
			this.ctrlConnect1.Visible = false;
			// 
			// ctrlPlugIn1
			// 
			this.ctrlPlugIn1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
			                           | AnchorStyles.Left)
			                          | AnchorStyles.Right;
			this.ctrlPlugIn1.Location = new System.Drawing.Point(0, 86);
			this.ctrlPlugIn1.Name = "ctrlPlugIn1";
			this.ctrlPlugIn1.Size = new System.Drawing.Size(784, 362);
			this.ctrlPlugIn1.TabIndex = 111;
			this.ctrlPlugIn1.Visible = false;
			// 
			// ctrlProgress1
			// 
			this.ctrlProgress1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
			                             | AnchorStyles.Left)
			                            | AnchorStyles.Right;
			this.ctrlProgress1.Location = new System.Drawing.Point(0, 86);
			this.ctrlProgress1.Name = "ctrlProgress1";
			this.ctrlProgress1.Size = new System.Drawing.Size(784, 362);
			this.ctrlProgress1.TabIndex = 112;
			this.ctrlProgress1.Visible = false;
			// 
			// lConnectionState
			// 
			this.lConnectionState.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
			                                | AnchorStyles.Left)
			                               | AnchorStyles.Right;
			this.lConnectionState.Location = new System.Drawing.Point(40, 0);
			this.lConnectionState.Name = "lConnectionState";
			this.lConnectionState.Size = new System.Drawing.Size(232, 32);
			this.lConnectionState.TabIndex = 113;
			this.lConnectionState.Text = "Not connected";
			this.lConnectionState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lConnectionState.Click += new EventHandler(lConnectionState_Click);
			// 
			// panConnectedDisconnected
			// 
			this.panConnectedDisconnected.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.panConnectedDisconnected.Controls.Add(this.picPlugDisconnected);
			this.panConnectedDisconnected.Controls.Add(this.picPlugConnected);
			this.panConnectedDisconnected.Controls.Add(this.lConnectionState);
			this.panConnectedDisconnected.Location = new System.Drawing.Point(8, 472);
			this.panConnectedDisconnected.Name = "panConnectedDisconnected";
			this.panConnectedDisconnected.Size = new System.Drawing.Size(272, 32);
			this.panConnectedDisconnected.TabIndex = 114;
			// 
			// picPlugDisconnected
			// 
			this.picPlugDisconnected.Image = ((System.Drawing.Image) (resources.GetObject("picPlugDisconnected.Image")));
			this.picPlugDisconnected.Location = new System.Drawing.Point(8, 8);
			this.picPlugDisconnected.Name = "picPlugDisconnected";
			this.picPlugDisconnected.Size = new System.Drawing.Size(21, 16);
			this.picPlugDisconnected.TabIndex = 115;
			this.picPlugDisconnected.TabStop = false;
			this.picPlugDisconnected.Click += new EventHandler(lConnectionState_Click);
			// 
			// picPlugConnected
			// 
			this.picPlugConnected.Image = ((System.Drawing.Image) (resources.GetObject("picPlugConnected.Image")));
			this.picPlugConnected.Location = new System.Drawing.Point(8, 8);
			this.picPlugConnected.Name = "picPlugConnected";
			this.picPlugConnected.Size = new System.Drawing.Size(21, 16);
			this.picPlugConnected.TabIndex = 114;
			this.picPlugConnected.TabStop = false;
			this.picPlugConnected.Visible = false;
			this.picPlugConnected.Click += new EventHandler(lConnectionState_Click);
			// 
			// btnRefreshData
			// 
			this.btnRefreshData.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnRefreshData.Image = ((System.Drawing.Image) (resources.GetObject("btnRefreshData.Image")));
			this.btnRefreshData.Location = new System.Drawing.Point(352, 480);
			this.btnRefreshData.Name = "btnRefreshData";
			this.btnRefreshData.Size = new System.Drawing.Size(24, 23);
			this.btnRefreshData.TabIndex = 35;
			this.btnRefreshData.Text = "Refresh";
			this.btnRefreshData.Visible = false;
			this.btnRefreshData.Click += new EventHandler(btnRefreshData_Click);
			// 
			// FrmPDInfo
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.BluePanelVisible = true;
			this.ClientSize = new System.Drawing.Size(782, 523);
			this.Controls.Add(this.panConnectedDisconnected);
			this.Controls.Add(this.ctrlProgress1);
			this.Controls.Add(this.ctrlPlugIn1);
			this.Controls.Add(this.ctrlConnect1);
			this.Controls.Add(this.ctrlHome1);
			this.Controls.Add(this.btnMainPage);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnRefreshData);
			this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
			this.Location = new System.Drawing.Point(0, 0);
			this.MinimumSize = new System.Drawing.Size(790, 500);
			this.Name = "FrmPDInfo";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "PacDrive™ Diagnostics";
			this.KeyDown += new KeyEventHandler(FrmPDInfo_KeyDown);
			this.KeyPress += new KeyPressEventHandler(FrmPDInfo_KeyPress);
			this.Load += new EventHandler(FrmPDInfo_Load);
			this.MaximumSizeChanged += new EventHandler(FrmPDInfo_MaximumSizeChanged);
			this.MinimumSizeChanged += new EventHandler(FrmPDInfo_MinimumSizeChanged);
			this.Controls.SetChildIndex(this.btnRefreshData, 0);
			this.Controls.SetChildIndex(this.btnClose, 0);
			this.Controls.SetChildIndex(this.btnPrint, 0);
			this.Controls.SetChildIndex(this.btnMainPage, 0);
			this.Controls.SetChildIndex(this.ctrlHome1, 0);
			this.Controls.SetChildIndex(this.ctrlConnect1, 0);
			this.Controls.SetChildIndex(this.ctrlPlugIn1, 0);
			this.Controls.SetChildIndex(this.ctrlProgress1, 0);
			this.Controls.SetChildIndex(this.panConnectedDisconnected, 0);
			this.Controls.SetChildIndex(this.panelHeadline, 0);
			this.Controls.SetChildIndex(this.panelStatusbar, 0);
			this.panConnectedDisconnected.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#endregion

		#region IEventPage-Members

		public string Pagename
		{
			get { return pagename; }
		}
		/// <summary>
		/// isTop is ignored; showing this page only applies the same parameters as ParamPageEvent.
		/// </summary>
		public virtual void ShowPageEvent(Hashtable parameters, bool isTop)
		{
			ParamPageEvent(parameters);
		}

		public virtual void HidePageEvent()
		{
		}

		/// <summary>
		/// Löst ein ParamPageEvent aus
		/// </summary>
        /// <param name="parameters">Hashtable mit Parametern</param>
		public virtual void ParamPageEvent(Hashtable parameters)
		{
			// Recognized keys: message is passed to the plugin/diagnostics page inside single
			// quotes, and btnmainwindow, btnprint and btnrefreshdata switch their buttons. Values
			// other than enable/disable or visible/invisible are ignored.
			if (parameters.Count > 0)
			{
				string message = (string)parameters["message"];
				if (message != null)
					EventManager.Instance.ParamPage("plugin/diagnostics[message='" + message + "']");

				string btnmainwindow = (string)parameters["btnmainwindow"];
				if (btnmainwindow != null)
					if (btnmainwindow == "disable")
						btnMainPage.Enabled = false;
					else if (btnmainwindow == "enable")
						btnMainPage.Enabled = true;

				string btnprint = (string)parameters["btnprint"];
				if (btnprint != null)
					if (btnprint == "disable")
						btnPrint.Enabled = false;
					else if (btnprint == "enable")
						btnPrint.Enabled = true;

				string btnrefreshdata = (string) parameters["btnrefreshdata"];
				if (btnrefreshdata != null)
					if (btnrefreshdata == "invisible")
						btnRefreshData.Visible = false;
					else if (btnrefreshdata == "visible")
						btnRefreshData.Visible = true;
			}
		}

		/// <summary>
		/// Refreshing makes no sense for data opened from a file, so the Refresh button is disabled
		/// while Manager.DataLoadedFromFile is true.
		/// </summary>
		private void OnDataLoadedFromFileChanged()
		{
			btnRefreshData.Enabled = !Manager.Instance.DataLoadedFromFile;
		}

		/// <summary>
		/// The root page never refuses to be hidden.
		/// </summary>
		public virtual bool ApproveHide()
		{
			return true;
		}

		public ArrayList GetDataIds()
		{
			return null;
		}

		public void DataChanged()
		{
		}

		#endregion IEventPage-Memebers

		#region Eventhandler
		private void btnMainPage_Click(object sender, EventArgs e)
		{
			EventManager.Instance.ShowPage(ctrlHome1.Pagename);
		}

		/// <summary>
		/// When the top page can print itself and its URL lies under "basepage/plugin", the dialog
		/// gets a list holding only that page. Every other case, including no top page, opens the
		/// dialog without a page list.
		/// </summary>
		private void btnPrint_Click(object sender, EventArgs e)
		{
			IEventPage toppage = EventManager.Instance.GetTopControl();
			if (toppage != null)
				if (toppage is IPrintPage)
				{
					//beachte private Unterseiten
					if (EventManager.Instance.GetUrl(toppage).StartsWith("basepage/plugin"))
					{
						ArrayList ids = PrintManager.Instance.GetPrintablePages();
						ArrayList currentIds = new ArrayList();
						currentIds.Add(toppage);
						FrmPrintDialog frmPrintDialog = new FrmPrintDialog();
						PrintManager.Instance.ShowPrintDialog(this, frmPrintDialog, currentIds,
															  MultiLanguageManager.Instance.
															  	GetResourceString(this, "printHeaderText"));
					}
					else
					{
						FrmPrintDialog frmPrintDialog = new FrmPrintDialog();
						PrintManager.Instance.ShowPrintDialog(this, frmPrintDialog,
															  MultiLanguageManager.Instance.
															  	GetResourceString(this, "printHeaderText"));
					}
				}
				else
				{
					FrmPrintDialog frmPrintDialog = new FrmPrintDialog();
					PrintManager.Instance.ShowPrintDialog(this, frmPrintDialog,
														  MultiLanguageManager.Instance.GetResourceString(
														  	this, "printHeaderText"));
				}
			else
			{
				FrmPrintDialog frmPrintDialog = new FrmPrintDialog();
				PrintManager.Instance.ShowPrintDialog(this, frmPrintDialog,
													  MultiLanguageManager.Instance.GetResourceString(
													  	this, "printHeaderText"));
			}
		}

		private void FrmPDInfo_MaximumSizeChanged(object sender, EventArgs e)
		{
			this.Invalidate(true);
			Debug.WriteLine("FrmPDInfo_MaximumSizeChanged " + DateTime.Now);
		}

		private void FrmPDInfo_MinimumSizeChanged(object sender, EventArgs e)
		{
			this.Invalidate(true);
			Debug.WriteLine("FrmPDInfo_MinimumSizeChanged " + DateTime.Now);
		}

		/// <summary>
		/// Combines the localized state text with connectionStateEx, separated by a space. When
		/// there is no detail this leaves a trailing space.
		/// </summary>
		void SetConStateText()
		{
			string str = "";
			if (connectionState)
				str += MultiLanguageManager.Instance.GetResourceString(this, "ConnectState_connected");
			else
				str += MultiLanguageManager.Instance.GetResourceString(this, "ConnectState_notconnected");
			lConnectionState.Text = str + " " + connectionStateEx;
		}

		/// <summary>
		/// Builds the detail text from the connection XML "type" node. tcpip shows the target,
		/// modem shows a localized word, rs232 shows a localized prefix plus the target, and
		/// gatewayparameter shows the instance name from Manager. Unknown types give an empty
		/// detail. A missing node throws, is logged, and the plug icons are still switched.
		/// </summary>
		void OnConnectStateChanged(bool connected)
		{
			connectionState = connected;
			string str = "";
			if (connected)
			{
				try
				{
					XmlNode connection = Manager.Instance.Data.GetConnection();
					switch (connection.SelectSingleNode("type").InnerText)
					{
						case "tcpip":
							str += connection.SelectSingleNode("target").InnerText;
							break;
						case "modem":
							str += MultiLanguageManager.Instance.GetResourceString(this, "ConnectState_modem");
							break;
						case "rs232":
							str += MultiLanguageManager.Instance.GetResourceString(this, "ConnectState_serial");
							str += connection.SelectSingleNode("target").InnerText;
							break;
						case "gatewayparameter":
							str += Manager.Instance.GetComParInstanceName();
							break;
					}
				}
				catch (Exception exp)
				{
					Debug.WriteLine(exp);
				}
				picPlugDisconnected.Visible = false;
				picPlugConnected.Visible = true;
			}
			else
			{
				picPlugDisconnected.Visible = true;
				picPlugConnected.Visible = false;
			}
			connectionStateEx = str;
			SetConStateText();
		}

		/// <summary>
		/// Shared by the label and both plug pictures. It only acts while connected and disconnects
		/// only after the user answers Yes.
		/// </summary>
		private void lConnectionState_Click(object sender, EventArgs e)
		{
			if (Manager.Instance.IsConnected)
			{
				DialogResult dialog = EvberenMessageBox.Show(this,
				                                MultiLanguageManager.Instance.
				                                	GetResourceString(this,
				                                	                  "msgb_disconnect_message"),
				                                MultiLanguageManager.Instance.
				                                	GetResourceString(this,
				                                	                  "msgb_disconnect_caption"),
				                                MessageBoxButtons.
				                                	YesNo,
				                                MessageBoxIcon.
				                                	Question);
				if (dialog == DialogResult.Yes)
					Manager.Instance.Disconnect();
			}
		}

		/// <summary>
		/// Reloads data for the current top page, using that page's URL as both result targets. The
		/// home page is then marked unsaved and told about the refresh.
		/// </summary>
		private void btnRefreshData_Click(object sender, EventArgs e)
		{
			string url = EventManager.Instance.GetTopUrl();
			GUIComManager.Instance.DoCommunication(ExecuteCom.RefreshData, url, url);
			ctrlHome1.AreCurrentDataSaved = false;
			ctrlHome1.LastRefresh();
		}

		void OnLanguageChanged(object sender, EventArgs e)
		{
			RefreshControls();
		}

		/// <summary>
		/// Runs at the end of Load and on every language change, so the state text, sub-headline
		/// and window title follow the current language.
		/// </summary>
		void RefreshControls()
		{
			SetConStateText();
			UpdateHeadline();
			Text = ApplicationExt.GetApplicationTitle("PacDrive Diagnostics");
		}

		/// <summary>
		/// Headline order: ISpecialHeadline text, then the page's "headlinetext" resource, then its
		/// "displayname" resource, else an empty string.
		/// </summary>
		void UpdateHeadline()
		{
			IEventPage page = EventManager.Instance.GetTopControl();
			string headline = null;
			if (page is ISpecialHeadline)
				headline = ((ISpecialHeadline) page).GetHeadlineText();
			else if (page != null)
			{
				headline = MultiLanguageManager.Instance.GetResourceString(page, "headlinetext");
				if (headline == null)
					headline = MultiLanguageManager.Instance.GetResourceString(page, "displayname");
			}
			if (headline != null)
				SubHeadlineText = headline;
			else
				SubHeadlineText = "";
		}

		void FrmPDInfo_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Ctrl+Alt+Shift+F7, after a confirmation that defaults to No, forces the home page to the
		/// front, hides the other three page controls and re-enables the Refresh and Home buttons.
		/// </summary>
		void FrmPDInfo_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Alt && e.Control && e.Shift && e.KeyCode == Keys.F7)
			{
				DialogResult result = EvberenMessageBox.Show(this, "Don't proceed unless you are absolutly sure.\nUnblock userinterface?", Text, MessageBoxButtons.YesNo,
				             MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				if (result == DialogResult.Yes)
				{
					ctrlHome1.Visible = true;
					ctrlHome1.BringToFront();
					ctrlHome1.ChangeButtons(true);
					ctrlConnect1.Visible = false;
					ctrlPlugIn1.Visible = false;
					ctrlProgress1.Visible = false;

					btnRefreshData.Enabled = true;
					btnMainPage.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Forwards the key so the unblock shortcut also works while the Close button has focus.
		/// </summary>
		void btnClose_KeyDown(object sender, KeyEventArgs e)
		{
			FrmPDInfo_KeyDown(sender, e);
		}

		/// <summary>
		/// The first DataChanged event after start does not mark anything unsaved; every later one
		/// does. HasDataChanged is reset each time, so the unsaved state is kept only in
		/// ctrlHome1.AreCurrentDataSaved.
		/// </summary>
		void Data_DataChanged(object sender, string dataId)
		{
			if (isDataChangedInitialized)
				ctrlHome1.AreCurrentDataSaved = false;
			isDataChangedInitialized = true;
			Manager.Instance.Data.HasDataChanged = false;
		}

		bool isDataChangedInitialized = false;
		#endregion

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
		}

		/// <summary>
		/// Uses the same save question as OnClosing, then disposes the form directly instead of
		/// calling Close.
		/// </summary>
		private void btnClose_Click(object sender, EventArgs e)
		{
			if (ctrlHome1.AreCurrentDataSaved == false || Manager.Instance.Data.HasDataChanged)
				if (!ctrlHome1.QuestionSaveYesNoCancel())
					return;
			Dispose();
		}
	}

}
