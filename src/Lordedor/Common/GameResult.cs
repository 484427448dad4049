/*
 * Serializable outcome of a game: its ID, its start and stop times, and an array of PlayerResult
 * entries.
 */
using System;

namespace Lordedor.Common
{
    [Serializable]
    public class GameResult
    {
        public GameResult() { }

        public int GameID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime StopTime { get; set; }
        public PlayerResult[] PlayersResult { get; set; }
    }
}
