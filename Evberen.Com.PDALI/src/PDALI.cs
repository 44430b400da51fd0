/*
 * Exposes the controller layer CWin2PDLayer3 as an asynchronous API. Each ...Start method hands a
 * request to w2pl3 and returns the layer's int status at once. The outcome arrives later as a
 * window message to the hidden MessageHandler window, and OnMessage turns it into the matching
 * Finished or progress event. Results that need storage go into objects whose unmanaged memory is
 * passed to the layer with the request: activePDParameter, activeFileInformation, and the caller's
 * MemFile or PDParameterList. Directory listings are copied out of the layer inside OnMessage
 * before their event fires, and the ...Result getters return those copies. Connecting runs on a
 * background thread and reports through OnConnectFinished.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

namespace Evberen.Com.PDALI
{
	public partial class PDALI
	{
		/// <summary>
		/// Built by the constructor around the handler window's handle. Disconnect, IsConnected and
		/// IsConnecting check it for null; the other members use it directly.
		/// </summary>
		CWin2PDLayer3 w2pl3;
		/// <summary>
		/// Owns the hidden window whose handle the layer answers to; Dispose releases it.
		/// </summary>
		MessageHandler mh;
		/// <summary>
		/// ConnectVia is the way the pending connect was started, and StartConnectThread copies it
		/// to LastConnect for ReConnect; both start as notSet.
		/// </summary>
		ConnectType ConnectVia;
		ConnectType LastConnect;
		string ConnectTCPIP_IP;
		/// <summary>
		/// The flag the next connect passes to the layer as 1 or 0; it is kept in a field because
		/// ThreadStart takes no arguments.
		/// </summary>
		bool m_bDontinitGateway;
		/// <summary>
		/// Built on the first GetCommunicationParameters call and then cached.
		/// </summary>
		public PDCommunicationParameters pdCommunicationParameters;
		/// <summary>
		/// Set by ReadParameterStart so that OnMessage can hand the same object to
		/// OnReadParameterFinished; starting another read before the first finishes replaces it.
		/// </summary>
		public PDParameter activePDParameter;
		public PDFileInformation activeFileInformation;
		/// <summary>
		/// OnMessage refills these from the layer's results: the first on ReadFileDir and GetDir,
		/// the second on GetDirWithFileInformation.
		/// </summary>
		public PDFileInformation2List activeFileInformation2List;
		public PDFileInformationList activeFileInformationList;

		public event FatalCommunicationErrorHandler OnFatalComError;
		public event ConnectResultHandler OnConnectFinished;
		public event ReadParameterResultHandler OnReadParameterFinished;
		public event AnyServiceResultHandler OnAnyServiceFinished;
		public event MakeDirectoryResultHandler OnMakeDirectoryFinished;
		public event RemoveDirectoryResultHandler OnRemoveDirectoryFinished;
		public event ReadFileInfoResultHandler OnReadFileInfoFinished;
		public event ReadFileDirResultHandler OnReadFileDirFinished;
		public event GetDirWithFileInformationResultHandler OnGetDirWithFileInformationFinished;
		public event GetDirResultHandler OnGetDirFinished;
		public event TransferFileDoneHandler OnTransferFileDoneFinished;
		public event TransferFileToPCProgressHandler OnTransferFileToPCProgress;
		public event TransferFileToPCResultHandler OnTransferFileToPCFinished;
		public event TransferFileToControllerProgressHandler OnTransferFileToControllerProgress;
		public event TransferFileToControllerResultHandler OnTransferFileToControllerFinished;
		public event ReadMessageLoggerResultHandler OnReadMessageLoggerFinished;
		public event ReadSercosConfigInfoResultHandler OnReadSercosConfigInfoFinished;
		public event ReadParameterListResultHandler OnReadParameterListFinished;
		public event DeleteFileResultHandler OnDeleteFileFinished;
		public event IECProgramStartResultHandler OnIECProgramStartFinished;
		public event IECProgramStopResultHandler OnIECProgramStopFinished;
		public event IECProgramResetResultHandler OnIECProgramResetFinished;

		/// <summary>
		/// The layer answers through window messages to the hidden window of the message handler,
		/// so the events come on the thread that creates this object.
		/// </summary>
		public unsafe PDALI()
		{
			// The window must exist first, because its handle is passed to the layer's
			// constructor.
			mh = new MessageHandler(this);
			w2pl3 = new CWin2PDLayer3((HWND__*)mh.Handle.ToPointer());
			ConnectVia = ConnectType.notSet;
			LastConnect = ConnectType.notSet;
			// Allocated once; every ReadFileInfoStart reuses this same object's unmanaged memory.
			activeFileInformation = new PDFileInformation();
			activeFileInformationList = new PDFileInformationList();
			activeFileInformation2List = new PDFileInformation2List();
		}

		/// <summary>
		/// Ends the event delivery and the connection. The window handle is released, not
		/// destroyed, since Mono cannot destroy a window that belongs to no control.
		/// </summary>
		public void Dispose()
		{
			// Clearing the subscriptions first means that no handler runs for messages still
			// delivered while the link closes.
			RemoveAllEventSubscriptions();
			if (IsConnected())
				Disconnect();
			mh.ReleaseHandle();
		}

		/// <summary>
		/// Static, so it can be called without creating a PDALI.
		/// </summary>
		public static string GetWin2PDVersion()
		{
			return CWin2PDLayer3.GetVersion();
		}

		public string GetFWVersion()
		{
			return w2pl3.GetFWVersion();
		}

		public string GetControllerType()
		{
			return w2pl3.GetControllerType();
		}

		/// <summary>
		/// The connect runs in its own thread, so that a slow gateway does not block the caller.
		/// </summary>
		private void StartConnectThread(bool dontinitGateway)
		{
			m_bDontinitGateway = dontinitGateway;
			// Records the connect type so that a later ReConnect can repeat it.
			LastConnect = ConnectVia;
			Thread connectThread = new Thread(new ThreadStart(ConnectThread));
			// A background thread does not keep the process alive if a connect is still running at
			// exit.
			connectThread.IsBackground = true;
			connectThread.Start();
		}

		private void ConnectThread()
		{
			// Blocks only the worker thread; the result comes back as a Connect message handled in
			// OnMessage, not here.
			w2pl3.Connect(m_bDontinitGateway ? 1 : 0);
		}

		/// <summary>
		/// Drops the current link and connects again the way the last connect did.
		/// </summary>
		public void ReConnect(bool dontinitGateway)
		{
			w2pl3.Disconnect();
			// Restoring ConnectVia keeps the value that StartConnectThread copies into LastConnect
			// unchanged; if no connect ran before, both stay notSet.
			ConnectVia = LastConnect;
			StartConnectThread(dontinitGateway);
		}

		private void TriggerOnConnectFinished(bool success, int error)
		{
			// error is the message's LParam, passed on unchanged.
			if (OnConnectFinished != null)
				OnConnectFinished(success, error);
		}

		/// <summary>
		/// Setting the field-like events to null drops the handlers of all 22 events of this class;
		/// Dispose calls it, and callers can too.
		/// </summary>
		public void RemoveAllEventSubscriptions()
		{
			OnConnectFinished = null;
			OnFatalComError = null;
			OnReadFileInfoFinished = null;
			OnReadMessageLoggerFinished = null;
			OnReadParameterFinished = null;
			OnReadParameterListFinished = null;
			OnReadSercosConfigInfoFinished = null;
			OnTransferFileToPCFinished = null;
			OnTransferFileToPCProgress = null;
			OnTransferFileToControllerFinished = null;
			OnTransferFileToControllerProgress = null;
			OnMakeDirectoryFinished = null;
			OnRemoveDirectoryFinished = null;
			OnGetDirFinished = null;
			OnGetDirWithFileInformationFinished = null;
			OnIECProgramResetFinished = null;
			OnIECProgramStartFinished = null;
			OnIECProgramStopFinished = null;
			OnTransferFileDoneFinished = null;
			OnAnyServiceFinished = null;
			OnDeleteFileFinished = null;
			OnReadFileDirFinished = null;
		}

		public void ConnectComparStart(bool dontinitGateway)
		{
			// Marked as ComPars before the thread starts, so ReConnect repeats a ComPars connect.
			ConnectVia = ConnectType.ComPars;
			StartConnectThread(dontinitGateway);
		}

		public int Disconnect()
		{
			int ret;

			// The layer's status, or 0 when there is no layer.
			if (w2pl3 != null)
				ret = w2pl3.Disconnect();
			else
				ret = 0;

			return ret;
		}
		
		public bool IsConnected()
		{
			byte ret;

			if (w2pl3 != null)
				ret = (byte) ((w2pl3.IsConnected())? 1 : 0);
			else
				ret = 0;

			return ret!=0;
		}

		public bool IsConnecting()
		{
			byte ret;

			if (w2pl3  != null)
				ret = (byte) ((w2pl3.IsConnecting())? 1 : 0);
			else
				ret = 0;

			return ret!=0;
		}

		public void SetDontInitGateway(bool dontinitGateway)
		{
			m_bDontinitGateway = dontinitGateway;
		}

		public unsafe PDCommunicationParameters GetCommunicationParameters(bool bDontinitGateway)
		{
			m_bDontinitGateway = bDontinitGateway;

			// The flag is stored on every call, but the layer is queried and Init runs only on the
			// first call; later calls return the cached object whatever flag they pass.
			if (pdCommunicationParameters == null)
			{
				pdCommunicationParameters = new PDCommunicationParameters(w2pl3.GetCommunicationParameters(m_bDontinitGateway?1:0), m_bDontinitGateway);

				pdCommunicationParameters.Init();
			}

			return pdCommunicationParameters;
		}

		public uint GetAnyServiceResultSize()
		{
			// Size of the AnyService answer, for sizing the buffer given to GetAnyServiceResult.
			return w2pl3.AnyServiceBufSize();
		}

		public void SetTransferFileToPCProgressFileSize(ulong size)
		{
			// The 64-bit size is cast to uint, so a size of 4 GiB or more does not fit.
			w2pl3.SetTransferFileToPCProgressFileSize((uint)size);
		}

		public unsafe int ReadMessageLoggerStart(MemFile target)
		{
			// Reset before its unmanaged buffer goes to the layer, so the result lands in an empty
			// MemFile; ReadSercosConfigInfoStart does the same.
			target.Reset();

			IntPtr unmanagedMemFile = target.GetUnmanagedMemFile();

            return w2pl3.ReadMessageLoggerStart(unmanagedMemFile.ToPointer());
		}

		public unsafe int ReadSercosConfigInfoStart(MemFile target)
		{
			target.Reset();

			IntPtr unmanagedMemFile = target.GetUnmanagedMemFile();

            return w2pl3.ReadSercosConfigInfoStart(unmanagedMemFile.ToPointer());
		}

		public unsafe int ReadParameterListStart(PDParameterList list)
		{
			// The list is not reset; the layer writes into its unmanaged array, and
			// OnReadParameterListFinished reports only success.
			IntPtr unmanagedParArray = list.GetUnmanagedParArray();

            return w2pl3.ReadParameterListStart(unmanagedParArray.ToPointer());
		}

		public int IECProgramStartStart()
		{
			return w2pl3.IECProgramStartStart();
		}

		public int IECProgramStopStart()
		{
			return w2pl3.IECProgramStopStart(); 
		}

		public int IECProgramResetStart()
		{
			return w2pl3.IECProgramResetStart();
		}

		public int ResetControllerStart()
		{
			return w2pl3.ResetControllerStart();
		}

		public void GClientSetTimeout(int ms)
		{
			// The int is cast to uint; for example, -1 becomes 4294967295 in an unchecked context.
			w2pl3.GClientSetTimeout((uint)ms);
		}

		/// <summary>
		/// The file is received into target; OnTransferFileToPCProgress reports its progress.
		/// </summary>
		public unsafe int TransferFileToPCStart(string pathWithDevice, MemFile target)
		{
			// target's buffer is passed without the Reset done by the logger and config reads.
			return w2pl3.TransferFileToPCStart(pathWithDevice, target.GetUnmanagedMemFile().ToPointer());
		}

		public int TransferFileToControllerStart(string localPath, string pathWithDevice)
		{
			return w2pl3.TransferFileToControllerStart(localPath, pathWithDevice);
		}

		public int TransferFileDoneStart(string filename)
		{
			return w2pl3.TransferFileDoneStart(filename);
		}

		/// <summary>
		/// OnReadParameterFinished hands the same parameter back, filled.
		/// </summary>
		public unsafe int ReadParameterStart(PDParameter parameter)
		{
			activePDParameter = parameter;
			// Stored before the call, so the field is set when the Finished message arrives.
			return w2pl3.ReadParameterStart(parameter.GetUnmanagedParameter().ToPointer());
		}

		/// <summary>
		/// The result is read with GetFileInfoResult after OnReadFileInfoFinished.
		/// </summary>
		public unsafe int ReadFileInfoStart(string pathWithDevice)
		{
			// The layer writes into activeFileInformation, which GetFileInfoResult returns.
			return w2pl3.ReadFileInfoStart(pathWithDevice, activeFileInformation.GetUnmanagedFileInformation().ToPointer());
		}

		public PDFileInformation GetFileInfoResult()
		{
			return activeFileInformation;
		}

		/// <summary>
		/// The path ends in a mask such as "ide0:\Logs\*"; the result is read with ReadFileDirResult
		/// after OnReadFileDirFinished.
		/// </summary>
		public int ReadFileDirStart(string pathWithMask)
		{
			return w2pl3.ReadFileDirStart(pathWithMask);
		}

		public PDFileInformation2List ReadFileDirResult()
		{
			return activeFileInformation2List;
		}

		public int GetDirStart(string pathWithMask)
		{
			return w2pl3.GetDirStart(pathWithMask);
		}

		/// <summary>
		/// The names of the entries of the last GetDirStart.
		/// </summary>
		public ArrayList GetDirResult()
		{
			ArrayList names = new ArrayList();
			// Reads activeFileInformation2List, which both GetDir and ReadFileDir fill, so the
			// names come from whichever of the two answered last.
			for (int i = 0; i < activeFileInformation2List.GetCount(); i++)
				names.Add(activeFileInformation2List.GetAt(i).GetFileName());
			return names;
		}

		public int GetDirWithFileInformationStart(string pathWithMask)
		{
			return w2pl3.GetDirWithFileInformationStart(pathWithMask);
		}

		public PDFileInformationList GetDirWithFileInformationResult()
		{
			return activeFileInformationList;
		}

		public int MakeDirectoryStart(string pathWithDevice)
		{
			return w2pl3.MakeDirectoryStart(pathWithDevice);
		}

		public int RemoveDirectoryStart(string pathWithDevice)
		{
			return w2pl3.RemoveDirectoryStart(pathWithDevice);
		}

		public int DeleteFileStart(string pathWithDevice)
		{
			return w2pl3.DeleteFileStart(pathWithDevice);
		}

		/// <summary>
		/// Sends length bytes starting at sendData; the answer is read with GetAnyServiceResult
		/// after OnAnyServiceFinished.
		/// </summary>
		public unsafe int AnyServiceStart(ref byte sendData, uint length)
		{
			// Pins sendData so the garbage collector cannot move it while the layer reads length
			// bytes; the pin ends when the call returns.
			fixed (byte* data = &sendData)
			{
				return w2pl3.AnyServiceStart(data, length);
			}
		}

		/// <summary>
		/// Copies GetAnyServiceResultSize bytes to receiveData and the bytes after it.
		/// </summary>
		public unsafe void GetAnyServiceResult(ref byte receiveData)
		{
			// Example: byte[] buf = new byte[GetAnyServiceResultSize()]; then
			// GetAnyServiceResult(ref buf[0]) pins buf and fills it.
			fixed (byte* data = &receiveData)
			{
				w2pl3.GetAnyServiceResult(data);
			}
		}

		/// <summary>
		/// Turns the layer's messages into the events; false for a message the layer did not send.
		/// Listings are copied out of the layer before their event.
		/// </summary>
		private unsafe bool OnMessage(ref Message aMessage)
		{
			// A non-zero WParam means success; the two progress messages instead read WParam as a
			// per-mille value, for example 500 for half done.
			bool success = aMessage.WParam != IntPtr.Zero;
			switch ((Win2PDMessages)aMessage.Msg)
			{
				case Win2PDMessages.Connect:
					TriggerOnConnectFinished(success, (int)aMessage.LParam);
					break;
				case Win2PDMessages.FatalError:
					if (OnFatalComError != null)
						OnFatalComError();
					break;
				case Win2PDMessages.ReadParameter:
					if (OnReadParameterFinished != null)
						OnReadParameterFinished(success, activePDParameter);
					break;
				case Win2PDMessages.ReadParameterList:
					if (OnReadParameterListFinished != null)
						OnReadParameterListFinished(success);
					break;
				case Win2PDMessages.ReadMessageLogger:
					if (OnReadMessageLoggerFinished != null)
						OnReadMessageLoggerFinished(success);
					break;
				case Win2PDMessages.ReadSercosConfigInfo:
					if (OnReadSercosConfigInfoFinished != null)
						OnReadSercosConfigInfoFinished(success);
					break;
				case Win2PDMessages.TransferFileToPC:
					if (OnTransferFileToPCFinished != null)
						OnTransferFileToPCFinished(success);
					break;
				case Win2PDMessages.TransferFileToPCProgress:
					if (OnTransferFileToPCProgress != null)
						OnTransferFileToPCProgress((int)aMessage.WParam);
					break;
				case Win2PDMessages.TransferFileToController:
					if (OnTransferFileToControllerFinished != null)
						OnTransferFileToControllerFinished(success);
					break;
				case Win2PDMessages.TransferFileToControllerProgress:
					if (OnTransferFileToControllerProgress != null)
						OnTransferFileToControllerProgress((int)aMessage.WParam);
					break;
				case Win2PDMessages.TransferFileDone:
					if (OnTransferFileDoneFinished != null)
						OnTransferFileDoneFinished(success);
					break;
				case Win2PDMessages.ReadFileInfo:
					if (OnReadFileInfoFinished != null)
						OnReadFileInfoFinished(success);
					break;
				// ReadFileDir and GetDir share one copy step and differ only in the event they
				// raise; the list is cleared first, so it holds just the latest answer.
				case Win2PDMessages.ReadFileDir:
				case Win2PDMessages.GetDir:
					activeFileInformation2List.Clear();
					for (int i = 0; i < w2pl3.GetResultCount(); i++)
					{
						PDFileInformation2 info = new PDFileInformation2();
						// Each entry wraps the layer's pointer for result i in a new
						// PDFileInformation2.
						info.SetUnmanagedFileInformation2(new IntPtr(w2pl3.GetResult(i)));
						activeFileInformation2List.Add(info);
					}
					if (aMessage.Msg == (int)Win2PDMessages.GetDir)
					{
						if (OnGetDirFinished != null)
							OnGetDirFinished(success);
					}
					else if (OnReadFileDirFinished != null)
						OnReadFileDirFinished(success);
					break;
				case Win2PDMessages.GetDirWithFileInformation:
					// Same copy step, but into PDFileInformation objects for
					// GetDirWithFileInformationResult.
					activeFileInformationList.Clear();
					for (int i = 0; i < w2pl3.GetResultCount(); i++)
					{
						PDFileInformation info = new PDFileInformation();
						info.SetUnmanagedFileInformation(new IntPtr(w2pl3.GetResult(i)));
						activeFileInformationList.Add(info);
					}
					if (OnGetDirWithFileInformationFinished != null)
						OnGetDirWithFileInformationFinished(success);
					break;
				case Win2PDMessages.MakeDirectory:
					if (OnMakeDirectoryFinished != null)
						OnMakeDirectoryFinished(success);
					break;
				case Win2PDMessages.RemoveDirectory:
					if (OnRemoveDirectoryFinished != null)
						OnRemoveDirectoryFinished(success);
					break;
				case Win2PDMessages.DeleteFile:
					if (OnDeleteFileFinished != null)
						OnDeleteFileFinished(success);
					break;
				case Win2PDMessages.IECProgramStart:
					if (OnIECProgramStartFinished != null)
						OnIECProgramStartFinished(success);
					break;
				case Win2PDMessages.IECProgramStop:
					if (OnIECProgramStopFinished != null)
						OnIECProgramStopFinished(success);
					break;
				case Win2PDMessages.IECProgramReset:
					if (OnIECProgramResetFinished != null)
						OnIECProgramResetFinished(success);
					break;
				case Win2PDMessages.AnyService:
					if (OnAnyServiceFinished != null)
						OnAnyServiceFinished(success);
					break;
				default:
					// false lets MessageHandler log a message numbered above 1024 or give it
					// default handling.
					return false;
			}
			// true means the message is consumed, and MessageHandler does no further processing.
			return true;
		}
	}

}
