/*
 * Holds the settings of an external program and launches it for a controller. Execute(Controller)
 * picks the controller's address, using the P600 address when IsP600, and pings it. If the ping
 * fails, the user is asked whether to go on. It then fills <ValueName> placeholders into the
 * parameters and into an optional file template written to FilePath. For the Tera Term macro
 * interpreter it writes a login macro to the temp folder and passes that macro's path as the
 * argument. Execute(string) then starts the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Evberen.Netmanage.Core.Communication;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Netmanage.Core.ExternalTools
{
	/// <summary>
	/// An external tool that can be started for a controller.
	/// </summary>
	public class ExternalTool
	{
		private string name;
		private string label;
		private string parameters;
		private string path;
		private string workingDirectory;
		private string filePath;
		private bool menuSeparator;
		/// <summary>
		/// Template lines for the file at filePath. They are joined with "\n" and
		/// placeholder-filled, and written only when both this and filePath are set.
		/// </summary>
		private string[] fileContent;

		public ExternalTool()
		{
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public string Label
		{
			get { return this.label; }
			set { this.label = value; }
		}

		public string Parameters
		{
			get { return this.parameters; }
			set { this.parameters = value; }
		}

		public string Path
		{
			get { return this.path; }
			set { this.path = value; }
		}

		public string WorkingDirectory
		{
			get { return this.workingDirectory; }
			set { this.workingDirectory = value; }
		}

		public string FilePath
		{
			get { return this.filePath; }
			set { this.filePath = value; }
		}

		public bool MenuSeparator
		{
			get { return this.menuSeparator; }
			set { this.menuSeparator = value; }
		}

		/// <summary>
		/// Gets if the tool is the Tera Term macro interpreter.
		/// </summary>
		public bool IsTeraterm
		{
			get
			{
				// Case-insensitive substring test, so a full or quoted path ending in ttpmacro.exe
				// also matches.
				return this.path != null && this.path.ToLower(System.Globalization.CultureInfo.CurrentCulture).IndexOf("ttpmacro.exe") != -1;
			}
		}

		/// <summary>
		/// Executes the tool for the specified controller.
		/// </summary>
		/// <param name="controller">The controller, may be null.</param>
		public void Execute(Controller.Controller controller)
		{
			// Without a path nothing happens, not even the ping.
			if (this.path == null)
				return;

			if (controller != null)
			{
				string ipAddress = controller["IP_Address"];

				if (controller.IsP600())
				{
					ipAddress = controller["P600_IP_Address"];
				}

				if (!Ping.PingTest(ipAddress, 10))
				{
					string title = MultiLanguageManager.Instance.GetResourceString(this, "CouldntPingTitle");
					string message = MultiLanguageManager.Instance.GetResourceString(this, "CouldntPingMessage");

					// Answering No cancels the launch. Yes continues with an unreachable address.
					if (MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					{
						return;
					}
				}

				string parsedParameters = ParseParameters(controller, this.parameters);

				if (this.fileContent != null && this.filePath != null)
				{
					string fileText = ParseParameters(controller, GetStringFromMultiline(this.fileContent));

					// StreamWriter replaces any existing file at filePath on every run.
					StreamWriter writer = new StreamWriter(this.filePath);
					writer.Write(fileText);
					writer.Close();
				}

				if (this.IsTeraterm)
				{
					string macroFileName = "teraterm_macro.ttl";
					// GetTempPath ends with a separator, so plain concatenation gives a valid
					// path. The same file is overwritten on each launch.
					string macroPath = System.IO.Path.GetTempPath() + macroFileName;

					CreateTeratermFile(macroPath, ipAddress, parsedParameters);

					// The parsed parameters have become macro lines, so the macro path is the
					// interpreter's only argument.
					parsedParameters = macroPath;
				}

				this.Execute(parsedParameters);
				return;
			}

			// Without a controller the tool starts with no arguments, and placeholders are left
			// unfilled.
			this.Execute((string) null);
		}

		/// <summary>
		/// Starts the tool with the given command line parameters.
		/// </summary>
		/// <param name="parameters">The command line parameters, may be null.</param>
		public void Execute(string parameters)
		{
			if (this.Path == null)
				return;

			ProcessStartInfo startInfo = new ProcessStartInfo(this.path);
			startInfo.WindowStyle = ProcessWindowStyle.Normal;

			if (parameters != null)
			{
				startInfo.Arguments = parameters;
			}

			if (this.WorkingDirectory != null && this.WorkingDirectory != string.Empty)
			{
				startInfo.WorkingDirectory = this.WorkingDirectory;
			}
			else
			{
				// Quotes are removed first, so a path stored as "C:\Tools\x.exe" with quotes gives
				// the directory C:\Tools.
				startInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(this.Path.Replace("\"", ""));
			}

			Process.Start(startInfo);
		}

		public string[] GetFileContent()
		{
			return this.fileContent;
		}

		public void SetFileContent(string[] content)
		{
			this.fileContent = content;
		}

		/// <summary>
		/// Writes the connect line for destIpAddress, waits for the login and password prompts and
		/// sends the credentials, then appends the extra commands. The two-character sequence \n in
		/// those commands becomes a line break, so a\nb becomes two macro lines.
		/// </summary>
		private static void CreateTeratermFile(string path, string destIpAddress, string additionalCommands)
		{
			StreamWriter writer = new StreamWriter(path);

			writer.WriteLine("connect '" + destIpAddress + "'");
			writer.WriteLine("wait 'VxWorks login:'");
			writer.WriteLine("sendln 'EVBEREN'");
			writer.WriteLine("wait 'Password:'");
			writer.WriteLine("sendln 'PASSWORD_PLACEHOLDER'");

			if (additionalCommands != null)
			{
				string commands = additionalCommands.Replace("\\n", "\n");
				string[] lines = commands.Split(new char[] { '\n' });

				foreach (string line in lines)
				{
					writer.WriteLine(line);
				}
			}

			writer.Close();
		}

		private static void CreateTeratermFile(string path, string destIpAddress)
		{
			CreateTeratermFile(path, destIpAddress, null);
		}

		/// <summary>
		/// Joins with "\n" and no trailing break: {"a","b"} gives "a\nb", and an empty array gives
		/// "".
		/// </summary>
		private static string GetStringFromMultiline(string[] lines)
		{
			StringBuilder builder = new StringBuilder();

			int count = 0;
			foreach (string line in lines)
			{
				if (count > 0)
				{
					builder.Append("\n");
				}

				builder.Append(line);
				count++;
			}

			return builder.ToString();
		}

		/// <summary>
		/// Replaces the placeholders of the form &lt;ValueName&gt; with the values of the controller.
		/// </summary>
		private static string ParseParameters(Controller.Controller controller, string parameters)
		{
			// For P600 controllers the three IP placeholders are filled from their P600_ values
			// first, so the column loop no longer finds them. Any name not in the controller
			// definition stays as typed. Example: "-h <IP_Address>" on a non-P600 controller gets
			// that controller's IP_Address value.
			if (parameters == null || controller == null)
				return parameters;

			bool isP600 = controller.IsP600();

			if (isP600)
			{
				parameters = parameters.Replace("<IP_Address>", controller.GetValue("P600_IP_Address"));
				parameters = parameters.Replace("<IP_SubNetMask>", controller.GetValue("P600_IP_SubNetMask"));
				parameters = parameters.Replace("<IP_Gateway>", controller.GetValue("P600_IP_Gateway"));
			}

			Controller.ControllerDefinition.ColumnHeader[] columnHeaders = controller.ControllerDefinition.ColumnHeaderDefinitions;

			foreach (Controller.ControllerDefinition.ColumnHeader columnHeader in columnHeaders)
			{
				if (parameters.IndexOf("<" + columnHeader.Name + ">") != -1)
				{
					string value = controller.GetValue(columnHeader.Name);
					parameters = parameters.Replace("<" + columnHeader.Name + ">", value);
				}
			}

			return parameters;
		}
	}
}
