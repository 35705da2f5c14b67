/*
 * Pairs a sequence of users with a sequence of department memberships in one object.
 */
using System.Collections.Generic;

namespace WelmeVex.Platform.Organization.DataModel
{
    public class User_BelongToDepartment
    {
        public IEnumerable<User> IEUser { get; set; }
        public IEnumerable<BelongToDepartment> IEBelongToDepartment { get; set; }
    }
}
