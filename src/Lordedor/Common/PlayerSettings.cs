/*
 * Serializable setup for one player, linking an actor and user to a car ID.
 */
using System;

namespace Lordedor.Common
{
    [Serializable]
    public class PlayerSettings
    {
        public PlayerSettings() { }
        public int ActorID { get; set; }
        public int UserID { get; set; }
        public int CarID { get; set; }
    }
}
