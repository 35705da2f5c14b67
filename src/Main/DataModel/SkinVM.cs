using System;

namespace WelmeVex.Platform.Main.DataModel
{
    /// <summary>
    /// 스킨
    /// </summary>
    [Obsolete]
    public class SkinVM
    {
        /// <summary>
        /// 스킨명
        /// </summary>
        public string SkinName { get; set; }
    }
}
