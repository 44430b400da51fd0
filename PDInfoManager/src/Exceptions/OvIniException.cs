/*
 * Adds nothing to UnknownErrorException; each constructor passes message, inner exception and
 * extra parameters through unchanged, and the base keeps a copy of those parameters.
 */
using System;
using System.Windows.Forms;

namespace PDInfoManager.Exceptions
{
    /// <summary>
    /// Exceptions connexted with the configuration files
    /// </summary>
    public class OvIniException : UnknownErrorException
    {
        public OvIniException(params Object[] parameters)
            : base(parameters)
        {
        }
        public OvIniException(String message, params Object[] parameters)
            : base(message, parameters)
        {
        }
        public OvIniException(String message, Exception innerException, params Object[] parameters)
            : base(message, innerException, parameters)
        {
        }
    }
}
