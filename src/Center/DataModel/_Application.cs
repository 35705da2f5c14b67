/*
 * One application's settings: number, project code, sort order, status, and an Option value typed
 * dynamic, whose members are resolved only at run time.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class _Application
    {
        public int ApplicationNo { get; set; }
        public string ProjectCode { get; set; }
        public int SortNo { get; set; }
        public int Status { get; set; }
        public dynamic Option { get; set; }




        public _Application() { }
    }
}
