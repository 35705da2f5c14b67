/*
 * Links a department, by number and name, to a holiday group number, with the last modifying user
 * and time.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class HolidayGroupOfDepartment
    {
        public int DepartNo { get; set; }
        public int ModUserNo { get; set; }
        public DateTime ModDate { get; set; }
        public int GroupNo { get; set; }
        public string DepartName { get; set; }

    }
}
