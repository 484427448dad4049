/*
 * Carries the outcome of a CpApi request to its completion handler: Cancelled marks a failure,
 * Error holds the cause and UserState the payload. CheckErrors turns a negative service result
 * code into a LordedorException and sets Cancelled. ControlPointManager then picks its dialog from
 * that code.
 */
using System;

namespace Lordedor.Common
{
    public class AsyncCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// A default instance reports success with no error and no payload.
        /// </summary>
        public AsyncCompletedEventArgs()
        {
            Cancelled = false;
        }

        public AsyncCompletedEventArgs(Exception error, bool cancelled, object userState)
        {
            Cancelled = cancelled;
            Error = error;
            UserState = userState;
        }

        public bool Cancelled { get; set; }
        public Exception Error { get; set; }
        public object UserState { get; set; }


        /// <summary>
        /// Changes the given instance in place; an ID of zero or more leaves it untouched. For
        /// example, -3 sets InvalidOperationError and Cancelled true, which the room handler shows
        /// as "Invalid Code"; -1 becomes AuthenticationError, shown as an expired session.
        /// </summary>
        public static void CheckErrors(ref AsyncCompletedEventArgs asyncCompletedEventArgs, int pErrorID)
        {
            if (pErrorID < 0)
            {
                switch (pErrorID)
                {
                    case -1:
                        asyncCompletedEventArgs.Error = new LordedorException(LordedorException.ErrorCodes.AuthenticationError);
                        asyncCompletedEventArgs.Cancelled = true;
                        break;
                    case -2:
                        asyncCompletedEventArgs.Error = new LordedorException(LordedorException.ErrorCodes.InvalidOperationError);
                        asyncCompletedEventArgs.Cancelled = true;
                        break;
                    case -3:
                        asyncCompletedEventArgs.Error = new LordedorException(LordedorException.ErrorCodes.InvalidOperationError);
                        asyncCompletedEventArgs.Cancelled = true;
                        break;
                    case -4:
                        asyncCompletedEventArgs.Error = new LordedorException(LordedorException.ErrorCodes.AuthorizationError);
                        asyncCompletedEventArgs.Cancelled = true;
                        break;
                    case -100:
                        asyncCompletedEventArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown);
                        asyncCompletedEventArgs.Cancelled = true;
                        break;
                    // An unlisted negative ID, such as -5, clears Cancelled but keeps any Error
                    // already set.
                    default:
                        asyncCompletedEventArgs.Cancelled = false;
                        break;
                }
            }
        }

    }
}
