/*
 * Holds a one-time number for a user and device together with its expiry. All values are set in a
 * constructor and are read-only afterwards, so a changed expiry needs a new instance.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class OTPNumber
    {
        public int UserNo { get; private set; }
        public long DeviceNo { get; private set; }
        public string Number { get; private set; }
        public DateTime ExpirationTime { get; private set; }

        public OTPNumber(int userNo, long deviceNo, string number, DateTime expirationTime)
        {
            UserNo = userNo;
            DeviceNo = deviceNo;
            Number = number;
            ExpirationTime = expirationTime;
        }

        /// <summary>
        /// With this constructor Number stays null; only the user, device and expiry are set.
        /// </summary>
        public OTPNumber(int userNo, long deviceNo, DateTime expirationTime)
        {
            UserNo = userNo;
            DeviceNo = deviceNo;
            ExpirationTime = expirationTime;
        }
    }
}
