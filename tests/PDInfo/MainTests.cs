using System;
using System.IO;
using System.Reflection;
using Evberen.Tests.Common;
using PD_Info;
using PD_Info.Commandline;
using Xunit;

namespace Evberen.Tests.PDInfo
{
	/// <summary>
	/// The program start, run through Main itself: its argument parsing (-help ends it before
	/// the batch and the window) and the batch of a -save.
	/// </summary>
	public class MainTests
	{
		static int RunMain(params string[] args)
		{
			CommandLine.Instance.baseCommand.SubCommands.Clear();
			MethodInfo main = typeof(FrmPDInfo).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			return (int) main.Invoke(null, new object[] { args });
		}

		[Fact]
		public void MainQueuesTheCommandsOfTheArguments()
		{
			Assert.Equal(0, RunMain("-connect", "ip", "127.0.0.1", "-open", "\"my data.pdi\"",
				"-save", "com", "2", "file", "'out.pdi'", "-help", "-connect", "ip"));

			Command connect = CommandLine.Instance.GetCommand("connect");
			Assert.Equal("127.0.0.1", connect.GetSubCommand("ip").Parameters["ip"]);
			Assert.Equal("my data.pdi", CommandLine.Instance.GetCommand("open").Parameters["file"]);
			Command save = CommandLine.Instance.GetCommand("save");
			Assert.Equal("2", save.GetSubCommand("com").Parameters["com"]);
			Assert.Equal("out.pdi", save.GetSubCommand("file").Parameters["file"]);
			Assert.True(CommandLine.Instance.HasCommand("help"));
		}

		[Fact]
		public void MissingValueEndsWithMinusOne()
		{
			Assert.Equal(-1, RunMain("-connect", "ip"));
			Assert.False(CommandLine.Instance.HasCommand("connect"));
		}

		[Fact]
		public void UnknownLanguageEndsWithMinusOne()
		{
			Assert.Equal(-1, RunMain("-language", "xx", "-help"));
		}

		[Fact]
		public void SaveReadsTheControllerIntoTheFileWithoutWindow()
		{
			CommandLine.Instance.baseCommand.SubCommands.Clear();
			Assert.False(new Batch().Start());

			string controller = ControllerFolder.Create();
			System.IO.File.WriteAllText(Path.Combine(controller, "ide0", "customer.scf"), "5F 02020000 ffffffff\n10 02010001 02020000\n20 02020040 02020000\n");
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdi");
			Assert.Equal(0, RunMain("-save", "ip", "127.0.0.1", "file", file));

			PDInfoManager.Manager.Instance.Data.Reset();
			PDInfoManager.Manager.Instance.LoadData(file);
			Assert.NotNull(PDInfoManager.Manager.Instance.Data.GetSercosConfigInfo());
		}
	}
}
