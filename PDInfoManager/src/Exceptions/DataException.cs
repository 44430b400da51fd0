using System;

namespace PDInfoManager.Exceptions
{
    /// <summary>
    /// Exception connected to the Data object of the main window
    /// </summary>
    public class DataException : UnknownErrorException
    {
        /// <summary>
        /// All three constructors pass straight to UnknownErrorException, which copies the
        /// parameter array so that later changes by the caller do not reach it.
        /// </summary>
        public DataException(params Object[] parameters)
            : base(parameters)
        {
        }
        public DataException(String message, params Object[] parameters)
            : base(message, parameters)
        {
        }
        public DataException(String message, Exception innerException, params Object[] parameters)
            : base(message, innerException, parameters)
        {
        }
    }
}
