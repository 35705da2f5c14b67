/*
 * Appends plain-text log entries to one file per local day, named by the yyyyMMdd pattern, under a
 * Log subfolder of FolderPaths.WebRootPath, and creates the folder on first use. Each writing
 * method builds one entry in a StringBuilder, opens that day's file in append mode and writes the
 * entry. The methods differ only in which header lines they add and which subfolder they use. Most
 * read the signed-in user through UserInfoHelper.GetCurrent and the request path through
 * HttpContextHelper; the NoUserNo variants skip the user, and Message_NoUserNo skips both. Each
 * writing method catches every exception, so a failed lookup, folder creation or write drops that
 * entry without reaching the caller.
 */
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using System;
using System.Text;
using System.IO;

namespace WelmeVex.Platform.Logging
{
    /// <summary>
    /// 기능 : 로그 저장 공통 기능
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// Writes the caller's text under company, user and request-path headers to
        /// Log/&lt;directoryName&gt;; the message has no label, unlike the exception variants.
        /// </summary>
        public static void ExceptionLog(string message, string directoryName)
        {
            try
            {
                //로그인 정보
                UserInfoHelper userInfoHelper = UserInfoHelper.GetCurrent();

                //에러로그 StringBuilder
                StringBuilder strExceptionLog = new StringBuilder();
                strExceptionLog.Append("CompanyNo: " + userInfoHelper.CompanyNo.ToString() + Environment.NewLine);
                // The user values are format arguments, so braces inside them are written
                // literally; only the format string itself carries the line break.
                strExceptionLog.AppendFormat("UserNo: {0}, UserID: {1}" + Environment.NewLine, userInfoHelper.UserNo, userInfoHelper.UserID);
                strExceptionLog.Append("Url: " + HttpContextHelper.HttpContext.Request.Path + Environment.NewLine);
                // Timestamp in local time to the millisecond. The file name below reads
                // DateTime.Now again, so an entry written right at midnight can carry the previous
                // day's time in the next day's file.
                strExceptionLog.Append("DateTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
                strExceptionLog.Append(message + Environment.NewLine);
                // The blank line separates entries written to the same daily file.
                strExceptionLog.Append(Environment.NewLine);

                //로그 폴더
                string strDirPath = string.Format("{0}/Log/{1}", FolderPaths.WebRootPath, directoryName);

                //로그 폴더가 없으면 생성.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // 에러로그 파일을 공유모드로 엽니다. (다른 프로그램에서 에러로그파일을 열어도 에러 없이 작동합니다.)
                using (FileStream fs = new FileStream(strDirPath + "/" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    //파일에 Write
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(strExceptionLog.ToString());
                        // Disposing the StreamWriter also closes fs, and the outer using then
                        // disposes an already closed stream, which FileStream permits.
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                //에러로그가 개발되는 로직에서는 에러 무시.
            }
        }

        /// <summary>
        /// Needs no user or request: only a timestamp and the labeled message go to
        /// Log/Exception_NoUserNo, so it doesn't depend on UserInfoHelper or HttpContextHelper.
        /// </summary>
        public static void Message_NoUserNo(string message)
        {
            try
            {
                //에러로그 StringBuilder
                StringBuilder strExceptionLog = new StringBuilder();
                strExceptionLog.Append("DateTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
                // Unlike the user-aware text methods, the message here carries a "Message:" label.
                strExceptionLog.Append("Message: " + message + Environment.NewLine);
                strExceptionLog.Append(Environment.NewLine);

                //로그 폴더
                string strDirPath = string.Format("{0}/Log/Exception_NoUserNo", FolderPaths.WebRootPath);

                //로그 폴더가 없으면 생성.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // 에러로그 파일을 공유모드로 엽니다. (다른 프로그램에서 에러로그파일을 열어도 에러 없이 작동합니다.)
                using (FileStream fs = new FileStream(strDirPath + "/" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    //파일에 Write
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(strExceptionLog.ToString());
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                //에러로그가 개발되는 로직에서는 에러 무시.
            }
        }

        /// <summary>
        /// Logs the exception fields and the caller's text without user info but still reads the
        /// request path; if reading it throws, the entry is dropped.
        /// </summary>
        public static void ExceptionLog_NoUserNo(Exception ex, string message)
        {
            try
            {
                //에러로그 StringBuilder
                StringBuilder strExceptionLog = new StringBuilder();
                // The URL comes first here, since there is no user header.
                strExceptionLog.Append("Url: " + HttpContextHelper.HttpContext.Request.Path + Environment.NewLine);
                strExceptionLog.Append("DateTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
                strExceptionLog.Append("Message: " + ex.Message + Environment.NewLine);
                strExceptionLog.Append("HelpLink: " + ex.HelpLink + Environment.NewLine);
                strExceptionLog.Append("Source: " + ex.Source + Environment.NewLine);
                // Concatenating an exception calls its ToString, which gives the inner exception's
                // type, message and stack; a null inner exception leaves the label empty.
                strExceptionLog.Append("InnerException: " + ex.InnerException + Environment.NewLine);
                strExceptionLog.Append("StackTrace: " + ex.StackTrace + Environment.NewLine);
                // The caller's text also uses the "Message:" label, so each entry holds two
                // Message lines: the exception's first, the caller's second.
                strExceptionLog.Append("Message: " + message + Environment.NewLine);
                strExceptionLog.Append(Environment.NewLine);

                //로그 폴더
                string strDirPath = string.Format("{0}/Log/Exception_NoUserNo", FolderPaths.WebRootPath);

                //로그 폴더가 없으면 생성.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // 에러로그 파일을 공유모드로 엽니다. (다른 프로그램에서 에러로그파일을 열어도 에러 없이 작동합니다.)
                using (FileStream fs = new FileStream(strDirPath + "/" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    //파일에 Write
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(strExceptionLog.ToString());
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                //에러로그가 개발되는 로직에서는 에러 무시.
            }
        }

        /// <summary>
        /// Like the (ex, message) overload but without caller text; it adds TargetSite instead.
        /// </summary>
        public static void ExceptionLog_NoUserNo(Exception ex)
        {
            try
            {
                //에러로그 StringBuilder
                StringBuilder strExceptionLog = new StringBuilder();
                strExceptionLog.Append("Url: " + HttpContextHelper.HttpContext.Request.Path + Environment.NewLine);
                strExceptionLog.Append("DateTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
                strExceptionLog.Append("Message: " + ex.Message + Environment.NewLine);
                strExceptionLog.Append("HelpLink: " + ex.HelpLink + Environment.NewLine);
                strExceptionLog.Append("Source: " + ex.Source + Environment.NewLine);
                strExceptionLog.Append("InnerException: " + ex.InnerException + Environment.NewLine);
                strExceptionLog.Append("StackTrace: " + ex.StackTrace + Environment.NewLine);
                // TargetSite is the method that threw, written through its ToString; it can be
                // null, which leaves the label empty.
                strExceptionLog.Append("TargetSite : " + ex.TargetSite + Environment.NewLine);
                strExceptionLog.Append(Environment.NewLine);

                //로그 폴더
                string strDirPath = string.Format("{0}/Log/Exception_NoUserNo", FolderPaths.WebRootPath);

                //로그 폴더가 없으면 생성.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // 에러로그 파일을 공유모드로 엽니다. (다른 프로그램에서 에러로그파일을 열어도 에러 없이 작동합니다.)
                using (FileStream fs = new FileStream(strDirPath + "/" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    //파일에 Write
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(strExceptionLog.ToString());
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                //에러로그가 개발되는 로직에서는 에러 무시.
            }
        }

        /// <summary>
        /// Same header and layout as ExceptionLog(message, directoryName), written to Log/Debug.
        /// </summary>
        public static void DebugLog(string message)
        {
            try
            {
                //로그인 정보
                UserInfoHelper userInfoHelper = UserInfoHelper.GetCurrent();

                //에러로그 StringBuilder
                StringBuilder strExceptionLog = new StringBuilder();
                strExceptionLog.Append("CompanyNo: " + userInfoHelper.CompanyNo.ToString() + Environment.NewLine);
                strExceptionLog.AppendFormat("UserNo: {0}, UserID: {1}" + Environment.NewLine, userInfoHelper.UserNo, userInfoHelper.UserID);
                strExceptionLog.Append("Url: " + HttpContextHelper.HttpContext.Request.Path + Environment.NewLine);
                strExceptionLog.Append("DateTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
                strExceptionLog.Append(message + Environment.NewLine);
                strExceptionLog.Append(Environment.NewLine);

                //로그 폴더
                string strDirPath = string.Format("{0}/Log/Debug", FolderPaths.WebRootPath);

                //로그 폴더가 없으면 생성.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // 에러로그 파일을 공유모드로 엽니다. (다른 프로그램에서 에러로그파일을 열어도 에러 없이 작동합니다.)
                using (FileStream fs = new FileStream(strDirPath + "/" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    //파일에 Write
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(strExceptionLog.ToString());
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                //에러로그가 개발되는 로직에서는 에러 무시.
            }
        }

        /// <summary>
        /// Produces the same entry in the same Log/Debug daily file as DebugLog, so output from
        /// both methods interleaves in one file.
        /// </summary>
        public static void DebugLog2(string message)
        {
            try
            {
                //로그인 정보
                UserInfoHelper userInfoHelper = UserInfoHelper.GetCurrent();

                //에러로그 StringBuilder
                StringBuilder strExceptionLog = new StringBuilder();
                strExceptionLog.Append("CompanyNo: " + userInfoHelper.CompanyNo.ToString() + Environment.NewLine);
                strExceptionLog.AppendFormat("UserNo: {0}, UserID: {1}" + Environment.NewLine, userInfoHelper.UserNo, userInfoHelper.UserID);
                strExceptionLog.Append("Url: " + HttpContextHelper.HttpContext.Request.Path + Environment.NewLine);
                strExceptionLog.Append("DateTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
                strExceptionLog.Append(message + Environment.NewLine);
                strExceptionLog.Append(Environment.NewLine);

                //로그 폴더
                string strDirPath = string.Format("{0}/Log/Debug", FolderPaths.WebRootPath);

                //로그 폴더가 없으면 생성.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // 에러로그 파일을 공유모드로 엽니다. (다른 프로그램에서 에러로그파일을 열어도 에러 없이 작동합니다.)
                using (FileStream fs = new FileStream(strDirPath + "/" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    //파일에 Write
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(strExceptionLog.ToString());
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                //에러로그가 개발되는 로직에서는 에러 무시.
            }
        }

        /// <summary>
        /// Writes user, request and exception fields to Log/Exception, the same folder as
        /// ExceptionLog(string) and ExceptionLog(ex, message).
        /// </summary>
        public static void ExceptionLog(Exception ex)
        {
            try
            {
                //로그인 정보
                UserInfoHelper userInfoHelper = UserInfoHelper.GetCurrent();

                //에러로그 StringBuilder
                StringBuilder strExceptionLog = new StringBuilder();
                strExceptionLog.Append("CompanyNo: " + userInfoHelper.CompanyNo.ToString() + Environment.NewLine);
                strExceptionLog.AppendFormat("UserNo: {0}, UserID: {1}" + Environment.NewLine, userInfoHelper.UserNo, userInfoHelper.UserID);
                strExceptionLog.Append("Url: " + HttpContextHelper.HttpContext.Request.Path + Environment.NewLine);
                strExceptionLog.Append("DateTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
                strExceptionLog.Append("Message: " + ex.Message + Environment.NewLine);
                strExceptionLog.Append("HelpLink: " + ex.HelpLink + Environment.NewLine);
                strExceptionLog.Append("Source: " + ex.Source + Environment.NewLine);
                strExceptionLog.Append("InnerException: " + ex.InnerException + Environment.NewLine);
                strExceptionLog.Append("StackTrace: " + ex.StackTrace + Environment.NewLine);
                strExceptionLog.Append(Environment.NewLine);

                //로그 폴더
                string strDirPath = string.Format("{0}/Log/Exception", FolderPaths.WebRootPath);

                //로그 폴더가 없으면 생성.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // 에러로그 파일을 공유모드로 엽니다. (다른 프로그램에서 에러로그파일을 열어도 에러 없이 작동합니다.)
                using (FileStream fs = new FileStream(strDirPath + "/" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    //파일에 Write
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(strExceptionLog.ToString());
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                //에러로그가 개발되는 로직에서는 에러 무시.
            }
        }

        /// <summary>
        /// Adds the caller's text after the stack trace and writes to Log/Exception.
        /// </summary>
        public static void ExceptionLog(Exception ex, string message)
        {
            try
            {
                //로그인 정보
                UserInfoHelper userInfoHelper = UserInfoHelper.GetCurrent();

                //에러로그 StringBuilder
                StringBuilder strExceptionLog = new StringBuilder();
                strExceptionLog.Append("CompanyNo: " + userInfoHelper.CompanyNo.ToString() + Environment.NewLine);
                strExceptionLog.AppendFormat("UserNo: {0}, UserID: {1}" + Environment.NewLine, userInfoHelper.UserNo, userInfoHelper.UserID);
                strExceptionLog.Append("Url: " + HttpContextHelper.HttpContext.Request.Path + Environment.NewLine);
                strExceptionLog.Append("DateTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
                strExceptionLog.Append("Message: " + ex.Message + Environment.NewLine);
                strExceptionLog.Append("HelpLink: " + ex.HelpLink + Environment.NewLine);
                strExceptionLog.Append("Source: " + ex.Source + Environment.NewLine);
                strExceptionLog.Append("InnerException: " + ex.InnerException + Environment.NewLine);
                strExceptionLog.Append("StackTrace: " + ex.StackTrace + Environment.NewLine);
                // As in the NoUserNo overload, the caller's text repeats the Message label after
                // the exception's own message.
                strExceptionLog.Append("Message: " + message + Environment.NewLine);
                strExceptionLog.Append(Environment.NewLine);

                //로그 폴더
                string strDirPath = string.Format("{0}/Log/Exception", FolderPaths.WebRootPath);

                //로그 폴더가 없으면 생성.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // 에러로그 파일을 공유모드로 엽니다. (다른 프로그램에서 에러로그파일을 열어도 에러 없이 작동합니다.)
                using (FileStream fs = new FileStream(strDirPath + "/" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    //파일에 Write
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(strExceptionLog.ToString());
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                //에러로그가 개발되는 로직에서는 에러 무시.
            }
        }

        /// <summary>
        /// Both trailing parameters are strings, so passing them in the wrong order still compiles
        /// and uses the message as the folder name.
        /// </summary>
        public static void ExceptionLog(Exception ex, string directoryName, string message)
        {
            try
            {
                //로그인 정보
                UserInfoHelper userInfoHelper = UserInfoHelper.GetCurrent();

                //에러로그 StringBuilder
                StringBuilder strExceptionLog = new StringBuilder();
                strExceptionLog.Append("CompanyNo: " + userInfoHelper.CompanyNo.ToString() + Environment.NewLine);
                strExceptionLog.AppendFormat("UserNo: {0}, UserID: {1}" + Environment.NewLine, userInfoHelper.UserNo, userInfoHelper.UserID);
                strExceptionLog.Append("Url: " + HttpContextHelper.HttpContext.Request.Path + Environment.NewLine);
                strExceptionLog.Append("DateTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
                strExceptionLog.Append("Message: " + ex.Message + Environment.NewLine);
                strExceptionLog.Append("HelpLink: " + ex.HelpLink + Environment.NewLine);
                strExceptionLog.Append("Source: " + ex.Source + Environment.NewLine);
                strExceptionLog.Append("InnerException: " + ex.InnerException + Environment.NewLine);
                strExceptionLog.Append("StackTrace: " + ex.StackTrace + Environment.NewLine);
                strExceptionLog.Append("Message: " + message + Environment.NewLine);
                strExceptionLog.Append(Environment.NewLine);

                //로그 폴더
                string strDirPath = string.Format("{0}/Log/{1}", FolderPaths.WebRootPath, directoryName);

                //로그 폴더가 없으면 생성.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // 에러로그 파일을 공유모드로 엽니다. (다른 프로그램에서 에러로그파일을 열어도 에러 없이 작동합니다.)
                using (FileStream fs = new FileStream(strDirPath + "/" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    //파일에 Write
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(strExceptionLog.ToString());
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                //에러로그가 개발되는 로직에서는 에러 무시.
            }
        }
        /// <summary>
        /// Caller text with user and request headers written to Log/MailAddress; otherwise the
        /// entry matches DebugLog's.
        /// </summary>
        public static void MailAddressLog(string message)
        {

            try
            {
                //로그인 정보
                UserInfoHelper userInfoHelper = UserInfoHelper.GetCurrent();

                //에러로그 StringBuilder
                StringBuilder strExceptionLog = new StringBuilder();
                strExceptionLog.Append("CompanyNo: " + userInfoHelper.CompanyNo.ToString() + Environment.NewLine);
                strExceptionLog.AppendFormat("UserNo: {0}, UserID: {1}" + Environment.NewLine, userInfoHelper.UserNo, userInfoHelper.UserID);
                strExceptionLog.Append("Url: " + HttpContextHelper.HttpContext.Request.Path + Environment.NewLine);
                strExceptionLog.Append("DateTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
                strExceptionLog.Append(message + Environment.NewLine);
                strExceptionLog.Append(Environment.NewLine);

                //로그 폴더
                string strDirPath = string.Format("{0}/Log/MailAddress", FolderPaths.WebRootPath);

                //로그 폴더가 없으면 생성.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // 에러로그 파일을 공유모드로 엽니다. (다른 프로그램에서 에러로그파일을 열어도 에러 없이 작동합니다.)
                using (FileStream fs = new FileStream(strDirPath + "/" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    //파일에 Write
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(strExceptionLog.ToString());
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                //에러로그가 개발되는 로직에서는 에러 무시.
            }
        }

        /// <summary>
        /// Exception fields with user and request headers but no caller text, kept in
        /// Log/ExceptionLog_NoText apart from the other exception logs.
        /// </summary>
        public static void ExceptionLog_NoText(Exception ex)
        {
            try
            {
                //로그인 정보
                UserInfoHelper userInfoHelper = UserInfoHelper.GetCurrent();

                //에러로그 StringBuilder
                StringBuilder strExceptionLog = new StringBuilder();
                strExceptionLog.Append("CompanyNo: " + userInfoHelper.CompanyNo.ToString() + Environment.NewLine);
                strExceptionLog.AppendFormat("UserNo: {0}, UserID: {1}" + Environment.NewLine, userInfoHelper.UserNo, userInfoHelper.UserID);
                strExceptionLog.Append("Url: " + HttpContextHelper.HttpContext.Request.Path + Environment.NewLine);
                strExceptionLog.Append("DateTime: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
                strExceptionLog.Append("Message: " + ex.Message + Environment.NewLine);
                strExceptionLog.Append("HelpLink: " + ex.HelpLink + Environment.NewLine);
                strExceptionLog.Append("Source: " + ex.Source + Environment.NewLine);
                strExceptionLog.Append("InnerException: " + ex.InnerException + Environment.NewLine);
                strExceptionLog.Append("StackTrace: " + ex.StackTrace + Environment.NewLine);
                strExceptionLog.Append(Environment.NewLine);

                //로그 폴더
                string strDirPath = string.Format("{0}/Log/ExceptionLog_NoText", FolderPaths.WebRootPath);

                //로그 폴더가 없으면 생성.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // 에러로그 파일을 공유모드로 엽니다. (다른 프로그램에서 에러로그파일을 열어도 에러 없이 작동합니다.)
                using (FileStream fs = new FileStream(strDirPath + "/" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Write))
                {
                    //파일에 Write
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(strExceptionLog.ToString());
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                //에러로그가 개발되는 로직에서는 에러 무시.
            }
        }

        /// <summary>
        /// Writes to Log/Info in the same format as ExceptionLog(message, directoryName).
        /// </summary>
        public static void InfoLog(string message)
        {
            // Inherits that method's failure handling: if the user or request lookup throws,
            // nothing is written.
            ExceptionLog(message, "Info");
        }

        /// <summary>
        /// Writes the caller's text to Log/Exception.
        /// </summary>
        public static void ExceptionLog(string message)
        {
            // Both arguments are strings, and a string can't convert to Exception, so this
            // resolves to ExceptionLog(string, string) and writes the unlabeled-message format,
            // not exception fields.
            ExceptionLog(message, "Exception");
        }
    }
}
