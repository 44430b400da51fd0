/*
 * Process-wide singleton that hands out communication drivers by name and remembers each one, so
 * DeInit can shut them all down. Instance creates the factory lazily under a lock. Create maps a
 * driver name to a driver object and initializes it. DeInit deinitializes every remembered driver
 * and clears the singleton, so the next Instance access builds a fresh factory.
 */
using System;
using System.Collections;
using Evberen.Com;

namespace Evberen.Com
{
    /// <summary>
    /// Factory for the communication drivers.
    /// </summary>
    public class ComFactory
    {
        // singleton
        private static ComFactory instance = null;

        /// <summary>
        /// Property for Singleton-Instance
        /// </summary>
        public static ComFactory Instance
        {
            get
            {
                // The lock on syncRoot keeps two threads from each creating and initializing their
                // own factory.
                lock(syncRoot)
                {
                    if(instance == null)
                    {
                        instance = new ComFactory();
                        instance.Init();
                    }
                }

                return instance;
            }
        }

        private ArrayList loadedDrivers = new ArrayList();

        /// <summary>
        /// Creates a new instance of ComFactory
        /// </summary>
        private ComFactory()
        {
        }

        ~ComFactory()
        {
            if(instance != null)
            {
                this.DeInit();
            }
        }

        private void Init()
        {
        }

        /// <summary>
        /// Deinitialization of the instance!
        /// make sure to call this function to release the loaded drivers!
        /// </summary>
        public void DeInit()
        {
            foreach(IComDriver driver in this.loadedDrivers)
            {
                driver.DeInit();
            }

            instance = null;

            GC.Collect();
        }

        [CLSCompliant(false)]
        public IComDriver Create(string drivertype)
        {
            IComDriver driver = null;

            // Matching ignores case, so "PDALI" and "pdali" select the same driver. drivertype
            // must not be null, because calling ToLower on null throws NullReferenceException.
            switch(drivertype.ToLower())
            {
                case "pdali":
                {
                    driver = Evberen.Com.PDALI.PDALIDriver.Instance;
                }break;

                default:
                {
                    throw new ArgumentException("DriverType not found", "drivertype");
                }
            }

            driver.Init();

            // Init runs on every Create, but the list stores each driver only once, so DeInit
            // reaches it a single time.
            if(this.loadedDrivers.Contains(driver) == false)
            {
                this.loadedDrivers.Add(driver);
            }

            return driver;
        }

        private static object syncRoot = new object();
    }
}
