/*
 * Serializable setup for a game: racetrack ID, room ID and an array of per-player settings.
 */
using System;

namespace Lordedor.Common
{
    [Serializable]
    public class GameSettings
    {
        public GameSettings() { }

        public int RacetrackID { get; set; }
        public int RoomID { get; set; }
        public PlayerSettings[] PlayersSettings { get; set; }
    }
}
