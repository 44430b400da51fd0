/*
 * Sets the IP address, subnet mask and gateway of a controller over a serial port. It opens a
 * connection through the pdali driver from ComFactory and sends one 15-byte service packet. Each
 * step starts an asynchronous driver operation and then polls boolean flags set by the driver's
 * event callbacks, pumping window messages while it waits. A fatal communication error ends any
 * wait and becomes FatalComErrorException. Disconnect is always requested in a finally block, and
 * Dispose detaches the callbacks.
 */
using System;
using System.Windows.Forms;
using Evberen.Utility;
using System.IO;
using System.Net;




namespace Evberen.Com.Services
{
    /// <summary>
    /// This class contains all possible services to the controller
    /// and uses the PD-ALI protocol to do so.
    /// </summary>
    public class FullServices : IDisposable
    {
        #region constants
        // constants for service communication
        private const byte LZS_EVBEREN_SERVICE         = 0xE0;
        #endregion

        #region variables
        private IComDriver                          driver                          = null;
        /// <summary>
        /// Stays true for the whole service call. A second call made while one is running, which
        /// can happen through Application.DoEvents, is rejected.
        /// </summary>
        private bool                                isActiveCommunication           = false;
        /// <summary>
        /// Set by OnFatalComError. Every wait loop also ends on this flag, and CheckFatalComError
        /// turns it into FatalComErrorException.
        /// </summary>
        private bool                                isFatalComError                 = false;

        /// <summary>
        /// Written together with isConnectedFinishedSuccessfull by OnConnectStartFinished. The
        /// success flag is read only after this flag is true.
        /// </summary>
        private bool                                isConnectedFinished             = false;
        private bool                                isConnectedFinishedSuccessfull  = false;

        private bool                                isAnyServiceFinished            = false;
        private bool                                isAnyServiceSuccessfull         = false;

        private bool                                isDisposed                      = false;
        #endregion

        #region public functions
        /// <summary>
        /// creates an instance of the FullServices-class from which
        /// all the services can be executed.
        /// </summary>
        public FullServices()
        {
            // Create throws ArgumentException for unknown names and calls Init on the driver each
            // time a FullServices is constructed.
            this.driver = ComFactory.Instance.Create("pdali");
            if(this.driver == null)
            {
                throw new ComDriverException();
            }

            this.driver.FatalComErrorEvent          += new FatalComErrorHandler(   this.OnFatalComError );
            this.driver.AnyServiceFinishedEvent     += new AnyServiceHandler(      this.OnAnyServiceFinished );
            this.driver.ConnectStartFinishedEvent   += new ConnectStartHandler(    this.OnConnectStartFinished );
        }

        #region COM services
        /// <summary>
        /// This function uses the AnyService further functionality to
        /// set the communication parameters of the Controller.
        /// </summary>
        /// <param name="ipAddress">the ipAddress of the Controller</param>
        /// <param name="subnetMask">the subnetMask of the Controller</param>
        /// <param name="gateway">the gateway of the Controller</param>
        /// <param name="port">the port to which the controller is connected</param>
        public void SetCommunicationSettingsViaCom(string ipAddress, string subnetMask, string gateway, ComPort port)
        {
            // This throw is outside the try, so the running call's flag and its connection are
            // left as they are.
            if(this.isActiveCommunication)
            {
                throw new ExecuteServiceException("SetCommunicationSettingsViaCom");
            }

            try
            {
                this.isActiveCommunication          = true;
                this.isConnectedFinished            = false;
                this.isFatalComError                = false;

                // ConnectStart only begins the connection, and false means it could not start at
                // all. The finally block still calls Disconnect.
                if(this.driver.ConnectStart(port) == false)
                {
                    throw new CouldNotConnectException();
                }

                // There is no timeout: the loop ends only after OnConnectStartFinished or
                // OnFatalComError runs. DoEvents keeps window messages flowing, and the 10 ms
                // sleep limits the polling rate.
                while((this.isConnectedFinished == false) && 
                    (this.isFatalComError == false))
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                this.CheckFatalComError();

                if(this.isConnectedFinishedSuccessfull == false)
                {
                    throw new CouldNotConnectException();
                }

                this.isAnyServiceFinished = false;

                // Buffer for data to send
                byte[] bytes = new byte[15];

                // First byte
                bytes[0]                    = LZS_EVBEREN_SERVICE;
                bytes[1]                    = 0x00;
                bytes[2]                    = 0x00;

                // Parse the addresses as four-byte arrays
                byte[] addressBytes         = IPAddress.Parse(ipAddress).GetAddressBytes();
                // IPAddress.Parse throws FormatException on a malformed string. The connection is
                // already open at that point, and the finally block disconnects it.
                byte[] maskBytes            = IPAddress.Parse(subnetMask).GetAddressBytes();
                byte[] gatewayBytes         = IPAddress.Parse(gateway).GetAddressBytes();

                // Insert small endians in data buffer
                for (int i = 0; i < 4; i++)
                {
                    bytes[3 + i]            = addressBytes[3 - i];
                }

                // Insert small endians in data buffer
                for (int i = 0; i < 4; i++)
                {
                    // The gateway goes into bytes 7..10, ahead of the subnet mask, although the
                    // parameter order puts the mask first.
                    bytes[7 + i]            = gatewayBytes[3 - i];
                }

                // Insert small endians in data buffer
                for (int i = 0; i < 4; i++)
                {
                    bytes[11 + i]            = maskBytes[3 - i];
                }

                // Cleared just before the start so that a finish flag left from an earlier call
                // cannot end the wait early.
                this.isAnyServiceFinished = false;

                if(this.driver.AnyServiceStart(bytes) == false)
                {
                    throw new ExecuteServiceException("SetCommunicationSettingsViaCom");
                }

                while( (this.isAnyServiceFinished == false) &&
                    (this.isFatalComError == false) )
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                this.CheckFatalComError();

                if(this.isAnyServiceSuccessfull == false)
                {
                    throw new ExecuteServiceException("SetCommunicationSettingsViaCom");
                }
            }
            finally
            {
                // Runs on every exit once the try has begun, including failed connects and parse
                // errors. It releases isActiveCommunication so the next call is accepted.
                if(this.driver != null)
                {
                    this.driver.Disconnect();
                }

                this.isActiveCommunication = false;
            }
        }
        #endregion
        #endregion

        #region private callbacks
        private void OnFatalComError(object sender)
        {
            this.isFatalComError = true;
        }

        private void OnAnyServiceFinished(object sender, bool success, Errors error, byte[] receivedData)
        {
            // The error code and the received bytes are ignored; only the success flag is passed
            // on to the waiting method.
            this.isAnyServiceSuccessfull = success;
            this.isAnyServiceFinished    = true;
        }

        private void OnConnectStartFinished(object sender, bool success, ConnectErrors error)
        {
            this.isConnectedFinishedSuccessfull = success;
            this.isConnectedFinished            = true;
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
        /// Unsubscribes the three callbacks once. Removing a new delegate with the same target and
        /// method removes the one added in the constructor. The driver itself is neither
        /// disconnected nor deinitialized here.
        /// </summary>
        public void Dispose()
        {
            if(this.isDisposed == false)
            {
                this.isDisposed = true;

                this.driver.FatalComErrorEvent          -= new FatalComErrorHandler(   this.OnFatalComError );
                this.driver.AnyServiceFinishedEvent     -= new AnyServiceHandler(      this.OnAnyServiceFinished );
                this.driver.ConnectStartFinishedEvent   -= new ConnectStartHandler(    this.OnConnectStartFinished );
            }
        }
    }
}
