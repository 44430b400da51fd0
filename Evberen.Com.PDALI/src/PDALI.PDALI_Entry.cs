/*
 * Wraps the native runtime's initialize and terminate calls so that callers get an int status
 * instead of an exception. The status is the call's own return value, or 0 when the call throws.
 */
using System;

namespace Evberen.Com.PDALI
{
    public class PDALI_Entry
    {
        public static int minitialize()
        {
            int ret = 1;

            try
            {
                ret = Module.__crt_dll_initialize();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Unlike minitialize, an exception thrown while logging is caught as well, so the catch
        /// path itself cannot throw.
        /// </summary>
        public static int mterminate()
        {
            int ret = 1;

            try
            {
                ret = Module.__crt_dll_terminate();
            }
            catch (Exception ex)
            {
                try
                {
                    Console.WriteLine(ex.Message);
                }
                // This can happen if the error stream is closed. It is most important to
                // update ret.
                catch (Exception)
                {
                    
                }

                ret = 0;
            }

            return ret;
        }
    }
}
