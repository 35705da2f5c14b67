/*
 * Describes one OTP exclusion entry covering a single user or a whole department, with a start and
 * end date, an allow flag, a sort order, and Korean and English names. Which name is shown depends
 * only on whether UserNo is 0.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class ExclusionUserForOTP
    {
        //OTP 예외 번호
        public Int64 ExclusionNo { get; set; }
        //사용자 번호
        public Int32 UserNo { get; set; }
        //부서 번호
        public Int32 DepartNo { get; set; }
        //시작일
        public DateTime StartDate { get; set; }
        //종료일
        public DateTime EndDate { get; set; }
        //사용여부
        public bool Allow { get; set; }
        //순서
        public Int32 SortNo { get; set; }
        //사용자이름
        public string UserName { get; set; }
        //사용자이름(영문)
        public string UserName_EN { get; set; }
        //부서이름
        public string DepartName { get; set; }
        //부서이름(영문)
        public string DepartName_EN { get; set; }
        //표시될 이름
        public string UserAndDepartName
        {
            get
            {
                // A UserNo of 0 means the entry covers a department, so the department name is
                // shown. Any other number shows the user's name, even when DepartName is filled.
                if (UserNo == 0)
                {
                    return DepartName;
                }
                else
                {
                    return UserName;
                }
            }
        }
        //표시될 이름(영문)
        public string UserAndDepartName_EN
        {
            get
            {
                // Uses the same rule for English: UserNo 0 returns DepartName_EN, and any other
                // value returns UserName_EN.
                if (UserNo == 0)
                {
                    return DepartName_EN;
                }
                else
                {
                    return UserName_EN;
                }
            }
        }
    }
}
