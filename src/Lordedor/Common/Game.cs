/*
 * Serializable description of one game: its IDs, the room it runs in, and its start and stop
 * times.
 */
using System;

namespace Lordedor.Common
{
    [Serializable]
    public class Game
    {
        public Game() { }

        public int GameID { get; set; }
        public int RacetrackID { get; set; }
        public LordedorRoom Room { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime StopTime { get; set; }
    }
}
