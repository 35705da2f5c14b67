/*
 * Holds one key-value entry of company information, with its entry number and the number and time
 * of its last modification.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class CompanyInformation
    {
        public int InfoNo { get; set; }
        public int ModUserNo { get; set; }
        public DateTime ModDate { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
