/*
 * Builds the quick-link lists shown to a user by fetching stored rows through QuickLinkDac and
 * turning each row into a QuickLinkVM. Reads and inserts both go through getQuickLinkList, which
 * fills defaults, looks up each link owner's display name, and puts the current user's ID and name
 * into URL placeholders. GetAllQuickLink then sorts by OrderId, while the insert result keeps the
 * row order returned. Update, delete and reorder pass the view model's fields straight to the DAC
 * and return its bool.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.QuickLink.DataAccess;
using WelmeVex.Platform.QuickLink.DataModel;
using WelmeVex.Platform.QuickLink.Utils;
using Microsoft.AspNetCore.Mvc.Filters;

namespace WelmeVex.Platform.QuickLink.Business
{
    public class QuickLinkBiz : WelmeVex.Platform.Common.BaseBiz
    {
        /// <summary>
        /// 저장된 모든 데이타을 QuickLinkList 로 받아옵니다.
        /// </summary>
        public QuickLinkList GetAllQuickLink(int userNo, bool sortAsc = true)
        {
            var dac = new QuickLinkDac();
            var dtQuickLink = dac.GetAllQuickLink(userNo);
            var collectionQuickLink=getQuickLinkList(dtQuickLink);
            // With sortAsc true, OrderIds 3, 1, 2 come back as 1, 2, 3, and with false as 3, 2, 1;
            // LINQ ordering is stable, so equal OrderIds keep the procedure's order.
            return new QuickLinkList()
            {
                QuickLinks = 
                sortAsc?
                collectionQuickLink.OrderBy(x => x.OrderId).ToList():
                collectionQuickLink.OrderByDescending(x => x.OrderId).ToList()
            };
        }
        /// <summary>
        /// 주기능에 145에서 원클릭로그인 추가(최초버전 리턴값 없음)
        /// </summary>
        public bool InsertQuickLink(QuickLinkVM qlData)
        {
            var dac = new QuickLinkDac();
            // Only Title, Url and UserNo are used; the model's Seq and OrderId are ignored here.
            return dac.InsertQuickLink(qlData.Title, qlData.Url, qlData.UserNo);
        }


        /// <summary>
        /// 주기능에 145에서 원클릭로그인 추가(리턴값 데이터 포함)
        /// </summary>
        public QuickLinkList InsertQuickLinkReturnData(QuickLinkVM qlData)
        {
            var dac = new QuickLinkDac();
            var dt = dac.InsertQuickLinkReturnData(qlData.Title, qlData.Url, qlData.UserNo);
            return new QuickLinkList()
            {
                QuickLinks = getQuickLinkList(dt).ToList()
            };
        }

        /// <summary>
        /// 주기능에 145에서 원클릭로그인 수정
        /// </summary>
        public bool UpdateQuickLink(QuickLinkVM qlData)
        {
            var dac = new QuickLinkDac();
            return dac.UpdateQuickLink(qlData.Seq, qlData.UserNo, qlData.Title, qlData.Url, qlData.OrderId);
        }

        /// <summary>
        /// 주기능에 145에서 원클릭로그인 삭제
        /// </summary>
        public bool DeleteQuickLink(QuickLinkVM qlData)
        {
            var dac = new QuickLinkDac();
            // Deletion is keyed on Seq alone; the model's UserNo is not sent.
            return dac.DeleteQuickLink(qlData.Seq);
        }
        public bool ChangeOrderQuickLink(long Seq,int OrderId)
        {
            var dac = new QuickLinkDac();
            return dac.ChangeOrderQuickLink(Seq,OrderId);
        }

        /// <summary>
        /// Datatable 을 DAC Object Collection 로 나눠서 담아서 리턴합니다.
        /// </summary>
        private Collection<QuickLinkVM> getQuickLinkList(DataTable dt)
        {
            var dac = new QuickLinkDac();
            Collection<QuickLinkVM> QuickLinkList = new Collection<QuickLinkVM>();

            var uih = new UserInfoHelper();
            var u = new UserBiz();
            // The current user is loaded once and supplies the name for NAME_Auto in every row,
            // while each row's owner is loaded separately, so n rows cause n + 1 GetUser calls.
            var UserData = u.GetUser(uih.UserNo);
            
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    QuickLinkVM ql = new QuickLinkVM();
                    // The second argument of each DBHelper call is the fallback: -1, an empty
                    // string, DateTime.MinValue or false.
                    ql.Seq = DBHelper.GetLongValue(dr["Seq"], -1);
                    ql.Title = DBHelper.GetStringValue(dr["Title"], "");
                    ql.Url = DBHelper.GetStringValue(dr["Url"], "");
                    ql.UserNo = DBHelper.GetIntValue(dr["UserNo"], -1);
                    ql.OrderId = DBHelper.GetIntValue(dr["OrderId"], -1);
                    ql.RegDate = DBHelper.GetDateTimeValue(dr["RegDate"],DateTime.MinValue);
                    ql.IsActive = DBHelper.GetBoolValue(dr["IsActive"], false);

                    var UserInfoData = u.GetUser(ql.UserNo);
                    if (UserInfoData != null)
                    {
                        // A language code of exactly "KO" shows the owner's default name; any
                        // other code, including lowercase "ko", gets Name_EN.
                        ql.UserName = uih != null && uih.LanguageCode == "KO" ? UserInfoData.Name_Default : UserInfoData.Name_EN;
                    }
                    // Matches are ordinal and case-sensitive; for UserID "abc", every #BASE64ID#
                    // or UserIDBase64 becomes its UTF-8 Base64 form "YWJj".
                    if(ql.Url.Contains("#BASE64ID#"))
                    {
                        var uid = uih.UserID;
                        var base64id = base64Encode(uid);
                        ql.Url = ql.Url.Replace("#BASE64ID#",base64id);
                    }
                    // The value put in for NAME_Auto is URL-decoded first, and ID_Auto receives
                    // the raw UserID with no encoding.
                    ql.Url = ql.Url
                            .Replace("UserIDBase64", base64Encode(uih.UserID))
                            .Replace("NAME_Auto", System.Net.WebUtility.UrlDecode(UserData.Name))
                            .Replace("ID_Auto", uih.UserID).ToString();
                    QuickLinkList.Add(ql);
                }
            }
            return QuickLinkList;
        }

        public string base64Encode(string str)
        {
            // Produces standard Base64 of the UTF-8 bytes, with + and / and = padding; for
            // example, "ab" gives "YWI=".
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
        }
    }
}
