#region

using System;
using System.Runtime.Serialization;

#endregion

namespace Vision.MAPI.CSharp.Client
{
    /// <summary>
    ///     Exception class for exceptions that are thrown by the CSCMapi wrapper
    ///     class.
    /// </summary>
    public class CSCMAPIExceptions : Exception
    {
        #region C'tor

        /// <summary>
        ///     Inits the message of the exception.
        /// </summary>
        /// <param name="message">
        ///     The message.
        /// </param>
        internal CSCMAPIExceptions(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Inits the message and the inner exception.
        /// </summary>
        /// <param name="message">
        ///     The message.
        /// </param>
        /// <param name="innerException">
        ///     The inner exception.
        /// </param>
        internal CSCMAPIExceptions(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="CSCMAPIExceptions"/> class.
        /// </summary>
        /// <param name="info">
        ///     The <see cref="SerializationInfo"/> that holds the serialized object data
        ///     about the exception being thrown.
        /// </param>
        /// <param name="context">
        ///     The <see cref="StreamingContext"/> that contains contextual information about
        ///     the source or destination.
        /// </param>
        internal CSCMAPIExceptions(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        #endregion
    }
}
