/*
 * Turns application rows from ApplicationDac into _Application objects, and passes sort-order,
 * status and organization-permission calls through to the same data-access object. The read
 * methods list all applications or fetch one, either by number or by project code. Every mapping
 * casts the columns directly and parses the Option column as JSON into an untyped object.
 */
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Center.DataModel;

namespace WelmeVex.Platform.Center.Business
{
    public class ApplicationBiz
    {
        /// <summary>
        /// Created once per ApplicationBiz and shared by every method; no other state is kept.
        /// </summary>
        private ApplicationDac mApplicationDac = new ApplicationDac();

        /// <summary>
        /// 애플리케이션 목록을 가져온다.
        /// </summary>
        public List<_Application> GetApplications()
        {
            DataTable dt = mApplicationDac.GetApplications();
            List<_Application> applications = new List<_Application>();

            // Each row becomes one _Application, in table order, and an empty table yields an
            // empty list. ApplicationNo, SortNo and Status must hold ints and ProjectCode a
            // string, or the casts throw.
            foreach (DataRow dr in dt.Rows)
            {
                string projectCode = (string)dr["ProjectCode"];

                // DeserializeObject without a target type returns Newtonsoft's untyped result,
                // such as a JObject for a JSON object, so Option has to be read dynamically.
                applications.Add(new _Application()
                {
                    ApplicationNo = (int)dr["ApplicationNo"],
                    ProjectCode = projectCode,
                    SortNo = (int)dr["SortNo"],
                    Status = (int)dr["Status"],
                    Option = JsonConvert.DeserializeObject(dr["Option"].ToString())
                });
            }

            return applications;
        }

        /// <summary>
        /// 애플리케이션 정보를 가져온다.
        /// </summary>
        public _Application GetApplication(int applicationNo)
        {
            // The empty project code makes this a lookup by number. A missing row returns null
            // rather than throwing.
            DataRow dr = mApplicationDac.GetApplication(applicationNo, "");
            if (dr == null) return null;

            return new _Application()
            {
                ApplicationNo = (int)dr["ApplicationNo"],
                ProjectCode = (string)dr["ProjectCode"],
                SortNo = (int)dr["SortNo"],
                Status = (int)dr["Status"],
                Option = JsonConvert.DeserializeObject(dr["Option"].ToString())
            };
        }

        /// <summary>
        /// 애플리케이션 정보를 가져온다.
        /// </summary>
        public _Application GetApplication(string projectCode)
        {
            // Aliases are rewritten before the lookup with a case-sensitive comparison. So "Mail3"
            // is fetched as "Mail", and the returned ProjectCode comes from that row, not from the
            // argument; "mail3" is passed on unchanged.
            if (projectCode == "Mail3")
                projectCode = "Mail";
            if (projectCode == "_EAPP")
                projectCode = "Eapp";


            // Number 0 is passed so that the lookup goes by project code.
            DataRow dr = mApplicationDac.GetApplication(0, projectCode);
            if (dr == null) return null;

            return new _Application()
            {
                ApplicationNo = (int)dr["ApplicationNo"],
                ProjectCode = (string)dr["ProjectCode"],
                SortNo = (int)dr["SortNo"],
                Status = (int)dr["Status"],
                Option = JsonConvert.DeserializeObject(dr["Option"].ToString())
            };
        }

        /// <summary>
        /// 애플리케이션 정보를 갱신한다.(정렬순서)
        /// </summary>
        public bool UpdateApplication_SortNo(int ApplicationNo, int SortNo)
        {
            return mApplicationDac.UpdateApplication_SortNo(ApplicationNo, SortNo);
        }

        /// <summary>
        /// 애플리케이션 정보를 갱신한다.(상태)
        /// </summary>
        public bool UpdateApplication_Status(int ApplicationNo, int Status)
        {
            return mApplicationDac.UpdateApplication_Status(ApplicationNo, Status);
        }

        /// <summary>
        /// 사용자별 조직도에 대한 권한 여부를 가져온다.
        /// </summary>
        public bool GetCustomOrg_AuthInfo(int UserNo)
        {
            // Any nonzero value, negative included, counts as permission; only 0 gives false.
            if (mApplicationDac.GetCustomOrg_AuthInfo(UserNo) == 0)
                return false;
            else
                return true;
        }


    }
}
