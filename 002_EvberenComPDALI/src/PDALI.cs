using System;

namespace Evberen.Com.PDALI
{
	public partial class PDALI
	{
		CWin2PDLayer3 w2pl3;
		MessageHandler mh;
		ConnectType ConnectVia;
		ConnectType LastConnect;
		string ConnectTCPIP_IP;
		bool m_bDontinitGateway;
		/// <summary>
		/// This is filled on the first GetCommunicationParameters call and reused afterwards.
		/// </summary>
		public PDCommunicationParameters pdCommunicationParameters;
		public PDParameter activePDParameter;
		public PDFileInformation activeFileInformation;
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
		/// The null check avoids a NullReferenceException when no handler is attached.
		/// </summary>
		private void TriggerOnConnectFinished(bool success, int error)
		{
			if (OnConnectFinished != null)
				OnConnectFinished(success, error);
		}

		/// <summary>
		/// After this call, completions are still processed but no handler hears of them.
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
		}

		/// <summary>
		/// This records the connect type before the thread starts, so the thread sees ComPars.
		/// Completion is reported through OnConnectFinished.
		/// </summary>
		public void ConnectComparStart(bool dontinitGateway)
		{
			ConnectVia = ConnectType.ComPars;
			StartConnectThread(dontinitGateway);
		}

		/// <summary>
		/// Without a layer object this reports 0 and does nothing.
		/// </summary>
		public int Disconnect()
		{
			int ret;

			if (w2pl3 != null)
				ret = w2pl3.Disconnect();
			else
				ret = 0;

			return ret;
		}
		
		/// <summary>
		/// The result is always false while no layer object exists.
		/// </summary>
		public bool IsConnected()
		{
			byte ret;

			if (w2pl3 != null)
				ret = (byte) ((w2pl3.IsConnected())? 1 : 0);
			else
				ret = 0;

			return ret!=0;
		}

		/// <summary>
		/// The result is always false while no layer object exists, as in IsConnected.
		/// </summary>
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

		/// <summary>
		/// The parameters are built once and cached. The flag given on a later call updates
		/// m_bDontinitGateway but does not rebuild the cached object. w2pl3 must exist before the
		/// first call.
		/// </summary>
		public PDCommunicationParameters GetCommunicationParameters(bool bDontinitGateway)
		{
			m_bDontinitGateway = bDontinitGateway;

			if (pdCommunicationParameters == null)
			{
				pdCommunicationParameters = new PDCommunicationParameters(w2pl3.GetCommunicationParameters(m_bDontinitGateway?1:0), m_bDontinitGateway);

				pdCommunicationParameters.Init();
			}

			return pdCommunicationParameters;
		}

		public uint GetAnyServiceResultSize()
		{
			return w2pl3.AnyServiceBufSize();
		}

		/// <summary>
		/// The size is cast to uint without a check, so anything above 4 GiB wraps. For example,
		/// 0x100000005 becomes 5.
		/// </summary>
		public void SetTransferFileToPCProgressFileSize(ulong size)
		{
			w2pl3.SetTransferFileToPCProgressFileSize((uint)size);
		}

		/// <summary>
		/// The buffer is emptied before its unmanaged pointer is passed on, so the log read does
		/// not append to old content. The data is complete only once OnReadMessageLoggerFinished
		/// reports success.
		/// </summary>
		public unsafe int ReadMessageLoggerStart(MemFile target)
		{
			target.Reset();

			IntPtr unmanagedMemFile = target.GetUnmanagedMemFile();

            return w2pl3.ReadMessageLoggerStart(unmanagedMemFile.ToPointer());
		}

		/// <summary>
		/// Same order as the message logger read: reset first, then hand over the pointer. The
		/// result is valid only after OnReadSercosConfigInfoFinished.
		/// </summary>
		public unsafe int ReadSercosConfigInfoStart(MemFile target)
		{
			target.Reset();

			IntPtr unmanagedMemFile = target.GetUnmanagedMemFile();

            return w2pl3.ReadSercosConfigInfoStart(unmanagedMemFile.ToPointer());
		}

		/// <summary>
		/// The list is not reset here, unlike the MemFile reads. Entries count as filled only after
		/// OnReadParameterListFinished reports success.
		/// </summary>
		public unsafe int ReadParameterListStart(PDParameterList list)
		{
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

		/// <summary>
		/// A negative value wraps when cast to uint. For example, -1 becomes 4294967295 ms.
		/// </summary>
		public void GClientSetTimeout(int ms)
		{
			w2pl3.GClientSetTimeout((uint)ms);
		}
	}

}
