/*
 * Holds a user's site permission type with the number of the user who last modified it and when.
 */
using WelmeVex.Platform.Common;
using System;

namespace WelmeVex.Platform.Authority.DataModel
{
    /// <summary>
    /// 사이트 권한 모델 클래스입니다.
    /// </summary>
    public class SitePermission
    {
        public int UserNo { get; set; }
        public int ModUserNo { get; set; }
        public DateTime ModDate { get; set; }
        public int PermissionType { get; set; }
    }
}
