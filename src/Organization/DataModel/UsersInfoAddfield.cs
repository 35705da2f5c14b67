/*
 * Two plain property bags for additional user fields. A field carries its code, name, value, type,
 * sort number and flags. It also carries a Subitem list of the second class, whose entries repeat
 * the code, name, sort and enabled columns.
 */
using System;
using System.Collections.Generic;

namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 사용자 추가필드 정보 Model 입니다.
    /// </summary>
    public class UsersInfoAddfield
    {

        public int No { get; set; }
        public int UserNo { get; set; }
        public DateTime RegDate { get; set; }
        public int ModUserNo { get; set; }
        public DateTime ModDate { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public int Type { get; set; }
        public int SortNo { get; set; }
        public bool ModAuth { get; set; }
        public bool Enabled { get; set; }
        public bool DisPlay { get; set; }
        /// <summary>
        /// 콤보박스 자식노드
        /// </summary>
        public List<UsersInfoAddfieldSub> Subitem{ get; set; }
    }
    /// <summary>
    /// Has no behaviour of its own and holds no reference back to a parent field; the shown types
    /// reach it only through a Subitem list.
    /// </summary>
    public class UsersInfoAddfieldSub
    {
        public int NoSub { get; set; }
        public int UserNo { get; set; }
        public int No { get; set; }
        public DateTime RegDate { get; set; }
        public int ModUserNo { get; set; }
        public DateTime ModDate { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int SortNo { get; set; }
        public bool Enabled { get; set; }
    }


}
