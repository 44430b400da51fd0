/*
 * An exception that carries an optional array of extra objects beside its message; constructors
 * copy that array, and CountParameters and GetParameter read it back.
 */
using System;
namespace PDInfoManager.Exceptions
{
    public class UnknownErrorException : Exception
    {

        #region parameters

        protected Object[] parameters = null;

        #endregion


        #region constructors

        public UnknownErrorException(params Object[] parameters) : base()
        {
            CopyParameters(parameters);
        }

        public UnknownErrorException(String message, params Object[] parameters) : base(message)
        {
            CopyParameters(parameters);
        }

        public UnknownErrorException(String message, Exception innerException, params Object[] parameter) : base(message, innerException)
        {
            CopyParameters(parameter);
        }

        /// <summary>
        /// Takes only the parameters from src; its message and inner exception are not carried
        /// over.
        /// </summary>
        public UnknownErrorException(UnknownErrorException src)
        {
            CopyParameters(src.parameters);
        }

        #endregion


        #region protected

        /// <summary>
        /// A new array holds the same elements, so later changes to the caller's array don't show
        /// here; a null array leaves parameters null.
        /// </summary>
        private void CopyParameters(Object[] parameters)
        {
            if (parameters != null)
            {
                this.parameters = new Object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    this.parameters[i] = parameters[i];
                }
            }
        }

        #endregion

        #region access functions

        public virtual int CountParameters
        {
            get
            {
                if (parameters != null)
                    return parameters.Length;
                else
                    return 0;
            }

        }

        /// <summary>
        /// A null array or an index out of range yields null, as does a stored null.
        /// </summary>
        public virtual Object GetParameter(int index)
        {
            try
            {
                return parameters[index];
            }
            catch (Exception)
            {
            }
            return null;

        }

        #endregion
    }
}
