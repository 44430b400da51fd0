using System;
using System.Runtime.Serialization;

namespace Evberen.Utility.Exceptions
{
    /// <summary>
    /// 版本号格式错误的异常
    /// </summary>
    [Serializable()]
    public class WrongVersionFormatException : EvberenApplicationException
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public WrongVersionFormatException()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public WrongVersionFormatException(string message)
            :
            base(message)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public WrongVersionFormatException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        protected WrongVersionFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// 创建一个版本号格式错误的异常实例
        /// </summary>
        public static WrongVersionFormatException NewWrongVersionFormatException()
        {
            // The resource is looked up under EvberenApplicationException, not this type, so the
            // err_WrongVersionFormat key must be in the base exception's resources.
            String strMsg = MultiLanguage.MultiLanguageManager.Instance.GetResourceString(typeof(EvberenApplicationException), "err_WrongVersionFormat");
            // The localized text becomes the message and no inner exception is attached; wrap a
            // parse failure with the two-argument constructor instead.
            return new WrongVersionFormatException(strMsg);
        }
    }
}
