using System;

namespace Lordedor.Common
{
    /// <summary>
    /// Binary-serialized record; keep it in "Lordedor.Common" so the binder resolves it.
    /// </summary>
    [Serializable]
    public class TransactionResult
    {
        public TransactionResult()
        {
        }

        public int UserID { get; set; }

        public int TransactionID { get; set; }

        public bool Cancelled { get; set; }

        public String ErrorMessage { get; set; }

        public int Amount { get; set; }
    }
}
