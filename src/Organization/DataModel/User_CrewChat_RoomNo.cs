namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// CrewChat룸번호별사용자 Model 입니다.
    /// </summary>
    public class User_CrewChat_RoomNo
    {
        /// <summary>
        /// 사번을 가져오거나 설정합니다.
        /// </summary>
        public int UserNo { get; set; }
        /// <summary>
        /// 비활성처리여부을 가져오거나 설정합니다.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// 사용자사진유무을 가져오거나 설정합니다.
        /// </summary>
        public bool UserPhoto { get; set; }
        /// <summary>
        /// 사용자 Avatar URL 을 가져오거나 설정합니다.
        /// </summary>
        public string AvatarUrl { get; set; }

    }
}
