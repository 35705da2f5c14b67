using System.Collections.Generic;

namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 사용자와 주소록을 묶은 Model 입니다.
    /// </summary>
    public class ListOfUsersAndContacts
    {
        /// <summary>
        /// 사용자목록을 가져오거나 설정합니다.
        /// </summary>
        public List<User> Users { get; set; }
        /// <summary>
        /// 주소록목록을 가져오거나 설정합니다.
        /// </summary>
        public List<SimpleContact> Contacts { get; set; }
    }
}
