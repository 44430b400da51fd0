/*
 * Moves a controller's flash-disk image between a local image directory and three other places: a
 * controller reached through an asynchronous com driver, a removable flash drive, and a zipped tar
 * archive. Each driver operation is begun with a Start call and ends with a driver event; the
 * event handlers store the result in fields and set eventreceived or eventreceivedDir, while
 * PleaseWait or PleaseWaitDir pump the Windows Forms message loop until that flag turns true and
 * then throw if a fatal com error was signalled. A Connect overload must succeed before controller
 * reads and writes, which check that the driver is connected. Progress goes to a
 * NamedProgressHandler as a global and a per-file detail bar, a cancel request is checked between
 * files, and operations that change the image directory end by refreshing the image info and
 * raising ImageDirectoryChanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip;

using Evberen.Com;
using Evberen.IO.Drive;
using Evberen.Utility;
using Evberen.Utility.Logger;
using Evberen.Utility.Misc;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Settings;

using ControllerTargetTypes = Evberen.Utility.Defines.Hardware.ControllerTargetTypes;

namespace Evberen.PDBackUp.Core
{
  /// <summary>
  /// This ImageHandler class handles reading and writing images from and
  /// to a PR controller.
  /// </summary>
  public sealed class ImageHandler :
    System.IDisposable, Evberen.Utility.Settings.ISettingsable
  {
    #region Public enums

    /// <summary>
    /// The TransferSpeed setter maps these values to the pause used by each wait-loop iteration:
    /// Maximum gives 0 ms, MiddleAndSafe 10 ms and Slow 100 ms.
    /// </summary>
    public enum TransferSpeeds
    {
      Slow,
      MiddleAndSafe,
      Maximum,
    }

    #endregion

    #region Constructor / destructor

    /// <summary>
    /// Private so the only instance comes from Instance; the image info starts on an "Image" folder
    /// below the application's startup directory.
    /// </summary>
    private ImageHandler()
    {
      string path = System.IO.Path.Combine(Application.StartupPath, "Image");
      imageFileInfo = new ImageInfo(path);
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Gets or sets the FDI files directory.
    /// </summary>
    /// <value>The FDI files directory.</value>
    public string FdiFileDirectory
    {
      get
      {
        // A null backing field means no directory was set, so the Resource folder below the
        // startup directory is returned; assigning null restores this default.
        if (fdiFileDirectory == null)
        {
          return Application.StartupPath + "\\Resource";
        }
        else
        {
          return fdiFileDirectory;
        }
      }
      set
      {
        fdiFileDirectory = value;
      }
    }

    /// <summary>
    /// Gets or sets the transfer speed used while communicating
    /// with the controller. Note that the faster communicating is
    /// the more unstable it is.
    /// </summary>
    /// <value>The transfer speed.</value>
    public TransferSpeeds TransferSpeed
    {
      get { return transferSpeed;  }
      set
      {
        transferSpeed = value;
        // The value chosen here is the sleep in the PleaseWait loops; 0 means each loop turn only
        // pumps messages without pausing, and any value not listed falls to the default branch and
        // gets 100 ms.
        switch (value)
        {
          case TransferSpeeds.Maximum:
            SleepWhileWaitingForCommunicationEvents = 0;
            break;
          case TransferSpeeds.MiddleAndSafe:
            SleepWhileWaitingForCommunicationEvents = 10;
            break;
          default:
          case TransferSpeeds.Slow:
            SleepWhileWaitingForCommunicationEvents = 100;
            break;
        }
      }
    }

    /// <summary>
    /// Returns the size of the image without holes in
    /// FlashDisk memory.
    /// </summary>
    public long ImageSize
    {
      // Like the other image properties below, this only reads the current ImageInfo, whose values
      // are brought up to date by Refresh.
      get { return imageFileInfo.ImageSize; }
    }


    /// <summary>
    /// Returns the Version of the firmware
    /// </summary>
    public VersionReader FirmwareVersion
    {
      get
      {
        return imageFileInfo.FirmwareVersion;
      }
    }

    /// <summary>
    /// Returns the IP address of controller.
    /// </summary>
    public string IpAddress
    {
      get
      {
        return imageFileInfo.IpAddress;
      }
    }

    /// <summary>
    /// Returns the controller type as found in the firmware.
    /// </summary>
    public ControllerTargetTypes ControllerType
    {
      get
      {
        return imageFileInfo.ControllerType;
      }
    }

    /// <summary>
    /// Returns a description of the source from which this image was read.
    /// This can be:    
    /// </summary>                                            
    /// <list type="">
    /// <item>Controller - read from controller. This is default.</item>
    /// <item>ImageFile - read from file.</item>
    /// <item>FlashDeviceD - read flashDevice D.</item>
    /// <item>FlashDeviceE - read flashDevice E.</item>
    /// <item>FlashDeviceI - read flashDevice I.</item>
    /// <item>FlashDeviceX - read flashDevice X.</item> 
    /// </list>
    public string Source
    {
      get
      {
        return imageFileInfo.Source;
      }
      set
      {
        // The read operations assign a localized source name here in their finally blocks, so it
        // is set even when the read fails.
        imageFileInfo.Source = value;
      }
    }

    /// <summary>
    /// Returns the reference to the active imageInfo structure.
    /// </summary>
    public ImageInfo ImageInfo
    {
      get
      {
        return imageFileInfo;
      }
    }

    /// <summary>
    /// Gets or sets the full path ot the image directory.
    /// </summary>
    /// <value>The image directory.</value>
    public string ImageDirectory
    {
      get { return imageFileInfo.ImageDirectory; }
      // Setting the directory replaces the whole ImageInfo object, so an ImageInfo reference
      // fetched earlier keeps pointing at the old directory.
      set { imageFileInfo = new ImageInfo(value); }
    }

    #endregion

    #region Public events

    /// <summary>
    /// Called at the start of each controller transfer so that a request left over from an earlier
    /// transfer cannot cancel the new one.
    /// </summary>
    private void InitCancelFileTransfer()
    {
      cancelFileTransfer = false;
      cancelFileTransferRequired = false;
    }

    /// <summary>
    /// Flag used to indicate that cancling the file transfer
    /// is required.
    /// </summary>
    private bool cancelFileTransferRequired;

    // Flag used to indicate that  the transfer is canceled by
    // the user        
    private bool cancelFileTransfer;

    /// <summary>
    /// Tries to cancel the file transfer. The user can approwe or
    /// deny the cancel request via the canceling dialog.
    /// </summary>
    public void CancelFileTransfer()
    {
      // Only records the request; the transfer loops look at it through CheckFileTransferCanceled
      // before each file, so the file in progress finishes first.
      cancelFileTransferRequired = true;
    }

    event CancelEventHandler cancelingFileTransferEvent;

    /// <summary>
    /// Registers to the <see cref="CancelingFileTransfer"/> event.
    /// </summary>
    public event CancelEventHandler CancelingFileTransfer
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { cancelingFileTransferEvent += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { cancelingFileTransferEvent -= value; }
    }

    private void OnCancelingFileTransfer()
    {
      // The delegate is copied to a local so a handler removed on another thread between the null
      // check and the call cannot leave a null reference.
      CancelEventHandler cancelingFileTransfer = cancelingFileTransferEvent;
      if (cancelingFileTransfer != null)
      {
        System.Delegate[] delegates = cancelingFileTransfer.GetInvocationList();
        for (int i = 0; i < delegates.Length; i++)
        {
          CancelEventHandler invoker = (CancelEventHandler)delegates[i];
          // When the handler's target is a control that needs marshaling, Invoke runs it on that
          // control's thread and blocks, so the Cancel value is ready when the call returns.
          ISynchronizeInvoke isi = invoker.Target as ISynchronizeInvoke;
          try
          {
            // Each iteration uses fresh arguments with Cancel false; a handler denies the cancel
            // by setting Cancel true, and cancelFileTransfer ends with the answer from the last
            // iteration whose call returned, since exceptions are swallowed and leave the flag as
            // it was.
            CancelEventArgs e = new CancelEventArgs();
            e.Cancel = false;
            if ((isi != null) && (isi.InvokeRequired))
            {
              isi.Invoke(cancelingFileTransferEvent, new object[] { this, e });
            }
            else
            {
              cancelingFileTransferEvent(this, e);
            }
            // cancel request has been approwed
            cancelFileTransfer = !e.Cancel;
          }
          catch
          {
          }
        }
      }
    }

    event EventHandler fileTransferCanceledEvent;

    /// <summary>
    /// Registers to the FileTransferCanceled event.
    /// </summary>
    public event EventHandler FileTransferCanceled
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { fileTransferCanceledEvent += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { fileTransferCanceledEvent -= value; }
    }

    private void OnFileTransferCanceled()
    {
      // Same marshaling pattern as OnCancelingFileTransfer, without any result being read back.
      EventHandler fileTransferCanceled = fileTransferCanceledEvent;
      if (fileTransferCanceled != null)
      {
        System.Delegate[] delegates = fileTransferCanceled.GetInvocationList();
        for (int i = 0; i < delegates.Length; i++)
        {
          EventHandler invoker = (EventHandler)delegates[i];
          ISynchronizeInvoke isi = invoker.Target as ISynchronizeInvoke;
          try
          {
            if ((isi != null) && (isi.InvokeRequired))
            {
              isi.Invoke(fileTransferCanceledEvent, new object[] { this, EventArgs.Empty });
            }
            else
            {
              fileTransferCanceledEvent(this, EventArgs.Empty);
            }
          }
          catch
          {
          }
        }
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Connect with the controller.
    /// </summary>
    public void Connect()
    {
      // InitConnection creates a fresh driver, drops any old connection and hooks the driver
      // events, which must happen before ConnectStart so the finish event reaches
      // OnConnectStartFinished.
      InitConnection();

      eventreceived = false;
      // comsuccess is reset to true so that only a fatal error during this wait makes
      // CheckFatalComError throw; connectsuccess stays false unless the finish event reports
      // success.
      comsuccess = true;
      connectsuccess = false;
      // A refused start produces no finish event, so the method throws instead of waiting forever
      // on eventreceived.
      if (!driver.ConnectStart())
      {
        throw new CouldNotConnectException();
      }
      PleaseWait();

      // PleaseWait only ends the wait; this call turns a finished but failed connect into a
      // CouldNotConnectException.
      CheckConnectionError();
    }

    /// <summary>
    /// Connect with the controller, using the connection
    /// method determined by the startable parameter.
    /// </summary>
    public void Connect(IConnectStartable startable)
    {
      // Same sequence as the parameterless Connect, except that the caller's startable object
      // begins the connection.
      InitConnection();

      eventreceived = false;
      comsuccess = true;
      connectsuccess = false;
      if (!startable.ConnectStart())
      {
        throw new CouldNotConnectException();
      }
      PleaseWait();

      CheckConnectionError();
    }

    /// <summary>
    /// Reads the image from the controller using the specified
    /// namedProgressHandler to track the read progress.
    /// </summary>
    /// <param name="namedProgressHandler">The named progress handler.</param>
    public void ReadImageFromController(NamedProgressHandler namedProgressHandler)
    {
      try
      {
        // Throws FatalComErrorException when no connected driver exists, before the local image
        // directory is touched.
        CheckDriverIsConnected();

        // Reads the controller recursively from its ide0 root into the image directory, which
        // TransferFromControllerImage clears first.
        TransferFromControllerImage("ide0:\\", new DirectoryInfo(ImageDirectory + "\\"), namedProgressHandler);
      }
      catch (Exception ex)
      {
        // After a failure the partly read image is removed so the directory does not hold a mix of
        // old and new files; errors from this cleanup are ignored so the original exception is the
        // one rethrown.
        try
        {
          ClearDirectory(ImageDirectory);
        }
        catch
        {
        }
        throw ex;
      }
      finally
      {
        // Runs on success and failure alike; OnImageDirectoryChanged refreshes the image info
        // before telling listeners.
        Source = MultiLanguageManager.Instance.GetResourceString(this, "Controller");
        OnImageDirectoryChanged();
      }
    }

    /// <summary>
    /// Writes the image to the flash drive. The drive is formatted first.
    /// </summary>
    /// <param name="drive">The drive.</param>
    /// <param name="namedProgressHandler">The named progress handler.</param>
    public void WriteImageToFlash(string drive, NamedProgressHandler namedProgressHandler)
    {
      // append ":\\" if necessary  
      drive = drive[0] + ":\\";

      // Refresh so that ControllerType below reflects the files currently in the image directory.
      Refresh();

      ControllerTargetTypes controllerType = ControllerType;
      // Stops before formatting when no controller type can be found in the image, so a drive is
      // never wiped for an image that cannot be written.
      if (controllerType == ControllerTargetTypes.Unknown)
      {
        string errorMessage = MultiLanguageManager.Instance.GetResourceString(
          typeof(ImageHandler), "NoValidController");
        throw new ImageException(errorMessage);
      }

      DirectoryInfo dir = new DirectoryInfo(ImageDirectory + " \\");
      FileInfo[] files = GetAllFiles(dir);

      // The progress range is the byte total plus ten format steps; for 5,000,000 bytes the
      // maximum is 5,000,010, with nine steps shown before formatting and one after, and the files
      // then fill positions 10 to the end.
      long totalFileSize = GetTotalFileSize(files);
      int formatSteps = 10;
      int formatStepsBeforeFormatting = 9;
      long maxRange = formatSteps + totalFileSize;
      NamedProgress progress = new NamedProgress(0, maxRange);

      string caption = MultiLanguageManager.Instance.GetResourceString(
        typeof(ImageHandler), "ProgressCaption");
      progress.Title = caption;

      string actionDescription = MultiLanguageManager.Instance.GetResourceString(
        typeof(ImageHandler), "FormattingDisk");
      progress.ActionDescription = actionDescription;
      progress.StepIt(formatStepsBeforeFormatting);
      OnProgressChanged(namedProgressHandler, progress, null);

      // Formats the drive from the matching FDI set; it throws an ImageException when the drive
      // cannot be dismounted or the file system cannot be created.
      CreateFilesystem(controllerType, FdiFileDirectory, drive[0]);

      actionDescription = MultiLanguageManager.Instance.GetResourceString(
        typeof(ImageHandler), "WritingDisk");
      progress.ActionDescription = actionDescription;
      progress.StepIt(formatSteps - formatStepsBeforeFormatting);
      OnProgressChanged(namedProgressHandler, progress, null);

      // A new progress object starting at 10 takes over so the file bytes fill the range after the
      // format steps.
      progress = new NamedProgress(formatSteps, maxRange);
      progress.ActionDescription = actionDescription;

      // Boot files are moved to the front of the array so they are copied to the freshly formatted
      // drive before any other file.
      SortBootFileFirst(files);

      // Length of the image path plus its separator; for an ImageDirectory of "C:\App\Image" it is
      // 13, so "C:\App\Image\Sys\a.sys" becomes "Sys\a.sys" and is written to "E:\Sys\a.sys".
      int imagePathLength =
        ImageDirectory.EndsWith("\\") ? ImageDirectory.Length : ImageDirectory.Length + 1;

      foreach (FileInfo fi in files)
      {
        string dest = fi.FullName.Substring(imagePathLength);
        string finaldest = drive + dest;
        string subdir = Path.GetDirectoryName(finaldest);

        DirectoryInfo di = new DirectoryInfo(subdir);

        OnProgressChanged(namedProgressHandler, progress, null);

        if (!di.Exists)
        {
          CreateDirectory(di);
        }

        // Zero-length files go through Copy0ByteSpecial, which writes only two named zero-length
        // files and skips other empty ones; all non-empty files are copied with overwrite.
        Copy0ByteSpecial(fi.FullName, finaldest, true);

        // The existence check covers empty files that Copy0ByteSpecial did not create; clearing
        // the attributes drops a read-only flag copied from the source.
        if (File.Exists(finaldest))
        {
          File.SetAttributes(finaldest, FileAttributes.Normal);
        }

        // Progress advances by the file's byte length, so large files move the bar further than
        // small ones.
        progress.StepIt(fi.Length);
      }

      // Forces the bar to its end, so a reader sees completion even if the byte steps fall short
      // of the maximum.
      progress.SetCurrentPosition(progress.MaxRange);
      OnProgressChanged(namedProgressHandler, progress, null);
    }

    /// <summary>
    /// Creates the FDI file on the specified drive for the controller type of the image.
    /// </summary>
    /// <param name="driveLetter">The drive letter.</param>
    public void CreateFdiFile(char driveLetter)
    {
      // Uses the controller type found in the loaded image and the configured FDI directory.
      CreateFdiFile(this.ImageInfo.ControllerType, FdiFileDirectory, driveLetter);
    }

    /// <summary>
    /// Disconnects from the controller.
    /// </summary>
    public void Disconnect()
    {
      // Errors are swallowed so Disconnect can run from cleanup paths; the event handlers are
      // unhooked even when the driver was not connected.
      try
      {
        if ((driver != null) && (driver.IsConnected))
        {
          driver.Disconnect();
        }
        SetCommunicationEventHandler(false);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Formats the specified drive and creates the FDI file on it.
    /// </summary>
    /// <param name="controllerTargetType">The controller type.</param>
    /// <param name="fdiFilesDirectory">The FDI files directory.</param>
    /// <param name="driveLetter">The drive letter.</param>
    public void CreateFdiFile(ControllerTargetTypes controllerTargetType,
      string fdiFilesDirectory, char driveLetter)
    {
      try
      {
        // A failed format is ignored and the FDI file is still created on the drive as it stands.
        DriveBase.Format(driveLetter, controllerTargetType.ToString());
      }
      catch
      {
      }

      FdiFile.Create(controllerTargetType, fdiFilesDirectory, driveLetter.ToString());
    }

    /// <summary>
    /// Writes the image to the controller using the specified
    /// named progress handler to track the write progress.
    /// </summary>
    /// <param name="namedProgressHandler">The named progress handler.</param>
    public void WriteImageToController(NamedProgressHandler namedProgressHandler)
    {
      // Reset the cancel request.
      this.InitCancelFileTransfer();

      // Only an image with subdirectories needs directories made on the controller; for a flat
      // image the directory step below is skipped.
      bool createDirectories = System.IO.Directory.GetDirectories(ImageDirectory).Length > 0;
      bool doCreateDirectories = true;

      CheckDriverIsConnected();
      // Firmware whose version number is at or below 1223 gets a simulated detail bar from
      // PleaseWaitWithSimulation instead of one driven by the driver's progress events.
      isProgressSimulation = VersionReader.Parse(driver.GetActiveFWVersion()).VersionToInt <= 1223;
      this.namedProgressHandler = namedProgressHandler;

      // refreh the image info
      Refresh();

      // Checked before anything on the controller is stopped or deleted, so an incompatible image
      // leaves the controller untouched.
      if (!IsActiveControllerCompatibleWithImage())
      {
        string baseMessage = MultiLanguageManager.Instance.GetResourceString(typeof(ImageHandler), 
                              "IncompatibleControllers");
        throw new ImageException(baseMessage);
      }
      // If the driver refuses to start the program stop, no finish event follows, so eventreceived
      // is set here to let PleaseWait return at once.
      eventreceived = false;
      if (!driver.IECProgramStopStart())
      {
        eventreceived = true;
      }
      PleaseWait();

      // Removes the entries in the controller's root before the new image is written.
      ClearController();

      DirectoryInfo dir = new DirectoryInfo(ImageDirectory + "\\");
      FileInfo[] files = GetAllFiles(dir);

      long totalFileSize = GetTotalFileSize(files);
      long maxRange = totalFileSize;
      // The global bar counts bytes of all image files; globalProgress is a field because
      // OnTransferFileProgress updates it from driver events.
      globalProgress = new NamedProgress(0, maxRange);

      string buildingTemplate = MultiLanguageManager.Instance.GetResourceString(
        typeof(ImageHandler), "WritingFolder");

      string copyingTemplate = MultiLanguageManager.Instance.GetResourceString(
        typeof(ImageHandler), "WritingFile");


      string destination = "ide0:\\";
      globalProgress.ActionDescription = buildingTemplate.Replace("%dir%", destination);

      ArrayList createdDirs = new ArrayList();

      foreach (FileInfo fi in files)
      {
        // A confirmed cancel returns without an exception, after CheckFileTransferCanceled has
        // disconnected and raised FileTransferCanceled.
        if (CheckFileTransferCanceled())
        {
          return;
        }

        // Builds the controller path from the part after the image directory and its separator;
        // with ImageDirectory "C:\Image", "C:\Image\Sys\a.sys" becomes "IDE0:\Sys\a.sys" and
        // destDir "IDE0:\Sys".
        string dest = "IDE0:\\" + fi.FullName.Substring(ImageDirectory.Length + 1).Replace(Path.DirectorySeparatorChar, '\\');

        string destDir = dest.Substring(0, dest.LastIndexOf("\\"));
        globalProgress.ActionDescription = buildingTemplate.Replace("%dir%", destDir);

        detailProgress = new NamedProgress(0, fi.Length);
        detailProgress.ActionDescription = copyingTemplate + fi.Name;      

        OnProgressChanged(namedProgressHandler, globalProgress, detailProgress);
        // Remembers the global range this file covers so OnTransferFileProgress can map the
        // driver's per-mille into it; at position 1000 with a 500-byte file the window is 1000 to
        // 1500.
        lastGlobalProgressPosition = globalProgress.CurrentPosition;
        lastGlobalProgressMinRange = lastGlobalProgressPosition;
        lastGlobalProgressMaxRange = lastGlobalProgressMinRange + fi.Length;

        if (createDirectories)
        {
          // Each directory is requested once, the bare root is skipped by a case-insensitive
          // compare with "ide0:", and after the first failure no further directories are
          // attempted.
          if (doCreateDirectories && !createdDirs.Contains(destDir) && 
            string.Compare(destDir.Trim(), "ide0:", true) != 0)
          {
            createdDirs.Add(destDir);
            eventreceivedDir = false;
            if (driver.MakeDirectoryStart(destDir))
            {
              PleaseWaitDir();
              // makeDirectorysuccess comes from OnMakeDirectoryFinished, which also ends the
              // PleaseWaitDir wait.
              if (!makeDirectorysuccess)
              {
                doCreateDirectories = false;
              }
            }
            else
            {
              doCreateDirectories = false;
            }
          }
        }

        // Once directory creation has failed, only files that sit directly in the controller root
        // are still sent; the others are skipped but their bytes still advance the global bar.
        if ((doCreateDirectories) || (!doCreateDirectories && IsControllerRootDirectory(dest)))
        {
          lastFileLength= fi.Length;
          eventreceived = false;

          // A refused start means no finish event will arrive, so the method throws rather than
          // wait.
          if (!driver.TransferFileToControllerStart(fi.FullName, dest))
          {
            ImageException.ThrowCouldNotCopyFileImageException(fi.FullName);
          }

          // With isProgressSimulation the detail bar is animated while waiting; otherwise driver
          // progress events drive it.
          PleaseWait(isProgressSimulation);

          if (!transferFileToControllersuccess)
          {
            ImageException.ThrowCouldNotCopyFileImageException(fi.FullName);
          }
        }
        // Resets the bar to its position before this file and then steps by the full length, so
        // the global value is exact however far the progress events moved it.
        globalProgress.CurrentPosition = lastGlobalProgressPosition;
        globalProgress.StepIt(fi.Length);
      }

      globalProgress.SetCurrentPosition(globalProgress.MaxRange);
      detailProgress.SetCurrentPosition(detailProgress.MaxRange);
      OnProgressChanged(namedProgressHandler, globalProgress, detailProgress);

      // A directory failure is reported only after all files that could still be written have been
      // sent.
      if (createDirectories && !doCreateDirectories)
      {
        throw new CouldNotCreateDirectoryException();
      }
    }

    /// <summary>
    /// Resets the controller.
    /// </summary>
    public void ResetController()
    {
      // Only starts the reset; the method does not wait for OnResetControllerFinished.
      driver.ResetControllerStart();
    }

    /// <summary>
    /// Opens the dialog window.
    /// </summary>
    /// <param name="owner">The owner.</param>
    public bool ReadImageFromZipFile(IWin32Window owner)
    {
      string zipFileName = "ZIP\\Test.bpd";
      string path = "";
      string defautlFileName = "";
      // check dialog
      OpenFileDialog dlg = new OpenFileDialog();

      // The last loaded file from the settings is preferred as the dialog's start; otherwise the
      // configured open directory is used when it exists.
      string fileName = Settings.Get("File_data", "Load_File", "");
      if (fileName != "" && System.IO.File.Exists(fileName))
      {
        path = System.IO.Path.GetDirectoryName(fileName);
        defautlFileName = fileName;
      }
      else
      {
        path = UserConfig.Instance.DefaultFileOpenDirectory;
        if ((path == null) || (!System.IO.Directory.Exists(path)))
        {
          path = "";
        }
      }
     
      dlg.Filter = "BPD files (*.BPD)|*.BPD";
      if (!String.IsNullOrEmpty(path))
      {
        dlg.InitialDirectory = path;
      }
      if (!String.IsNullOrEmpty(defautlFileName))
      {
        dlg.FileName = System.IO.Path.GetFileName(defautlFileName);
      }

      // On OK the chosen file and its directory are stored so the next dialog starts there; on
      // cancel the method returns false before anything is read.
      if (dlg.ShowDialog(owner) == DialogResult.OK)
      {
        zipFileName = dlg.FileName;
        Settings.Set("File_data", "Load_File", dlg.FileName);
        Settings.Set("File_data", "Load_Directory", System.IO.Path.GetDirectoryName(dlg.FileName));
      }
      else
        return false;
      // do nothing if cancel button is pressed
      // load the selected file
      ReadImageFromZipFile(zipFileName);
      return true;
    }

    /// <summary>
    /// Reads the image from the zip file.
    /// </summary>
    /// <param name="zipFilename">The zip filename.</param>
    public void ReadImageFromZipFile(string zipFilename)
    {
      string parentPath = null;
      string tempTarDir = null;
      string tarFileName = null;
      Stream s = null;
      TarArchive te = null;
      string tempImageDir = null;

      try
      {
        // Temporary folders go next to the image directory; GetNextDirectoryname and
        // GetNextFilename add a numbered suffix when a name is taken, so an existing TempTar
        // folder makes this TempTar_0.
        parentPath = Path.GetFullPath(ImageDirectory + "\\..");
        tempTarDir = GetNextDirectoryname(Path.Combine(parentPath, "TempTar"));
        tarFileName = GetNextFilename(Path.Combine(tempTarDir, "Image.tar"));

        // Clear image directory
        ClearDirectory(ImageDirectory);

        FastZip fz = new FastZip();
        // FastZip extracts only entries matching the Image.tar filter into the temporary folder.
        fz.ExtractZip(zipFilename, tempTarDir, Path.GetFileName("Image.tar"));

        // The archive is accepted only if it yielded Image.tar under the name chosen above;
        // otherwise the format is reported as unknown.
        if (!File.Exists(tarFileName))
        {
          ImageException.ThrowUnknownZipFileFormatImageException();
        }

        s = File.OpenRead(tarFileName);
        te = TarArchive.CreateInputTarArchive(s);

        // When the image directory is named exactly "Image" (case-sensitive), the tar's Image
        // folder lands directly on it; otherwise the tar is unpacked into a temporary folder and
        // its Image folder is moved to the image directory.
        if (string.Compare(Path.GetFileName(ImageDirectory),
        "Image") == 0)
        {
          // Every entry path is checked against the target folder before any file is extracted.
          CheckTarEntryPaths(tarFileName, parentPath);
          te.ExtractContents(parentPath);
        }
        else
        {
          tempImageDir = ImageHandler.GetNextDirectoryname(Path.Combine(parentPath, "TempImage"));
          CheckTarEntryPaths(tarFileName, tempImageDir);
          te.ExtractContents(tempImageDir);
          if (System.IO.Directory.Exists(ImageDirectory))
          {
            // Directory.Delete without the recursive flag succeeds only on an empty folder, which
            // ClearDirectory has produced above; the folder must be gone for Directory.Move to
            // succeed.
            System.IO.Directory.Delete(ImageDirectory);
          }
          System.IO.Directory.Move(
            Path.Combine(tempImageDir, "Image"), ImageDirectory);
        }
      }
      finally
      {
        // The archive and stream are closed first so that the tar file they hold open can be
        // deleted below.
        if (te != null)
        {
          te.CloseArchive();
        }

        if (s != null)
        {
          s.Close();
        }

        try
        {
          // remove temporary directories if exists
          if ((tarFileName != null) && (File.Exists(tarFileName)))
          {
            File.Delete(tarFileName);
          }

          if ((tempTarDir != null) && (System.IO.Directory.Exists(tempTarDir)))
          {
            // Non-recursive delete, so it only succeeds once the tar file is gone; any cleanup
            // failure is swallowed and leaves the temporary items behind.
            System.IO.Directory.Delete(tempTarDir);
          }

          if ((tempImageDir != null) && (System.IO.Directory.Exists(tempImageDir)))
          {
            ClearDirectory(tempImageDir);
            System.IO.Directory.Delete(tempImageDir);
          }
        }
        catch
        {
        }

        // Runs on success and failure so the source text and listeners are updated either way.
        Source = MultiLanguageManager.Instance.GetResourceString(this, "ImageFile");
        OnImageDirectoryChanged();
      }
    }

    /// <summary>
    /// Opens the dialog window.
    /// </summary>
    /// <param name="owner">The owner.</param>
    public bool WriteImageToZipFile(IWin32Window owner)
    {
      string defaultPath = null;
      string fileName = "";

      // Uses the same setting as loading, so the save dialog starts beside the last loaded file.
      string oldPath = Settings.Get("File_data", "Load_File", "");
      if (oldPath != "" && System.IO.File.Exists(oldPath))
      {
        fileName = System.IO.Path.GetDirectoryName(oldPath);
        defaultPath = oldPath;
      }
      else
      {
        fileName = UserConfig.Instance.DefaultFileSaveDirectory;
        if (fileName == null)
        {
          fileName = Settings.Get("File_data", "Save_Directory", "");
        }

        // With an automatic name pattern configured, FilenameCreator builds the next free name
        // from the pattern, controller type and firmware version in the chosen folder; a null
        // result becomes an empty name.
        if (UserConfig.Instance.AutoFileSaveFilename != null)
        {
          FilenameCreator filenameCreator = new FilenameCreator(
            UserConfig.Instance.AutoFileSaveFilename, 
            Instance.ControllerType, 
            Instance.FirmwareVersion);
          defaultPath = filenameCreator.GetNextName(fileName);

          if (defaultPath == null)
          {
            defaultPath = "";
          }
        }
      }
      // The folder computed above goes in as the dialog's initial directory and the computed name
      // as its file name.
      return Instance.WriteImageToZipFile(Evberen.Controls.Forms.ApplicationExt.MainWindow, fileName, defaultPath);
    }

    /// <summary>
    /// Opens the dialog window.
    /// </summary>
    /// <param name="owner">The owner.</param>
    public bool WriteImageToZipFile(IWin32Window owner, string defaultPath,
      string filename)
    {
      string zipFileName = "ZIP\\Test.zip";
      SaveFileDialog dlg = new SaveFileDialog();

      // The initial directory is set only when it exists, so a stale setting does not break the
      // dialog.
      if (defaultPath != null && System.IO.Directory.Exists(defaultPath))
      {
        dlg.InitialDirectory = defaultPath;
      }

      dlg.FileName = filename != null ? filename : "";

      dlg.Filter = "BPD files (*.BPD)|*.BPD";
      if (dlg.ShowDialog(owner) == DialogResult.OK)
      {
        Settings.Set("File_data", "Load_File", dlg.FileName);
        Settings.Set("File_data", "Save_Directory", Path.GetDirectoryName(dlg.FileName));
        zipFileName = dlg.FileName;
        // Lets the closed dialog repaint its area before the archive is written on this thread.
        Application.DoEvents();
        WriteImageToZipFile(ImageDirectory, zipFileName);
        return true;
      }
      else 
        return false;

      // do nothing if cancel button is pressed
    }

    /// <summary>
    /// Writes the image to zip file.
    /// </summary>
    /// <param name="zipDir">The zip dir.</param>
    /// <param name="zipFileName">Name of the zip file.</param>
    public void WriteImageToZipFile(string zipDir, string zipFileName)
    {
      DirectoryInfo di = new DirectoryInfo(zipDir);

      DirectoryInfo[] subDir = di.GetDirectories();
      ZipOutputStream zipOut = new ZipOutputStream(File.Create(zipFileName));

      Stream stdFile = Console.OpenStandardOutput();
      // The tar is built in a file named Image.tar relative to the current working directory and
      // packed into the zip afterwards.
      stdFile = File.Create("Image.tar");

      TarArchive ta = null;
      ta = TarArchive.CreateOutputTarArchive(stdFile);

      // The root path is the directory entry's name with its last character removed, so stored
      // entry paths are relative to the image directory and PathPrefix puts them below "Image",
      // the folder ReadImageFromZipFile expects.
      TarEntry te = TarEntry.CreateEntryFromFile(di.FullName);
      string root = te.Name;
      root = root.Remove(root.Length - 1, 1);
      ta.RootPath = root;
      ta.PathPrefix = "Image";
      ta.WriteEntry(te, true);
      ta.CloseArchive();

      // The whole tar is read into memory and written as the single zip entry Image.tar, the name
      // ReadImageFromZipFile looks for.
      FileStream s = File.OpenRead("Image.tar");
      byte[] b = new byte[s.Length];
      s.Read(b, 0, b.Length);
      ZipEntry z = new ZipEntry("Image.tar");
      zipOut.PutNextEntry(z);
      zipOut.Write(b, 0, b.Length);
      s.Close();
      zipOut.Finish();
      zipOut.Close();
      try
      {
        // A temporary tar that cannot be deleted is only logged; the zip has already been closed.
        File.Delete("Image.tar");
      }
      catch
      {
        ErrorLog.WriteError(
          new FileNotFoundException("Error deleting file <Image.tar> on destination"));
      }
    }

    /// <summary>
    /// Shows Image directory in explorer.
    /// </summary>        
    public bool ExplorerView()
    {
      // Opens Windows Explorer on the image directory; the result is whether Process.Start started
      // a process.
      System.Diagnostics.Process p = new System.Diagnostics.Process();
      p.EnableRaisingEvents = false;
      p.StartInfo.FileName = "explorer.exe";
      string dirpath = ImageDirectory + "\\";
      p.StartInfo.Arguments = dirpath;
      if (p.Start())
        return true;
      else
        return false;
    }

    /// <summary>
    /// Reads the image from flash.
    /// </summary>
    /// <param name="drive">The drive.</param>
    public void ReadImageFromFlash(
      string drive, NamedProgressHandler namedProgressHandler)
    {
      try
      {
        // append ":\\" if necessary  
        drive = drive[0] + ":\\";

        // The drive root is the source, so the whole flash drive is copied into the image
        // directory.
        DirectoryInfo source = new DirectoryInfo(drive);
        DirectoryInfo destination = new DirectoryInfo(ImageDirectory);

        // TransferFlashImage clears the image directory before copying, so nothing from the
        // previous image remains.
        TransferFlashImage(source, destination, namedProgressHandler);
      }
      finally
      {
        Source = MultiLanguageManager.Instance.GetResourceString(this, "CompactFlashCard");
        OnImageDirectoryChanged();
      }
    }

    /// <summary>
    /// Triggeres the OnImageDirectoryChanged event.
    /// </summary>                     
    public void OnImageDirectoryChanged()
    {
      // Refresh comes first so handlers read up-to-date image info; the event is raised on the
      // calling thread without marshaling.
      Refresh();
      if (imageDirectoryChangedEvent != null)
      {
        imageDirectoryChangedEvent(this, EventArgs.Empty);
      }
    }

    event EventHandler imageDirectoryChangedBeforeDelete;
    event EventHandler imageDirectoryChangedEvent;

    /// <summary>
    /// Raised before the image directory contents are removed.
    /// </summary>
    public event EventHandler BeforeDeleteImageDirectory
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { imageDirectoryChangedBeforeDelete += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { imageDirectoryChangedBeforeDelete -= value; }
    }

    /// <summary>
    /// Registers to the ImageDirectoryChanged event.
    /// </summary>
    public event EventHandler ImageDirectoryChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { imageDirectoryChangedEvent += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { imageDirectoryChangedEvent -= value; }
    }

    #endregion

    #region Private methods
    /// <summary>
    /// Determines whether this instance is controller root directory.
    /// </summary>
    /// <param name="destPath">The dest path.</param>
    /// <returns>
    /// 	<c>true</c> if this instance is controller root directory; otherwise, <c>false</c>.
    /// </returns>
    private bool IsControllerRootDirectory(string destPath)
    {
      // Counts the path parts split at backslashes: "IDE0:\a.sys" gives 2 and is a root file,
      // "IDE0:\Sys\a.sys" gives 3.
      return destPath.Split('\\').Length == 2;
    }

    private void CheckFatalComError()
    {
      // comsuccess becomes false only in OnFatalComError, so this throws when a fatal error ended
      // the wait.
      if (!comsuccess)
      {
        throw new FatalComErrorException();
      }
    }

    /// <summary>
    /// Wait until one driver-event occurs...
    /// </summary>
    private void PleaseWait()
    {
      PleaseWait(false);
    }

    /// <summary>
    /// waits for a encessation action on progress
    /// </summary>
    /// <param name="withDetailProgressSimulation">If true do a, simulate progress</param>
    private void PleaseWait(bool withDetailProgressSimulation)
    {
      if (withDetailProgressSimulation)
      {        
        PleaseWaitWithSimulation();
      }
      else
      {
        // Pumps the message queue until a driver finish handler sets eventreceived; there is no
        // timeout, so a start call that returned true must be followed by an event.
        while (!eventreceived)
        {
          System.Windows.Forms.Application.DoEvents();
          if (SleepWhileWaitingForCommunicationEvents > 0)
          {
            System.Threading.Thread.Sleep(SleepWhileWaitingForCommunicationEvents);
          }
        }
      }
      CheckFatalComError();
    }


    /// <summary>
    /// Animates the detail bar from 0 to 100 once per second while the real transfer runs; when it
    /// reaches the maximum it restarts at 1, so after about 99 seconds it wraps.
    /// </summary>
    private void PleaseWaitWithSimulation()
    {
      TimeSpan second = new TimeSpan(0, 0, 1);
      DateTime nextUpdate = DateTime.Now + second;

      detailProgress.SetRange(0, 100);
      detailProgress.CurrentPosition = 1;
      OnProgressChanged(namedProgressHandler, null, detailProgress);

      while (!eventreceived)
      {
        System.Windows.Forms.Application.DoEvents();
        if (SleepWhileWaitingForCommunicationEvents > 0)
        {
          System.Threading.Thread.Sleep(SleepWhileWaitingForCommunicationEvents);
        }

        if (DateTime.Now >= nextUpdate)
        {
          if (detailProgress.CurrentPosition == detailProgress.MaxRange)
          {
            detailProgress.SetRange(0, 100);
            detailProgress.CurrentPosition = 1;
          }
          else
          {
            detailProgress.StepIt();
          }

          OnProgressChanged(namedProgressHandler, null, detailProgress);

          // Adding one second to the previous target instead of to the current time lets the bar
          // catch up with steps after a slow loop turn.
          nextUpdate += second;
        }
      }
      this.CheckFatalComError();
    }

    private void PleaseWaitDir()
    {
      // Directory operations (read directory, make directory) signal eventreceivedDir instead of
      // eventreceived; a fatal error sets both so either wait ends.
      while (!eventreceivedDir)
      {
        System.Windows.Forms.Application.DoEvents();
        System.Threading.Thread.Sleep(SleepWhileWaitingForCommunicationEvents);
      }
      this.CheckFatalComError();
    }

    private void TransferFlashImage(DirectoryInfo source, DirectoryInfo destination,
      NamedProgressHandler namedProgressHandler)
    {
      try
      {
        // Listeners are told before files are removed, and ImageDirectoryChanged is raised in the
        // finally block even if clearing fails.
        OnBeforeDeleteImageDirectory();
        ClearDirectoryWithoutEventHandling(destination);
      }
      finally
      {
        OnImageDirectoryChanged();
      }

      FileInfo[] files = GetAllFiles(source);

      long totalFileSize = GetTotalFileSize(files);
      long maxRange = totalFileSize;
      NamedProgress progress = new NamedProgress(0, maxRange);
      string inFlashTemplate = MultiLanguageManager.Instance.GetResourceString(
        typeof(ImageHandler), "ReadingDisk");
      progress.ActionDescription = inFlashTemplate;

      string destinationPath = destination.FullName;
      // The source length includes the separator; for "E:\" it is 3, so "E:\Sys\a.sys" becomes
      // "Sys\a.sys".
      int sourcePathLength =
        source.FullName.EndsWith("\\") ? source.FullName.Length : source.FullName.Length + 1;

      foreach (FileInfo fi in files)
      {
        string dest = fi.FullName.Substring(
          sourcePathLength);
        string finaldest = Path.Combine(destinationPath, dest);
        string subdir = Path.GetDirectoryName(finaldest);

        OnProgressChanged(namedProgressHandler, progress, null);

        DirectoryInfo di = new DirectoryInfo(subdir);

        if (!di.Exists)
        {
          CreateDirectory(di);
        }

        // CopyTo without overwrite relies on the destination having been cleared above.
        fi.CopyTo(finaldest);

        progress.StepIt(fi.Length);
      }

      progress.SetCurrentPosition(progress.MaxRange);
      OnProgressChanged(namedProgressHandler, progress, null);
    }

    private void TransferFromControllerImage(string source, DirectoryInfo destination,
      NamedProgressHandler namedProgressHandler)
    {
      this.InitCancelFileTransfer();
      this.namedProgressHandler = namedProgressHandler;
      try
      {
        OnBeforeDeleteImageDirectory();
        ClearDirectoryWithoutEventHandling(destination);
      }
      finally
      {
        OnImageDirectoryChanged();
      }

      // Lists all controller files recursively through the driver before any transfer starts.
      IFileInformation[] files = GetAllControllerFiles(source);
      
      long lengthOfAllFiles = GetTotalControllerFileSize(files);
      // When every reported size is zero, the global bar counts files instead of bytes and the
      // detail bar is simulated; 20 empty-sized files give a maximum of 20 with one step per file.
      this.isProgressSimulation = lengthOfAllFiles == 0;
      long progressMaxRange = lengthOfAllFiles > 0 ? lengthOfAllFiles : files.Length;
      globalProgress = new NamedProgress(0, progressMaxRange);

      string buildingTemplate = MultiLanguageManager.Instance.GetResourceString(
        typeof(ImageHandler), "ReadingFolder");
      string copyingTemplate = MultiLanguageManager.Instance.GetResourceString(
        typeof(ImageHandler), "ReadingFile");

      String currentDirectory = "ide0:\\";
      globalProgress.ActionDescription = buildingTemplate.Replace("%dir%", currentDirectory);

      OnProgressChanged(namedProgressHandler, globalProgress, detailProgress);

      string destinationPath = destination.FullName;
      int sourceTemplatePathLength =
        source.EndsWith("\\") ? source.Length : source.Length + 1;

      foreach (IFileInformation fi in files)
      {
        if (CheckFileTransferCanceled())
        {
          return;        
        }
        // A file with no reported size gets a detail range of 100 so the detail bar still has a
        // nonzero range.
        long lengthOfCurrentFile = fi.Size > 0 ? (long)fi.Size : 100;

        // Strips the controller source prefix; with source "ide0:\" of length 6, "ide0:\Sys\a.sys"
        // becomes "Sys\a.sys".
        string actualFileNameTemplate = fi.FileNameWithDeviceAndDir.Substring(
          sourceTemplatePathLength);
        string finaldest = Path.Combine(destinationPath, actualFileNameTemplate);
        string subdir = Path.GetDirectoryName(finaldest);             

        // The directory part of the controller path is shown as the current folder in the global
        // description.
        currentDirectory = fi.FileNameWithDeviceAndDir.Substring(0, 
          fi.FileNameWithDeviceAndDir.LastIndexOf("\\"));
        globalProgress.ActionDescription = 
          buildingTemplate.Replace("%dir%", currentDirectory);

        detailProgress = new NamedProgress(0, lengthOfCurrentFile);
        detailProgress.ActionDescription = copyingTemplate + fi.FileName;        

        OnProgressChanged(namedProgressHandler, globalProgress, detailProgress);

        lastGlobalProgressPosition = globalProgress.CurrentPosition;
        lastGlobalProgressMinRange = lastGlobalProgressPosition;
        lastGlobalProgressMaxRange = lastGlobalProgressMinRange + lengthOfCurrentFile;

        DirectoryInfo di = new DirectoryInfo(subdir);

        if (!di.Exists)
        {
          CreateDirectory(di);
        }

        eventreceived = false;

        lastFileLength = lengthOfCurrentFile;
       
        // finaldest is already rooted, so Path.Combine returns it unchanged and the file goes to
        // that local path.
        if (!driver.TransferFileToPCStart(fi.FileNameWithDeviceAndDir, Path.Combine(ImageDirectory, finaldest)))
        {
          ImageException.ThrowCouldNotCopyFileImageException(fi.FileNameWithDeviceAndDir);
        }

        PleaseWait(isProgressSimulation);

        // A failed transfer counts as an error only for files with a reported size; a failed empty
        // file is replaced by an empty local file so the image stays complete.
        if (!transferFileToPCsuccess && fi.Size != 0)
        {
          ImageException.ThrowCouldNotCopyFileImageException(fi.FileNameWithDeviceAndDir);
        }
        else if (!transferFileToPCsuccess && (fi.Size == 0) && 
          !File.Exists(finaldest))
        {
           FileStream pFileStream = File.Create(finaldest);
           pFileStream.Close();          
        }

        // In simulation mode the global bar counts files; otherwise it is reset to this file's
        // start and stepped by the file length, as in WriteImageToController.
        if (isProgressSimulation)
        {
          globalProgress.StepIt(1);        
        }
        else
        {
          globalProgress.CurrentPosition = lastGlobalProgressPosition;
          globalProgress.StepIt(lengthOfCurrentFile);        
        }
      }

      globalProgress.SetCurrentPosition(globalProgress.MaxRange);
      detailProgress.SetCurrentPosition(detailProgress.MaxRange);
      OnProgressChanged(namedProgressHandler, globalProgress, detailProgress);
    }

    private bool CheckFileTransferCanceled()
    {      
      // A pending request is put to the CancelingFileTransfer listeners; if confirmed, the driver
      // is disconnected and FileTransferCanceled is raised, and if denied both flags are reset so
      // the transfer continues.
      if (this.cancelFileTransferRequired)
      {
        this.OnCancelingFileTransfer();
        if (this.cancelFileTransfer)
        {
          this.Disconnect();
          this.OnFileTransferCanceled();
          return true;
        }
        else
        {
          this.InitCancelFileTransfer();
          return false;
        }
      }
      return false;
    }
    #region Helper methods

    /// <summary>
    /// Checks that every entry of the tar file lies within the destination directory.
    /// </summary>
    /// <param name="tarFileName">The tar file name.</param>
    /// <param name="destinationDirectory">The extraction directory.</param>
    private static void CheckTarEntryPaths(string tarFileName, string destinationDirectory)
    {
      // Every entry must resolve inside the destination; with "C:\Data", "Image/a.sys" resolves to
      // "C:\Data\Image\a.sys" and passes, while "../x" resolves to "C:\x" and makes the archive
      // count as unknown format. A rooted entry name has its root removed first, and an entry
      // equal to the destination itself is allowed.
      string root = Path.GetFullPath(destinationDirectory).TrimEnd(Path.DirectorySeparatorChar);
      string rootWithSeparator = root + Path.DirectorySeparatorChar;

      using (Stream input = File.OpenRead(tarFileName))
      using (TarInputStream tarIn = new TarInputStream(input))
      {
        TarEntry entry;
        while ((entry = tarIn.GetNextEntry()) != null)
        {
          string name = entry.Name.Replace('/', Path.DirectorySeparatorChar);
          if (Path.IsPathRooted(name))
          {
            name = name.Substring(Path.GetPathRoot(name).Length);
          }
          string fullPath = Path.GetFullPath(Path.Combine(rootWithSeparator, name));
          if (!fullPath.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase) &&
            string.Compare(fullPath.TrimEnd(Path.DirectorySeparatorChar), root, true) != 0)
          {
            ImageException.ThrowUnknownZipFileFormatImageException();
          }
        }
      }
    }

    /// <summary>
    /// Creates the directory.
    /// Special method because Replac('.',' ') exists for dirs and files
    /// </summary>
    /// <param name="directory">The directory.</param>
    private void CreateDirectory(DirectoryInfo directory)
    {
      // Splits the path into its root and the rest and recombines them; Directory.CreateDirectory
      // also creates any missing parent folders.
      DirectoryInfo root  = directory.Root;
      string rootWithoutDot = directory.FullName.Substring(root.Name.Length);
      Directory.CreateDirectory(Path.Combine(root.FullName, rootWithoutDot));
    }

    private long GetTotalFileSize(FileInfo[] files)
    {
      long total = 0;
      foreach (FileInfo fi in files)
      {
        total += fi.Length;
      }
      return total;
    }

    private long GetTotalControllerFileSize(IFileInformation[] files)
    {
      long total = 0;
      foreach (IFileInformation fi in files)
      {
        // Sizes are widened to long before adding.
        total += (long)fi.Size;
      }
      return total;
    }

    private void InitConnection()
    {
      // The driver comes from the com factory by the "pdali" key; a null result means no driver is
      // available and throws.
      driver = ComFactory.Instance.Create("pdali");
      if (driver == null)
      {
        throw new ComDriverException(); 
      }
      // Disconnect also unhooks and clears areEventHandlerAdded, so the add call below always
      // subscribes the handlers to the new driver.
      Disconnect();

      SetCommunicationEventHandler(true);
    }

    private void SetCommunicationEventHandler(bool add)
    {
      // areEventHandlerAdded keeps the handlers from being added twice or removed when absent.
      lock (this)
      {        
        if ((add) && (!areEventHandlerAdded))
        {
          driver.TransferFileToControllerFinishedEvent += 
            new TransferFileToControllerHandler(OnTransferFileToControllerFinished);
          driver.TransferFileToPCFinishedEvent +=
            new TransferFileToPCHandler(OnTransferFileToPCFinished);
          // These two driver members are assigned as delegate fields, so handlers are combined and
          // removed with Delegate.Combine and Delegate.Remove instead of the event operators.
          driver.FatalComErrorEvent =
            (FatalComErrorHandler)Delegate.Combine(
            driver.FatalComErrorEvent, new FatalComErrorHandler(OnFatalComError));
          driver.ConnectStartFinishedEvent =
            (ConnectStartHandler)Delegate.Combine(
            driver.ConnectStartFinishedEvent, new ConnectStartHandler(OnConnectStartFinished));
          driver.ReadDirectoryInfoFinishedEvent +=
            new ReadDirectoryInfoHandler(OnReadDirectoryInfoFinished);
          driver.DeleteFileFinishedEvent +=
            new DeleteFileHandler(OnDeleteFileFinished);
          driver.RemoveDirectoryFinishedEvent +=
            new RemoveDirectoryHandler(OnRemoveDirectoryFinished);
          driver.IECProgramStopFinishedEvent +=
            new IECProgramStopHandler(OnIECProgramStopFinished);
          driver.MakeDirectoryFinishedEvent +=
            new MakeDirectoryHandler(OnMakeDirectoryFinished);
          driver.ResetControllerFinishedEvent +=
            new ResetControllerHandler(OnResetControllerFinished);
          driver.TransferFileToPCProgressEvent +=
            new TransferFileToPCProgressHandler(OnTransferFileToPCProgress);
          driver.TransferFileToControllerProgressEvent +=
            new TransferFileToControllerProgressHandler(OnTransferFileToControllerProgress);
          driver.TransferFileDoneFinishedEvent += 
            new TransferFileDoneHandler(OnTransferFileDoneFinished);

          areEventHandlerAdded = true;
        }
        else if ((!add) && (areEventHandlerAdded))
        {
          // New delegate instances can remove the earlier ones because delegates compare equal
          // when target and method match.
          driver.TransferFileToControllerFinishedEvent -=
            new TransferFileToControllerHandler(OnTransferFileToControllerFinished);
          driver.TransferFileToPCFinishedEvent -=
            new TransferFileToPCHandler(OnTransferFileToPCFinished);
          driver.FatalComErrorEvent =
            (FatalComErrorHandler)Delegate.Remove(
            driver.FatalComErrorEvent, new FatalComErrorHandler(OnFatalComError));
          driver.ConnectStartFinishedEvent =
            (ConnectStartHandler)Delegate.Remove(
            driver.ConnectStartFinishedEvent, new ConnectStartHandler(OnConnectStartFinished));
          driver.ReadDirectoryInfoFinishedEvent -=
            new ReadDirectoryInfoHandler(OnReadDirectoryInfoFinished);
          driver.DeleteFileFinishedEvent -=
            new DeleteFileHandler(OnDeleteFileFinished);
          driver.RemoveDirectoryFinishedEvent -=
            new RemoveDirectoryHandler(OnRemoveDirectoryFinished);
          driver.IECProgramStopFinishedEvent -=
            new IECProgramStopHandler(OnIECProgramStopFinished);
          driver.MakeDirectoryFinishedEvent -=
            new MakeDirectoryHandler(OnMakeDirectoryFinished);
          driver.ResetControllerFinishedEvent -=
            new ResetControllerHandler(OnResetControllerFinished);
          driver.TransferFileToPCProgressEvent -=
            new TransferFileToPCProgressHandler(OnTransferFileToPCProgress);
          driver.TransferFileToControllerProgressEvent -=
            new TransferFileToControllerProgressHandler(OnTransferFileToControllerProgress);
          driver.TransferFileDoneFinishedEvent -=
            new TransferFileDoneHandler(OnTransferFileDoneFinished);

          areEventHandlerAdded = false;
        }
      }
    }

    /// <summary>
    /// Determines whether the specified string is equal to one of the boot files.
    /// </summary>                       
    /// <returns>
    /// 	<c>true</c> if the specified str is boot file; otherwise, <c>false</c>.
    /// </returns>
    private bool IsBootFile(string filename)
    {
      return
        String.Compare("Bootrom.sys", filename, true) == 0 ||
        String.Compare("BootC1.sys", filename, true) == 0 ||
        String.Compare("Bootc2.sys", filename, true) == 0;
    }
    #endregion

    #region Caller of communication-events

    /// <summary>
    /// Disconnects and marks the failure, then releases both wait loops so PleaseWait and
    /// PleaseWaitDir can throw through CheckFatalComError.
    /// </summary>
    private void OnFatalComError(object sender)
    {
      Disconnect();
      comsuccess = false;

      eventreceivedDir = true;
      eventreceived = true;
    }

    /// <summary>
    /// The listing is stored in shared fields read by GetAllControllerFiles and ClearController;
    /// names containing control characters are repaired before use.
    /// </summary>
    private void OnReadDirectoryInfoFinished(object sender,
      bool success, Errors error, IDirectoryInformation directoryInfo)
    {
      readDirectoryInfosuccess = success;
      if (success)
      {
        readDirectoryInfo = directoryInfo;
        RepairDirectoryInfo(readDirectoryInfo);
      }
      else
      {
        readDirectoryInfo = null;
      }
      readDirectoryInfoerror = error;

      eventreceivedDir = true;
    }

    /// <summary>
    /// Only the success and error are kept; the file content argument is not used.
    /// </summary>
    private void OnTransferFileToPCFinished(object sender, bool success,
      Errors error, byte[] filecontent)
    {
      transferFileToPCsuccess = success;
      transferFileToPCerror = error;

      eventreceived = true;
    }

    private void OnTransferFileToControllerProgress(object sender,
      int perMille, int maxPerMille)
    {
      OnTransferFileProgress(sender, perMille, maxPerMille);
    }

    private void OnTransferFileToPCProgress(object sender,
      int perMille, int maxPerMille)
    {
      OnTransferFileProgress(sender, perMille, maxPerMille);
    }

    private void OnTransferFileProgress(object sender, int perMille, int maxPerMille)
    {
      // In simulation mode the detail bar is driven by PleaseWaitWithSimulation, so driver
      // progress is ignored.
      if (this.isProgressSimulation)
      {
        return;      
      }
      try
      {
        // The detail bar takes the driver's range directly in per-mille.
        detailProgress.SetRange(0, maxPerMille);
        detailProgress.CurrentPosition = perMille;               
        // The global bar is moved at most every two seconds by mapping per-mille into this file's
        // window; for a window of 1000 to 1500 and 400 of 1000 it becomes 1200. Because two
        // seconds are added to the old target, several events in a row update it after a long
        // pause.
        if (DateTime.Now >= nextProgressDate)
        {          
          globalProgress.CurrentPosition = (long)
            (lastGlobalProgressMinRange +
            ((double)lastGlobalProgressMaxRange - (double)lastGlobalProgressMinRange) *
            ((double)perMille / (double)maxPerMille));                
          nextProgressDate += new TimeSpan(0, 0, 2);

          OnProgressChanged(namedProgressHandler, globalProgress, detailProgress);        
        }
        else
        {
          // Between global updates only the detail bar is reported, with null for the global bar.
          OnProgressChanged(namedProgressHandler, null, detailProgress);        
        }
      }
      catch (Exception e)
      {
        // Errors from progress updates are logged so they do not reach the driver's event source.
        ErrorLog.WriteError(e.Message);
      }    
    }

    private void OnConnectStartFinished(object sender, bool success, ConnectErrors error)
    {
      connectsuccess = success;
      connecterror = error;

      eventreceived = true;
    }

    /// <summary>
    /// Boot files are inserted at index 0, so they come first in reverse order of discovery while
    /// all other files keep their order; the result is copied back into the same array.
    /// </summary>
    private static void SortBootFileFirst(FileInfo[] fileInfos)
    {
      ArrayList files = new ArrayList();

      foreach (FileInfo fi in fileInfos)
      {
        if (String.Compare(fi.Name, "Bootrom.sys", true) == 0 ||
          String.Compare(fi.Name, "BootC1.sys", true) == 0 ||
          String.Compare(fi.Name, "BootC2.sys", true) == 0)
        {
          files.Insert(0, fi);
        }
        else
        {
          files.Add(fi);
        }
      }
      files.CopyTo(fileInfos);
    }

    /// <summary>
    /// A missing directory is ignored; otherwise its subfolders are deleted recursively and its
    /// files deleted after clearing attributes, while the directory itself stays. On the first
    /// failure listeners are told and an ImageException is thrown.
    /// </summary>
    public void ClearDirectory(string directory)
    {
      if (!System.IO.Directory.Exists(directory))
      {
        return;
      }

      OnBeforeDeleteImageDirectory();

      DirectoryInfo dirInfo = new DirectoryInfo(directory);

      DirectoryInfo[] subs = dirInfo.GetDirectories();
      FileInfo[] subfiles = dirInfo.GetFiles();

      foreach (DirectoryInfo dir in subs)
      {
        try
        {
          System.IO.Directory.Delete(dir.FullName, true);
        }
        catch
        {
          OnImageDirectoryChanged();
          ImageException.ThrowCouldNotRemoveDirectoryImageException(directory);
        }
      }

      foreach (FileInfo file in subfiles)
      {
        try
        {
          System.IO.File.SetAttributes(file.FullName, FileAttributes.Normal);
          System.IO.File.Delete(file.FullName);
        }
        catch
        {
          OnImageDirectoryChanged();
          ImageException.ThrowCouldNotRemoveDirectoryImageException(directory);
        }
      }

      OnImageDirectoryChanged();
    }

    /// <summary>
    /// Same removal as ClearDirectory but without events or error translation, so file system
    /// exceptions reach the caller.
    /// </summary>
    private void ClearDirectoryWithoutEventHandling(DirectoryInfo directory)
    {
      if (!directory.Exists)
      {
        return;
      }

      DirectoryInfo[] subs = directory.GetDirectories();
      FileInfo[] subfiles = directory.GetFiles();

      foreach (DirectoryInfo dir in subs)
      {
        dir.Delete(true);
      }

      foreach (FileInfo file in subfiles)
      {
        file.Attributes = FileAttributes.Normal;
        file.Delete();
      }
    }

    private void CreateFilesystem(ControllerTargetTypes controllerTargetType,
      string fdiFilesDirectory, char driveLetter)
    {
      // A new manager is created per call; its state handler disposes it once creation reports
      // ready.
      flashdiskManager = new ControllerFlashdiskManager();

      flashdiskManager.FilesystemCreatorExecuteState +=
        new ProgressHandler(flashdiskManager_CreateFilesystemExecuteState);

      FlashDiskFilesystemCreatorSet flf = null;
      FlashDiskFilesystemCreatorSet[] flfss =
        ControllerFlashdiskManager.FindFlashDisks(fdiFilesDirectory, controllerTargetType);

      // The FDI set is chosen by case-insensitive match of its drive letter; none matching throws
      // FdiFileNotFoundException.
      foreach (FlashDiskFilesystemCreatorSet flfs in flfss)
      {
        if (Char.ToUpper(driveLetter) == Char.ToUpper(flfs.DriveLetter))
        {
          flf = flfs;
          break;
        }
      }

      if (flf == null)
      {
        throw new FdiFileNotFoundException();
      }

      try
      {
        // The drive must be dismounted within five seconds; failure becomes a localized
        // ImageException.
        DriveBase.Dismount(driveLetter, new TimeSpan(0, 0, 5));
      }
      catch
      {
        String errorMessage = MultiLanguageManager.Instance.GetResourceString(
          typeof(ImageHandler), "NoLock");
        throw new ImageException(errorMessage);
      }

      try
      {
        // Any failure while creating the file system is turned into a localized ImageException.
        flashdiskManager.CreateFilesystem(flf, true, true);
        flashdiskManager.Dispose();
      }
      catch
      {
        String errorMessage = MultiLanguageManager.Instance.GetResourceString(
          typeof(ImageHandler), "NoFlashDisk");
        throw new ImageException(errorMessage);
      }
    }

    private void flashdiskManager_CreateFilesystemExecuteState(
      object sender, ProgressEventArgs progressEventArgs)
    {
      if ((progressEventArgs.Ready) && (flashdiskManager != null))
      {
        flashdiskManager.Dispose();
      }
    }

    private void OnProgressChanged(NamedProgressHandler namedProgressHandler,
      NamedProgress globalProgress, NamedProgress detailProgress)
    {
      // The parameters shadow the fields of the same names; each subscriber is marshaled to its
      // control's thread when needed and exceptions from subscribers are swallowed.
      NamedProgressHandler namedProgressHandlerEvent =
        namedProgressHandler;
      if (namedProgressHandlerEvent != null)
      {
        System.Delegate[] delegates = namedProgressHandlerEvent.GetInvocationList();
        for (int i = 0; i < delegates.Length; i++)
        {
          NamedProgressHandler invoker = (NamedProgressHandler)delegates[i];
          ISynchronizeInvoke isi = invoker.Target as ISynchronizeInvoke;
          try
          {
            if ((isi != null) && (isi.InvokeRequired))
            {
              isi.Invoke(namedProgressHandler,
                new object[] { this, globalProgress, detailProgress });
            }
            else
            {
              namedProgressHandler(this, globalProgress, detailProgress);
            }
          }
          catch
          {
          }
        }
      }
    }

    /// <summary>
    /// Gets all files from the given startingdirectory.
    /// </summary>
    /// <param name="startingDirectory">The starting directory.</param>
    /// <returns>the files of startingDirectory</returns>
    private static void GetAllFiles(DirectoryInfo startingDirectory, ArrayList files)
    {
      // Depth-first: files of subdirectories are added before the directory's own files, so a root
      // with file a and folder S holding b gives S\b then a.
      DirectoryInfo[] dirs = startingDirectory.GetDirectories();

      foreach (DirectoryInfo dir in dirs)
      {
        GetAllFiles(dir, files);
      }

      // add without sorting!
      files.AddRange(startingDirectory.GetFiles());
    }

    private static FileInfo[] GetAllFiles(DirectoryInfo startingDirectory)
    {
      ArrayList files = new ArrayList();

      GetAllFiles(startingDirectory, files);

      FileInfo[] fis = (FileInfo[])files.ToArray(typeof(FileInfo));

      return fis;
    }

    private void GetAllControllerFiles(String startingDirectory,  ArrayList files)
    {    
      // Reads one controller directory and waits for the listing through PleaseWaitDir; a refused
      // start or a failed listing throws.
      eventreceivedDir = false;
      if (!driver.ReadDirectoryInfoStart(startingDirectory, "*"))
      {
        ImageException.ThrowCouldNotReadDirectoryImageException(startingDirectory);
      }
      PleaseWaitDir();
      if (!readDirectoryInfosuccess)
      {
        ImageException.ThrowCouldNotReadDirectoryImageException(startingDirectory);
      }

      int count = readDirectoryInfo.Count;

      // readDirInfo can be overwritten in recursive functions, so save it in array
      IFileInformation[] dirs = new IFileInformation[count];

      // The entries are copied because the recursive calls below overwrite readDirectoryInfo with
      // their own listings.
      for (int i = 0; i < count; i++)
      {
        dirs[i] = readDirectoryInfo[i];
      }


      for (int i = 0; i < count; i++)
      {
        IFileInformation file = dirs[i];
        // Skips the current and parent entries and device entries ending in ":\" so the recursion
        // does not loop.
        if (file.FileName == ".")
          continue;
        if (file.FileName == "..")
          continue;
        if (file.FileName.ToLower().EndsWith(":\\"))
          continue;

        // Only entries whose flags equal Directory exactly are descended into; every other entry
        // is collected as a file.
        if (file.Flags == FileInformationFlags.Directory)
        {
          String newPath = file.FileNameWithDeviceAndDir;
          GetAllControllerFiles(newPath, files);
        }
        else
        {
          files.Add(file);
        }
      }
    }

    private IFileInformation[] GetAllControllerFiles(String startingDirectory)
    {
      ArrayList files = new ArrayList();

      GetAllControllerFiles(startingDirectory, files);

      return (IFileInformation[])files.ToArray(typeof(IFileInformation));
    }

    /// <summary>
    /// Checks if a communication error occured.
    /// </summary>
    private void CheckConnectionError()
    {
      if (!connectsuccess)
      {
        throw new CouldNotConnectException();
      }
    }

    /// <summary>
    /// Checks if the driver is conencted.
    /// </summary>
    private void CheckDriverIsConnected()
    {
      if ((driver == null) || (!driver.IsConnected))
      {
        throw new FatalComErrorException();
      }
    }

    /// <summary>
    /// Connect with the controller.
    /// </summary>
    public void Connect(string ipAddress)
    {
      // An empty address or a failed ping throws before any driver is created.
      if(ipAddress == String.Empty ||
          Netmanage.Core.Communication.Ping.PingTest(ipAddress, 5) == false)
      {
        throw new CouldNotConnectException();
      }

      InitConnection();

      eventreceived = false;
      comsuccess = true;
      connectsuccess = false;
      if (!driver.ConnectStart(ipAddress))
      {
        throw new CouldNotConnectException();
      }
      PleaseWait();

      CheckConnectionError();
    }

    /// <summary>
    /// Connect with the controller.
    /// </summary>
    public void Connect(ComPort comPort)
    {
      InitConnection();

      eventreceived = false;
      comsuccess = true;
      connectsuccess = false;
      if (!driver.ConnectStart(comPort))
      {
        throw new CouldNotConnectException();
      }
      PleaseWait();

      CheckConnectionError();
    }

    private int FindLastInvalidSignInPathPosition(string searchString)
    {
      // Scans from the end for the last character below code 32; for "ab" followed by a control
      // character and "cd" it returns 2, and -1 when none is found.
      int length = searchString.Length - 1;

      char c = '\0';
      for (; length >= 0; length--)
      {
        c = searchString[length];
        if (c < 32)
        {
          return length;
        }
      }
      return -1;
    }

    private string RepairFilename(string path)
    {
      int index = FindLastInvalidSignInPathPosition(path);

      if (index != -1)
      {
        // Keeps only what follows the last control character, so that example becomes "cd".
        return path.Substring(index + 1);
      }
      return path;
    }

    private void RepairDirectoryInfo(IDirectoryInformation directoryInfo)
    {
      for (int i = 0; i < directoryInfo.Count; ++i)
      {
        IFileInformation fileInfo = directoryInfo[i];
        string fileName = fileInfo.FileName;
        string newFileName = RepairFilename(fileName);

        if (fileName != newFileName)
        {
          // The repaired name replaces the old one at the end of the full path; the path part
          // before the name is kept unchanged.
          string newPathAndFilename = fileInfo.FileNameWithDeviceAndDir.Substring(
            0, fileInfo.FileNameWithDeviceAndDir.Length - fileName.Length);

          newPathAndFilename += newFileName;

          fileInfo.FileName = newFileName;
          fileInfo.FileNameWithDeviceAndDir = newPathAndFilename;
        }
      }
    }

    /// <summary>
    /// Bugfix for Profibus .con-files, which are 0-Byte-Files
    /// Normal .Copy() one 0-byte-file won't succeed!
    /// </summary>
    /// <param name="sourcePath"></param>
    /// <param name="destinationPath"></param>
    /// <param name="overwrite"></param>
    private void Copy0ByteSpecial(string sourcePath, string destinationPath, bool overwrite)
    {
      FileInfo fi = new FileInfo(sourcePath);

      // An empty source is written only for two named files, each as a one-byte file; other empty
      // files are not created.
      if (fi.Length == 0)
      {
        if (String.Compare(fi.Name, "Profima.con", true) == 0 ||
          String.Compare(fi.Name, "Profisl.con", true) == 0)
        {
          FileStream fSrc = System.IO.File.Create(destinationPath, 1);
          fSrc.WriteByte(41);
          fSrc.Close();
        }
      }
      else
      {
        fi.CopyTo(destinationPath, overwrite);
      }
    }


    /// <summary>
    /// Test for hardware check.
    /// </summary>    
    public static bool IsHardwareCheckRequired()
    {
      // Returns false for any controller type other than D350C2; a firmware string without the V00
      // prefix returns true.
      if (Instance.ControllerType != ControllerTargetTypes.D350C2)
        return false;

      String s = Instance.FirmwareVersion.ToString();

      if (!s.StartsWith("V00"))
      {
        return true;
      }

      // Versions 12.09 and above need no check: 12.15 and 13.0 return false, while 12.05 or any
      // 11.x reaches the final true.
      VersionReader vr = new VersionReader(s);
      if (vr.MajorVersion > 12)
      {
        return false; // 13.0 and higher, no hardcheck necessary
      }

      if (vr.MajorVersion == 12 && vr.MinorVersion >= 20) // 12.20 and higher
      {
        return false; // no hardcheck necessary
      }

      // Majors above 12 and 12.20 and up have already returned, so this applies to 12.09 to 12.19.
      if (vr.MajorVersion == 12 && vr.MinorVersion >= 09) // 12.09 and higher
      {
        return false; // no hardcheck necessary
      }

      return true; // 12.08 and lower, hardcheck necessary
    }

    /// <summary>
    /// Refreshes this instance.
    /// </summary>
    public void Refresh()
    {
      this.imageFileInfo.Refresh();
    }

    /// <summary>
    /// Files the name of the next.
    /// </summary>
    /// <param name="defaultPath">The default path.</param>
    /// <returns></returns>
    public string GetNextFilename(string defaultPath)
    {
      // An unused path is returned as is; otherwise a counter is added before the extension, so
      // "Image.tar" becomes "Image_0.tar", then "Image_1.tar", until a free name is found.
      if(!File.Exists(defaultPath)) 
        return defaultPath;

      string fileName= Path.GetFileNameWithoutExtension(defaultPath);
      string path= Path.GetDirectoryName(defaultPath);
      string extName= Path.GetExtension(defaultPath);
      string fileOnly= Path.Combine(path, fileName + "_");
      for(int i= 0; i != Int32.MaxValue; ++i) 
      {
          string nextFileName= fileOnly + i.ToString() + extName;
          if(!File.Exists(nextFileName)) 
            return nextFileName;
      }
      return null;
    }

    /// <summary>
    /// Gets the next directoryname.
    /// </summary>
    /// <param name="defaultPath">The default path.</param>
    /// <returns></returns>
    public static string GetNextDirectoryname(string defaultPath)
    {
      if (!System.IO.Directory.Exists(defaultPath)) 
        return defaultPath;

      // Same numbering for directories, without an extension: "TempTar" becomes "TempTar_0",
      // "TempTar_1" and so on.
      string fileName = Path.GetFileNameWithoutExtension(defaultPath);
      string path = Path.GetDirectoryName(defaultPath);
      string fileOnly = Path.Combine(path, fileName + "_");
      for(int i= 0; i != Int32.MaxValue; ++i) 
      {
          string nextFileName = fileOnly + i.ToString(); 
          if(!System.IO.Directory.Exists(nextFileName)) 
            return nextFileName;
      }
      return null;
    }

    /// <summary>
    /// Checks if the active controller is P600.
    /// </summary>
    public bool IsActiveControllerP600()
    {
      string controllerType = driver.GetActiveControllerType();
      // The controller type reported by the driver is compared case-insensitively against the p600
      // prefix.
      return controllerType.ToLower().StartsWith("p600");
    }

    /// <summary>
    /// Gets the size of the active controller flash disk.
    /// </summary>
    public long GetActiveControllerFlashDiskSize()
    {
      int size= -1;
      string type = driver.GetActiveControllerType().ToLower();
      // With a "disks=" field the number runs to the next slash or the end, so ".../disks=64/..."
      // gives 64 and 65,000,000 bytes; otherwise the fourth slash-separated field is used, so
      // "a/b/c/128" gives 129,000,000.
      if( type.IndexOf("disks=")!= -1 )
      {
        int i1 = type.IndexOf("disks=")+ 6;
        int i2 = type.IndexOf("/", i1+1);
        if (i2 == -1)
        {
          i2 = type.Length;
        }
        if (i1 != -1 && i2 != -1 && i2 > i1)
        {
          // Int32.Parse throws when the field is not a number.
          size = Int32.Parse(type.Substring(i1, i2 - i1));
        }
      } 
      else 
      { 
        string[] parts =  type.Split('/');
        if (parts.Length >= 4) 
        {
          size = int.Parse(parts[3]);
        }
      }

      if (size != -1)
      {
        // When no size field was found, -1 is returned instead.
        return (size + 1) * 1000000; // lower partition + flashdisk size
      }
      else
      {
        return -1;
      }
    }

    public VersionReader GetActiveControllerVersion()
    {
      return VersionReader.Parse(driver.GetActiveFWVersion());
    }

    /// <summary>
    /// Checks if the active controller is compatbile with the selected
    /// image
    /// </summary>
    public bool IsActiveControllerCompatibleWithImage()
    {                    
      string type = driver.GetActiveControllerType();

      // Only the text before the first slash names the controller type.
      type = type.Substring(0, type.IndexOf('/'));

      ControllerTargetTypes controllerType = Evberen.Utility.Defines.Hardware.ParseControllerType(type);

      // This controller type is never accepted for any image.
      if (controllerType == ControllerTargetTypes.P600DPC31)
      {
        return false;
      }

      if (this.ImageInfo.ControllerType == controllerType)
      {
        return true;
      }

      // For these image types the controller value must contain every bit of the image type, and
      // an image of the last type accepts a controller containing either of the two bit patterns.
      if (this.ImageInfo.ControllerType == ControllerTargetTypes.D350C21)
      {
        return (((int)controllerType & (int)ControllerTargetTypes.D350C21) ==
          (int)ControllerTargetTypes.D350C21);
      }

      if (this.ImageInfo.ControllerType == ControllerTargetTypes.D350C3)
      {
        return (((int)controllerType & (int)ControllerTargetTypes.D350C3) ==
          (int)ControllerTargetTypes.D350C3);
      }

      if (this.ImageInfo.ControllerType == ControllerTargetTypes.D350SL)
      {
        return
          ((((int)controllerType & (int)ControllerTargetTypes.D350C21) ==
            (int)ControllerTargetTypes.D350C21) ||
           (((int)controllerType & (int)ControllerTargetTypes.D350C3) ==
            (int)ControllerTargetTypes.D350C3));
      }

      return false;
    }

    /// <summary>
    /// Connects through the startable and clears the controller root, reporting any failure as
    /// false.
    /// </summary>
    public bool ClearController(IConnectStartable startable)
    {
      try
      {
        Connect(startable);
        ClearController();
        return true;
      }
      catch
      {
        return false;
      }
    }
    
    private void ClearController()
    {
      // Lists the controller root and waits for the listing; a refused start or failed listing
      // throws.
      eventreceivedDir = false;
      if (!driver.ReadDirectoryInfoStart(
        "ide0:\\", "*"))
      {
        ImageException.ThrowCouldNotReadDirectoryImageException("ide0:\\");
      }
      PleaseWaitDir();
      if (!readDirectoryInfosuccess)
      {
        ImageException.ThrowCouldNotReadDirectoryImageException("ide0:\\");
      }
      
      int fileCount = readDirectoryInfo.Count;
      // Only entries in the root listing are removed, one at a time, each followed by a wait for
      // its finish event.
      for (int i = 0; i < fileCount; ++i)
      {
        IFileInformation fi = readDirectoryInfo[i];
        eventreceived = false;
        if (fi.Flags == FileInformationFlags.Directory)
        {
          // A refused directory removal throws, while a refused file delete only ends the wait.
          if (!driver.RemoveDirectoryStart(fi.FileName))
          {
            ImageException.ThrowCouldNotRemoveDirectoryImageException(fi.FileName);
          }
        }
        else
        {
          // If DeleteFileStart refuses, no finish event will arrive, so the wait is ended here.
          if (!driver.DeleteFileStart(fi.FileName))
          {
            eventreceived = true;
          }
        }
        // wait for driver-event
        PleaseWait();
      }
    }
        

    #region IDeviceDriver event responser

    /// <summary>
    /// Each finish handler below stores its result and releases the wait loop that the matching
    /// Start call is waiting in.
    /// </summary>
    private void OnDeleteFileFinished(object sender, bool success, Errors error)
    {
      deleteFilesuccess = success;
      deleteFileerror = error;

      eventreceived = true;
    }

    private void OnRemoveDirectoryFinished(object sender, bool success, Errors error)
    {
      removeDirectorysuccess = success;
      removeDirectoryerror = error;

      eventreceived = true;
    }

    private void OnIECProgramStopFinished(object sender, bool success)
    {
      iecProgramstopsuccess = success;

      eventreceived = true;
    }

    private void OnMakeDirectoryFinished(object sender, bool success, Errors error)
    {
      makeDirectorysuccess = success;
      makeDirectoryerror = error;

      // Directory creation uses the directory wait flag, matching PleaseWaitDir in
      // WriteImageToController.
      eventreceivedDir = true;
    }

    private void OnResetControllerFinished(object sender, bool success)
    {
      resetsuccess = success;

      eventreceived = true;
    }

    /// <summary>
    /// Raised synchronously on the calling thread.
    /// </summary>
    private void OnBeforeDeleteImageDirectory()
    {
      if (imageDirectoryChangedBeforeDelete != null)
      {
        imageDirectoryChangedBeforeDelete(this, EventArgs.Empty);
      }
    }

    private void OnTransferFileToControllerFinished(object sender,
      bool success, Errors error)
    {
      transferFileToControllersuccess = success;
      transferFileToControllererror = error;

      eventreceived = true;
    }
    
    private void OnTransferFileDoneFinished(object sender, bool success, Errors error)
    {
      transferFileDonesuccess = success;
      transferFileDoneerror = error;

      eventreceived = true;
    }

    #endregion

    #endregion

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Disposing only disconnects; the singleton instance stays usable and can connect again.
    /// </summary>
    public void Dispose()
    {
      Disconnect();
    }

    #endregion

    #region Private fields
    /// <summary>
    /// 100 ms matches Slow, the enum's first value, which is also the default of transferSpeed.
    /// </summary>
    private int SleepWhileWaitingForCommunicationEvents = 100; // default is safe slow transfer

    private bool readDirectoryInfosuccess;
    private IDirectoryInformation readDirectoryInfo;
    private Errors readDirectoryInfoerror;
    private bool transferFileToPCsuccess;
    private Errors transferFileToPCerror;
    private Errors transferFileToControllererror;
    private bool isProgressSimulation;
    /// <summary>
    /// Starting at construction time lets the first progress event update the global bar.
    /// </summary>
    private DateTime nextProgressDate = DateTime.Now; // next date to show progress change
    
    private bool connectsuccess;
    private bool comsuccess;
    private ConnectErrors connecterror;
    private bool transferFileToControllersuccess;
    private bool transferFileDonesuccess;
    private Errors transferFileDoneerror;
    private bool deleteFilesuccess;
    private Errors deleteFileerror;
    private bool resetsuccess;
    private bool removeDirectorysuccess;
    private Errors removeDirectoryerror;
    private bool makeDirectorysuccess;
    private Errors makeDirectoryerror;

    /// <summary>
    /// The global window of the file being transferred, filled before each file and read by
    /// OnTransferFileProgress.
    /// </summary>
    long lastGlobalProgressPosition;
    long lastGlobalProgressMinRange;
    long lastGlobalProgressMaxRange;

    /// <summary>
    /// Shared between the transfer loops and the driver progress and wait methods.
    /// </summary>
    NamedProgress globalProgress;
    NamedProgress detailProgress;

    NamedProgressHandler namedProgressHandler;
    
    /// <summary>
    /// PFHandler.
    /// </summary>
    ControllerFlashdiskManager flashdiskManager = null;
    
    /// <summary>
    /// Flag used to indicate when to continue with an if statement in loop:
    /// while (!eventreceived)
    /// </summary>
    private bool iecProgramstopsuccess;
    /// <summary>
    /// Set to false before a Start call and to true by the finish handlers; eventreceivedDir does
    /// the same for directory operations.
    /// </summary>
    private bool eventreceived;
    private bool eventreceivedDir;
    private long lastFileLength;

    /// <summary>
    /// Information about the "Image" directory.
    /// </summary>        
    private ImageInfo imageFileInfo;

    /// <summary>
    /// Only the TransferSpeed property reads and writes this.
    /// </summary>
    private TransferSpeeds transferSpeed;

    /// <summary>
    /// Driver for communication.
    /// </summary>
    private IComDriver driver;

    private static ImageHandler imageHandlerInstance;
    #endregion

    #region Main Method Implementation
    /// <summary>
    /// Main Method of the "ImageHandler" Singleton
    /// <seealso cref="ImageHandler"/>
    /// </summary>
    public static ImageHandler Instance
    {
      // Created lazily on first access under a static lock, so one instance is made even with
      // concurrent first calls.
      get
      {
        lock (myLock)
        {
          if (imageHandlerInstance == null)
          {
            imageHandlerInstance = new ImageHandler();
          }

          return imageHandlerInstance;
        }
      }
    }

    /// <summary>
    /// Dummy "object" for the "lock" method
    /// <seealso cref="ImageHandler"/>
    /// </summary>
    private static object myLock = new object(); 
    #endregion

    #region ISettingsable Members
    /// <summary>
    /// Holds the dialogs' remembered file and directory paths; defaults to the user settings file.
    /// </summary>
    private Evberen.Utility.Settings.ISettings settings = SettingsManager.UserFile;    
    public Evberen.Utility.Settings.ISettings Settings
    {
      get{ return (settings);}
      set{ settings = value;}
    }

    /// <summary>
    /// Null means FdiFileDirectory returns the default Resource folder.
    /// </summary>
    private string fdiFileDirectory = null;
    /// <summary>
    /// Guards SetCommunicationEventHandler against subscribing or removing twice.
    /// </summary>
    private bool areEventHandlerAdded;
    #endregion
  }
}
