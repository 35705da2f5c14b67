/*
 * Records one outgoing mail per call as a row written by the InsertCMSend stored procedure on the
 * mail center connection, in three overloads that differ only in how sender, company and
 * recipients are chosen. Each overload loads the sender through UserBiz and splits the sender's
 * mail address into PopID and Domain. It then builds a MailTo string of the form Name<address> and
 * binds a fixed set of parameters: empty Cc, Bcc and Attach, SType "A", PriorityYn "N" and a
 * constant reserve date. A nonzero result from ExecuteQuery is reported as true. Any exception is
 * logged through LogHelper and turned into false, so callers only ever see a bool.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Authentication;

namespace WelmeVex.Platform.Utility
{
    /// <summary>
    /// 해당 클래스는 외부 라이브러리를 사용하지 않습니다.
    /// InsertCMSend 프로시저로 CMSend에 INSERT 합니다.
    /// </summary>
    public class Sendmail_CmSendLib
    {
        /// <summary>
        /// UserInfoHelper.UserNo에 대해서 receiver_userno을 수신자로 하는 Mail을 전송합니다.
        /// </summary>
        /// <param name="subject">제목</param>
        /// <param name="content">내용</param>
        /// <param name="receiver_userno">수신자</param>
        public bool SendMail(string subject, string content, int receiver_userno)
        {
            // Every lookup, split and database step sits inside this try, so a missing user, an
            // address without '@' or a database error all end in the catch and return false
            // instead of throwing.
            try
            {
                // The sender is the user of the current session: uinfo.UserNo selects the sender
                // record, and uinfo.CompanyNo is used for the company parameter below.
                UserInfoHelper uinfo = new UserInfoHelper();
                User oUser = null;
                User oReceiver = null;
                UserBiz ouBiz = null;

                ouBiz = new UserBiz();
                oUser = ouBiz.GetUser(uinfo.UserNo);

                // Only the first two parts of the split are used: the text before the first '@'
                // becomes PopID and the text after it becomes Domain. An address with no '@'
                // yields a one-element array, so mailaddress[1] throws and the method returns
                // false.
                string[] mailaddress = oUser.MailAddress.Split('@');
                string popid = mailaddress[0];
                string domain = mailaddress[1];

                ouBiz = new UserBiz();
                oReceiver = ouBiz.GetUser(receiver_userno);

                // The recipient is written as display name directly followed by the address in
                // angle brackets, with no space between them, for example Name<user@host>.
                string mailto = oReceiver.Name + "<" + oReceiver.MailAddress + ">";
                string cc = "";
                string bcc = "";                
                string attach = "";
                // These values are the same in all three overloads, so every mail gets empty Cc,
                // Bcc and Attach, SType "A" and PriorityYn "N".
                string stype = "A";
                string priority = "N";
                // The reserve date is a constant built here rather than a caller-supplied time, so
                // every inserted row carries the same value.
                DateTime reservedate = new DateTime(1900, 1, 1);

                SqlHelper sqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_MailCenter);

                sqlHelper.SetCommand("InsertCMSend", System.Data.CommandType.StoredProcedure);
                sqlHelper.AddParamWithValue("@UserNo", uinfo.UserNo);
                // When AppSettings.BuildSingleSite is true, the company number is forced to 1
                // whatever the session holds; otherwise the session's company is sent.
                sqlHelper.AddParamWithValue("@CompanyNo", AppSettings.BuildSingleSite ? 1 : uinfo.CompanyNo);
                sqlHelper.AddParamWithValue("@PopID", popid);
                sqlHelper.AddParamWithValue("@Domain", domain);
                sqlHelper.AddParamWithValue("@PopName", oUser.Name);
                sqlHelper.AddParamWithValue("@MailTo", mailto);
                sqlHelper.AddParamWithValue("@Cc", cc);
                sqlHelper.AddParamWithValue("@Bcc", bcc);
                sqlHelper.AddParamWithValue("@Subject", subject);
                sqlHelper.AddParamWithValue("@Content", content);
                sqlHelper.AddParamWithValue("@Attach", attach);
                sqlHelper.AddParamWithValue("@SType", stype);
                sqlHelper.AddParamWithValue("@PriorityYn", priority);
                sqlHelper.AddParamWithValue("@ReserveDate", reservedate);

                // Only whether the result is zero matters: any nonzero value counts as success.
                // The connection is closed explicitly right after the call.
                int result = sqlHelper.ExecuteQuery();
                sqlHelper.CloseConnection();

                return result != 0;
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                return false;
            }
        }

        /// <summary>
        /// send_userno을 발신자로, receiver_userno을 수신자로 하는 Mail을 전송합니다.
        /// </summary>
        /// <param name="subject">제목</param>
        /// <param name="content">내용</param>
        /// <param name="send_userno">발신자</param>
        /// <param name="receiver_userno">수신자</param>
        /// <param name="CompanyNo">회사 번호</param>
        public bool SendMail(string subject, string content, int send_userno, int receiver_userno, int CompanyNo)
        {
            // Unlike the first overload, this one takes no data from the session: sender, receiver
            // and company all come from the arguments.
            try
            {
                User oUser = null;
                User oReceiver = null;
                UserBiz ouBiz = null;

                ouBiz = new UserBiz();
                // send_userno chooses whose address supplies PopID, Domain and PopName, and the
                // loaded user's own UserNo is what gets bound to @UserNo below.
                oUser = ouBiz.GetUser(send_userno);

                string[] mailaddress = oUser.MailAddress.Split('@');
                string popid = mailaddress[0];
                string domain = mailaddress[1];

                ouBiz = new UserBiz();
                oReceiver = ouBiz.GetUser(receiver_userno);

                string mailto = oReceiver.Name + "<" + oReceiver.MailAddress + ">";
                string cc = "";
                string bcc = "";
                string attach = "";
                string stype = "A";
                string priority = "N";
                DateTime reservedate = new DateTime(1900, 1, 1);

                SqlHelper sqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_MailCenter);

                sqlHelper.SetCommand("InsertCMSend", System.Data.CommandType.StoredProcedure);
                sqlHelper.AddParamWithValue("@UserNo", oUser.UserNo);
                // BuildSingleSite still overrides the caller's CompanyNo with 1, so the argument
                // only takes effect in multi-site builds.
                sqlHelper.AddParamWithValue("@CompanyNo", AppSettings.BuildSingleSite ? 1 : CompanyNo);
                sqlHelper.AddParamWithValue("@PopID", popid);
                sqlHelper.AddParamWithValue("@Domain", domain);
                sqlHelper.AddParamWithValue("@PopName", oUser.Name);
                sqlHelper.AddParamWithValue("@MailTo", mailto);
                sqlHelper.AddParamWithValue("@Cc", cc);
                sqlHelper.AddParamWithValue("@Bcc", bcc);
                sqlHelper.AddParamWithValue("@Subject", subject);
                sqlHelper.AddParamWithValue("@Content", content);
                sqlHelper.AddParamWithValue("@Attach", attach);
                sqlHelper.AddParamWithValue("@SType", stype);
                sqlHelper.AddParamWithValue("@PriorityYn", priority);
                sqlHelper.AddParamWithValue("@ReserveDate", reservedate);

                int result = sqlHelper.ExecuteQuery();
                sqlHelper.CloseConnection();

                return result != 0;
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                return false;
            }
        }

        /// <summary>
        /// UserInfoHelper.UserNo에 대해서 receiver_userno에 주어진 복수의 사용자를 수신자로 하는 Mail을 전송합니다.
        /// </summary>
        /// <param name="subject">제목</param>
        /// <param name="content">내용</param>
        /// <param name="receiver_userno">수신자 리스트</param>
        public bool SendMail(string subject, string content, List<int> receiver_userno)
        {
            // Same flow as the first overload, except MailTo is a comma-separated list built from
            // every user number in receiver_userno.
            try
            {
                UserInfoHelper uinfo = new UserInfoHelper();
                User oUser = null;
                User oReceiver = null;
                UserBiz ouBiz = null;

                ouBiz = new UserBiz();
                oUser = ouBiz.GetUser(uinfo.UserNo);

                string[] mailaddress = oUser.MailAddress.Split('@');
                string popid = mailaddress[0];
                string domain = mailaddress[1];

                string mailto = string.Empty;

                // A new UserBiz is created for each recipient and each one is appended as
                // Name<address> followed by a comma. For two receivers the result is
                // "N1<a1>,N2<a2>," before trimming.
                foreach (int userno in receiver_userno)
                {
                    ouBiz = new UserBiz();
                    oReceiver = ouBiz.GetUser(userno);

                    mailto += oReceiver.Name + "<" + oReceiver.MailAddress + ">,";
                }

                // This drops the trailing comma left by the loop. An empty list leaves mailto
                // empty, and the mail is still inserted with an empty MailTo.
                if (mailto.Length > 0)
                    mailto = mailto.Remove(mailto.Length - 1, 1);

                string cc = "";
                string bcc = "";
                string attach = "";
                string stype = "A";
                string priority = "N";
                DateTime reservedate = new DateTime(1900, 1, 1);

                SqlHelper sqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_MailCenter);

                sqlHelper.SetCommand("InsertCMSend", System.Data.CommandType.StoredProcedure);
                sqlHelper.AddParamWithValue("@UserNo", uinfo.UserNo);
                sqlHelper.AddParamWithValue("@CompanyNo", AppSettings.BuildSingleSite ? 1 : uinfo.CompanyNo);
                sqlHelper.AddParamWithValue("@PopID", popid);
                sqlHelper.AddParamWithValue("@Domain", domain);
                sqlHelper.AddParamWithValue("@PopName", oUser.Name);
                sqlHelper.AddParamWithValue("@MailTo", mailto);
                sqlHelper.AddParamWithValue("@Cc", cc);
                sqlHelper.AddParamWithValue("@Bcc", bcc);
                sqlHelper.AddParamWithValue("@Subject", subject);
                sqlHelper.AddParamWithValue("@Content", content);
                sqlHelper.AddParamWithValue("@Attach", attach);
                sqlHelper.AddParamWithValue("@SType", stype);
                sqlHelper.AddParamWithValue("@PriorityYn", priority);
                sqlHelper.AddParamWithValue("@ReserveDate", reservedate);

                int result = sqlHelper.ExecuteQuery();
                sqlHelper.CloseConnection();

                return result != 0;
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                return false;
            }
        }
    }
}
