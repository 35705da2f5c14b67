namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// usersInfoAddfield 테이블과 매칭되는 필드 Model 입니다. (User 모델에 사용)
    /// </summary>
    public class UserAddfield
    {
        /// <summary>
        /// Plain public fields, not properties, so serializers that read only properties by
        /// default, such as System.Text.Json, skip them.
        /// </summary>
        public string code;
        public string title;
        /// <summary>
        /// 값
        /// </summary>
        public string value;
        /// <summary>
        ///  값명칭(타입이 콤보일경우만 사용)
        /// </summary>
        public string valuename;
    }
}
