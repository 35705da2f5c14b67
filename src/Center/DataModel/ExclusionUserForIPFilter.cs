/*
 * Describes one exclusion entry that names either a single user or a whole department, with a
 * start and end date, an allow flag and a sort order. It also carries Korean and English user and
 * department names for display. The two display properties choose between these names by UserNo
 * alone, so an entry whose user number is 0 stands for its department.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    /// <summary>
    /// 로그인실패수 정책 제외 사용자 클래스 입니다.
    /// </summary>
    public class ExclusionUserForIPFilter
    {
        //로그인실패수 예외 번호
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
                // UserNo 0 marks a department-wide entry. For example, UserNo 0 with DepartName
                // set returns the department name, even if UserName also holds text.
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
                // Uses the same rule for the English names: UserNo 0 returns DepartName_EN, and
                // any other number returns UserName_EN.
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
