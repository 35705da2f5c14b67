using System.Collections.Generic;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    /// <summary>
    /// 그룹버튼컨트롤에 포함된 각 버튼의 텍스트 컬렉션
    /// </summary>
    public class GroupButtonItems : List<GroupButtonItem>
    {
        /// <summary>
        /// 아이템을 추가한다.
        /// </summary>
        /// <param name="id">컨트롤 아이디</param>
        /// <param name="text">버튼이 담을 텍스트</param>
        public void Add(string id, string text)
        {
            // Items created here have only ID and Text; the other attributes keep their defaults.
            base.Add(new GroupButtonItem { ID = id, Text = text });
        }

        /// <summary>
        /// 아이디를 가진 아이템이 있는지 확인한다.
        /// </summary>
        /// <param name="id">컨트롤 아이디</param>
        /// <returns>hasKey</returns>
        public bool ContainsKey(string id)
        {
            // Linear scan with ordinal string equality; the first match wins and duplicate IDs are
            // allowed.
            foreach (var item in this)
            {
                if (item.ID == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 텍스트를 가진 아이템이 있는지 확인한다.
        /// </summary>
        /// <param name="text">버튼이 담은 텍스트</param>
        /// <returns>hasText</returns>
        public bool ContainsText(string text)
        {
            // Exact, case-sensitive match; null matches an item whose Text is null.
            foreach (var item in this)
            {
                if (item.Text == text)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 아이템을 반환한다.
        /// </summary>
        /// <param name="index">인덱스</param>
        /// <returns>GroupButtonItem</returns>
        public GroupButtonItem GetAt(int index)
        {
            // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException.
            return base[index];
        }

        /// <summary>
        /// 초기화한다.
        /// </summary>
        public new void Clear()
        {
            // Hides List.Clear, so a call through a List reference runs the base method directly.
            base.Clear();
        }
    }
}
