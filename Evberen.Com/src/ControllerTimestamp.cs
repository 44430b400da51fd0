using System;

namespace Evberen.Com
{
    /// <summary>
    /// This class contains functions relating to the (controller) 
    /// timestamps, returned from the Message-Logger.
    /// </summary>
    public class ControllerTimestamp
    {
        /// <summary>
        /// Controller timestamps count from midnight on 1 January 2000.
        /// </summary>
        static readonly DateTime baseTime = new DateTime(2000, 1, 1, 0, 0, 0);

        /// <summary>
        /// getter for the base-time, that is needed for the timestamps of the Message-Logger.
        /// </summary>
        public static DateTime BaseTime
        {
            get
            {
                return ControllerTimestamp.baseTime;
            }
        }

        /// <summary>
        /// Builds a timestamp. 
        /// Use the BaseTime to build the controller timestamp. 
        /// </summary>
        /// <param name="timestamp">The time from the Message-Logger.</param>
        /// <returns>The controller time.</returns>
        public static DateTime GetTime(long timestamp)
        {
            DateTime time = new DateTime(timestamp);
            return new DateTime(time.Ticks * 10000000 + baseTime.Ticks);
        }

        
    }
}
