using System;

namespace Lordedor.Common
{
    /// <summary>
    /// Binary-serialized record; keep it in "Lordedor.Common" so the binder resolves it.
    /// </summary>
    [Serializable] 
    public class Racetrack
    {
	 	public Racetrack() {
            
		}

        public virtual int RacetrackID { get; set; }
        public virtual string Name { get; set; }
        public virtual int CashRequired { get; set; }
        public virtual int LevelRequired { get; set; }
        public virtual int Fee { get; set; }
    }
}
