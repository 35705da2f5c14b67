using System.Collections.Generic;

namespace WelmeVex.Platform
{
    public sealed class CCControllerViewData : Dictionary<string, object>
    {
        /// <summary>
        /// Hides the base indexer, so missing keys give an empty string only when read through this
        /// type, not through a Dictionary reference.
        /// </summary>
        public new object this[string key]
        {
            get
            {
                if (!ContainsKey(key))
                {
                    // 값이 없을 경우 null이 아닌 ''로 리턴하도록 수정
                    // view에서 없는 값을 읽으려하는 경우 null Error or Message 발생함..
                    return "";
                }

                return base[key];
            }
            set
            {
                base[key] = value;
            }
        }
    }
}
