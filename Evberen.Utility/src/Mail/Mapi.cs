using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Evberen.Utility.Mail
{
	/// <summary>
	/// Sends a mail through the simple MAPI of the system mail program (MAPISendMail), which
	/// shows the message to the user before it goes.
	/// </summary>
	public class Mapi
	{
		private const int MAPI_LOGON_UI = 0x1;
		private const int MAPI_DIALOG = 0x8;
		private const int MAPI_TO = 1;
		private const int MAPI_CC = 2;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private class MapiMessage
		{
			public int reserved;
			public string subject;
			public string noteText;
			public string messageType;
			public string dateReceived;
			public string conversationID;
			public int flags;
			public IntPtr originator;
			public int recipCount;
			public IntPtr recips;
			public int fileCount;
			public IntPtr files;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private class MapiRecipDesc
		{
			public int reserved;
			public int recipClass;
			public string name;
			public string address;
			public int eIDSize;
			public IntPtr entryID;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private class MapiFileDesc
		{
			public int reserved;
			public int flags;
			public int position = -1;
			public string path;
			public string name;
			public IntPtr type;
		}

		[DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
		private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

		private IntPtr hwnd = IntPtr.Zero;
		private ArrayList recipients = new ArrayList();
		private ArrayList files = new ArrayList();

		/// <summary>
		/// Keeps the owner window of the mail dialog; the mail program logs on when sending.
		/// </summary>
		public bool Logon(IntPtr hwnd)
		{
			this.hwnd = hwnd;
			return true;
		}

		public void AddRecip(string name, string address, bool cc)
		{
			MapiRecipDesc recipient = new MapiRecipDesc();
			recipient.recipClass = cc ? MAPI_CC : MAPI_TO;
			recipient.name = name;
			recipient.address = address;
			recipients.Add(recipient);
		}

		public void Attach(string path, string name)
		{
			MapiFileDesc file = new MapiFileDesc();
			file.path = path;
			file.name = name;
			files.Add(file);
		}

		/// <summary>
		/// Hands the message with its recipients and attachments to the mail program; true when
		/// it took it.
		/// </summary>
		public bool ShowSendForm(string subject, string body)
		{
			MapiMessage message = new MapiMessage();
			message.subject = subject;
			message.noteText = body;
			message.recipCount = recipients.Count;
			message.recips = ToArray(recipients, typeof(MapiRecipDesc));
			message.fileCount = files.Count;
			message.files = ToArray(files, typeof(MapiFileDesc));
			try
			{
				return MAPISendMail(IntPtr.Zero, hwnd, message, MAPI_LOGON_UI | MAPI_DIALOG, 0) == 0;
			}
			finally
			{
				Free(message.recips, recipients.Count, typeof(MapiRecipDesc));
				Free(message.files, files.Count, typeof(MapiFileDesc));
				recipients.Clear();
				files.Clear();
			}
		}

		private static IntPtr ToArray(ArrayList items, Type type)
		{
			if (items.Count == 0)
				return IntPtr.Zero;
			int size = Marshal.SizeOf(type);
			IntPtr array = Marshal.AllocHGlobal(size * items.Count);
			for (int i = 0; i < items.Count; i++)
				Marshal.StructureToPtr(items[i], new IntPtr(array.ToInt64() + i * size), false);
			return array;
		}

		private static void Free(IntPtr array, int count, Type type)
		{
			if (array == IntPtr.Zero)
				return;
			int size = Marshal.SizeOf(type);
			for (int i = 0; i < count; i++)
				Marshal.DestroyStructure(new IntPtr(array.ToInt64() + i * size), type);
			Marshal.FreeHGlobal(array);
		}
	}
}
