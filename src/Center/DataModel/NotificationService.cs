/*
 * Describes a scheduled notification: sender, company and project, recipient users and
 * departments, start and end dates, repeat settings, a State flag and an Execution time. The
 * recipients and RepeatOptions are kept as strings, unlike the numeric sender and company fields.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class NotificationService
    {
        public long NotificationNo { get; set; }
        public int CompanyNo { get; set; }
        public string ProjectCode { get; set; }
        public int Connectionkey { get; set; }
        public int SendUserNo { get; set; }
        public string RecipientUserNo { get; set; }
        public string RecipientDepartNo { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int RepeatType { get; set; }
        public string RepeatOptions { get; set; }
        public bool State { get; set; }
        public DateTime Execution { get; set; }
        public NotificationService() { }
    }
}
