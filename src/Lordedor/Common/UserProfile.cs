using System;

namespace Lordedor.Common
{
    /// <summary>
    /// Returned by GetUserProfile, and bound only while it stays in "Lordedor.Common".
    /// </summary>
    [Serializable] 
    public class UserProfile
    {
        public UserProfile() { }


        public int UserID { get; set; }
        public string Nickname { get; set; }
        public int LevelID { get; set; }
        public int Score { get; set; }
        public int Cash { get; set; }
    }
}
