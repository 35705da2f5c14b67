/*
 * Holds one holiday entry in a holiday group: its type number, its date kept as a string, Lunar
 * and Substitution values kept as strings, a title, a description, and the last modifier and time.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class Holiday
    {
        public int HolidayNo { get; set; }
        public int ModUserNo { get; set; }
        public DateTime ModDate { get; set; }
        public int GroupNo { get; set; }
        public int HolidayType { get; set; }
        public string HolidayDate { get; set; }
        public string Lunar { get; set; }
        public string Substitution { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
