using System;
using Microsoft.Extensions.Configuration;

namespace WelmeVex.Platform.Configuration
{
    public class AppSettings
    {
        public static bool UseNotificationLogFile { get; private set; } // 통계 로그와 기본 로그의 파일을 구분.
        public static bool BuildSingleSite { get; private set; } // 단일 사이트로 빌드하는지 여부.
        public static string EncryptionKey { get; private set; } // 암호화 키.
        public static string Company { get; private set; } = ""; // 회사 이름.
        public static string Repository { get; private set; } // 라이브러리가 작동하기 위해 파일을 저장하는 디렉토리.
        public static string CacheQueryString { get; private set; } // CSS, JS 캐쉬 방지용 번호를 생성하는 파일.
        public static bool IsSSL { get; private set; } = false; // SSL 사용 여부.
        public static string Redirect { get; private set; } = ""; // 리디렉션 경로.
        public static string DataBaseType { get; private set; } // 데이터베이스 타입 (O : 오라클에서 접속), (M : MSSQL에서 접속), (N : NPGSQuel에서 접속)
        public static string CrewDDSServerIP { get; private set; } // DDS IP
        public static int CrewDDSServerPort { get; private set; } // DDS Port
        public static string MailSendDb { get; private set; } // DB처리 메일발송여부 (Y : 내부 발송 처리, (N : WelmeVexMail 프로그램 처리)
        public static string NotificationType { get; private set; } // 알림 보내기 방식 (InnerCrewNotification : WelmeVex Notification Service, CrewNotification : 복스 방식, MSMQ : 마이크로소프트 방식)
        public static string CrewNotificationServerIP { get; private set; } // CrewNotification IP
        public static int CrewNotificationServerPort { get; private set; } // CrewNotification Port
        public static string FCM_URL { get; private set; } = "https://fcm.googleapis.com/fcm/send"; // Google FCM 푸시 URL
        public static string GCM_URL { get; private set; } = "https://gcm-http.googleapis.com/gcm/send"; // Google GCM 푸시 URL
        public static string APNS_Gateway_Host { get; private set; } = "gateway.push.apple.com"; // Apple 푸시 게이트웨이 호스트
        public static int APNS_Gateway_Port { get; private set; } = 2195; // Apple 푸시 게이트웨이 포트
        public static string GroupwareDomain { get; private set; } = ""; // 그룹웨어 수신 정보 (테스트 사용)
        public static string CrewChatDomain { get; private set; } = ""; // 크루챗 수신 정보 (테스트 사용)
        public static string SYNAPViewerDirectory { get; private set; } // SYNAPViewerDirectory
        public static string SYNAPViewerUrl { get; private set; } // SYNAPViewer URL
        public static string BrowserTap_Name { get; private set; } = ""; // 브라우저 타이틀 설정
        public static string BoardDirectory { get; private set; } // BoardDirectory

        public static bool CrewChatLocalDatabase { get; private set; } // 크루챗 DB서버가 다른 경우 사용 (DB 파일 동기화 파일 사용)
        public static int CrewChatFileSize { get; private set; } // 크루챗 파일 업로드 용량 사이즈(단위 M)
        public static string CrewChatFileServerIP { get; private set; } // 크루챗 파일 서버 주소
        public static int CrewChatFileServerPort { get; private set; } // 크루챗 파일 서버 포트
        public static bool CrewChatUseReadCount { get; private set; } // 크루챗 파일 읽음 표시 여부
        public static bool CrewChatDomainLog { get; private set; } // 크루챗 도메인 로그
        public static bool CrewChatUseMobile { get; private set; } // 크루챗 모바일 사용 여부
        public static bool CrewChatUseUserStateNotification { get; private set; } // 크루챗 사용자 상태 변경 알림 사용
        public static string ErpConnectionString { get; private set; } = ""; // Erp 연동 Connection String
        public static string APIKey { get; private set; } = ""; // ERP 연동 API Key.

        public static bool MailAddressLog { get; private set; } = false; // E-Mail 주소 로그 설정.
        public static double Expires { get; private set; } = 60; // 캐시 만료 시간(60분).

        // 메일 센터 변수.
        public static string MainDomain { get; private set; } // 사서함 주소로 사용할 도메인.
        public static string WelmeVexServerIP { get; private set; } // 크루클라우드 주 서버 IP.
        public static string NewDatabaseFilePath { get; private set; } // 신규 회사에 적용할 번들 DB 파일과 이미지가 있는 경로.
        public static string Flow_SERVER_URL { get; private set; } = ""; // 전자결재 URL.
        public static string Flow_CNTS_CRTC_KEY { get; private set; } = ""; // 전자결재 API KEY.
        public static string Flow_USE_INTT_ID { get; private set; } = ""; // 전자결재 API KEY.
        public static string Flow_API_USER_ID { get; private set; } = ""; // 전자결재 API USER_ID.
        public static string Mailplug_API_KEY { get; private set; } // 메일플러그 API KEY.
        public static string Mailplug_URL { get; private set; } // 메일플러그 URL.
        public static string Mailplug_Domain { get; private set; } // 메일플러그 Domain.
        public static bool Mailplug_Enabled { get; private set; } // 메일플러그 사용 여부.
        public static bool WelmeVexEditor { get; private set; } // 크루 에디터 체크(기본값 false).
        public static string DNSServerName { get; private set; } // DNS 호스트 서버 도메인.
        public static string DNSZoneName { get; private set; } // DNS Zone 계정
        public static string MailDirectory { get; private set; } // 메일센터 메일 파일 저장 경로

        // CrewPDF-Server 변수
        public static string CrewPDFConnectionString { get; private set; } // CrewPDF Connection String
        public static string EDMSArchive { get; private set; } // 문서보관소 주소(크루 EDMS 아카이브)
        public static string UploadServer { get; private set; } // 업로드 서버
        public static string UploadPort { get; private set; } // 업로드 포트
        public static string CrewPDFNetworkDrives { get; private set; } // CrewPDF 파일 서버 아이피(networkDr)
        public static string UploadWebPage { get; private set; } // 업로드 웹 URL
        public static bool Affiliate { get; private set; } = false; // 계열사 문서 암호화 일괄 파일변환 사용 유무

        // TORLAVEL
        public static string TORLAVEL_noticePush_URL { get; private set; } // 화상회의 URL
        public static string TORLAVEL_noticePush_Room { get; private set; } // 화상회의 Room 이름
        public static string TORLAVEL_ConnectionString { get; private set; } // 화상회의 Connection String

        // PolarisViewer
        public static string PolarisViewerUrl { get; private set; }
        // OpenAI
        public static string OpenAIModel { get; private set; } = "";
        public static string OpenAIKey { get; private set; } = "";
        public static string ChatGPTAPIKey { get; private set; } = "";
        public static string ChatGPTModel { get; private set; } = "";
        public static string OpenAIEndpoint { get; private set; } = "https://api.openai.com/v1"; // OpenAI API 주소

        /// <summary>
        /// Reads every AppSettings key from the given configuration. Each key sits in its own try
        /// with an empty catch, so a missing or malformed value never stops the others from
        /// loading; a failed parse leaves that property at its previous value or initializer.
        /// </summary>
        public static void Build(IConfigurationRoot configuration)
        {
            try { OpenAIModel = configuration["AppSettings:OpenAIModel"] == null ? "" : configuration["AppSettings:OpenAIModel"]; } catch (Exception e) { } // OpenAI 모델
            try { OpenAIKey = configuration["AppSettings:OpenAIKey"] == null ? "" : configuration["AppSettings:OpenAIKey"]; } catch (Exception e) { } // OpenAI KEY 
            try { OpenAIEndpoint = configuration["AppSettings:OpenAIEndpoint"] ?? "https://api.openai.com/v1"; } catch (Exception e) { } // OpenAI API 주소
            // A missing key defaults to true, but a present value that bool.Parse rejects (for
            // example "yes") throws, and the property keeps its prior value, which is false on
            // first load.
            try { UseNotificationLogFile = configuration["AppSettings:UseNotificationLogFile"] == null ? true : bool.Parse(configuration["AppSettings:UseNotificationLogFile"]); } catch (Exception e) { } // 로그화일 사용.
            try { BuildSingleSite = configuration["AppSettings:BuildSingleSite"] == null ? true : bool.Parse(configuration["AppSettings:BuildSingleSite"]); } catch (Exception e) { } // 단일 사이트로 빌드 여부.
            try { EncryptionKey = configuration["AppSettings:EncryptionKey"]; } catch (Exception e) { } // 암호화 키.
            // Only a missing key yields 60; an unparsable string leaves Expires at its initializer
            // of 60 on first load, or at whatever an earlier Build set.
            try { Expires = configuration["AppSettings:Expires"] == null ? 60 : double.Parse(configuration["AppSettings:Expires"]); } catch (Exception e) { } // 캐시 만료 시간(60분).
            try { Repository = configuration["AppSettings:Repository"]; } catch (Exception e) { } // 라이브러리용 디렉토리.
            try { BoardDirectory = configuration["AppSettings:BoardDirectory"] == null ? "" : configuration["AppSettings:BoardDirectory"]; } catch (Exception e) { } // 게시판 디렉토리.
            try { CacheQueryString = configuration["AppSettings:CacheQueryString"]; } catch (Exception e) { } // 캐시파일.
            try { DataBaseType = configuration["AppSettings:DataBaseType"]; } catch (Exception e) { } // (O : 오라클에서 접속), (M : MSSQL에서 접속), (N : NPGSQuel에서 접속)
            try { CrewDDSServerIP = configuration["AppSettings:CrewDDSServerIP"]; } catch (Exception e) { } // CrewDDS Server IP
            // There is no null default here, so int.Parse(null) throws when the key is absent, and
            // the port stays 0 unless an earlier Build set it.
            try { CrewDDSServerPort = int.Parse(configuration["AppSettings:CrewDDSServerPort"]); } catch (Exception e) { } // CrewDDS Server Port
            // When the key is absent, mail sending defaults to "Y".
            try { MailSendDb = configuration["AppSettings:MailSendDb"] == null ? "Y" : configuration["AppSettings:MailSendDb"]; } catch (Exception e) { } // 메일 서비스 프로그램 발송처리 옵션 (Y: 크루클라우드 발송처리, N: 메일 서비스 프로그램 발송처리)
            // When the key is absent, notifications default to "InnerCrewNotification".
            try { NotificationType = configuration["AppSettings:NotificationType"] == null ? "InnerCrewNotification" : configuration["AppSettings:NotificationType"]; } catch (Exception e) { } // 알림 서비스 프로그램 발송처리 옵션 (InnerCrewNotification : 크루클라우드 발송처리, CrewNotification : 복스 방식, MSMQ : 마이크로소프트 방식)
            try { CrewNotificationServerIP = configuration["AppSettings:CrewNotificationServerIP"]; } catch (Exception e) { } // 스탬프, 통보, 알림 서비스 프로그램 서버 주소
            try { CrewNotificationServerPort = int.Parse(configuration["AppSettings:CrewNotificationServerPort"]); } catch (Exception e) { } // 스탬프, 통보, 알림 서비스 프로그램 서버 포트
            try { FCM_URL = configuration["AppSettings:FCM_URL"] ?? "https://fcm.googleapis.com/fcm/send"; } catch (Exception e) { } // Google FCM 푸시 URL
            try { GCM_URL = configuration["AppSettings:GCM_URL"] ?? "https://gcm-http.googleapis.com/gcm/send"; } catch (Exception e) { } // Google GCM 푸시 URL
            try { APNS_Gateway_Host = configuration["AppSettings:APNS_Gateway_Host"] ?? "gateway.push.apple.com"; } catch (Exception e) { } // Apple 푸시 게이트웨이 호스트
            try { APNS_Gateway_Port = configuration["AppSettings:APNS_Gateway_Port"] == null ? 2195 : int.Parse(configuration["AppSettings:APNS_Gateway_Port"]); } catch (Exception e) { } // Apple 푸시 게이트웨이 포트
            try { SYNAPViewerDirectory = configuration["AppSettings:SYNAPViewerDirectory"] == null ? "" : configuration["AppSettings:SYNAPViewerDirectory"]; } catch (Exception e) { } // SYNAPViewerDirectory
            try { SYNAPViewerUrl = configuration["AppSettings:SYNAPViewerUrl"] == null ? "" : configuration["AppSettings:SYNAPViewerUrl"]; } catch (Exception e) { } // SYNAPViewerDirectory URL
            // Unlike the null-checked keys, a missing Company sets the property to null and
            // overwrites the "" initializer.
            try { Company = configuration["AppSettings:Company"]; } catch (Exception e) { } // 회사 이름.
            try { IsSSL = configuration["AppSettings:IsSSL"] == null ? false : bool.Parse(configuration["AppSettings:IsSSL"]); } catch (Exception e) { } // SSL 사용 여부.
            try { Redirect = configuration["AppSettings:Redirect"] == null ? "" : configuration["AppSettings:Redirect"]; } catch (Exception e) { } // 리디렉션 경로.
            try { GroupwareDomain = configuration["AppSettings:GroupwareDomain"] == null ? "" : configuration["AppSettings:GroupwareDomain"]; } catch (Exception e) { } // 그룹웨어 도메인.
            try { CrewChatDomain = configuration["AppSettings:CrewChatDomain"] == null ? "" : configuration["AppSettings:CrewChatDomain"]; } catch (Exception e) { } // 크루챗 도메인.
            // When the key is absent, the tab name defaults to "CrewWorks", not to the ""
            // initializer.
            try { BrowserTap_Name = configuration["AppSettings:BrowserTap_Name"] == null ? "CrewWorks" : configuration["AppSettings:BrowserTap_Name"]; } catch (Exception e) { } // 브라우저 탭 이름.

            try { CrewChatLocalDatabase = configuration["AppSettings:CrewChatLocalDatabase"] == null ? false : bool.Parse(configuration["AppSettings:CrewChatLocalDatabase"]); } catch (Exception e) { } // 크루챗 DB서버가 다른 경우 사용 (DB 파일 동기화 파일 사용)
            // When the key is absent, the size defaults to 300, in the unit the declaration gives
            // (M).
            try { CrewChatFileSize = configuration["AppSettings:CrewChatFileSize"] == null ? 300 : int.Parse(configuration["AppSettings:CrewChatFileSize"]); } catch (Exception e) { } // 크루챗 파일 업로드 용량 사이즈
            try { CrewChatFileServerIP = configuration["AppSettings:CrewChatFileServerIP"]; } catch (Exception e) { } // 크루챗 파일 서버 주소
            try { CrewChatFileServerPort = int.Parse(configuration["AppSettings:CrewChatFileServerPort"]); } catch (Exception e) { } // 크루챗 파일 서버 포트
            try { CrewChatUseReadCount = configuration["AppSettings:CrewChatUseReadCount"] == null ? false : bool.Parse(configuration["AppSettings:CrewChatUseReadCount"]); } catch (Exception e) { } // 크루챗 파일 읽음 표시 여부
            try { CrewChatDomainLog = configuration["AppSettings:CrewChatDomainLog"] == null ? false : bool.Parse(configuration["AppSettings:CrewChatDomainLog"]); } catch (Exception e) { } // 크루챗 도메인 로그
            // Mobile use defaults to true when absent; most other CrewChat flags default to false.
            try { CrewChatUseMobile = configuration["AppSettings:CrewChatUseMobile"] == null ? true : bool.Parse(configuration["AppSettings:CrewChatUseMobile"]); } catch (Exception e) { } // 크루챗 모바일 사용 여부
            try { CrewChatUseUserStateNotification = configuration["AppSettings:CrewChatUseUserStateNotification"] == null ? false : bool.Parse(configuration["AppSettings:CrewChatUseUserStateNotification"]); } catch (Exception e) { } // 크루챗 사용자 상태 변경 알림 사용
            // A missing key stores null here, overwriting the "" initializer, because this line
            // has no null check.
            try { ErpConnectionString = configuration["AppSettings:ErpConnectionString"]; } catch (Exception e) { } // Erp 연동 Connection String
            try { APIKey = configuration["AppSettings:APIKey"]; } catch (Exception e) { } // ERP 연동 API Key.

            try { MainDomain = configuration["AppSettings:MainDomain"]; } catch (Exception e) { } // 사서함 주소로 사용할 도메인.
            try { WelmeVexServerIP = configuration["AppSettings:WelmeVexServerIP"]; } catch (Exception e) { } // 크루클라우드 주 서버 IP.
            try { NewDatabaseFilePath = configuration["AppSettings:NewDatabaseFilePath"]; } catch (Exception e) { } // 신규 회사에 적용할 번들 DB 파일과 이미지가 있는 경로.  
            try { Flow_SERVER_URL = configuration["AppSettings:Flow_SERVER_URL"] == null ? "" : configuration["AppSettings:Flow_SERVER_URL"]; } catch (Exception e) { } // 전자결재 URL.
            try { Flow_CNTS_CRTC_KEY = configuration["AppSettings:Flow_CNTS_CRTC_KEY"] == null ? "" : configuration["AppSettings:Flow_CNTS_CRTC_KEY"]; } catch (Exception e) { } // 전자결재 API KEY.
            try { Flow_USE_INTT_ID = configuration["AppSettings:Flow_USE_INTT_ID"] == null ? "" : configuration["AppSettings:Flow_USE_INTT_ID"]; } catch (Exception e) { } // 전자결재 API KEY.
            try { Flow_API_USER_ID = configuration["AppSettings:Flow_API_USER_ID"] == null ? "" : configuration["AppSettings:Flow_API_USER_ID"]; } catch (Exception e) { } // 전자결재 API USER_ID.
            try { Mailplug_API_KEY = configuration["AppSettings:Mailplug_API_KEY"] == null ? "" : configuration["AppSettings:Mailplug_API_KEY"]; } catch (Exception e) { } // 메일플러그 API KEY.
            try { Mailplug_URL = configuration["AppSettings:Mailplug_URL"] == null ? "" : configuration["AppSettings:Mailplug_URL"]; } catch (Exception e) { } // 메일플러그 URL.
            try { Mailplug_Domain = configuration["AppSettings:Mailplug_Domain"] == null ? "" : configuration["AppSettings:Mailplug_Domain"]; } catch (Exception e) { } // 메일플러그 Domain.
            try { Mailplug_Enabled = configuration["AppSettings:Mailplug_Enabled"] == null ? false : bool.Parse(configuration["AppSettings:Mailplug_Enabled"]); } catch (Exception e) { } // 메일플러그 사용 여부.
            try { MailAddressLog = configuration["AppSettings:MailAddressLog"] == null ? false : bool.Parse(configuration["AppSettings:MailAddressLog"]); } catch (Exception e) { } // E-Mail 주소 로그 설정.

            try { TORLAVEL_noticePush_URL = configuration["AppSettings:TORLAVEL_noticePush_URL"] == null ? "" : configuration["AppSettings:TORLAVEL_noticePush_URL"]; } catch (Exception e) { } // 화상회의 URL
            try { TORLAVEL_noticePush_Room = configuration["AppSettings:TORLAVEL_noticePush_Room"] == null ? "" : configuration["AppSettings:TORLAVEL_noticePush_Room"]; } catch (Exception e) { } // 화상회의 Room 이름
            try { TORLAVEL_ConnectionString = configuration["AppSettings:TORLAVEL_ConnectionString"] == null ? "" : configuration["AppSettings:TORLAVEL_ConnectionString"]; } catch (Exception e) { } // 화상회의 Connection String
            try { PolarisViewerUrl = configuration["AppSettings:PolarisViewerUrl"] == null ? "" : configuration["AppSettings:PolarisViewerUrl"]; } catch (Exception e) { } // PolarisViewer URL

            // There is no null default: an absent key throws inside bool.Parse and leaves the
            // property false.
            try { WelmeVexEditor = bool.Parse(configuration["AppSettings:WelmeVexEditor"]); } catch (Exception e) { }
            try { DNSServerName = configuration["AppSettings:DNSServerName"]; } catch (Exception e) { }
            try { DNSZoneName = configuration["AppSettings:DNSZoneName"]; } catch (Exception e) { }
            try { MailDirectory = configuration["AppSettings:MailDirectory"]; } catch (Exception e) { } // 메일센터 메일 파일 저장 경로
            //CrewPDF-Server 정보
            try { CrewPDFConnectionString = configuration["AppSettings:CrewPDFConnectionString"]; } catch (Exception e) { } // CrewPDF Connection String
            try { EDMSArchive = configuration["AppSettings:EDMSArchive"]; } catch (Exception e) { } // 문서저장경로 (업로드 PHP 호출)
            try { UploadServer = configuration["AppSettings:UploadServer"]; } catch (Exception e) { } // 업로드 서버
            try { UploadPort = configuration["AppSettings:UploadPort"]; } catch (Exception e) { } // 업로드 포트
            try { CrewPDFNetworkDrives = configuration["AppSettings:CrewPDFNetworkDrives"]; } catch (Exception e) { } // CrewPDF 파일 서버 아이피(networkDr)
            try { UploadWebPage = configuration["AppSettings:UploadWebPage"]; } catch (Exception e) { } // 업로드 번들 PHP URL
            // An absent key throws in bool.Parse, so Affiliate keeps its false initializer.
            try { Affiliate = bool.Parse(configuration["AppSettings:Affiliate"]); } catch (Exception e) { } // 계열사 문서 암호화 일괄 파일 변환 사용 유무
            // The ?? operator gives the same null-to-empty result as the ternary form used above.
            try { ChatGPTAPIKey = configuration["AppSettings:ChatGPTAPIKey"] ?? ""; } catch (Exception e) { } // ChatGPT API Key.
            try { ChatGPTModel = configuration["AppSettings:ChatGPTModel"] ?? ""; } catch (Exception e) { } // ChatGPT 모델.
        }
    }
}
