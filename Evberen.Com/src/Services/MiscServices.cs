using System;
using System.Windows.Forms;
using Evberen.Utility.Misc;
using Evberen.Com.PDALI;


namespace Evberen.Com.Services
{
    /// <summary>
    /// This class contains all possible miscellaneous services to the controller
    /// and uses the PD-ALI protocol to do so.
    /// </summary>
    public class MiscServices : IDisposable
    {
        #region constants
        // constants for service communication
        private const byte LZS_EVBEREN_SERVICE         = 0xE0;
        #endregion

        #region variables
        private IComDriver                          driver                  = null;
        private bool                                isActiveCommunication   = false;
        private bool                                isFatalComError         = false;

        private bool                                isAnyServiceFinished    = false;
        private bool                                isAnyServiceSuccessfull = false;

        private bool                                isDisposed              = false;
        #endregion

        #region public functions
        /// <summary>
        /// creates an instance of the MiscServices-class from which
        /// all the services can be executed.
        /// For multithreading the comDriver instance is required to control
        /// the life-time of the connection.
        /// </summary>
        /// <param name="driver">a PD-ALI communication driver</param>
        [CLSCompliant(false)]
        public MiscServices(IComDriver driver)
        {
            this.driver = driver;

            // The driver is assigned before the check, but a null driver still fails construction.
            if(this.driver == null)
            {
                throw new ComDriverException();
            }

            this.driver.FatalComErrorEvent      += new FatalComErrorHandler(   this.OnFatalComError );
            this.driver.AnyServiceFinishedEvent += new AnyServiceHandler(      this.OnAnyServiceFinished );
        }

        /// <summary>
        /// Returns the disk size of the connected SYSTEM.
        /// NOT YET IMPLEMENTED!
        /// </summary>
        /// <returns>The disk size in kilobyte or -1 on error.</returns>
        public Int64 GetDiskSize()
        {
            // GetDiskSize never reaches the request below. With no active communication it throws
            // NotImplementedException, and otherwise it throws ExecuteServiceException.
            if(this.isActiveCommunication == false)
            {
                throw new System.NotImplementedException();
            }

            if(this.isActiveCommunication)
            {
                throw new ExecuteServiceException("GetDiskSize");
            }

            try
            {
                // With "statfs" and "ide0:\" (6 characters each), sendLength is 4+6+1+2+3+6+1+3+16
                // = 42, and the buffer is 42+4 = 46 bytes.
                string driveName    = @"statfs";
                string pathName     = @"ide0:\";

                int receiveLength   = 16;
                int sendLength      = 4 + driveName.Length + 1 + 2 + 3 + pathName.Length + 1 + 3 + receiveLength;

                // The extra 4 bytes hold the service byte, the target byte and the two-byte length
                // written at offset 2.
                int datalen         = sendLength + 4;

                byte[] bytes        = new byte[datalen];


                // 0xE0 marks this buffer as a Evberen service for AnyServiceStart.
                bytes[0]            = LZS_EVBEREN_SERVICE;
                bytes[1]            = 0x10;     // sercos -> SYSTEM

                //data length
                BitConverterExt.Int32ToTwoBytes(sendLength,     bytes, 2);
                //service index
                BitConverterExt.Int32ToTwoBytes(32,             bytes, 4);


                //first string parameter (driveName)
                //send PB-Number
                BitConverterExt.Int32ToTwoBytes(driveName.Length + 1 ,   bytes, 6);
                //send PB-String-Data
                BitConverterExt.StringToBytes(driveName, bytes, 8, driveName.Length);

                // With "statfs", the next parameter starts at 8+6+1 = 15.
                int pos = 8 + driveName.Length + 1;

                //second string parameter (pathname)
                //send PB-Number
                BitConverterExt.Int32ToTwoBytes(2,                      bytes, pos);
                //send Service-Number
                BitConverterExt.Int32ToTwoBytes(4,                      bytes, pos + 2);
                //send Service-String-ParameterSize
                BitConverterExt.Int32ToTwoBytes(pathName.Length + 1,    bytes, pos + 4);
                //send Service-String-Data
                BitConverterExt.StringToBytes(pathName, bytes,          pos + 6, pathName.Length);

                // With pos 15 and "ide0:\", this gives 15+5+6+1 = 27.
                pos = pos + 5 + pathName.Length + 1;

                //receive parameters
                //send PB-Number
                BitConverterExt.Int32ToTwoBytes(4,                      bytes, pos);
                //send Service-Number
                BitConverterExt.Int32ToTwoBytes(receiveLength,          bytes, pos + 1);
                //no send data



                this.isAnyServiceFinished   = false;

                if(this.driver.AnyServiceStart(bytes) == false)
                {
                    throw new ExecuteServiceException("GetDiskSize");
                }

                // This polls until the driver raises the finished or fatal-error event. DoEvents
                // keeps the message loop running in the meantime, so the UI stays responsive and
                // events dispatched through it can arrive.
                while( (this.isAnyServiceFinished == false) &&
                    (this.isFatalComError == false) )
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                // A fatal error takes priority over the success flag, which may still hold a value
                // from an earlier service.
                this.CheckFatalComError();

                if(this.isAnyServiceSuccessfull == false)
                {
                    throw new ExecuteServiceException("GetDiskSize");
                }

                return 0L;
            }
            catch
            {
                return -1L;
            }
            finally
            {
                this.isActiveCommunication = false;
            }
        }
        #endregion

        #region private callbacks
        /// <summary>
        /// This handler is driver-event callback; it only sets flags read by the polling loop. The
        /// received data is ignored.
        /// </summary>
        private void OnAnyServiceFinished(object sender, bool success, Errors error, byte[] receivedData)
        {
            this.isAnyServiceSuccessfull = success;
            this.isAnyServiceFinished    = true;
        }

        private void OnFatalComError(object sender)
        {
            this.isFatalComError = true;
        }
        #endregion
        #region private functions
        private void CheckFatalComError()
        {
            if(this.isFatalComError == true)
            {
                throw new FatalComErrorException();
            }
        }
        #endregion

        /// <summary>
        /// This unsubscribes from the driver so the driver no longer keeps this instance alive.
        /// Repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if(this.isDisposed == false)
            {
                this.isDisposed = true;

                // Removing a newly built delegate works because delegate equality compares target
                // and method.
                this.driver.FatalComErrorEvent      -= new FatalComErrorHandler(   this.OnFatalComError );
                this.driver.AnyServiceFinishedEvent -= new AnyServiceHandler(      this.OnAnyServiceFinished );
            }
        }
    }
}
