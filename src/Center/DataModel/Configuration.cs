/*
 * Holds one configuration key-value entry, with its number and the user number and time of its
 * last change.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class Configuration
    {
        public Int32 ConfigNo { get; set; }
        public int ModUserNo { get; set; }
        public DateTime ModDate { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
