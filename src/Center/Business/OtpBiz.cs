using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;

using Microsoft.AspNetCore.Mvc.Rendering;


namespace WelmeVex.Platform.Center.Business
{
    /// <summary>
    /// 2차 인증(OTP) 시스템 Business-Logic Layer입니다.
    /// </summary>
    public class OtpBiz : BaseBiz
    {
        /// <summary>
        /// One data-access object per instance.
        /// </summary>
        private OtpDac cOtpDac = new OtpDac();

        /// <summary>
        /// 2차 인증(OTP) 적용 제외 유저를 입력합니다.
        /// </summary>
        public int InsertExclusionUsersForOTP(ExclusionUserForOTP exclusionuserforotp)
        {
            // Fields are passed on unchanged, the date range and Allow flag included; the returned
            // int comes straight from the data layer.
            return cOtpDac.InsertExclusionUsersForOTP(exclusionuserforotp.UserNo, exclusionuserforotp.DepartNo, exclusionuserforotp.StartDate, exclusionuserforotp.EndDate, exclusionuserforotp.Allow, exclusionuserforotp.SortNo);
        }

        /// <summary>
        /// 2차 인증(OTP) 적용 제외 유저를 삭제합니다.
        /// </summary>
        public bool DeleteExclusionUsersForOTP(long exclusionno)
        {
            // Removes one exclusion by its number.
            return cOtpDac.DeleteExclusionUsersForOTP(exclusionno);
        }
    }
}
