using WelmeVex.Platform.Common;
using System;

namespace WelmeVex.Platform.Authority.DataModel
{
    /// <summary>
    /// 전체 모듈 차단 모델 클래스입니다.
    /// </summary>
    public class ModuleAccessrestriction
    {
        /// <summary>
        /// Plain data holder with no validation; Code is an int and Name a string, so nothing here
        /// keeps the two in step.
        /// </summary>
        public int ApplicationNo { get; set; }
        public int ModuleAccessrestrictionNo { get; set; }
        public int UserNo { get; set; }
        public int DepartNo { get; set; }

        /// <summary>
        /// 차단 유형(1-모바일 접속 차단/2-PC 접속 차단)
        /// </summary>
        public int Code { get; set; }
        
        /// <summary>
        /// 차단 유형(1-모바일 접속 차단/2-PC 접속 차단)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 차단 대상
        /// </summary>
        public string UserofDepart { get; set; }

       
        public int RegUserNo { get; set; }

        /// <summary>
        /// 차단 설정일자
        /// </summary>
        public DateTime RegDate { get; set; }

   
    }
}
