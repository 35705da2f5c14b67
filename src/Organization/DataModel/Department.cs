using System;
using System.Collections.Generic;

namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 부서정보 Model 입니다.
    /// </summary>
    public class Department
    {
        /// <summary>
        /// 부서No을 가져오거나 설정합니다.
        /// </summary>
        public int DepartNo { get; set; }
        /// <summary>
        /// 수정자사번을 가져오거나 설정합니다.
        /// </summary>
        public int ModUserNo { get; set; }
        /// <summary>
        /// 수정일시을 가져오거나 설정합니다.
        /// </summary>
        public DateTime ModDate { get; set; }
        /// <summary>
        /// 부모부서No을 가져오거나 설정합니다.
        /// </summary>
        public int ParentNo { get; set; }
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
        /// 명칭(베트남어)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_VN { get; set; }
        /// <summary>
        /// 명칭을 가져오거나 설정합니다.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 약칭을 가져오거나 설정합니다.
        /// </summary>
        public string ShortName { get; set; }
        /// <summary>
        /// 정렬순번을 가져오거나 설정합니다.
        /// </summary>
        public int SortNo { get; set; }
        /// <summary>
        /// 사용여부을 가져오거나 설정합니다.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// 조직도에서 노출되는 부서명/회사명을 가져오거나 설정합니다 [예시] DR
        /// </summary>
        public string SenderName { get; set; }
        /// <summary>
        /// 하위부서 목록을 가져오거나 설정합니다. 
        /// </summary>
        public List<Department> ChildDepartments { get; set; }
    }


}
