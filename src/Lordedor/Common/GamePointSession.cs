/*
 * Serializable game-point session with the same fields as ControlPointSession: user ID, session
 * key and two flags.
 */
using System;

namespace Lordedor.Common
{
    [Serializable]
    public class GamePointSession
    {
        public GamePointSession() { }
        
        public int UserID { get; set; }
        public string SessionKey { get; set; }
        public bool FirstTimeInDay { get; set; }
        public bool ValidSession { get; set; }
    }
}
