/*
 * Serializable result of a room registration; ControlPointManager reads its Room to connect to
 * Photon.
 */
using System;

namespace Lordedor.Common
{
    [Serializable]
    public class GamePointInfo
    {
        public GamePointInfo() { }

        public LordedorRoom Room { get; set; }
        public int GamePointActorID { get; set; }
        public string RoomCode { get; set; }
    }
}
