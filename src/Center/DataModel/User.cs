/*
 * Holds a user's account fields, a list of company numbers and an enabled flag, filled by one of
 * two constructors.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace WelmeVex.Platform.Center.DataModel
{
    public class User
    {
        public int UserNo { get; set; }
        public string UserID { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public List<int> CompanyNos { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// companyNos must be JSON array text of integers. For example, "[3,7]" gives CompanyNos
        /// [3, 7] and "[]" gives an empty list. Each element is cast to int through the dynamic
        /// JSON token.
        /// </summary>
        public User(int userNo, string userID, string password, string firstName, string lastName, string email, string phone, string companyNos, bool enabled)
        {
            UserNo = userNo; UserID = userID; Password = password; FirstName = firstName; LastName = lastName; Email = email; Phone = phone;
            List<int> CompanyNosList = new List<int>();
            dynamic companys = JsonConvert.DeserializeObject(companyNos);
            foreach (var company in companys)
            {
                int number = (int)company;
                CompanyNosList.Add(number);
            }
            CompanyNos = new List<int>(CompanyNosList);
            Enabled = enabled;
        }
        /// <summary>
        /// This form leaves UserNo at 0, Enabled false and CompanyNos null, so code reading
        /// CompanyNos must allow for null.
        /// </summary>
        public User(string userID, string password, string firstName, string lastName, string email, string phone)
        {
            UserID = userID; Password = password; FirstName = firstName; LastName = lastName; Email = email; Phone = phone;
        }
    }
}
