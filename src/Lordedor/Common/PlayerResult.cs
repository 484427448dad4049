/*
 * Serializable result for one player: actor and user IDs, a 16-bit rank and a race time.
 */
using System;

namespace Lordedor.Common
{
    [Serializable]
    public class PlayerResult
    {
        public PlayerResult() { }
        public int ActorID { get; set; }
        public int UserID { get; set; }
        public Int16 Rank { get; set; }
        public int RaceTime { get; set; }

    }
}
