/*
 * Pairs a user ID with a key string and its long key number, all settable.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class PasswordRecoveryKey
    {
        public long KeyNo { get; set; }
        public string UserID { get; set; }
        public string Key { get; set; }

        public PasswordRecoveryKey() { }
    }
}
