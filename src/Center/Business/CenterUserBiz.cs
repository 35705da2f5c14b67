/*
 * Maps user rows from UserDac into User objects and passes inserts and deletes straight through.
 * One UserDac is created per CenterUserBiz instance and reused by all of its calls.
 */
using System.Data;

using WelmeVex.Platform.Common;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Center.DataAccess;

namespace WelmeVex.Platform.Center.Business
{
    public class CenterUserBiz : BaseBiz
    {
        private UserDac cUserDac;

        public CenterUserBiz()
        {
            cUserDac = new UserDac();
        }

        /// <summary>
        /// 사용자번호로 사용자를 조회한다.
        /// </summary>
        /// <param name="userNo">사용자번호</param>
        /// <returns>null(실패), !null(사용자 정보)</returns>
       public User GetUser(int userNo)
        {
            // Lookup by number passes an empty ID, and the string overload passes 0 as the number,
            // so each call gives the data layer a single key.
            DataRow data = cUserDac.GetUser(userNo, "");

            if (data == null)
            {
                return null;
            }

            // The direct casts require every listed column to be non-null and of the cast type;
            // for example, a DBNull in Phone throws InvalidCastException.
            return new User((int)data["UserNo"],
                (string)data["UserID"],
                (string)data["Password"],
                (string)data["FirstName"],
                (string)data["LastName"],
                (string)data["Email"],
                (string)data["Phone"],
                (string)data["CompanyNos"],
                (bool)data["Enabled"]);
        }


       /// <summary>
       /// 사용자ID로 사용자를 조회한다.
       /// </summary>
       /// <param name="userID">사용자ID</param>
       /// <returns>null(실패), !null(사용자 정보)</returns>
       public User GetUser(string userID)
       {
           DataRow data = cUserDac.GetUser(0, userID);

           if (data == null)
           {
               return null;
           }

           return new User((int)data["UserNo"],
               (string)data["UserID"],
               (string)data["Password"],
               (string)data["FirstName"],
               (string)data["LastName"],
               (string)data["Email"],
               (string)data["Phone"],
               (string)data["CompanyNos"],
               (bool)data["Enabled"]);
       }


       /// <summary>
       /// 사용자를 추가한다.
       /// </summary>
       /// <param name="user">사용자</param>
       /// <returns>추가된 사용자번호</returns>
       public int InsertUser(User user)
       {
           // CompanyNos and Enabled from the User are not sent. The password is passed as given
           // with no hashing in this class, and the data layer's int is returned.
           return cUserDac.InsertUser(user.UserID, user.Password,  user.FirstName, user.LastName, user.Email, user.Phone);
       }

       /// <summary>
       /// 사용자를 삭제한다.
       /// </summary>
       /// <param name="userNo">사용자번호</param>
       /// <returns>성공여부(true/false)</returns>
       public bool DeleteUser(int userNo)
       {
           return cUserDac.DeleteUser(userNo);
       }
    }
}
