/*
 * Holds a titled holiday group, identified by GroupNo, with the user number and time of its last
 * change.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class HolidayGroup
    {
        public int GroupNo { get; set; }
        public int ModUserNo { get; set; }
        public DateTime ModDate { get; set; }
        public string Title { get; set; }
    }
}
