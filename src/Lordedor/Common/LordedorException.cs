/*
 * Exception tagged with an ErrorCodes value. CheckErrors creates it from service result codes, and
 * ControlPointManager chooses its dialog by ErrorCode. ToString puts the code's number and name
 * before the standard exception text.
 */
using System;

namespace Lordedor.Common
{
    public class LordedorException : Exception
    {
        private LordedorException.ErrorCodes _errorCode;
        /// <summary>
        /// With this constructor, Message keeps the default Exception text.
        /// </summary>
        public LordedorException(LordedorException.ErrorCodes errorCode)
        {
            _errorCode = errorCode;
        }
        public LordedorException(LordedorException.ErrorCodes errorCode, string sMessage) : base(sMessage) {
            _errorCode = errorCode;
        }
        public LordedorException(LordedorException.ErrorCodes errorCode, string sMessage, System.Exception eInnerException) : base(sMessage, eInnerException) {
            _errorCode = errorCode;
        }
        public LordedorException.ErrorCodes ErrorCode {
            get {
                return _errorCode;
            }
        }
        /// <summary>
        /// The enum's position: AuthenticationError is 0 and Unknown is 8, so reordering the enum
        /// changes these numbers.
        /// </summary>
        public int ErrorCodeNumber {
            get {
                return (int)_errorCode;
            }
        }
        public string ErrorCodeMessage {
            get {
                return _errorCode.ToString();
            }
        }

        /// <summary>
        /// For example, InvalidOperationError gives "ErrorCode: 7-InvalidOperationError. " followed
        /// by the base exception text.
        /// </summary>
        public override string ToString()
        {
            string sException = base.ToString();

            return ("ErrorCode: " + ErrorCodeNumber + "-" + ErrorCodeMessage + ". " + sException);
        }

        public enum ErrorCodes
        {
            AuthenticationError, 
            AuthorizationError,
            FacebookTokenExpired,
            RoomError,
            GameError,
            TransactionError,
		    SerializationError,
            InvalidOperationError,
            Unknown
        }
    }
}
