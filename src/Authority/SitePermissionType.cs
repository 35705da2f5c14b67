namespace WelmeVex.Platform.Authority
{
    public class SitePermissionType
    {
        /// <summary>
        /// Sequential codes, not bit flags: 0x3 equals 0x1|0x2, so they must not be combined.
        /// </summary>
        public const int None = 0x0; //권한 없음.
        public const int SuperAdministrator = 0x1; //최고 관리자.
        public const int DepartAdministrator = 0x2; //부서 관리자.
        public const int GeneralUser = 0x3; //일반 사용자.
        public const int Guest = 0x4; //게스트.
    }
}
