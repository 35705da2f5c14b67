/*
 * Turns data-layer rows into IP filter, per-application filter and exclusion records, and passes
 * inserts, updates, reordering and deletes straight through to IPFilterDac. IPComparison and
 * IPComparisonForApplication decide access for a dotted client address. Each reloads its filter
 * list, tests the filters in the order returned, and lets the first filter whose four
 * dot-separated patterns all match return its Allow value; no match allows.
 * GetExclusionUserWhether combines the user's departments, read through UserBiz, with the
 * exclusion entries that are active today.
 */
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Organization.Business;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace WelmeVex.Platform.Center.Business {

    /// <summary>
    /// IP필터에 관련된 업무로직을 제공하는 클래스
    /// </summary>
    public class IPFilterBiz : BaseBiz {
        /// <summary>
        /// IP필터에 관련된 기능을 제공하는 DAC객체
        /// </summary>
        private IPFilterDac cFilterDac = new IPFilterDac();

        #region Public Methods

        #region IPFilter

        /// <summary>
        /// IP필터 목록을 조회한다.
        /// </summary>
        /// <returns>IP필터 목록</returns>
        public ReadOnlyCollection<IPFilter> GetIPFilters() {
            // Each row needs non-null FilterNo, ClientIP, Allow and SortNo values, since a DBNull
            // makes the cast throw InvalidCastException. Rows keep the data layer's order, which
            // is the order IPComparison tests them in.
            DataTable dt = cFilterDac.GetIPFilters();
            List<IPFilter> list = new List<IPFilter>();

            foreach (DataRow dr in dt.Rows) {
                list.Add(new IPFilter((int)dr["FilterNo"], (string)dr["ClientIP"], (bool)dr["Allow"], (int)dr["SortNo"]));
            }

            // An empty table gives an empty collection, and callers cannot add or remove entries
            // in it.
            return new ReadOnlyCollection<IPFilter>(list);
        }

        /// <summary>
        /// IP필터를 등록한다.
        /// </summary>
        /// <param name="filter">IP필터</param>
        /// <returns>0:오류발생, 1이상:등록된 필터번호</returns>
        public int InsertIPFilter(IPFilter filter) {
            // Only ClientIP and Allow are sent; any FilterNo or SortNo set on the argument is
            // ignored.
            return cFilterDac.InsertIPFilter(filter.ClientIP, filter.Allow);
        }

        /// <summary>
        /// IP필터를 수정한다.
        /// </summary>
        /// <param name="filter">IP필터</param>
        /// <returns>true:수정됨, false:오류발생</returns>
        public bool UpdateIPFilter(IPFilter filter) {
            // SortNo is not sent here; position changes go through UpdateIPFilter_SortNo.
            return cFilterDac.UpdateIPFilter(filter.FilterNo, filter.ClientIP, filter.Allow);
        }

        /// <summary>
        /// IP필터정렬번호를 수정한다.
        /// </summary>
        /// <param name="filterNo">필터번호</param>
        /// <param name="isUp">정렬여부</param>
        /// <returns>true:수정됨, false:오류발생</returns>
        public bool UpdateIPFilter_SortNo(int filterNo,bool isUp) {
            // Because IPComparison stops at the first matching filter, changing a filter's
            // position can change which Allow value applies to an address.
            return cFilterDac.UpdateIPFilter_SortNo(filterNo, isUp);
        }

        /// <summary>
        /// IP필터를 삭제한다.
        /// </summary>
        /// <param name="filterNo">필터번호</param>
        /// <returns>true:삭제됨, false:오류발생</returns>
        public bool DeleteIPFilter(int filterNo) {
            return cFilterDac.DeleteIPFilter(filterNo);
        }

        #endregion IPFilter

        #region ExclusionUersForIPFilter

        /// <summary>
        /// IP필터에 적용해제된 사용자 조회
        /// </summary>
        /// <returns>IP필터에 적용해제된 사용자</returns>
        public ReadOnlyCollection<ExclusionUserForIPFilter> GetExclusionUsersForIPFilter() {
            // Every listed column must be non-null and ExclusionNo must hold a 64-bit integer, or
            // the casts throw. Order is kept, and GetExclusionUserWhether depends on it because
            // the first active matching entry decides.
            DataTable dt = cFilterDac.GetExclusionUsersForIPFilter();
            List<ExclusionUserForIPFilter> list = new List<ExclusionUserForIPFilter>();

            foreach (DataRow dr in dt.Rows) {
                list.Add(new ExclusionUserForIPFilter() {
                    ExclusionNo = (Int64)dr["ExclusionNo"],
                    UserNo = (int)dr["UserNo"],
                    DepartNo = (int)dr["DepartNo"],
                    StartDate = (DateTime)dr["StartDate"],
                    EndDate = (DateTime)dr["EndDate"],
                    Allow = (bool)dr["Allow"],
                    SortNo = (int)dr["SortNo"],
                    UserName = (string)dr["UserName"],
                    UserName_EN = (string)dr["UserName_EN"],
                    DepartName = (string)dr["DepartName"],
                    DepartName_EN = (string)dr["DepartName_EN"]
                });
            }

            return new ReadOnlyCollection<ExclusionUserForIPFilter>(list);
        }

        #endregion ExclusionUserForIPFilter

        #region IPFilterForApplication

        /// <summary>
        /// 응용프로그램별 IP필터 목록을 조회한다.
        /// </summary>
        /// <param name="applicationNo">응용프로그램 번호</param>
        /// <returns>응용프로그램별 IP필터 목록</returns>
        public ReadOnlyCollection<IPFilterForApplication> GetIPFiltersForApplication(int applicationNo) {
            // Only the filters of applicationNo are read, and the same non-null column rule as
            // GetIPFilters applies.
            DataTable dt = cFilterDac.GetIPFiltersForApplication(applicationNo);
            List<IPFilterForApplication> list = new List<IPFilterForApplication>();

            foreach (DataRow dr in dt.Rows) {
                list.Add(new IPFilterForApplication((int)dr["FilterNo"], (int)dr["ApplicationNo"], (string)dr["ClientIP"], (bool)dr["Allow"], (int)dr["SortNo"]));
            }

            return new ReadOnlyCollection<IPFilterForApplication>(list);
        }

        /// <summary>
        /// 응용프로그램별 IP필터를 등록한다.
        /// </summary>
        /// <param name="filter">응용프로그램별 IP필터</param>
        /// <returns>0:오류발생, 1이상:등록된 필터번호</returns>
        public int InsertIPFilterForApplication(IPFilterForApplication filter) {
            // ApplicationNo, ClientIP and Allow are sent; any FilterNo or SortNo on the argument
            // is ignored.
            return cFilterDac.InsertIPFilterForApplication(filter.ApplicationNo, filter.ClientIP, filter.Allow);
        }

        /// <summary>
        /// 응용프로그램별 IP필터를 수정한다.
        /// </summary>
        /// <param name="filter">응용프로그램별 IP필터</param>
        /// <returns>true:수정됨, false:오류발생</returns>
        public bool UpdateIPFilterForApplication(IPFilterForApplication filter) {
            // ApplicationNo is not sent, so this changes only the address pattern and Allow and
            // cannot move a filter to another application.
            return cFilterDac.UpdateIPFilterForApplication(filter.FilterNo, filter.ClientIP, filter.Allow);
        }

        /// <summary>
        /// 응용프로그램별 IP필터 정렬번호를 수정한다.
        /// </summary>
        /// <param name="filterNo">응용프로그램별 필터번호</param>
        /// <param name="isUp">정렬여부</param>
        /// <returns>true:수정됨, false:오류발생</returns>
        public bool UpdateIPFilterForApplication_SortNo(int filterNo, bool isUp) {
            return cFilterDac.UpdateIPFilterForApplication_SortNo(filterNo, isUp);
        }

        /// <summary>
        /// 응용프로그램별 IP필터를 삭제한다.
        /// </summary>
        /// <param name="filterNo">응용프로그램별 필터번호</param>
        /// <returns>true:삭제됨, false:오류발생</returns>
        public bool DeleteIPFilterForApplication(int filterNo) {
            return cFilterDac.DeleteIPFilterForApplication(filterNo);
        }

        #endregion IPFilterForApplication

        /// <summary>
        /// IP필터링을 통한 인가요부를 판단한다.
        /// </summary>
        /// <param name="clientIP">클라이언트 아이피 주소</param>
        /// <returns>true:허용, false:비허용</returns>
        public bool IPComparison(string clientIP) {
            // Filters are reread on every call, so edits apply to the next check.
            ReadOnlyCollection<IPFilter> filters = this.GetIPFilters();
            string[] clientOctets, octets, range;
            string o;
            Int32 value, min, max;
            bool isMatch;

            if (filters.Count > 0) {
                // The address is split on dots only. A string with fewer than four parts can still
                // match a filter that has '*' in the missing positions, because '*' never reads
                // the client octet.
                clientOctets = clientIP.Split('.');
                foreach (IPFilter filter in filters) {
                    isMatch = true;
                    octets = filter.ClientIP.Split('.');
                    // Exactly four filter positions are tested per filter, and the loop stops at
                    // the first position that fails.
                    for (int i = 0; i < 4; i++) {
                        o = octets[i];
                        if (o == "*") {
                            isMatch = true;
                        } else if (o.Contains("-")) {
                            // A range such as '10-20' is inclusive and compared as numbers: client
                            // octet '15' matches and '21' does not.
                            range = o.Split('-');
                            try {
                                value = Int32.Parse(clientOctets[i]);
                                min = Int32.Parse(range[0]);
                                max = Int32.Parse(range[1]);
                                isMatch = value >= min && value <= max;
                            } catch (Exception) {
                                isMatch = false;
                                break;
                            }

                        } else {
                            // Plain patterns are compared as text, so '010' does not match '10'.
                            // The length check makes a short client address fail here instead of
                            // throwing.
                            isMatch = i < clientOctets.Length && o == clientOctets[i];
                        }

                        if (!isMatch) {
                            break;
                        }
                                                
                    }

                    // The first filter matching all four positions decides, and later filters are
                    // not tested. For example, a narrow Allow=false filter listed before '*.*.*.*'
                    // with Allow=true refuses the addresses it covers and allows all others.
                    if (isMatch) {
                        return filter.Allow;
                    }
                }
            }

            // With no filters, or no matching filter, access is allowed.
            return true;
        }

        /// <summary>
        /// IP필터링을 통한 인가요부를 판단한다.
        /// </summary>
        /// <param name="applicationNo">응용프로그램 번호</param>
        /// <param name="clientIP">클라언트 아이피 주소</param>
        /// <returns>true:허용, false:비허용</returns>
        public bool IPComparisonForApplication(int applicationNo, string clientIP) {
            // The matching rules are the same as in IPComparison, but only the filters of
            // applicationNo are consulted, not the global list.
            ReadOnlyCollection<IPFilterForApplication> filters = this.GetIPFiltersForApplication(applicationNo);
            string[] clientOctets, octets, range;
            string o;
            Int32 value, min, max;
            bool isMatch;

            if (filters.Count > 0) {
                clientOctets = clientIP.Split('.');
                foreach (IPFilterForApplication filter in filters) {
                    isMatch = true;
                    octets = filter.ClientIP.Split('.');
                    for (int i = 0; i < 4; i++) {
                        o = octets[i];
                        if (o == "*") {
                            isMatch = true;
                        } else if (o.Contains("-")) {
                            range = o.Split('-');
                            try {
                                value = Int32.Parse(clientOctets[i]);
                                min = Int32.Parse(range[0]);
                                max = Int32.Parse(range[1]);
                                isMatch = value >= min && value <= max;
                            } catch (Exception) {
                                isMatch = false;
                                break;
                            }
                        } else {
                            isMatch = i < clientOctets.Length && o == clientOctets[i];
                        }

                        if (!isMatch) {
                            break;
                        }
                    }

                    if (isMatch) {
                        return filter.Allow;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 사용자에 대한 조직도 적용제외 여부를 조회
        /// </summary>
        /// <param name="userNo">사용자 번호</param>
        /// <returns>적용제외 여부( true:허용, false:비허용 )</returns>
        public bool GetExclusionUserWhether(int userNo) {
            // The user's Belongs entries supply every department number, so an exclusion set for
            // any of the user's departments applies.
            UserBiz userBiz = new UserBiz();

            var DepartNos = userBiz.GetUser(userNo).Belongs.Select(t => t.DepartNo).ToArray();
            var ExclusionUsers = this.GetExclusionUsersForIPFilter();

            // Only the date parts are compared below, so an entry is active for the whole of its
            // start day and end day, whatever times are stored.
            DateTime datetNow = DateTime.Now.Date;

            // The first entry in returned order that names the user or one of the user's
            // departments decides, by its Allow value; entries whose dates do not cover today are skipped.
            foreach (var u in ExclusionUsers) {
                if (u.StartDate.Date > datetNow || u.EndDate.Date < datetNow) {
                    continue;
                } else if (u.UserNo == userNo) {
                    return u.Allow;
                } else if (DepartNos.Contains(u.DepartNo)) {
                    return u.Allow;
                } else {
                    continue;
                }
            }
            // When no active entry matches, the user is reported as not excluded.
            return false;
        }

        /// <summary>
        /// IP필터에 적용해제할 사용자 등록
        /// </summary>
        /// <param name="exclusionuserforipfilter">IP필터 적용해제할 사용자</param>
        /// <returns>0:오류발생, 1이상:등록된 적용해제번호</returns>
        public int InsertExclusionUsersForIPFilter(ExclusionUserForIPFilter exclusionuserforipfilter) {
            // ExclusionNo and the name fields are not sent. StartDate and EndDate are passed with
            // their times, though GetExclusionUserWhether compares only their dates.
            return cFilterDac.InsertExclusionUsersForIPFilter(exclusionuserforipfilter.UserNo, exclusionuserforipfilter.DepartNo, exclusionuserforipfilter.StartDate, exclusionuserforipfilter.EndDate, exclusionuserforipfilter.Allow, exclusionuserforipfilter.SortNo);
        }

        /// <summary>
        /// IP필터에 적용해제할 사용자 삭제
        /// </summary>
        /// <param name="exclusionno">제외번호</param>
        /// <returns>true:삭제됨, false:오류발생</returns>
        public bool DeleteExclusionUsersForIPFilter(Int64 exclusionno) {
            return cFilterDac.DeleteExclusionUsersForIPFilter(exclusionno);
        }

        #endregion Public Methods
    }
}
