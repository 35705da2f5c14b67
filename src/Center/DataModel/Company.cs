/*
 * Holds a company record: its number, the registering user, the creation time, a connection
 * string, a name, a domain, and a numeric state with a separate title string.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class Company
    {
        public int CompanyNo { get; set; }
        public int RegUserNo { get; set; }
        public DateTime CreationDate { get; set; }

        public string ConnectionString { get; set; }

        public string Name { get; set; }

        public string Domain { get; set; }

        public int State { get; set; }

        public string StateTitle { get; set; }

        /// <summary>
        /// Maps the same numbers that CompanyState defines to a short title. 0 gives an empty
        /// string, and 1 to 3 give Running, Stopped and Waiting. Any other number falls through to
        /// Unknown, so 2 gives Stopped and 7 gives Unknown.
        /// </summary>
        string GetCompanyStateTitle(int state)
        {
            switch (state)
            {
                case 0: return "";
                case 1: return "Running";
                case 2: return "Stopped";
                case 3: return "Waiting";
            }

            return "Unknown";
        }
    }
}
