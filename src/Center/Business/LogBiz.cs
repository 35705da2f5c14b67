using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;
using System;
using System.Collections.Generic;
using System.Data;

namespace WelmeVex.Platform.Center.Business {
    /// <summary>
    /// 로그에 관련된 업무로직을 제공하는 클래스
    /// </summary>
    public class LogBiz : BaseBiz {
        /// <summary>
        /// 로그에 관련된 기능을 제공하는 DAC객체
        /// </summary>
        private LogDac mLogDac = new LogDac();

        #region Public Methods

        #region LoginLog

        /// <summary>
        /// 사용자의 로그인 로그 목록을 조회한다.
        /// </summary>
        /// <param name="userNo">사용자번호</param>
        /// <returns>로그인 로그 목록</returns>
        public List<LoginLog> GetLoginLogs(int userNo) {
            // Each row needs non-null LogNo, UserNo, ClientIP and LoginDate, or the cast throws.
            DataTable dt = mLogDac.GetLoginLogs(userNo);
            List<LoginLog> list = new List<LoginLog>();

            foreach (DataRow dr in dt.Rows) {
                list.Add(new LoginLog() {
                    LogNo = (long)dr["LogNo"],
                    UserNo = (int)dr["UserNo"],
                    ClientIP = (string)dr["ClientIP"],
                    LoginDate = (DateTime)dr["LoginDate"]
                });
            }

            // A new list is returned, so the caller gets its own list object.
            return new List<LoginLog>(list);
        }

        /// <summary>
        /// 로그인 로그를 등록한다.
        /// </summary>
        /// <param name="loginLog">로그인 로그</param>
        /// <returns>0:오류, 0이상:등록된 로그 번호</returns>
        public long InsertLoginLog(LoginLog loginLog) {
            return mLogDac.InsertLoginLog(loginLog.UserNo, loginLog.ClientIP, loginLog.LoginDate);
        }

        /// <summary>
        /// 로그인 로그를 등록한다.
        /// </summary>
        /// <param name="loginFailed">로그인 로그</param>
        /// <returns>0:오류, 0이상:등록된 로그 번호</returns>
        public long InsertFailedLoginDate(LoginFailed loginFailed) {
            // Failed logins are stored through their own call, kept apart from successful logins.
            return mLogDac.InsertFailedLoginDate(loginFailed.UserNo, loginFailed.ClientIP, loginFailed.FailedLoginDate);
        }

        #endregion LoginLog

        #region AccessLog

        /// <summary>
        /// 사용자의 응용프로그램된 항목의 접근로그 목록을 조회한다.
        /// </summary>
        /// <param name="userNo">사용자번호</param>
        /// <returns>접근로그 목록</returns>
        public List<AccessLog> GetAccessLogs(int userNo) {
            // ApplicationNo is read from each row, so the list can hold entries for several
            // applications.
            DataTable dt = mLogDac.GetAccessLogs(userNo);
            List<AccessLog> list = new List<AccessLog>();

            foreach (DataRow dr in dt.Rows) {
                list.Add(new AccessLog() {
                    LogNo = (long)dr["LogNo"],
                    UserNo = (int)dr["UserNo"],
                    ClientIP = (string)dr["ClientIP"],
                    AccessDate = (DateTime)dr["AccessDate"],

                    ApplicationNo = (int)dr["ApplicationNo"]
                });
            }

            return new List<AccessLog>(list);
        }

        /// <summary>
        /// 접근로그를 등록한다.
        /// </summary>
        /// <param name="accessLog">접근로그</param>
        /// <returns>0:오류, 0이상:등록된 로그 번호</returns>
        public long InsertAccessLog(AccessLog accessLog) {
            return mLogDac.InsertAccessLog(accessLog.UserNo, accessLog.ClientIP, accessLog.AccessDate, accessLog.ApplicationNo);
        }

        /// <summary>
        /// 접근 로그 목록을 조회한다.
        /// </summary>
        /// <param name="applicationNo">응용프로그램번호</param>
        /// <param name="userName">사용자명</param>
        /// <param name="clientIP">IP주소</param>
        /// <param name="starDate">시작일자</param>
        /// <param name="endDate">종류일자</param>
        /// <returns>접근로그 목록</returns>
        public AccessLogCollection GetAccessLogCollection(int countPerPage, int currentPageIndex, int applicationNo, string userName, string clientIP, DateTime starDate, DateTime endDate) {
            List<AccessLog> list = new List<AccessLog>();
            // The result set is expected to hold two tables: the page of rows first, and a single
            // row of totals second.
            DataSet ds = mLogDac.GetAccessLog(countPerPage, currentPageIndex, applicationNo, userName, clientIP, starDate, endDate);
            DataTable dt = ds.Tables[0];
            // The totals table must hold at least one row; an empty one throws here.
            DataRow drTotalCount = ds.Tables[1].Rows[0];

            foreach (DataRow dr in dt.Rows) {
                list.Add(new AccessLog() {
                    LogNo = (long)dr["LogNo"],
                    UserNo = (int)dr["UserNo"],
                    ClientIP = (string)dr["ClientIP"],
                    AccessDate = (DateTime)dr["AccessDate"],
                    ApplicationNo = (int)dr["ApplicationNo"],
                    UserName = (string)dr["UserName"]
                });
            }

            int total = (int)drTotalCount["TotalAccessCount"];
            int page = (int)drTotalCount["TotalPageCount"];
            // The page index reported by the query replaces the requested one, so the caller sees
            // the page that was actually returned.
            currentPageIndex = (int)drTotalCount["CurrentPageIndex"];

            return new AccessLogCollection() {
                AccessLogs = list,
                TotalAccessCount = total,
                TotalPageCount = page,
                CurrentPageIndex = currentPageIndex
            };
        }

        #endregion AccessLog

        #endregion Public Methods
    }
}
