/*
 * One stored record: a long number, the user, a Type code, the Messages text and a date, all
 * settable.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class OpenAI
    {
        public long No { get; set; }
        public int UserNo { get; set; }
        public int Type { get; set; }
        public string Messages { get; set; }
        public DateTime Date { get; set; }
    }
}
