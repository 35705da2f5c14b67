using System;
using System.Collections.Generic;
using System.Web;

namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// HttpMobilePostApiJsonOrganization 입니다.
    /// </summary>
    public class HttpMobilePostApiJsonOrganization
    {
        /// <summary>
        /// 명칭을 가져오거나 설정합니다.
        /// </summary>
        public string Name_Default { get; set; }
        /// <summary>
        /// 명칭(영문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_EN { get; set; }
        /// <summary>
        /// 명칭(중문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_CH { get; set; }
        /// <summary>
        /// 명칭(일문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_JP { get; set; }
        /// <summary>
        /// 명칭(베트남)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_VN { get; set; }/// <summary>
        /// 메일주소을 가져오거나 설정합니다.
        /// </summary>
        public string MailAddress { get; set; }/// <summary>
        /// 성별을 가져오거나 설정합니다.
        /// </summary>
        public int Sex { get; set; }/// <summary>
        /// 핸드폰을 가져오거나 설정합니다.
        /// </summary>
        public string CellPhone { get; set; }/// <summary>
        /// 회사 전화번호을 가져오거나 설정합니다.
        /// </summary>
        public string CompanyPhone { get; set; }/// <summary>
        /// 내선번호을 가져오거나 설정합니다.
        /// </summary>
        public string ExtensionNumber { get; set; }/// <summary>
        /// 생일을 가져오거나 설정합니다.
        /// </summary>
        public string BirthDate { get; set; }/// <summary>
        /// 입사일을 가져오거나 설정합니다.
        /// </summary>
        public string EntranceDate { get; set; }/// <summary>
        /// 새로운 비밀번호를 가져오거나 설정합니다.
        /// </summary>
        public string NewPassword { get; set; }
        /// <summary>
        /// 원본포함여부을 가져오거나 설정합니다.
        /// </summary>
        public bool OriginaContains { get; set; }
        /// <summary>
        /// These mirror the common group fields. ListOfUsers here holds strings, while
        /// CommonGroup.ListOfUsers holds ints, so values must be converted when mapping between the
        /// two.
        /// </summary>
        public long GroupNo { get; set; }
        public string Name { get; set; }
        public List<String> ListOfUsers { get; set; }
        /// <summary>
        /// This is a separate string property from ListOfUsers, and nothing in this class keeps the
        /// two in step.
        /// </summary>
        public string listOfdfUsers { get; set; }
    }
}
