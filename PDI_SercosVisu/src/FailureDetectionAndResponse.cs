/*
 * Fills in communication failure counters on device objects from a parsed XML tree of object
 * parameters. GetDevicesWithFailureStates reads the phase once through GetPhase. Only when the
 * phase is 4 does it ask GetErrorCountersInPhase4 for each device's counters, looked up by the
 * device's logical address. Both helpers log exceptions and return -1 or null rather than
 * throwing.
 */
using System;
using System.Collections;
using System.Xml;
using Logger = Evberen.Utility.Logger;


namespace PDI_SercosVisu.SercosVisu
{
    //Behandelt die Zustände in der Devicemap die 
    //gesetzt werden können während der Failure Detection Phase


    public class FailureDetectionAndResponse
    {
        /// <summary>
        /// XML tree of obj elements with par children; every lookup in this class queries it by
        /// XPath.
        /// </summary>
        private XmlNode objectPar;
        private XmlNode sercosConfig;

        public FailureDetectionAndResponse(XmlNode objectPar, XmlNode sercosConfig)
        {
            this.objectPar = objectPar;
            this.sercosConfig = sercosConfig;
        }



        //Prüft das die Zustände welche in der FailureDetectionviews zu sehen sind
        public ArrayList GetDevicesWithFailureStates(ArrayList devices)
        {
            int phase = 0;

            // Read once before the loop, so every device is judged against the same phase; -1
            // means the phase could not be read, and then no device is touched.
            phase = GetPhase();

            foreach (Device d in devices)
            {
                //Prüft Device auf Communication Failure Counter nur wenn Phase == 4
                if (phase == 4)
                {
                    Hashtable errorCounters = GetErrorCountersInPhase4(d.LogAdrString);
                    if (errorCounters != null)
                    {
                        // A counter missing from the table is set to 0, so a value left over from
                        // an earlier call is overwritten rather than kept.
                        d.PLC_RDIST_Counter = (errorCounters.ContainsKey("RDISTCounter")) ? (int)errorCounters["RDISTCounter"] : 0;
                        d.PLC_RERR_Counter = (errorCounters.ContainsKey("RERRCounter")) ? (int)errorCounters["RERRCounter"] : 0;
                        d.PLC_FIBBR_Counter = (errorCounters.ContainsKey("FIBBRCounter")) ? (int)errorCounters["FIBBRCounter"] : 0;
                        d.PLC_MST_Late_Counter = (errorCounters.ContainsKey("MSTLateCounter")) ? (int)errorCounters["MSTLateCounter"] : 0;
                        d.PLC_MST_Early_Counter = (errorCounters.ContainsKey("MSTEarlyCounter")) ? (int)errorCounters["MSTEarlyCounter"] : 0;

                    }
                    else
                    {
                        // Null means the lookup threw, and the device keeps whatever counter
                        // values it already had.
                        Logger.ErrorLog.WriteError("ErrorCounter zu Device " + d.DeviceName + " Log. Adresse: 0x" + d.LogAdrString + " nicht gefunden");
                    }
                }

            }
            // The same list instance is returned, with its devices changed in place.
            return devices;
        }




        /// <summary>
        /// Liest den aktuellen Zustand der Phase an PLC aus
        /// </summary>
        private int GetPhase()
        {
            int phase = -1;

            try
            {
                XmlNodeList nl;
                // Exactly one Phase par under the obj named RTB is required; zero or several
                // matches yield -1.
                nl = objectPar.SelectNodes("//obj[@name='RTB']/par[@pid='Phase']");
                if (nl.Count == 1)
                {
                    // A missing value attribute or non-numeric text throws, is caught below, and
                    // also yields -1.
                    phase = Convert.ToInt32(nl[0].Attributes["value"].Value);
                }
                else
                {
                    return -1;
                }
            }
            catch (XmlException xe)
            {
                Logger.ErrorLog.WriteError(xe);
                return -1;
            }
            catch (Exception e)
            {
                Logger.ErrorLog.WriteError(e);
                return -1;
            }
            return phase;
        }


        private Hashtable GetErrorCountersInPhase4(string logAdr)
        {
            Hashtable errorCounter = new Hashtable();

            // These names serve both as the pid values in the XPath and as the table keys read by
            // GetDevicesWithFailureStates.
            string[] errorCounters = { "RDISTCounter", "RERRCounter", "FIBBRCounter", "MSTLateCounter", "MSTEarlyCounter" };

            try
            {
                foreach (string c in errorCounters)
                {
                    // logAdr is inserted into the id filter exactly as given.
                    XmlNodeList nl = objectPar.SelectNodes("//obj[@id='" + logAdr + "']/par[@pid='" + c + "']");
                    // A counter not found exactly once is left out of the table instead of being
                    // added as 0.
                    if (nl.Count == 1)
                    {
                        errorCounter.Add(c, Convert.ToInt32(nl[0].Attributes["value"].Value));
                    }
                }
            }
            catch (XmlException xe)
            {
                Logger.ErrorLog.WriteError(xe);
                // Any failure discards the counters already collected and returns null.
                return null;
            }
            catch (Exception e)
            {
                Logger.ErrorLog.WriteError(e);
                return null;
            }
            return errorCounter;
        }
    }
}
