/*
 * Plain carrier tying a user and name to a group number, along with who last changed it and when.
 * Every property is freely settable.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class HolidayGroupOfUser
    {
        public int UserNo { get; set; }
        public int ModUserNo { get; set; }
        public DateTime ModDate { get; set; }
        public int GroupNo { get; set; }
        public string UserName { get; set; }

        public HolidayGroupOfUser() { }
    }
}
