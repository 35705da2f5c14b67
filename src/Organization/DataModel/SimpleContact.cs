namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 개인 주소록 항목 Model 입니다.
    /// </summary>
    public class SimpleContact
    {
        /// <summary>
        /// 사용자사번을 가져오거나 설정합니다.
        /// </summary>
        public int UserNo { get; set; }
        /// <summary>
        /// 사용자ID을 가져오거나 설정합니다.
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 주소록등록내역일련번호을 가져오거나 설정합니다.
        /// </summary>
        public int Seq { get; set; }
        /// <summary>
        /// 명칭을 가져오거나 설정합니다..
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 메일주소을 가져오거나 설정합니다..
        /// </summary>
        public string MailAddress { get; set; }
        /// <summary>
        /// 핸드폰을 가져오거나 설정합니다..
        /// </summary>
        public string CellPhone { get; set; }
        /// <summary>
        /// 회사/부서을 가져오거나 설정합니다..
        /// </summary>
        public string CompanyOrDepartment { get; set; }
        /// <summary>
        /// 직급/직위/직함을 가져오거나 설정합니다..
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// 직급/직위/직함을 가져옵니다.
        /// </summary>
        public string PositionName
        {
            // Read-only alias of Position with the same name as User.PositionName. It has no
            // setter, so assign through Position.
            get
            {
                return Position;
            }
        }

        /// <summary>
        /// 회사/부서를 가져옵니다.
        /// </summary>
        public string DepartName
        {
            // Read-only alias of CompanyOrDepartment with the same name as User.DepartName. It
            // always reflects the current CompanyOrDepartment value.
            get
            {
                return CompanyOrDepartment;
            }
        }
    }


}
