/*
 * Serializable record of a user's registration in a room, linking the room, actor and user IDs
 * with a Registered flag.
 */
using System;

namespace Lordedor.Common
{
    [Serializable]
    public class ControlPointInfo
    {
        public ControlPointInfo() { }

        public int RoomID { get; set; }
        public int ActorID { get; set; }
        public int UserID { get; set; }
        public bool Registered { get; set; }
    }
}
