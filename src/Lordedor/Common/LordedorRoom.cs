using System;

namespace Lordedor.Common
{
    /// <summary>
    /// Record deserialized through LordedorBinder; its namespace must stay "Lordedor.Common" to be
    /// bound.
    /// </summary>
    [Serializable]
    public class LordedorRoom
    {
        public LordedorRoom()
        {
        }

        public int RoomID { get; set; }
        public String Address { get; set; }
        public int Port { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool Locked { get; set; }
    }
}
