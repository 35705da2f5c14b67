/*
 * Delivers notifications to desktop and mobile clients through whichever transport
 * AppSettings.NotificationType names: a TCP relay on port 1118 at the resolved CrewDDSServerIp, a
 * separate notification server that takes a binary length-prefixed frame, direct HTTP posts to
 * Firebase Cloud Messaging, Apple Push Notification service through CorePush or PushSharp, or rows
 * stored by NotificationServiceDac for a poller. The public Send...ToCrewDDS and
 * SendToCrewNotification methods hand an object[] of arguments to a thread-pool or Task.Run worker
 * and return at once, so their results are known only from the log. The relay helpers share a text
 * frame "#N#header..." and read until CRLF, taking one reply digit as the result code. Workers
 * report outcomes through AppendLog, whose lock serializes writes to the log files. The relay
 * address is cached in a static field once it has been resolved.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Data;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Net.Security;
using System.Net.Sockets;
using System.IO;
using System.Timers;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Utility;
using Newtonsoft.Json;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Center.DataModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO.Compression;

namespace WelmeVex.Platform.Center.Business

{
    /// <summary>
    /// All members are static, so every caller shares the cached relay address, the HTTP client,
    /// the data-access object and the log lock; the class keeps no per-instance state.
    /// </summary>
    public class NotificationBiz
    {

        

        /// <summary>
        /// Shared by both database polling paths, which only call Center_InsertNotificationData on
        /// it.
        /// </summary>
        private static NotificationServiceDac _NotificationDac = new NotificationServiceDac();
        #region DDS 서버 선택
        /// <summary>
        /// Filled lazily by the CrewDDSServerIp getter. It stays null or blank while resolution
        /// fails, so each access retries the lookup until one succeeds; after that the value is
        /// kept for the life of the process.
        /// </summary>
        private static string _CrewDDSServerIp = null;
        /// <summary>
        /// One HttpClient for the process; _SendApnNotificationAsync builds a new ApnSender per
        /// message but hands each one this same client.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();
        // 애플 인증서 P8 Private Key 
        private const string apnP8PrivateKey = "<APN_P8_PRIVATE_KEY>";

        // 애플 인증서 KEY ID - 애플에서 발급된 고유 키
        private const string apnP8PrivateKeyId = "<APN_KEY_ID>";
        // 애플 인증서 Team ID - 애플에서 발급된 고유 키
        private const string apnTeamId = "<APN_TEAM_ID>";

        private const string mNotificationFormat = "";

        /// <summary>
        /// Broadcasts a reset message to every receiver of one company through the relay's PC
        /// channel. The receiver pattern is the company number followed by "_*", so 12 gives
        /// "12_*". The send runs in the background, so this catch only sees errors raised while
        /// building the arguments.
        /// </summary>
        public static void CrewChatReset(int CompanyNo)
        {
            try
            {
                List<string> mReceiverIDs = new List<string>();
                mReceiverIDs.Add(string.Format("{0}_*", CompanyNo.ToString()));

                // The payload is passed through as a literal, not formatted, so it reaches the
                // relay exactly as written, including both dollar signs.
                string mJson = "CrewChat$${Code:100}";
                SendPCNotificationToCrewDDS(mReceiverIDs, mJson);
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
            }
        }


        /// <summary>
        /// CrewDDS PC로 보내기
        /// </summary>
        private static int _CrewDDSsend2pcW(string ip, string receiverID, string data, StringBuilder resultBuf)
        {
            // Sends one message to the relay's PC channel on TCP port 1118 and returns the digit
            // at index 2 of the reply. It returns -3 when the data send reports no bytes, -10 when
            // the peer closes before a CRLF or the socket fails with ConnectionReset, NotConnected
            // or TimedOut, and 0 for other socket errors. Non-socket exceptions, such as a null
            // ip, a reply too short to index or a non-digit result, leave this method and reach
            // the caller.
            StringBuilder buf = new StringBuilder();
            string header = "pc=";

            int returnCode = 0;
            try
            {
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // The ip argument must be a literal IPv4 address because IPAddress.Parse does no
                // host name lookup; the callers pass the already-resolved CrewDDSServerIp.
                socket.Connect(new IPEndPoint(IPAddress.Parse(ip), 1118));

                int headerLength = Encoding.ASCII.GetByteCount(header);
                int dataLength = Encoding.Unicode.GetByteCount(data);
                // The frame is ASCII "#N#pc=receiverID/" followed by the data in UTF-16LE, where N
                // counts every byte after the second '#': the header, the receiver IDs, the '/'
                // (the +1) and the UTF-16 data. For receiver "7_a" and data "hi", N = 3 + 4 + 3 +
                // 1 = 11, which gives "#11#pc=7_a/" followed by 4 data bytes.
                buf.AppendFormat("#{0}#{1}{2}/", headerLength + dataLength + Encoding.ASCII.GetByteCount(receiverID) + 1, header, receiverID);
                socket.Send(Encoding.ASCII.GetBytes(buf.ToString()));
                // Data is encoded with Encoding.Unicode, two bytes per UTF-16 code unit, which
                // matches the dataLength counted above; changing only one of the two would put a
                // wrong N in the frame.
                if (socket.Send(Encoding.Unicode.GetBytes(data)) <= 0)
                {
                    socket.Dispose();
                    return -3;
                }

                byte[] mSocketByte = new byte[1024];
                string mSocketString = "";

                // Reading stops at the first CRLF. A Receive that returns 0 bytes means the peer
                // closed early, and the relay is treated as unreachable.
                do
                {
                    int nBytes = socket.Receive(mSocketByte);
                    if (nBytes <= 0)
                    {
                        socket.Dispose();
                        return -10;
                    }
                    // Each read is decoded as ASCII and appended, so a CRLF split across two reads
                    // is still found once both halves have arrived.
                    mSocketString = mSocketString + Encoding.ASCII.GetString(mSocketByte, 0, nBytes);

                } while (mSocketString.IndexOf("\r\n") == -1);

                // The result digit sits at index 2 of the reply; a reply shorter than three
                // characters makes Substring throw.
                string resultCount = mSocketString.Substring(2, 1);
                // resultBuf receives the whole reply, CRLF included, followed by a second copy of
                // the result digit; callers that parse resultBuf must cut at the CRLF to drop that
                // extra character.
                resultBuf.Append(mSocketString);
                resultBuf.Append(resultCount);

                if (resultBuf.Length > 0)
                {
                    // resultBuf[2] is the same digit as resultCount as long as the caller passed
                    // an empty builder, which every caller here does. A reply "xx2\r\n" leaves
                    // resultBuf as "xx2\r\n2" and returnCode as 2; a non-digit at that index makes
                    // int.Parse throw FormatException.
                    returnCode = int.Parse(resultBuf[2].ToString());
                }

                socket.Dispose();

                if (resultBuf.Length <= 0)
                {
                    return -10;
                }
            }
            catch (SocketException sex)
            {
                LogHelper.ExceptionLog(sex.ToString() + Environment.NewLine + "Code:" + sex.SocketErrorCode.ToString() + " IP:" + ip, "NotificationBiz");
                // Only these three errors become -10, the value the mobile retry loops and the PC
                // sender treat as an unreachable relay. Any other socket error falls through and
                // returns returnCode, which is still 0 at that point.
                switch (sex.SocketErrorCode)
                {
                    case SocketError.ConnectionReset:
                    case SocketError.NotConnected:
                    case SocketError.TimedOut:
                        return -10;
                    default:

                        break;
                }
            }
            return returnCode;
        }

        /// <summary>
        /// CrewDDS FCM 모바일로 보내기
        /// </summary>
        private static int _CrewDDSsend2mobile(string ip, string receiverID, string data)
        {



            // Uses the same framing as the PC sender with the header "mobile=" (7 bytes), but the
            // result is the character at index 3 of the reply rather than index 2, so a reply
            // "ab12\r\n" yields 2. It returns -1 when the data send reports no bytes or the peer
            // closes before a CRLF, and -10 for ConnectionReset, NotConnected or TimedOut; only
            // -10 makes the mobile callers try again.
            StringBuilder buf = new StringBuilder();
            string header = "mobile=";
            StringBuilder resultBuf = new StringBuilder();

            try
            {
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                socket.Connect(new IPEndPoint(IPAddress.Parse(ip), 1118));

                int headerLength = Encoding.ASCII.GetByteCount(header);
                int dataLength = Encoding.Unicode.GetByteCount(data);
                // Same sum as in the PC sender in a different order: for receiver "FCM_x" (5
                // bytes) and 10 data bytes, N = 7 + 5 + 1 + 10 = 23.
                buf.AppendFormat("#{0}#{1}{2}/", headerLength + Encoding.ASCII.GetByteCount(receiverID) + 1 + dataLength, header, receiverID);
                socket.Send(Encoding.ASCII.GetBytes(buf.ToString()));
                if (socket.Send(Encoding.Unicode.GetBytes(data)) <= 0)
                {
                    socket.Dispose();
                    return -1;
                }

                byte[] mSocketByte = new byte[1024];
                string mSocketString = "";

                do
                {
                    int nBytes = socket.Receive(mSocketByte);
                    if (nBytes <= 0)
                    {
                        socket.Dispose();
                        return -1;
                    }
                    mSocketString = mSocketString + Encoding.ASCII.GetString(mSocketByte, 0, nBytes);

                } while (mSocketString.IndexOf("\r\n") == -1);

                // The index-2 digit is appended after the reply exactly as in the PC sender, but
                // the return value below reads index 3 of the reply itself.
                string resultCount = mSocketString.Substring(2, 1);
                resultBuf.Append(mSocketString);
                resultBuf.Append(resultCount);

                socket.Dispose();

                if (resultBuf.Length <= 0)
                {
                    return -1;
                }
            }
            catch (SocketException sex)
            {
                switch (sex.SocketErrorCode)
                {
                    case SocketError.ConnectionReset:
                    case SocketError.NotConnected:
                    case SocketError.TimedOut:
                        return -10;
                    default:
                        break;
                }
            }
            // Reached both after a normal reply and after a socket error other than the three
            // above. In the second case resultBuf is still empty, so the indexer throws and the
            // exception goes to the caller's catch.
            return int.Parse(resultBuf[3].ToString());
        }

        /// <summary>
        /// EAI에 사용자 접속 상태를 문의 한다.
        /// </summary>
        private static int _CrewDDSidStatus(string ip, string id, StringBuilder resultBuf)
        {
            // Asks the relay for the connection status of the comma-separated IDs in id and
            // returns the digit at index 2 of the reply; CheckStatusOfUsers uses the reply only
            // when this is 1. The request is ASCII only, "#N#idstatus=id" with no trailing '/',
            // and N = 8 + 1 + the id length, so id "1_kim" gives "#14#idstatus=1_kim". It returns
            // -1 if the send reports no bytes or the read was abandoned, and -10 for the three
            // socket errors handled below.
            StringBuilder buf = new StringBuilder();
            string header = "idstatus";

            try
            {
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                socket.Connect(new IPEndPoint(IPAddress.Parse(ip), 1118));

                buf.AppendFormat("#{0}#{1}={2}", Encoding.ASCII.GetByteCount(header) + 1 + Encoding.ASCII.GetByteCount(id), header, id);

                if (socket.Send(Encoding.ASCII.GetBytes(buf.ToString())) <= 0)
                {
                    socket.Dispose();
                    return -1;
                }

                byte[] mSocketByte = new byte[1024];
                string mSocketString = "";

                int loopCount = 0;
                bool loopAborted = false;

                // Unlike the two senders, this loop does not stop on a zero-byte Receive, which is
                // what a closed peer returns, so in that case the counter is what ends it. The
                // check reads the count before incrementing it, so the break comes on the 10,002nd
                // pass.
                do
                {
                    int nBytes = socket.Receive(mSocketByte);
                    mSocketString = mSocketString + Encoding.ASCII.GetString(mSocketByte, 0, nBytes);

                    if (loopCount++ > 10000)
                    {
                        LogHelper.DebugLog("Infinite Loop");
                        loopAborted = true;
                        break;
                    }

                } while (mSocketString.IndexOf("\r\n") == -1);

                // After an aborted read nothing is written to resultBuf, which makes the length
                // check below return -1.
                if (!loopAborted)
                {
                    string resultCount = mSocketString.Substring(2, 1);

                    resultBuf.Append(mSocketString);
                    resultBuf.Append(resultCount);
                }
                socket.Dispose();

                if (resultBuf.Length <= 0)
                {
                    return -1;
                }
            }
            catch (SocketException sex)
            {
                switch (sex.SocketErrorCode)
                {
                    case SocketError.ConnectionReset:
                    case SocketError.NotConnected:
                    case SocketError.TimedOut:
                        return -10;
                    default:
                        break;
                }
            }
            // This is the same index-2 digit as resultCount; int.Parse throws if it is not a
            // digit.
            return int.Parse(resultBuf[2].ToString());
        }

        /// <summary>
        /// IP 지정이 없는 경우 자동으로 IP를 지정함.
        /// </summary>
        private static string CrewDDSServerIp
        {
            // Resolves the relay address on first use. A literal IP in AppSettings.CrewDDSServerIP
            // is used as is; anything else is treated as a host name and resolved through
            // NetworkUtility.GetServerIP. A blank result is logged and not cached, so the next
            // access tries again. Exceptions are logged and the current cache, possibly null, is
            // returned, and a null then makes IPAddress.Parse throw inside the socket helpers.
            get
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(_CrewDDSServerIp))
                    {
                        if (!NetworkUtility.IsIPAddress(AppSettings.CrewDDSServerIP))
                        {
                            _CrewDDSServerIp = NetworkUtility.GetServerIP(AppSettings.CrewDDSServerIP);
                            if (string.IsNullOrWhiteSpace(_CrewDDSServerIp))
                            {
                                LogHelper.ExceptionLog("CrewDDSServerIp is wrong.", "NotificationBiz");
                            }
                        }
                        else
                        {
                            _CrewDDSServerIp = AppSettings.CrewDDSServerIP;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.ExceptionLog(ex.ToString(), "NotificationBiz");
                }
                return _CrewDDSServerIp;
            }
        }
        #endregion

        #region PC로 노티피케이션 보내기
        /// <summary>
        /// PC로 노티피케이션 보내기
        /// Json 형식의 Notification 객체를 PC 클라이언트로 보낸다.
        /// PC로 보낼때는 이미 JSON으로 변환된 형태로 보낸다.(DDS가 불필요하게 객체를 파싱하지 않도록 오버헤드 감소)
        /// </summary>
        /// <param name="receiverIds">수신자 리스트</param>
        /// <param name="json">알림 내용</param>
        public static void SendPCNotificationToCrewDDS(List<string> receiverIds, string json)
        {
            // The task is started and not awaited, so this returns before anything is sent and
            // errors show only in the notification log. The task receives the same list instance,
            // so the caller must not change the list after the call.
            Task.Run(() =>
            {
                return _SendPCNotificationToCrewDDS(new object[] { receiverIds, json });
            });
        }

        private static async Task _SendPCNotificationToCrewDDS(object parameters)
        {
            try
            {
                // Unpacks the object[] built by SendPCNotificationToCrewDDS or
                // SendToCrewNotification: index 0 is the receiver list and index 1 is the payload.
                object[] objects = (object[])parameters;
                List<string> receiverIds = (List<string>)objects[0];
                string json = (string)objects[1];
                StringBuilder ids = new StringBuilder();
                foreach (string id in receiverIds)
                {
                    ids.AppendFormat("{0},", id);
                }
                // Drops the trailing comma, so ["1_a","1_b"] becomes "1_a,1_b". An empty list
                // leaves nothing to remove, so Remove(-1, 1) throws and the catch logs it under
                // Error_PC.
                ids.Remove(ids.Length - 1, 1);
                string receiverIDs = ids.ToString();
                StringBuilder result = new StringBuilder();
                int resultCode = _CrewDDSsend2pcW(CrewDDSServerIp, receiverIDs, json, result);
                // -10 means the relay was unreachable; the failure is logged without receivers or
                // payload, and no retry is made, unlike the mobile paths.
                if (resultCode == -10)
                {
                    AppendLog("Error_PC", 0, "[DDS 전송실패] resultCode:-10", "", "");
                    return;
                }

                // Any other code, including 0 and -3, is logged under the PC tag together with the
                // raw reply when there is one.
                if (result.Length > 0)
                {
                    AppendLog("PC", resultCode, result.ToString(), receiverIDs, json);
                }
                else
                {
                    AppendLog("PC", resultCode, "", receiverIDs, json);
                }
            }
            catch (Exception ex)
            {
                AppendLog("Error_PC", 0, ex.ToString(), "", "");
            }
        }
        #endregion


        #region "진행 중인 데이터베이스 로직입니다(폴링방식)"
        /// <summary>
        /// Google FCM을 사용하여 Android용 푸시을 보낸다.
        /// </summary>
        /// <param name="projectIds">디바이스 목록</param>
        /// <param name="json">FCM으로 전송할 Message 객체</param>
        public static void SendGCMNotificationToCrewDDS(List<string> projectIds, string json)
        {
            // Picks the transport from AppSettings.NotificationType by exact, case-sensitive
            // comparison; a value that matches none of the five branches sends nothing and logs
            // nothing. Every branch hands the same object[] { projectIds, json } to a background
            // worker, so this method returns at once.
            if (WelmeVex.Platform.Configuration.AppSettings.NotificationType == "CrewDDS")
            {
                // Queue (Thread Pool 사용)
                System.Threading.ThreadPool.QueueUserWorkItem(_SendGCMNotificationToCrewDDS, new object[] { projectIds, json });
            }
            else if (WelmeVex.Platform.Configuration.AppSettings.NotificationType == "CrewNotification")
            {
                // Queue (Thread Pool 사용)
                System.Threading.ThreadPool.QueueUserWorkItem(_SendGCMNotificationToCrewNotification, new object[] { projectIds, json });
            }
            else if (WelmeVex.Platform.Configuration.AppSettings.NotificationType == "InnerCrewNotification")
            {
                // The worker returns a Task rather than matching WaitCallback, so it is started
                // through Task.Run instead of QueueUserWorkItem.
                Task.Run(() =>
                {
                    return _SendFCMNotificationToCrewNotification(new object[] { projectIds, json });
                });
            }
            else if (WelmeVex.Platform.Configuration.AppSettings.NotificationType == "CrewDDS_FCM")
            {
                // Queue (Thread Pool 사용)
                System.Threading.ThreadPool.QueueUserWorkItem(_SendFCMNotificationToCrewDDS, new object[] { projectIds, json });
            }
            else if (WelmeVex.Platform.Configuration.AppSettings.NotificationType == "DataBaseNotification")
            {
                System.Threading.ThreadPool.QueueUserWorkItem(_SendFCMNotificationToDBPolling, new object[] { projectIds, json });
            }
        }

        private static async Task _SendFCMNotificationToCrewNotification(object parameters)

        {

            // Sends one Android message directly to FCM over HTTP and logs a summary under
            // Notification_Android. The last entry of projectIds is taken as the server key and
            // matched against fixed key constants to pick the sender ID and a module label for the
            // log. A key that matches none is still sent, with an empty sender ID and the
            // placeholder label.
            try
            {

                object[] objects = (object[])parameters;

                List<string> projectIds = (List<string>)objects[0];

                string json = (string)objects[1];



                string apikey = string.Empty;

                // Each pass overwrites apikey, so only the last element counts: ["k1","k2"] sends
                // with "k2". An empty list leaves apikey empty.
                foreach (string id in projectIds)

                {

                    apikey = id;

                }



                StringBuilder builder = new StringBuilder();



                builder.AppendLine("◆타입:Android");

                // Only the first four characters of the key reach the log; see MaskKey.
                builder.AppendLine("◆APIKey:" + MaskKey(apikey));

                builder.AppendLine("◆JSON:" + json);



                string prjId = "";

                string appName = "☆이름없음☆";

                if (apikey == "<FCM_SERVER_KEY_NOTICE>")

                {

                    prjId = "<FCM_SENDER_ID_NOTICE>";

                    appName = "공지사항";

                }

                else if (apikey == "<FCM_SERVER_KEY_APPROVAL>")
                {
                    prjId = "<FCM_SENDER_ID_APPROVAL>";
                    appName = "전자결재";
                }
                else if (apikey == "<FCM_SERVER_KEY_CHAT_1>" || apikey == "<FCM_SERVER_KEY_CHAT_2>")
                {
                    prjId = "<FCM_SENDER_ID_CHAT>";
                    appName = "크루챗";
                }
                else if (apikey == "<FCM_SERVER_KEY_MAIL_1>" || apikey == "<FCM_SERVER_KEY_MAIL_2>")
                {
                    prjId = "<FCM_SENDER_ID_MAIL>";
                    appName = "전자우편";
                }
                else if (apikey == "<FCM_SERVER_KEY_DDAY>")
                {
                    prjId = "<FCM_SENDER_ID_DDAY>";
                    appName = "디데이";
                }
                else if (apikey == "<FCM_SERVER_KEY_BOARD>")
                {
                    prjId = "<FCM_SENDER_ID_BOARD>";
                    appName = "커뮤니티";
                }



                builder.AppendLine("◆모듈:" + appName);



                // SendFCMNotification logs its own request and response and returns false on any
                // failure, so this boolean is the only outcome recorded in the summary.
                bool result = SendFCMNotification(apikey, prjId, json);



                builder.AppendLine("◇알림결과:" + result.ToString());

                AppendLog("Notification_Android", 0, "", "", builder.ToString());

            }

            catch (Exception ex)

            {

                AppendLog("Error_GCM", 0, ex.ToString(), "", "");

            }





        }
        #region Polling 방식 : "진행 중인 데이터베이스 로직입니다(폴링방식)"

        /// <summary>
        /// (폴링 DB) 알림 데이터를 데이터베이스 테이블에 저장한다.
        /// </summary>
        /// <param name="parameters"></param>
        private static void _SendFCMNotificationToDBPolling(object parameters)

        {

            // Stores an Android notification in the database for a poller to deliver, instead of
            // sending it. Like the direct FCM path, it takes the last list entry as the key and
            // maps it to a module name, which stays "None" when nothing matches; the names are
            // stored with exactly the casing written below.
            try
            {

                object[] objects = (object[])parameters;

                List<string> projectIds = (List<string>)objects[0];

                string json = (string)objects[1];



                string projectId = string.Empty;

                string ModuleName = "None";

                foreach (string id in projectIds)

                {

                    projectId = id;
                    
                }

                if (projectId == "<FCM_SERVER_KEY_NOTICE>")
                    ModuleName = "crewnotice";

                else if (projectId == "<FCM_SERVER_KEY_APPROVAL>")
                    ModuleName = "crewapproval";

                else if (projectId == "<FCM_SERVER_KEY_CHAT_1>" || projectId == "<FCM_SERVER_KEY_CHAT_2>")
                    ModuleName = "crewchat";

                else if (projectId == "<FCM_SERVER_KEY_MAIL_1>" || projectId == "<FCM_SERVER_KEY_MAIL_2>")
                    ModuleName = "crewmail";

                else if (projectId == "<FCM_SERVER_KEY_DDAY>")
                    ModuleName = "CrewDday";

                else if (projectId == "<FCM_SERVER_KEY_BOARD>")
                    ModuleName = "CrewBoard";

                // The argument order is platform, module, project key, device token, payload.
                // Android rows carry the key and an empty token; iOS rows carry the reverse.
                _NotificationDac.Center_InsertNotificationData("Android", ModuleName, projectId, "", json);

            }

            catch (Exception ex)

            {

                AppendLog("Error_GCM", 0, ex.ToString(), "", "");

            }

        }
        #endregion

        /// <summary>
        /// 동기라 대기되는 로직입니다
        /// </summary>
        /// <param name="parameters"></param>
        private static void _SendGCMNotificationToCrewNotification(object parameters)

        {

            // Sends one Android message to the notification server as a single binary frame and
            // waits for one reply. The socket is created before the try so that the catch can
            // dispose of it whichever step fails.
            System.Net.Sockets.Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);



            try

            {

                object[] objects = (object[])parameters;

                List<string> projectIds = (List<string>)objects[0];

                string json = (string)objects[1];



                string projectId = string.Empty;

                string registrationId = string.Empty;



                // The last element of projectIds becomes the project field; an empty list sends an
                // empty one.
                foreach (string id in projectIds)

                {

                    projectId = id;

                }



                // This Connect overload accepts the configured host name or IP string and resolves
                // it itself, unlike the relay helpers, which need a literal address.
                socket.Connect(AppSettings.CrewNotificationServerIP, AppSettings.CrewNotificationServerPort);



                #region "CrewNotification 서비스 서버에 전송한다."

                // The length prefixes count the UTF-8 bytes that are sent. BitConverter writes each
                // int as 4 bytes in machine byte order.
                byte[] msg_Length = BitConverter.GetBytes(Encoding.UTF8.GetByteCount(json));

                // Type 100 marks an Android frame; the iOS frame below uses 200.
                byte[] msg_Type = BitConverter.GetBytes(100);



                byte[] msg_RegID = Encoding.UTF8.GetBytes(registrationId); ;

                byte[] msg_RegIDLength = BitConverter.GetBytes(Encoding.UTF8.GetByteCount(registrationId));

                byte[] msg_Prj = Encoding.UTF8.GetBytes(projectId);

                byte[] msg_PrjLength = BitConverter.GetBytes(Encoding.UTF8.GetByteCount(projectId));

                byte[] msg_Not = Encoding.UTF8.GetBytes(string.Empty);

                byte[] msg_NotLength = BitConverter.GetBytes(string.Empty.Length);

                byte[] msg_Msg = Encoding.UTF8.GetBytes(json);



                // The frame holds the json length, the type, the registration ID length and bytes,
                // the project length and bytes, a third length and field, then the json bytes;
                // each length is a 4-byte int. The registration ID and third field are always
                // empty here, so their lengths are 0. For project "abc" and json "{}", the frame
                // is 4+4+4+0+4+3+4+0+2 = 25 bytes.
                byte[] msg_total = new byte[msg_Length.Length + msg_Type.Length + msg_RegIDLength.Length + msg_RegID.Length + msg_PrjLength.Length + msg_Prj.Length + msg_NotLength.Length + msg_Not.Length + msg_Msg.Length];



                // startIndex advances by each part's length, so the copy order must match the size
                // sum above for the parts to fill the array end to end.
                int startIndex = 0;

                msg_Length.CopyTo(msg_total, startIndex);

                startIndex += msg_Length.Length;

                msg_Type.CopyTo(msg_total, startIndex);

                startIndex += msg_Type.Length;

                msg_RegIDLength.CopyTo(msg_total, startIndex);

                startIndex += msg_RegIDLength.Length;

                msg_RegID.CopyTo(msg_total, startIndex);

                startIndex += msg_RegID.Length;

                msg_PrjLength.CopyTo(msg_total, startIndex);

                startIndex += msg_PrjLength.Length;

                msg_Prj.CopyTo(msg_total, startIndex);

                startIndex += msg_Prj.Length;

                msg_NotLength.CopyTo(msg_total, startIndex);

                startIndex += msg_NotLength.Length;

                msg_Not.CopyTo(msg_total, startIndex);

                startIndex += msg_Not.Length;

                msg_Msg.CopyTo(msg_total, startIndex);



                // The whole frame goes out in a single Send; a result of zero or less is logged
                // with the payload and ends the method.
                if (socket.Send(msg_total) <= 0)

                {

                    socket.Dispose();

                    AppendLog("Error_GCM", 0, "", "", json);

                    return;

                }

                #endregion



                #region "CrewNotification 서비스 결과를 확인한다."

                byte[] mSocketByte = new byte[1024];

                string mSocketString = "";



                // The body always breaks after one pass, so exactly one Receive is made. Success
                // requires the text of that one read to equal "OK" exactly; a reply split over two
                // reads, or with any extra bytes, is logged as a failure.
                while (true)

                {

                    int nBytes = socket.Receive(mSocketByte);

                    mSocketString = mSocketString + Encoding.UTF8.GetString(mSocketByte, 0, nBytes);



                    if (mSocketString == "OK")

                    {

                        AppendLog("GCM", 0, "전송 성공", "", json);

                    }

                    else

                    {

                        AppendLog("GCM", 0, "전송 실패", "", json);

                    }

                    socket.Dispose();

                    break;

                }

                #endregion

            }

            catch (Exception ex)

            {

                AppendLog("Error_GCM", 0, ex.ToString(), "", "");

                // The try's own Dispose calls are skipped when a step throws, so the exception
                // path disposes of the socket here.
                socket.Dispose();

            }



        }


        /// <summary>
        /// CrewDDS FCM 모바일로 보내기
        /// </summary>
        private static void _SendGCMNotificationToCrewDDS(object parameters)
        {
            // Sends to the relay's mobile channel with up to three attempts. Each receiver ID gets
            // the prefix "GCM_", so ["x","y"] becomes "GCM_x,GCM_y". Only -10 leads to another
            // attempt; any other result is logged under Mobile and ends the loop, and after three
            // -10 results nothing is logged.
            try
            {
                int sendCount = 0;
                while (true)
                {
                    if (sendCount >= 3)
                        break;

                    object[] objects = (object[])parameters;
                    List<string> listIDs = (List<string>)objects[0];
                    string json = (string)objects[1];
                    StringBuilder ids = new StringBuilder();
                    foreach (string id in listIDs)
                    {
                        ids.AppendFormat("{0}_{1},", "GCM", id);
                    }
                    // An empty list makes Remove(-1, 1) throw, and the catch logs it under
                    // Error_GCM.
                    ids.Remove(ids.Length - 1, 1);
                    string receiverIDs = ids.ToString();
                    int result = _CrewDDSsend2mobile(CrewDDSServerIp, receiverIDs, json);
                    if (result != -10)
                    {                        
                        AppendLog("Mobile", result, "", receiverIDs, json);
                        break;
                    }

                    sendCount++;
                }
            }
            catch (Exception ex)
            {
                AppendLog("Error_GCM", 0, ex.ToString(), "", "");
            }
        }
        #endregion

        #region CrewDDS로 Apple Push Service 요청 보내기
        public static void SendAPNSNotificationToCrewDDS(string application, string deviceToken, string json)
        {
            // Same dispatch as the Android entry point, but with four branches: there is no
            // CrewDDS_FCM case, so that setting sends no iOS message. Any other unmatched value
            // does nothing either.
            if (WelmeVex.Platform.Configuration.AppSettings.NotificationType == "CrewDDS")
            {
                System.Threading.ThreadPool.QueueUserWorkItem(_SendAPNSNotificationToCrewDDS, new object[] { application, deviceToken, json });
            }
            else if (WelmeVex.Platform.Configuration.AppSettings.NotificationType == "CrewNotification")
            {
                System.Threading.ThreadPool.QueueUserWorkItem(_SendAPNSNotificationToCrewNotification, new object[] { application, deviceToken, json });
            }
            else if (WelmeVex.Platform.Configuration.AppSettings.NotificationType == "InnerCrewNotification")
            {
                Task.Run(() =>
                {
                    return _SendApnNotificationAsync(new object[] { application, deviceToken, json });
                });
            }
            else if (WelmeVex.Platform.Configuration.AppSettings.NotificationType == "DataBaseNotification")
            {
                System.Threading.ThreadPool.QueueUserWorkItem(_SendAPNSNotificationDBPolling, new object[] { application, deviceToken, json });
            }
        }

        private static async Task _SendAPNSNotificationPushSharp(object parameters)
        {
            // Sends through PushSharp with a certificate chosen by module name, then logs the
            // argument values and the boolean result under Notification_iOS.
            try
            {

                object[] objects = (object[])parameters;

                string moduleName = (string)objects[0];

                string deviceToken = (string)objects[1];

                string json = (string)objects[2];



                StringBuilder builder = new StringBuilder();



                builder.AppendLine("◆타입:iOS");

                builder.AppendLine("◆모듈:" + moduleName);

                builder.AppendLine("◆DeviceKey:" + deviceToken);

                builder.AppendLine("◆JSON:" + json);



                bool result = SendApplePushSharp(deviceToken, moduleName, json);



                builder.AppendLine("◇알림결과:" + result.ToString());

                AppendLog("Notification_iOS", 0, "", "", builder.ToString());
            }
            catch (Exception ex)
            {
                AppendLog("Error_APN", 0, ex.ToString(), "", "");
            }
        }

        private static async Task _SendApnNotificationAsync(object parameters)
        {
            // Sends one iOS message directly to Apple Push Notification service through CorePush,
            // using token-based .p8 credentials and always the production server. The module name
            // picks the app bundle identifier; an unknown name is noted in the summary, but the
            // send is still attempted with an empty identifier. The outcome is logged twice: a
            // detail entry under APN and a summary under Notification_iOS.
            try
            {
                // 전달받은 매개변수 분리
                object[] objects = (object[])parameters;
                string ModuleName = (string)objects[0];
                string DeviceKey = (string)objects[1];
                string json = (string)objects[2];

                //로그 출력
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("◆타입:iOS");
                builder.AppendLine("◆모듈:" + ModuleName);
                builder.AppendLine("◆DeviceKey:" + DeviceKey);
                builder.AppendLine("◆JSON:" + json);

                //디바이스에 배포된 앱 식별값
                var AppBundleIdentifier = "";
                // Matching is exact and case-sensitive, so module names must arrive in lower case,
                // such as "crewchat".
                if(ModuleName == "crewchat"){
                    //크루챗
                    AppBundleIdentifier = "<IOS_BUNDLE_ID_CHAT>";
                }else if(ModuleName == "crewdday"){
                    //크루디데이
                    AppBundleIdentifier = "<IOS_BUNDLE_ID_DDAY>";
                }else if(ModuleName == "crewapproval"){
                    //크루전자결재
                    AppBundleIdentifier = "<IOS_BUNDLE_ID_APPROVAL>";
                }else if(ModuleName == "crewboard"){
                    //크루커뮤니티
                    AppBundleIdentifier = "<IOS_BUNDLE_ID_COMMUNITY>";
                }else if(ModuleName == "crewnotice"){
                    //크루공지사항
                    AppBundleIdentifier = "<IOS_BUNDLE_ID_NOTICE>";
                }
                else{
                    //AppBundle 식별값을 못찾았을 경우 처리
                    builder.AppendLine("◇없는 모듈:" + ModuleName);
                }

                //애플 인증서 설정
                var settings = new CorePush.Apple.ApnSettings
                {
                    AppBundleIdentifier = AppBundleIdentifier,
                    P8PrivateKey = apnP8PrivateKey,
                    P8PrivateKeyId = apnP8PrivateKeyId,
                    TeamId = apnTeamId,
                    //애플 서버 선택(운영서버)
                    ServerType = CorePush.Apple.ApnServerType.Production
                };


                // A new ApnSender is created per call on the shared HttpClient; the settings carry
                // the bundle identifier, so the sender differs per module.
                var apnSender = new CorePush.Apple.ApnSender(settings, client);
                var response = await apnSender.SendAsync(
                    notification: json,
                    deviceToken: DeviceKey
                );

                // On failure, the reason from the response is added to both the summary and the
                // detail entry; the detail entry also carries the payload in its last field.
                if (!response.IsSuccess)
                {
                    builder.AppendLine("◇실패사유:" + response.Error.Reason);

                    AppendLog("APN", 0,
                        $"◆모듈:{ModuleName}" + Environment.NewLine +
                        $"◆DeviceKey:{DeviceKey}" + Environment.NewLine +
                        $"◆JSON:{json}" + Environment.NewLine +
                        "◆[REASON] : " + response.Error.Reason, "", json);
                }
                else
                {
                    AppendLog("APN", 0,
                        $"◆모듈:{ModuleName}" + Environment.NewLine +
                        $"◆DeviceKey:{DeviceKey}" + Environment.NewLine +
                        $"◆JSON:{json}" + Environment.NewLine + "[알림 메시지 전송 성공]", "", "");
                }

                builder.AppendLine("◇알림결과:" + response.IsSuccess.ToString());
                AppendLog("Notification_iOS", 0, "", "", builder.ToString());
            }
            catch (Exception ex)
            {
                // Here the exception text goes into the payload slot of the log entry, not into
                // the message slot used by the other Error_APN entries.
                AppendLog("Error_APN", 0, "", "", ex.ToString());
            }
        }

        private static void _SendAPNSNotificationDBPolling(object parameters)
        {
            try
            {
                // Stores an iOS notification for the database poller: platform "iOS", the
                // application name as module, an empty project key and the device token.
                object[] objects = (object[])parameters;
                string application = (string)objects[0];
                string deviceToken = (string)objects[1];
                string json = (string)objects[2];

                _NotificationDac.Center_InsertNotificationData("iOS", application, "", deviceToken, json);
            }
            catch (Exception ex)
            {
                AppendLog("Error_APN", 0, ex.ToString(), "", "");
            }
        }

        /// <summary>
        /// Apple Push Notification을 CrewNotification 서버로 보냄
        /// </summary>
        private static void _SendAPNSNotificationToCrewNotification(object parameters)
        {
            // Sends one iOS frame to the notification server and reports success as soon as the
            // send returns, without reading any reply. The socket is created outside the try so
            // that the catch can dispose of it.
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                object[] objects = (object[])parameters;
                string application = (string)objects[0];
                string deviceToken = (string)objects[1];
                string json = (string)objects[2];
                #region CrewNotification 서비스 서버에 전송한다.
                socket.Connect(AppSettings.CrewNotificationServerIP, AppSettings.CrewNotificationServerPort);
                string regId = string.Empty;
                byte[] msg_Length = BitConverter.GetBytes(Encoding.UTF8.GetByteCount(json));
                byte[] msg_Typ = BitConverter.GetBytes(200);
                byte[] msg_Device = Encoding.UTF8.GetBytes(deviceToken);
                byte[] msg_DeviceLen = BitConverter.GetBytes(Encoding.UTF8.GetByteCount(deviceToken));
                byte[] msg_Reg = Encoding.UTF8.GetBytes(regId);
                byte[] msg_RegLen = BitConverter.GetBytes(Encoding.UTF8.GetByteCount(regId));
                byte[] msg_pro = Encoding.UTF8.GetBytes(application);
                byte[] msg_proLen = BitConverter.GetBytes(Encoding.UTF8.GetByteCount(application));
                byte[] msg_Msg = Encoding.UTF8.GetBytes(json);

                // Mirrors the Android frame, but with type 200 and the fields in the order device
                // token, empty registration ID, application: json length, type, then each field as
                // a 4-byte length followed by its bytes, then the json. For a 64-character token,
                // application "crewchat" and 20 json bytes, the frame is 4+4+4+64+4+0+4+8+20 = 112
                // bytes.
                byte[] msg_total = new byte[msg_Length.Length + msg_Typ.Length + msg_DeviceLen.Length + msg_Device.Length + msg_RegLen.Length + msg_Reg.Length + msg_proLen.Length + msg_pro.Length + msg_Msg.Length];

                int startIndex = 0;
                msg_Length.CopyTo(msg_total, startIndex);
                startIndex += msg_Length.Length;
                msg_Typ.CopyTo(msg_total, startIndex);
                startIndex += msg_Typ.Length;
                msg_DeviceLen.CopyTo(msg_total, startIndex);
                startIndex += msg_DeviceLen.Length;
                msg_Device.CopyTo(msg_total, startIndex);
                startIndex += msg_Device.Length;
                msg_RegLen.CopyTo(msg_total, startIndex);
                startIndex += msg_RegLen.Length;
                msg_Reg.CopyTo(msg_total, startIndex);
                startIndex += msg_Reg.Length;
                msg_proLen.CopyTo(msg_total, startIndex);
                startIndex += msg_proLen.Length;
                msg_pro.CopyTo(msg_total, startIndex);
                startIndex += msg_pro.Length;
                msg_Msg.CopyTo(msg_total, startIndex);

                if (socket.Send(msg_total) <= 0)
                {
                    socket.Dispose();
                    AppendLog("Error_APN", 0, "", "", json);
                    return;
                }

                // Success here means only that Send accepted the bytes; no reply is read.
                AppendLog("APN", 0, "전송 성공", "", json);
                    
                socket.Dispose();

                #endregion
            }
            catch (Exception ex)
            {
                socket.Dispose();
                AppendLog("Error_APN", 0, ex.ToString(), "", "");
            }
        }
        /// <summary>
        /// CrewDDS iOS 모바일로 보내기
        /// </summary>
        private static void _SendAPNSNotificationToCrewDDS(object parameters)
        {
            // Sends an iOS message through the relay's mobile channel with up to three attempts.
            // The receiver is "APNS_" plus the application name, and the data is the device token,
            // a '/', then the payload: application "crewchat" and token "abcd" give receiver
            // "APNS_crewchat" and data "abcd/{...}". As in the Android relay path, only -10
            // triggers another attempt.
            try
            {
                int sendCount = 0;
                while (true)
                {
                    if (sendCount >= 3)
                        break;

                    object[] objects = (object[])parameters;
                    string application = (string)objects[0];
                    string deviceToken = (string)objects[1];
                    string json = (string)objects[2];

                    int result = _CrewDDSsend2mobile(CrewDDSServerIp, "APNS_" + application, deviceToken + "/" + json);
                    if (result != -10)
                    {
                        // The log entry puts the application name in the receivers field, not the
                        // device token.
                        AppendLog("Mobile", result, "", application, json);
                        break;
                    }

                    sendCount++;
                }
            }
            catch (Exception ex)
            {
                AppendLog("Error_APNS", 0, ex.ToString(), "", "");
            }
        }
        #endregion

        /// <summary>
        /// CrewDDS FCM 모바일로 보내기
        /// </summary>
        private static void _SendFCMNotificationToCrewDDS(object parameters)
        {
            // Uses the same retry loop as the GCM relay path, with the prefix "FCM_" on each ID.
            // Exceptions, including the one an empty list raises, are discarded without a log
            // entry.
            try
            {
                int sendCount = 0;
                while (true)
                {
                    if (sendCount >= 3)
                        break;

                    object[] objects = (object[])parameters;
                    List<string> listIDs = (List<string>)objects[0];
                    string json = (string)objects[1];
                    StringBuilder ids = new StringBuilder();
                    foreach (string id in listIDs)
                    {
                        ids.AppendFormat("{0}_{1},", "FCM", id);
                    }
                    ids.Remove(ids.Length - 1, 1);
                    string receiverIDs = ids.ToString();
                    int result = _CrewDDSsend2mobile(CrewDDSServerIp, receiverIDs, json);
                    if (result != -10)
                    {
                        AppendLog("Mobile", result, "", receiverIDs, json);
                        break;
                    }

                    sendCount++;
                }
            }
            catch (Exception)
            {

            }
        }

        #region CrewDDS로 Crew Notification 보내기

        /// <summary>
        /// CrewNotification으로 보내기
        /// 이 메시지는 CrewMail, CrewBoard, CrewtDday, CrewSign, CrewNotice 등의 알림 팝업 전송에 사용된다
        /// </summary>
        /// <param name="receiverIds">수신자 목록</param>
        /// <param name="notifications">signType 을 ALERT로 사용 (예외케이스. DDS가 템플리트 파일을 사용하지 않고 json을 전송한뒤 알림을 띄우는 방식)
        ///                               signType 을 SHOW in [TOP_LEFT, TOP_RIGHT, MID_LEFT, MID_RIGHT, DEFAULT]
        /// </param>
        public static void SendToCrewNotification(List<string> receiverIds, List<Notification> notifications)
        {
            // Serializes the notifications into a JSON array by hand and sends it to the relay's
            // PC channel in the background. A notification without an ID is given a new GUID in
            // "N" form (32 hex digits), and that ID is written back onto the caller's object. An
            // empty list sends "[]". Every field, Width and Height included, is written as a JSON
            // string.
            StringBuilder json = new StringBuilder();
            json.Append("[");
            foreach (Notification notification in notifications)
            {
                if (string.IsNullOrWhiteSpace(notification.ID))
                {
                    notification.ID = Guid.NewGuid().ToString("N");
                }
                // A separator is needed only once an object has been written; before that, the
                // builder holds just "[", so its length is 1.
                if (json.Length > 1)
                {
                    json.Append(",");
                }

                // The JSON is built by hand. Every field value is escaped as a JSON string body.
                json.AppendFormat("{{\"id\":\"{0}\",\"viewType\":\"{1}\",\"iconUrl\":\"{2}\",\"title\":\"{3}\",\"content\":\"{4}\",\"showMode\":\"{5}\",\"showPosition\":\"{6}\",\"showTime\":\"{7}\",\"width\":\"{8}\",\"height\":\"{9}\"}}",
                                            EscapeJsonValue(notification.ID),
                                            EscapeJsonValue(notification.ViewType),
                                            EscapeJsonValue(notification.IconUrl),
                                            EscapeJsonValue(notification.Title),
                                            EscapeJsonValue(notification.Content),
                                            EscapeJsonValue(notification.ShowMode),
                                            EscapeJsonValue(notification.ShowPosition),
                                            EscapeJsonValue(notification.ShowTime),
                                            EscapeJsonValue(notification.Width),
                                            EscapeJsonValue(notification.Height));
            }
            json.Append("]");

            // The builder is read inside the task; nothing modifies it after this point, so the
            // payload sent equals the text built above.
            Task.Run(() =>
            {
                return _SendPCNotificationToCrewDDS(new object[] { receiverIds, json.ToString() });
            });
        }
        #endregion

        #region EAI에 사용자 상태 문의 로직

        /// <summary>
        /// 수신자의 상태를 파악한다
        /// EAI에 사용자 상태를 문의 하는 방식이다. 이를 위해 CrewDDS는 1118 포트를 EAI에서 접근하도록 설정되어 있다.
        /// EAI는 사용자의 접속 상태를 파악하여 1118 포트로 DDS에 응답한다.
        /// </summary>
        /// <param name="query">사용자 IDs(콤마로 분리됨)</param>
        /// <returns>사용자 IDs와 IP(Connected:W, PC:P, Mobile:M, QA:Q, Offline:X, Not Found:-)</returns>
        public static Dictionary<string, double> CheckStatusOfUsers(string query)
        {
            // Asks the relay for user statuses and returns a map from lower-cased user ID to
            // numeric status; nothing is added unless the relay returns 1. This method catches
            // nothing, so exceptions from the status helper or from the parsing below reach the
            // caller.
            Dictionary<string, double> dictionary = new Dictionary<string, double>();
            StringBuilder socketResult = new StringBuilder();
            if (_CrewDDSidStatus(CrewDDSServerIp, query, socketResult) == 1)
            {
                string result = socketResult.ToString();
                if (!string.IsNullOrWhiteSpace(result))
                {
                    // Everything up to and including the first comma is dropped; the remaining
                    // text is read as '/'-separated blocks of "id,detail,status".
                    string resultString = result.Substring(result.IndexOf(',') + 1);

                    // Cutting at the CRLF also removes the extra result digit that the helper
                    // appended after the reply. A CRLF at index 0 is not cut, because the test is
                    // > 0.
                    if (resultString.IndexOf("\r\n") > 0)
                    {
                        resultString = resultString.Substring(0, resultString.IndexOf("\r\n"));
                    }

                    string[] userBlocks = resultString.Split('/');
                    foreach (string userBlock in userBlocks)
                    {
                        string[] userStatus = userBlock.Split(',');
                        // Split always returns at least one element, so this test always passes; a
                        // block with fewer than three fields makes userStatus[2] throw.
                        if (userStatus.Length > 0)
                        {
                            // Every "1_" in the ID is removed, not only a leading one, and the
                            // rest is lower-cased: "1_Kim" gives "kim", and "1_a1_b" gives "ab".
                            string uniqueID = userStatus[0].Replace(string.Format("{0}_", "1"), "").ToLower();
                            string status = userStatus[2];
                            if (status != "X" && userStatus[1] != "not found")
                            {
                                dictionary.Add(uniqueID, Convert.ToDouble(status));
                            }
                        }
                    }
                }
            }
            return dictionary;
        }
        
        #endregion

        /// <summary>
        /// Google API Project Number(Android용 FCM로 푸시 알림 보내기)
        /// </summary>
        public static bool SendGoogleNotification(string GoogleAPIProjectID, string jsonData)
        {
            // Posts jsonData to AppSettings.GCM_URL with an Authorization header of the form
            // key=..., and returns true only when the response's failure and canonical_ids fields
            // are both "0". The response is logged under Android in either case. HTTP error
            // statuses, missing fields or unparsable JSON raise exceptions, which are logged under
            // Notification and give false.
            bool returnValue = false;

            try
            {
                string url = AppSettings.GCM_URL;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json;charset=utf-8;";
                // Headers.Add(string) splits the text at the colon, so this sets the Authorization
                // header to "key=" plus the given value.
                request.Headers.Add("Authorization:key=" + GoogleAPIProjectID);

                // ServicePointManager.SecurityProtocol is process-wide, so this assignment affects
                // every later HttpWebRequest in the process, not just this one.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;

                byte[] bytes = Encoding.UTF8.GetBytes(jsonData);

                request.ContentLength = bytes.Length;

                Stream requestStream = request.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();

                WebResponse response = request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader streamReader = new StreamReader(responseStream);
                string resultData = streamReader.ReadToEnd();

                Dictionary<string, object> deSerilizedDic = JsonConvert.DeserializeObject<Dictionary<string, object>>(resultData);


                // Both counters are compared as text, and either one being non-zero gives false: a
                // response with failure 0 and canonical_ids 1 returns false.
                if (deSerilizedDic["failure"].ToString() != "0" || deSerilizedDic["canonical_ids"].ToString() != "0")
                {
                    AppendLog("Android", 0, "", "", Environment.NewLine + "[" + jsonData + "]" + Environment.NewLine + resultData);

                    returnValue = false;
                }
                else
                {
                    AppendLog("Android", 0, "", "", Environment.NewLine + "[" + jsonData + "]" + Environment.NewLine + resultData);

                    returnValue = true;
                }

                streamReader.Close();
                responseStream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                AppendLog("Notification", 0, "", "", ex.ToString());
                AppendLog("Notification", 0, "", "", "[JSON Data]" + Environment.NewLine + jsonData);
                returnValue = false;
            }
            return returnValue;
        }

        public static bool SendFCMNotification(string FCMServerKey, string FCMSenderID, string jsonData)
        {
            // Uses the same request and result rule as SendGoogleNotification, adds a Sender
            // header carrying "id=" and the sender ID, and logs exceptions under Android instead
            // of Notification. An empty FCMSenderID still sends the header, as "id=" alone.
            bool returnValue = false;

            try
            {
                string url = AppSettings.FCM_URL;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json;charset=utf-8;";
                request.Headers.Add("Authorization:key=" + FCMServerKey);
                request.Headers.Add("Sender:id=" + FCMSenderID);

                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;

                byte[] bytes = Encoding.UTF8.GetBytes(jsonData);
                request.ContentLength = bytes.Length;

                Stream requestStream = request.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();

                WebResponse response = request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader streamReader = new StreamReader(responseStream);
                string resultData = streamReader.ReadToEnd();

                Dictionary<string, object> deSerilizedDic = JsonConvert.DeserializeObject<Dictionary<string, object>>(resultData);

                // 에러 생성 시
                if (deSerilizedDic["failure"].ToString() != "0" || deSerilizedDic["canonical_ids"].ToString() != "0")
                {
                    AppendLog("Android", 0, "", "", Environment.NewLine + "[" + jsonData + "]" + Environment.NewLine + resultData);

                    returnValue = false;
                }
                else
                {
                    AppendLog("Android", 0, "", "", Environment.NewLine + "[" + jsonData + "]" + Environment.NewLine + resultData);

                    returnValue = true;
                }

                streamReader.Close();
                responseStream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                AppendLog("Android", 0, "", "", ex.ToString());
                AppendLog("Android", 0, "", "", "[JSON Data]" + Environment.NewLine + jsonData);
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Apple Push Service로 APN을 푸시한다.(PushSharp 사용)
        /// </summary>
        public static bool SendApplePushSharp(string deviceToken, string moduleName, string JsonData)
        {
            // Sends one message through PushSharp using the .p12 certificate at
            // {WebRootPath}/Cert/{moduleName}.p12. A module name containing "_dev", such as
            // "crewchat_dev", selects the sandbox environment; any other name uses production.
            // returnValue starts false and only the success handler sets it to true, so the method
            // returns whatever that handler set before Stop returned.
            bool returnValue = false;

            try
            {
                //동적으로 인증서 파일을 가져옴
                string cert = FolderPaths.WebRootPath + string.Format("/Cert/{0}.p12", moduleName);
                //운영서버인지 개발서버인지 구분
                PushSharp.Apple.ApnsConfiguration config = null;

                if (moduleName.Contains("_dev"))
                {
                    config = new PushSharp.Apple.ApnsConfiguration(PushSharp.Apple.ApnsConfiguration.ApnsServerEnvironment.Sandbox, cert, "<CERT_PASSWORD>");
                }
                else
                {
                    config = new PushSharp.Apple.ApnsConfiguration(PushSharp.Apple.ApnsConfiguration.ApnsServerEnvironment.Production, cert, "<CERT_PASSWORD>");
                }

                // One connection attempt; a message is declared a success if no error arrives
                // within 500 ms.
                config.MaxConnectionAttempts = 1;
                config.InternalBatchingWaitPeriod = TimeSpan.FromSeconds(3);
                config.KeepAlivePeriod = TimeSpan.FromSeconds(1);
                config.MillisecondsToWaitBeforeMessageDeclaredSuccess = 500;

                PushSharp.Apple.ApnsServiceBroker apnsBroker = new PushSharp.Apple.ApnsServiceBroker(config);

                // AutoScaleChannels가 True일 경우에는 APN 메시지가 정상적으로 수신되지 않음.
                PushSharp.Common.ServiceBrokerConfiguration serviceConfig = new PushSharp.Common.ServiceBrokerConfiguration();
                serviceConfig.AutoScaleChannels = false;

                #region Event Handlers

                apnsBroker.OnNotificationFailed += delegate (PushSharp.Apple.ApnsNotification notification, AggregateException aggregateEx)
                {
                    // Handle returns true for every inner exception, so all of them count as
                    // handled and none is rethrown; each is only logged with its status code or
                    // inner exception.
                    aggregateEx.Handle(delegate (Exception ex)
                    {
                        if (ex is PushSharp.Apple.ApnsNotificationException)
                        {
                            PushSharp.Apple.ApnsNotificationException notificationException = (PushSharp.Apple.ApnsNotificationException)ex;
                            PushSharp.Apple.ApnsNotification apnNotification = notificationException.Notification;
                            PushSharp.Apple.ApnsNotificationErrorStatusCode statusCode = notificationException.ErrorStatusCode;

                            AppendLog("iOS", 0, "", "", Environment.NewLine + "[" + JsonData + "]  MODULE:" + moduleName + Environment.NewLine + string.Format("Apple Notification Failed: ID={0}, Code={1}, Reason:{2}", apnNotification.Identifier, statusCode, ex.InnerException));
                        }
                        else
                        {
                            AppendLog("iOS", 0, "", "", Environment.NewLine + "[" + JsonData + "]  MODULE:" + moduleName + Environment.NewLine + string.Format("Apple Notification Failed for some unknown reason : {0}", ex.InnerException));
                        }

                        // Mark it as handled
                        return true;
                    });
                };

                apnsBroker.OnNotificationSucceeded += (notification) =>
                {
                    AppendLog("iOS", 0, "", "", Environment.NewLine + "[" + JsonData + "] MODULE:" + moduleName + Environment.NewLine + "Apple Notification Sent!");
                    // Assigned from the broker's callback; the captured local is what the method
                    // returns.
                    returnValue = true;
                };

                #endregion

                apnsBroker.Start();

                // JObject.Parse throws for anything that is not a JSON object, such as an array;
                // the catch logs it and the method returns false.
                apnsBroker.QueueNotification(new PushSharp.Apple.ApnsNotification
                {
                    DeviceToken = deviceToken,
                    Payload = Newtonsoft.Json.Linq.JObject.Parse(JsonData)
                });

                // Stop(false) is the non-immediate stop, which lets queued work finish before the
                // broker shuts down.
                apnsBroker.Stop(false);
            }
            catch (Exception ex)
            {
                AppendLog("iOS", 0, "", "", "MODULE:" + moduleName + ex.ToString());
                AppendLog("iOS", 0, "", "", "InnerException:" + ex.InnerException?.ToString());
                AppendLog("iOS", 0, "", "", "[JSON Data]" + Environment.NewLine + JsonData);
            }

            return returnValue;
        }

        /// <summary>
        /// Apple Push Notification을 Apple 서버로 보냄
        /// </summary>
        public static void SendAppleNotification(string deviceToken, string moduleName, string JsonData)
        {
            // Writes one notification over TLS to the Apple gateway configured in AppSettings,
            // using the module's .p12 certificate and the simple binary format: command byte 0,
            // the token length as two bytes (0, 32), the 32 token bytes, the payload length as two
            // bytes, then the payload. No response is read, and errors are logged under iOS.
            try
            {
                int port = AppSettings.APNS_Gateway_Port;
                string url = AppSettings.APNS_Gateway_Host;
                X509Certificate2Collection certificates = new X509Certificate2Collection(new X509Certificate2(FolderPaths.WebRootPath + string.Format("/Cert/{0}.p12", moduleName), "<CERT_PASSWORD>"));
                TcpClient host = new TcpClient(url, port);
                SslStream secureSocket = new SslStream(host.GetStream(), false, ValidateServerCertificate, null);

                // Presents the client certificate from the .p12 file, uses SslProtocols.None so
                // that the operating system chooses the protocol version, and turns revocation
                // checking on; the server certificate goes through ValidateServerCertificate.
                secureSocket.AuthenticateAsClient(url, certificates, System.Security.Authentication.SslProtocols.None, true);
                MemoryStream memoryStream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(memoryStream);
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((byte)32);

                // deviceToken must be hex text; 64 hex digits give the 32 bytes that the length
                // field promises.
                writer.Write(HexStringToByteArray(deviceToken.ToUpper()));
                byte[] payload = Encoding.UTF8.GetBytes(JsonData);
                // The length is a zero byte followed by the low byte of payload.Length, so the
                // field equals the real size only for payloads under 256 bytes.
                writer.Write((byte)0);
                writer.Write((byte)payload.Length);
                writer.Write(payload);
                writer.Flush();
                // The frame is built in memory first and written with one call, so it reaches the
                // gateway as one contiguous write.
                secureSocket.Write(memoryStream.ToArray());
                secureSocket.Flush();
                host.Close();
            }
            catch (Exception ex)
            {
                AppendLog("iOS", 0, "", "", ex.ToString());
            }
        }
        #region Socket/byte Functions

        /// <summary>
        /// Accepts the server certificate only when SslStream found no policy errors.
        /// </summary>
        public static bool ValidateServerCertificate(Object Sender, X509Certificate Certificate, X509Chain Chain, SslPolicyErrors SslPolicyErrors)
        {
            return SslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Converts hex text to bytes two digits at a time after removing spaces, so "0A FF" gives
        /// { 0x0A, 0xFF }. Upper- and lower-case digits both parse. An odd digit count makes the
        /// last Substring throw; "ABC", for example, fails on its final digit.
        /// </summary>
        public static Byte[] HexStringToByteArray(string Str)
        {
            Str = Str.Replace(" ", "");
            Byte[] B = new Byte[Str.Length / 2];
            for (int Cnt = 0; Cnt < Str.Length; Cnt += 2)
                B[Cnt / 2] = Convert.ToByte(Str.Substring(Cnt, 2), 16);
            return B;
        }
        #endregion

        /// <summary>
        /// Escapes a value for use inside a JSON string literal: JsonConvert.ToString returns the
        /// text quoted and escaped, and the outer quotes are then cut off. The text a"b becomes
        /// a\"b, and a line break becomes \n. Convert.ToString turns null into an empty string, so
        /// null yields an empty value.
        /// </summary>
        private static string EscapeJsonValue(object value)
        {
            string quoted = JsonConvert.ToString(Convert.ToString(value));
            return quoted.Substring(1, quoted.Length - 2);
        }

        /// <summary>
        /// Keeps the first four characters and appends four asterisks, so "abcdefgh" gives
        /// "abcd****". Null, empty and keys of four characters or fewer are fully masked, so a
        /// short key is never shown whole.
        /// </summary>
        private static string MaskKey(string key)
        {
            if (string.IsNullOrEmpty(key) || key.Length <= 4)
                return "****";
            return key.Substring(0, 4) + "****";
        }

        /// <summary>
        /// Notification Log 파일을 기록함.
        /// </summary>
        private static object mLockObject = new object();
        /// <summary>
        /// Appends one entry to a per-tag daily text file, or does nothing when
        /// AppSettings.UseNotificationLogFile is false. The lock serializes every writer in this
        /// process, so entries from concurrent background sends do not interleave. Each entry is a
        /// timestamp line with the result code and message, then the receivers line, the payload
        /// and a blank line. Any error is swallowed, so logging never throws into a send path.
        /// </summary>
        private static void AppendLog(string tag, int resultCode, string resultMessage, string receiverIds, string json)
        {
            if (!AppSettings.UseNotificationLogFile)
                return;

            lock (mLockObject)
            {
                try
                {
                    StringBuilder mStringBuilder = new StringBuilder();
                    mStringBuilder.AppendLine(string.Format("[{0}] Result: {1}, {2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), resultCode, resultMessage));
                    mStringBuilder.AppendLine(receiverIds);
                    mStringBuilder.AppendLine(json);
                    mStringBuilder.AppendLine("");
                    // Path.Combine with ".." followed by GetFullPath gives the parent of the web
                    // root, so logs go to a Log/Notification folder beside it rather than inside
                    // it.
                    string rootPath = string.Format("{0}/Log/Notification", Path.GetFullPath(Path.Combine(FolderPaths.WebRootPath, "..")));
                    if (!Directory.Exists(rootPath))
                        Directory.CreateDirectory(rootPath);

                    // The file name is the tag, an underscore and the current date as yyyyMMdd, so
                    // each tag gets a new file per day. FileMode.Append creates the file when
                    // needed, and FileShare.Write lets other writers open it at the same time.
                    using (FileStream fileStream = new FileStream(string.Format("{0}/{1}_{2}.txt", rootPath, tag, DateTime.Now.ToString("yyyyMMdd")), FileMode.Append, FileAccess.Write, FileShare.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(fileStream))
                        {
                            sw.Write(mStringBuilder.ToString());
                            sw.Flush();
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
