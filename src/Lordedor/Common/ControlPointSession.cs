/*
 * Serializable control-point session: user ID, session key, and flags for the first login of the
 * day and for session validity.
 */
using System;

namespace Lordedor.Common
{
    [Serializable]
    public class ControlPointSession
    {
        public ControlPointSession() { }

        public int UserID { get; set; }
        public string SessionKey { get; set; }
        public bool FirstTimeInDay { get; set; }
        public bool ValidSession { get; set; }
    }
}
