/*
 * Reads and writes per-user settings as typed properties, each tied to one private key string and
 * one default string. A getter passes the current user's number from the UserInfoHelper, the
 * current local time, the key and its default to ConfigurationDac.GetConfiguration. It then takes
 * the "Value" field of the result as text and, for bool and int properties, parses it. A setter
 * turns the value into text and passes it to InsertConfiguration with the same user number, time
 * and key, while UpdateConfiguration forwards a caller-supplied key and value to the data layer's
 * update call. Nothing is cached, so each property access is its own data-access call.
 */
using System;

namespace WelmeVex.Platform.Center.Business
{
    /// <summary>
    /// Derives from BaseBiz and needs a UserInfoHelper at construction; that helper supplies the
    /// user number for every read, insert and update this class makes.
    /// </summary>
    public class ConfigurationBiz : WelmeVex.Platform.Common.BaseBiz
    {
        /// <summary>
        /// Set only by the constructor. UserNo is read from it again on each property access, so
        /// each call uses whatever number the helper reports at that moment. A null helper is not
        /// rejected at construction; the first property access or UpdateConfiguration call then
        /// throws NullReferenceException.
        /// </summary>
        private WelmeVex.Platform.Authentication.UserInfoHelper mUserInfoHelper;

        #region "상수"

        #region "Key"

        /// <summary>
        /// Each setting is a pair of constants: the key text sent to the data layer and the default
        /// text sent with it on reads. Reads and writes find an entry by the key text, not by the
        /// constant's name. Renaming a constant does not change which entry is used, but editing
        /// its string points both directions at a different entry.
        /// </summary>
        private const string KEY_USE_USERLOGIN_KEEPING = "Use_UserLogin_Keeping";
        /// <summary>
        /// Bool defaults are "True" or "False" because the getters feed the returned text to
        /// bool.Parse. Parse ignores case and surrounding white space, but any word other than true
        /// or false makes it throw FormatException.
        /// </summary>
        private const string KEY_USE_USERLOGIN_KEEPING_DEFAULT_VALUE = "False";

        /// <summary>
        /// The IP filter key is kept separate from login keeping; the two flags are read and
        /// written independently, and both default to off.
        /// </summary>
        private const string KEY_USE_USERLOGIN_IPFILTER = "Use_UserLogin_IPFILTER";
        private const string KEY_USE_USERLOGIN_IPFILTER_DEFAULT_VALUE = "False";

        /// <summary>
        /// The three OTP keys are declared first and their defaults follow in the same order; each
        /// default must stay a text that bool.Parse accepts.
        /// </summary>
        private const string KEY_USE_OTP_AUTHENTICATION = "Use_OTP_Authentication";
        private const string KEY_USE_OTP_ONLY_FILTERED_USER = "Use_OTP_Only_Filtered_User";
        private const string KEY_USE_OTP_ADMINISTRATOR_CHECK = "Use_OTP_Administrator_Check";
        private const string KEY_USE_OTP_AUTHENTICATION_DEFAULT_VALUE = "False";
        private const string KEY_USE_OTP_ONLY_FILTERED_USER_DEFAULT_VALUE = "False";
        private const string KEY_USE_OTP_ADMINISTRATOR_CHECK_DEFAULT_VALUE = "False";

        /// <summary>
        /// Header menu, language, quick menu and ERP keys are listed first and their defaults after
        /// them. Language selection and quick menu default to "True"; the other five default to
        /// "False".
        /// </summary>
        private const string KEY_USE_HEADER_MENU_2 = "Use_Header_Menu_2";
        private const string KEY_USE_HEADER_MENU_3 = "Use_Header_Menu_3";
        private const string KEY_USE_HEADER_MENU_4 = "Use_Header_Menu_4";
        private const string KEY_USE_HEADER_MENU_IMG = "Use_Header_Menu_Img";
        private const string KEY_USE_LANGUAGE_SELECTION = "Use_Language_Selection";
        private const string KEY_USE_QUICK_MENU = "Use_Quick_Menu";
        private const string KEY_USE_ERP_USERNO = "Use_ERP_USERNO";
        private const string KEY_USE_HEADER_MENU_2_DEFAULT_VALUE = "False";
        private const string KEY_USE_HEADER_MENU_3_DEFAULT_VALUE = "False";
        private const string KEY_USE_HEADER_MENU_4_DEFAULT_VALUE = "False";
        private const string KEY_USE_HEADER_MENU_IMG_DEFAULT_VALUE = "False";
        private const string KEY_USE_LANGUAGE_SELECTION_DEFAULT_VALUE = "True";
        private const string KEY_USE_QUICK_MENU_DEFAULT_VALUE = "True";
        private const string KEY_USE_ERP_USERNO_DEFAULT_VALUE = "False";

        
        /// <summary>
        /// Editor type is exposed as a string, so its default "WebEditor" is handed over as text
        /// and no parsing is applied to whatever the read returns.
        /// </summary>
        private const string KEY_USE_EDITORTYPE = "Use_EditorType";
        private const string KEY_USE_EDITORTYPE_DEFAULT_VALUE = "WebEditor";

        /// <summary>
        /// Flag read by USE_SHA256; its default "False" parses to false.
        /// </summary>
        private const string KEY_USE_SHA256 = "Use_SHA256";
        private const string KEY_USE_SHA256_DEFAULT_VALUE = "False";

        /// <summary>
        /// Date visibility flag for user info, default off, parsed as a bool.
        /// </summary>
        private const string KEY_USE_USER_INFO_DATE_VISIBLE = "Use_USER_INFO_DATE_VISIBLE";
        private const string KEY_USE_USER_INFO_DATE_VISIBLE_DEFAULT_VALUE = "False";

        private const string KEY_USE_MAIL_FILE_UPLOAD_WARNING = "Use_MAIL_FILE_UPLOAD_WARNING";
        private const string KEY_USE_MAIL_FILE_UPLOAD_WARNING_DEFAULT_VALUE = "False";

        /// <summary>
        /// Auto-login password flag; a separate key from USE_AutoLogin_Base64 further down.
        /// </summary>
        private const string KEY_USE_AUTO_LOGIN_PASSWORD = "Use_AUTO_LOGIN_PASSWORD";
        private const string KEY_USE_AUTO_LOGIN_PASSWORD_DEFAULT_VALUE = "False";

        /// <summary>
        /// This key and the default-department key below are two separate entries, each defaulting
        /// to "False".
        /// </summary>
        private const string KEY_USE_USER_DEPART = "Use_USER_DEPART";
        private const string KEY_USE_USER_DEPART_DEFAULT_VALUE = "False";

        private const string KEY_USE_USER_DEFAULT_DEPART = "Use_USER_DEFAULT_DEPART";
        private const string KEY_USE_USER_DEFAULT_DEPART_DEFAULT_VALUE = "False";

        /// <summary>
        /// Frequently used addresses flag, default off.
        /// </summary>
        private const string KEY_USE_FREQUENTLYUSEDADDRESSES = "Use_FREQUENTLYUSEDADDRESSES";
        private const string KEY_USE_FREQUENTLYUSEDADDRESSES_DEFAULT_VALUE = "False";

        private const string KEY_USE_MAIL_DELETE_ACCOUNT = "Use_MAIL_DELETE_ACCOUNT";
        private const string KEY_USE_MAIL_DELETE_ACCOUNT_DEFAULT_VALUE = "False";

        /// <summary>
        /// Password complexity flag, default off; this class stores the flag only and applies no
        /// password rule itself.
        /// </summary>
        private const string KEY_USE_USER_PW_COMPLEXITY = "Use_USER_PW_COMPLEXITY";
        private const string KEY_USE_USER_PW_COMPLEXITY_DEFAULT_VALUE = "False";

        /// <summary>
        /// The key text starts with "USE_" in upper case, unlike the "Use_" keys above, and the
        /// default is "True". The text must stay exactly as written for reads and writes to reach
        /// the same entry.
        /// </summary>
        private const string KEY_USE_COMPANY_NAME_Visibility = "USE_COMPANY_NAME_Visibility";
        private const string KEY_USE_COMPANY_NAME_Visibility_DEFAULT_VALUE = "True";

        /// <summary>
        /// From here on most stored key texts repeat the "KEY_" prefix inside the string itself,
        /// for example "KEY_USE_Template_Enabled". That prefix is part of the key that the data
        /// layer receives.
        /// </summary>
        private const string KEY_USE_Template_Enabled = "KEY_USE_Template_Enabled";
        private const string KEY_USE_Template_Enabled_DEFAULT_VALUE = "False";

        /// <summary>
        /// The template and layout defaults are free text. The string properties return them as is,
        /// so nothing in this class checks that a stored name is one the pages know.
        /// </summary>
        private const string KEY_USE_Template = "USE_Template";
        private const string KEY_USE_Template_DEFAULT_VALUE = "Main_Template1";

        private const string KEY_USE_UILayout = "USE_UILayout";
        private const string KEY_USE_UILayout_DEFAULT_VALUE = "_LayoutTop";

        /// <summary>
        /// Numeric settings keep their defaults as decimal strings. "10" here becomes 10 through
        /// int.Parse in USE_EXPIRATIONDATE.
        /// </summary>
        private const string KEY_USE_EXPIRATIONDATE = "KEY_USE_EXPIRATIONDATE";
        private const string KEY_USE_EXPIRATIONDATE_DEFAULT_VALUE = "10";

        /// <summary>
        /// "20480" becomes 20480 through int.Parse in USE_USER_MAILSIZE; this class attaches no
        /// unit to the number.
        /// </summary>
        private const string KEY_USE_USER_MAILSIZE = "KEY_USE_USER_MAILSIZE";
        private const string KEY_USE_USER_MAILSIZE_DEFAULT_VALUE = "20480";

        /// <summary>
        /// Directory setting, exposed as text by USE_MAILSTORAGESERVICE_DIR; no path checks are
        /// made here.
        /// </summary>
        private const string KEY_USE_MAILSTORAGESERVICE_DIR = "KEY_USE_MAILSTORAGESERVICE_DIR";
        private const string KEY_USE_MAILSTORAGESERVICE_DIR_DEFAULT_VALUE = "";

        /// <summary>
        /// Photo and name flags both default to "True", so their getters return true on the
        /// default.
        /// </summary>
        private const string KEY_USE_USER_PHOTO = "KEY_USE_USER_PHOTO";
        private const string KEY_USE_USER_PHOTO_DEFAULT_VALUE = "True";

        private const string KEY_USE_USER_NAME = "KEY_USE_USER_NAME";
        private const string KEY_USE_USER_NAME_DEFAULT_VALUE = "True";

        /// <summary>
        /// "10" becomes 10 in USE_FILE_SIZE, the same way as the expiration default above.
        /// </summary>
        private const string KEY_USE_FILE_SIZE = "KEY_USE_FILE_SIZE";
        private const string KEY_USE_FILE_SIZE_DEFAULT_VALUE = "10";

        /// <summary>
        /// The desktop chat flag defaults to "False" while the mobile chat flag below defaults to
        /// "True"; they are separate keys.
        /// </summary>
        private const string KEY_USE_CREWCHAT = "KEY_USE_CREWCHAT";
        private const string KEY_USE_CREWCHAT_DEFAULT_VALUE = "False";

        private const string KEY_USE_CREWCHATMOBILE = "KEY_USE_CREWCHATMOBILE";
        private const string KEY_USE_CREWCHATMOBILE_DEFAULT_VALUE = "True";

        /// <summary>
        /// The notify user id default is plain text returned by CREWCHAT_NOTIFY_USERID without
        /// parsing.
        /// </summary>
        private const string KEY_CREWCHAT_NOTIFY_USERID = "KEY_CREWCHAT_NOTIFY_USERID";
        private const string KEY_CREWCHAT_NOTIFY_USERID_DEFAULT_VALUE = "crewnotifer";

        private const string KEY_CREWCHAT_NOTIFY_URL = "KEY_CREWCHAT_NOTIFY_URL";
        private const string KEY_CREWCHAT_NOTIFY_URL_DEFAULT_VALUE = "";

        /// <summary>
        /// The allowed and excluded extension lists are each kept as one string. Any splitting or
        /// matching of extensions is left to the callers of the two string properties.
        /// </summary>
        private const string KEY_USE_FILE_UPLOAD_ALLOWANCE_EXTENSION = "KEY_USE_FILE_UPLOAD_ALLOWANCE_EXTENSION";
        private const string KEY_USE_FILE_UPLOAD_ALLOWANCE_EXTENSION_DEFAULT_VALUE = "";

        private const string KEY_USE_FILE_UPLOAD_EXCEPT_EXTENSION = "KEY_USE_FILE_UPLOAD_EXCEPT_EXTENSION";
        private const string KEY_USE_FILE_UPLOAD_EXCEPT_EXTENSION_DEFAULT_VALUE = "";
        
        /// <summary>
        /// Work alarm flag for chat, default off, parsed as a bool.
        /// </summary>
        private const string KEY_CREWCHAT_WORK_ALRAM = "KEY_CREWCHAT_WORK_ALRAM";
        private const string KEY_CREWCHAT_WORK_ALRAM_DEFAULT_VALUE = "False";

        /// <summary>
        /// "3" becomes 3 in MAIL_ADDR_DISPLAY_LENGTH.
        /// </summary>
        private const string KEY_MAIL_ADDR_DISPLAY_LENGTH = "KEY_MAIL_ADDR_DISPLAY_LENGTH";
        private const string KEY_MAIL_ADDR_DISPLAY_LENGTH_DEFAULT_VALUE = "3";

        /// <summary>
        /// The general scrollbar flag and the list scrollbar flag below are independent keys, both
        /// defaulting to "False".
        /// </summary>
        private const string KEY_USE_CustomScrollbar_Enabled = "KEY_USE_CustomScrollbar_Enabled";
        private const string KEY_USE_CustomScrollbar_Enabled_DEFAULT_VALUE = "False";

        private const string KEY_USE_CustomScrollbar_List_Enabled = "KEY_USE_CustomScrollbar_List_Enabled";
        private const string KEY_USE_CustomScrollbar_List_Enabled_DEFAULT_VALUE = "False";

        /// <summary>
        /// The licence API address default is returned as text by Licence_API_URL; this class does
        /// not parse or contact it.
        /// </summary>
        private const string KEY_Licence_API_URL = "KEY_Licence_API_URL";
        private const string KEY_Licence_API_URL_DEFAULT_VALUE = "http://license.example/WebService/ExternalWebServiceCenter/Licensecheck";

        /// <summary>
        /// Mail content search flag, default off.
        /// </summary>
        private const string KEY_USE_Mail_Content_Search_Enabled = "KEY_USE_Mail_Content_Search_Enabled";
        private const string KEY_USE_Mail_Content_Search_Enabled_DEFAULT_VALUE = "False";

        private const string KEY_USE_Schedule_Alarm = "KEY_USE_Schedule_Alarm";
        private const string KEY_USE_Schedule_Alarm_DEFAULT_VALUE = "False";
        
        /// <summary>
        /// The default is "False", but USE_File_ViewAPI exposes this key as a string. Callers
        /// therefore get the raw text rather than a bool and must compare it themselves.
        /// </summary>
        private const string KEY_USE_File_ViewAPI = "KEY_USE_File_ViewAPI";
        private const string KEY_USE_File_ViewAPI_DEFAULT_VALUE = "False";

        private const string KEY_USE_SharedComments = "KEY_USE_SharedComments";
        private const string KEY_USE_SharedComments_DEFAULT_VALUE = "False";

        /// <summary>
        /// Annual goal flag, default off.
        /// </summary>
        private const string KEY_USE_Annualgoal = "KEY_USE_Annualgoal";
        private const string KEY_USE_Annualgoal_DEFAULT_VALUE = "False";

        /// <summary>
        /// Popup view flag for mail; the popup write flag is a separate key further down.
        /// </summary>
        private const string KEY_USE_MailPopupView = "KEY_USE_MailPopupView";
        private const string KEY_USE_MailPopupView_DEFAULT_VALUE = "False";

        private const string KEY_USE_MailtemporarystorageDel = "KEY_USE_MailtemporarystorageDel";
        private const string KEY_USE_MailtemporarystorageDel_DEFAULT_VALUE = "False";

        /// <summary>
        /// Bcc setting flag, default off.
        /// </summary>
        private const string KEY_USE_BccSetting = "KEY_USE_BccSetting";
        private const string KEY_USE_BccSetting_DEFAULT_VALUE = "False";

        private const string KEY_USE_CooperationList = "KEY_USE_CooperationList";
        private const string KEY_USE_CooperationList_DEFAULT_VALUE = "False";

        /// <summary>
        /// One of the few flags that defaults to "True", so USE_DepartmentAndIncludeChild returns
        /// true on the default.
        /// </summary>
        private const string KEY_USE_DepartmentAndIncludeChild = "KEY_USE_DepartmentAndIncludeChild";
        private const string KEY_USE_DepartmentAndIncludeChild_DEFAULT_VALUE = "True";

        /// <summary>
        /// "0" becomes 0 through Convert.ToInt32 in USE_PasswordCycle.
        /// </summary>
        private const string KEY_USE_PasswordCycle = "KEY_USE_PasswordCycle";
        private const string KEY_USE_PasswordCycle_DEFAULT_VALUE = "0";

        private const string KEY_USE_MailPopupWrite = "KEY_USE_MailPopupWrite";
        private const string KEY_USE_MailPopupWrite_DEFAULT_VALUE = "False";

        /// <summary>
        /// Main HTML view setting, exposed as text by USE_MainHtmlView.
        /// </summary>
        private const string KEY_USE_MainHtmlView = "KEY_USE_MainHtmlView";
        private const string KEY_USE_MainHtmlView_DEFAULT_VALUE = "";

        /// <summary>
        /// The opened and view-type flags for the organization view are separate keys, both "False"
        /// by default.
        /// </summary>
        private const string KEY_USE_Organization_Opened = "KEY_USE_Organization_Opened";
        private const string KEY_USE_Organization_Opened_DEFAULT_VALUE = "False";

        private const string KEY_USE_Organization_ViewType = "KEY_USE_Organization_ViewType";
        private const string KEY_USE_Organization_ViewType_DEFAULT_VALUE = "False";

        /// <summary>
        /// Although the name ends in Yn, the getter parses this value with bool.Parse. A stored "Y"
        /// or "N" would throw FormatException; "True" and "False" parse.
        /// </summary>
        private const string KEY_USE_BslgMailYn = "KEY_USE_BslgMailYn";
        private const string KEY_USE_BslgMailYn_DEFAULT_VALUE = "False";

        /// <summary>
        /// Mobile device restriction flag; a separate key from the mobile domain restriction
        /// further down.
        /// </summary>
        private const string KEY_USE_MobileDevicesAccessrestrictions = "KEY_USE_MobileDevicesAccessrestrictions";
        private const string KEY_USE_MobileDevicesAccessrestrictions_DEFAULT_VALUE = "False";

        /// <summary>
        /// Reply and forward send flag, default off.
        /// </summary>
        private const string KEY_USE_MailSend_RE_FW = "KEY_USE_MailSend_RE_FW";
        private const string KEY_USE_MailSend_RE_FW_DEFAULT_VALUE = "False";

        private const string KEY_USE_BoardMailContent = "KEY_USE_BoardMailContent";  //게시판 메일 내용 구분 값 (기본값 : link)
        private const string KEY_USE_BoardMailContent_DEFAULT_VALUE = "link";  //게시판 메일 내용 구분 값 (기본값 : link)

        /// <summary>
        /// Webhook flag, default off, read as a bool.
        /// </summary>
        private const string KEY_USE_MAILPLUG_WEBHOOK = "KEY_USE_MAILPLUG_WEBHOOK";
        private const string KEY_USE_MAILPLUG_WEBHOOK_DEFAULT_VALUE = "False";

        /// <summary>
        /// Organization search field flag, default off.
        /// </summary>
        private const string KEY_USE_Organization_SearchField = "KEY_USE_Organization_SearchField";
        private const string KEY_USE_Organization_SearchField_DEFAULT_VALUE = "False";

        /// <summary>
        /// Service directory text read by USE_HRWorks_Service_DIR and returned without parsing.
        /// </summary>
        private const string KEY_USE_HRWorks_Service_DIR = "KEY_USE_HRWorks_Service_DIR";
        private const string KEY_USE_HRWorks_Service_DIR_DEFAULT_VALUE = "";

        /// <summary>
        /// The constant says USE, but the stored key text is "KEY_Use_LOGIN_PasswordMust_Cnt" in
        /// mixed case; reads and writes use that text. The default "0" becomes 0.
        /// </summary>
        private const string KEY_USE_LOGIN_PasswordMust_Cnt = "KEY_Use_LOGIN_PasswordMust_Cnt";
        private const string KEY_USE_LOGIN_PasswordMust_Cnt_DEFAULT_VALUE = "0";

        /// <summary>
        /// Browser tab title flag, default "True".
        /// </summary>
        private const string KEY_USE_Browser_Tap_ModuleTitle = "KEY_USE_Browser_Tap_ModuleTitle";
        private const string KEY_USE_Browser_Tap_ModuleTitle_DEFAULT_VALUE = "True";
        
        /// <summary>
        /// Default "False". The matching getter also returns false when the read or the parse
        /// fails.
        /// </summary>
        private const string KEY_USE_MOBILE_DOMAIN_ACCESSRESTRICTIONS = "KEY_USE_MOBILE_DOMAIN_ACCESSRESTRICTIONS";
        private const string KEY_USE_MOBILE_DOMAIN_ACCESSRESTRICTIONS_DEFAULT_VALUE = "False";

        /// <summary>
        /// Default "True", so USE_AutoLogin_Base64 returns true on the default.
        /// </summary>
        private const string KEY_USE_AutoLogin_Base64 = "KEY_USE_AutoLogin_Base64";
        private const string KEY_USE_AutoLogin_Base64_DEFAULT_VALUE = "True";

        /// <summary>
        /// Design type is exposed as text by USE_DesignType.
        /// </summary>
        private const string KEY_USE_DesignType = "KEY_USE_DesignType";
        private const string KEY_USE_DesignType_DEFAULT_VALUE = "";

        /// <summary>
        /// The five display flags for sex, entrance date, birth date, company phone and cell phone
        /// each default to "False" and are read independently.
        /// </summary>
        private const string KEY_USE_Sex_DISPLAY = "KEY_USE_Sex_DISPLAY";
        private const string KEY_USE_Sex_DISPLAY_DEFAULT_VALUE = "False";

        private const string KEY_USE_EntranceDate_DISPLAY = "KEY_USE_EntranceDate_DISPLAY";
        private const string KEY_USE_EntranceDate_DISPLAY_DEFAULT_VALUE = "False";
        
        private const string KEY_USE_BirthDate_DISPLAY = "KEY_USE_BirthDate_DISPLAY";
        private const string KEY_USE_BirthDate_DISPLAY_DEFAULT_VALUE = "False";
        
        private const string KEY_USE_CompanyPhone_DISPLAY = "KEY_USE_CompanyPhone_DISPLAY";
        private const string KEY_USE_CompanyPhone_DISPLAY_DEFAULT_VALUE = "False";

        private const string KEY_USE_CellPhone_DISPLAY = "KEY_USE_CellPhone_DISPLAY";
        private const string KEY_USE_CellPhone_DISPLAY_DEFAULT_VALUE = "False";

        /// <summary>
        /// Deduplication flag; one of the keys that defaults to "True".
        /// </summary>
        private const string KEY_USE_isDeduplication = "KEY_USE_isDeduplication";
        private const string KEY_USE_isDeduplication_DEFAULT_VALUE = "True";

        /// <summary>
        /// "0" becomes 0 through int.Parse in USE_MAILCONTENTSIZE.
        /// </summary>
        private const string KEY_USE_MAILCONTENTSIZE = "KEY_USE_MAILCONTENTSIZE";
        private const string KEY_USE_MAILCONTENTSIZE_DEFAULT_VALUE = "0";
        
        /// <summary>
        /// Although the name says Type, USE_BirthDateType parses this key as a bool, with default
        /// "False".
        /// </summary>
        private const string KEY_USE_BirthDateType = "KEY_USE_BirthDateType";
        private const string KEY_USE_BirthDateType_DEFAULT_VALUE = "False";

        /// <summary>
        /// Position tab flag for the organization view, default "True".
        /// </summary>
        private const string KEY_USE_Organization_Position_Tap_Enabled = "KEY_USE_Organization_Position_Tap_Enabled";
        private const string KEY_USE_Organization_Position_Tap_Enabled_DEFAULT_VALUE = "True";

        /// <summary>
        /// Mail footer flag, default off.
        /// </summary>
        private const string KEY_USE_Mailfooter_Enabled = "KEY_USE_Mailfooter_Enabled";
        private const string KEY_USE_Mailfooter_Enabled_DEFAULT_VALUE = "False";

        /// <summary>
        /// OpenAI flag, default off, read as a bool.
        /// </summary>
        private const string KEY_USE_OpenAI_Enabled = "KEY_USE_OpenAI_Enabled";
        private const string KEY_USE_OpenAI_Enabled_DEFAULT_VALUE = "False";

        #endregion

        #endregion

        #region "DAC"

        /// <summary>
        /// Created along with each ConfigurationBiz and never replaced. All reads, inserts and
        /// updates in this class go through this one data-access object.
        /// </summary>
        private WelmeVex.Platform.Center.DataAccess.ConfigurationDac mConfigurationDac = new WelmeVex.Platform.Center.DataAccess.ConfigurationDac();

        #endregion

        #region "Property"

        /// <summary>
        /// Stores the helper without checking it. No data is read or written until a property or
        /// UpdateConfiguration is used.
        /// </summary>
        public ConfigurationBiz(WelmeVex.Platform.Authentication.UserInfoHelper userInfoHelper)
        {
            mUserInfoHelper = userInfoHelper;
        }

        /// <summary>
        /// Getter: GetConfiguration(user number, now, key, default), then the "Value" field's
        /// ToString, then bool.Parse. "True" gives true; "maybe" throws FormatException to the
        /// caller. Setter: true.ToString() is "True", which InsertConfiguration stores and
        /// bool.Parse reads back as true.
        /// </summary>
        public bool USE_USERLOGIN_KEEPING
        {
            get{ return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USERLOGIN_KEEPING, KEY_USE_USERLOGIN_KEEPING_DEFAULT_VALUE)["Value"].ToString());}
            set{mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USERLOGIN_KEEPING, value.ToString());}
        }

        /// <summary>
        /// IP filter flag. As with the other plain bool getters, stored text that is not a true or
        /// false word surfaces as a FormatException from the getter.
        /// </summary>
        public bool USE_USERLOGIN_IPFILTER
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USERLOGIN_IPFILTER, KEY_USE_USERLOGIN_IPFILTER_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USERLOGIN_IPFILTER, value.ToString()); }
        }

        /// <summary>
        /// OTP flag. The two properties after it use their own keys, so writing this one leaves
        /// their stored values unchanged; this class links none of the three.
        /// </summary>
        public bool USE_OTP_AUTHENTICATION
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_OTP_AUTHENTICATION, KEY_USE_OTP_AUTHENTICATION_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_OTP_AUTHENTICATION, value.ToString()); }
        }

        /// <summary>
        /// Filtered-user OTP flag, read and written without reference to USE_OTP_AUTHENTICATION.
        /// </summary>
        public bool USE_OTP_ONLY_FILTERED_USER
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_OTP_ONLY_FILTERED_USER, KEY_USE_OTP_ONLY_FILTERED_USER_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_OTP_ONLY_FILTERED_USER, value.ToString()); }
        }
        /// <summary>
        /// Administrator check flag for OTP; with the default "False" it returns false.
        /// </summary>
        public bool USE_OTP_ADMINISTRATOR_CHECK
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_OTP_ADMINISTRATOR_CHECK, KEY_USE_OTP_ADMINISTRATOR_CHECK_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_OTP_ADMINISTRATOR_CHECK, value.ToString()); }
        }

        /// <summary>
        /// Header image flag. The setter writes "True" or "False", the same forms the getter
        /// parses.
        /// </summary>
        public bool USE_HEADER_MENU_IMG
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_HEADER_MENU_IMG, KEY_USE_HEADER_MENU_IMG_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_HEADER_MENU_IMG, value.ToString()); }
        }

        /// <summary>
        /// Header menu 2 flag, a key separate from menus 3 and 4.
        /// </summary>
        public bool USE_HEADER_MENU_2
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_HEADER_MENU_2, KEY_USE_HEADER_MENU_2_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_HEADER_MENU_2, value.ToString()); }
        }

        /// <summary>
        /// Header menu 3 flag, same read and write path as menu 2.
        /// </summary>
        public bool USE_HEADER_MENU_3
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_HEADER_MENU_3, KEY_USE_HEADER_MENU_3_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_HEADER_MENU_3, value.ToString()); }
        }

        /// <summary>
        /// Header menu 4 flag, default off.
        /// </summary>
        public bool USE_HEADER_MENU_4
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_HEADER_MENU_4, KEY_USE_HEADER_MENU_4_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_HEADER_MENU_4, value.ToString()); }
        }

        /// <summary>
        /// Its default "True" makes this getter return true unless the read returns some other text
        /// for the key.
        /// </summary>
        public bool USE_LANGUAGE_SELECTION
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_LANGUAGE_SELECTION, KEY_USE_LANGUAGE_SELECTION_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_LANGUAGE_SELECTION, value.ToString()); }
        }
        
        /// <summary>
        /// Quick menu flag, also defaulting to "True".
        /// </summary>
        public bool USE_QUICK_MENU
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_QUICK_MENU, KEY_USE_QUICK_MENU_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_QUICK_MENU, value.ToString()); }
        }

        /// <summary>
        /// Named ERP_USERNO, but it is a bool flag backed by KEY_USE_ERP_USERNO, not a user number.
        /// </summary>
        public bool ERP_USERNO
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_ERP_USERNO, KEY_USE_ERP_USERNO_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_ERP_USERNO, value.ToString()); }
        }

        /// <summary>
        /// Returns the editor type text as it comes back. The setter calls ToString on a string, so
        /// assigning null throws NullReferenceException before anything is written.
        /// </summary>
        public string USE_EDITORTYPE
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_EDITORTYPE, KEY_USE_EDITORTYPE_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_EDITORTYPE, value.ToString()); }
        }

        /// <summary>
        /// SHA256 flag, parsed with bool.Parse from the Value text.
        /// </summary>
        public bool USE_SHA256
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_SHA256, KEY_USE_SHA256_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_SHA256, value.ToString()); }
        }

        /// <summary>
        /// Date visibility flag, default off.
        /// </summary>
        public bool USE_USER_INFO_DATE_VISIBLE
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_INFO_DATE_VISIBLE, KEY_USE_USER_INFO_DATE_VISIBLE_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_INFO_DATE_VISIBLE, value.ToString()); }
        }

        /// <summary>
        /// Upload warning flag for mail, parsed as a bool.
        /// </summary>
        public bool USE_MAIL_FILE_UPLOAD_WARNING
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MAIL_FILE_UPLOAD_WARNING, KEY_USE_MAIL_FILE_UPLOAD_WARNING_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MAIL_FILE_UPLOAD_WARNING, value.ToString()); }
        }

        /// <summary>
        /// Auto-login password flag; independent of USE_AutoLogin_Base64.
        /// </summary>
        public bool USE_AUTO_LOGIN_PASSWORD
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_AUTO_LOGIN_PASSWORD, KEY_USE_AUTO_LOGIN_PASSWORD_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_AUTO_LOGIN_PASSWORD, value.ToString()); }
        }

        /// <summary>
        /// Department flag, default off.
        /// </summary>
        public bool USE_USER_DEPART
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_DEPART, KEY_USE_USER_DEPART_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_DEPART, value.ToString()); }
        }

        /// <summary>
        /// Named USER_DEFAULT_DEPART without the USE_ prefix, but backed by
        /// KEY_USE_USER_DEFAULT_DEPART.
        /// </summary>
        public bool USER_DEFAULT_DEPART
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_DEFAULT_DEPART, KEY_USE_USER_DEFAULT_DEPART_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_DEFAULT_DEPART, value.ToString()); }
        }

        /// <summary>
        /// Frequently used addresses flag, default off.
        /// </summary>
        public bool USE_FREQUENTLYUSEDADDRESSES
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_FREQUENTLYUSEDADDRESSES, KEY_USE_FREQUENTLYUSEDADDRESSES_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_FREQUENTLYUSEDADDRESSES, value.ToString()); }
        }
        /// <summary>
        /// Mail account deletion flag, parsed as a bool.
        /// </summary>
        public bool USE_MAIL_DELETE_ACCOUNT
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MAIL_DELETE_ACCOUNT, KEY_USE_MAIL_DELETE_ACCOUNT_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MAIL_DELETE_ACCOUNT, value.ToString()); }
        }
        /// <summary>
        /// Password complexity flag; only the stored flag is returned.
        /// </summary>
        public bool USE_USER_PW_COMPLEXITY
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_PW_COMPLEXITY, KEY_USE_USER_PW_COMPLEXITY_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_PW_COMPLEXITY, value.ToString()); }
        }

        /// <summary>
        /// Company name visibility; the default "True" gives true.
        /// </summary>
        public bool USE_COMPANY_NAME_Visibility
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_COMPANY_NAME_Visibility, KEY_USE_COMPANY_NAME_Visibility_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_COMPANY_NAME_Visibility, value.ToString()); }
        }

        /// <summary>
        /// Template switch. USE_Template and USE_UILayout below are read as text whatever this flag
        /// holds; this class does not combine them.
        /// </summary>
        public bool USE_Template_Enabled
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Template_Enabled, KEY_USE_Template_Enabled_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Template_Enabled, value.ToString()); }
        }

        /// <summary>
        /// Returns the template name text, "Main_Template1" on the default, without checking it.
        /// </summary>
        public string USE_Template
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Template, KEY_USE_Template_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Template, value.ToString()); }
        }

        /// <summary>
        /// Returns the layout name text, "_LayoutTop" on the default.
        /// </summary>
        public string USE_UILayout
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_UILayout, KEY_USE_UILayout_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_UILayout, value.ToString()); }
        }

        /// <summary>
        /// int.Parse: "10" gives 10; text with letters throws FormatException, and digits past the
        /// Int32 range throw OverflowException. Setting 30 stores "30".
        /// </summary>
        public int USE_EXPIRATIONDATE
        {
            get { return int.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_EXPIRATIONDATE, KEY_USE_EXPIRATIONDATE_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_EXPIRATIONDATE, value.ToString()); }
        }

        /// <summary>
        /// Mail size as an int. Default "20480" gives 20480; setting 51200 stores "51200", which
        /// reads back as 51200.
        /// </summary>
        public int USE_USER_MAILSIZE
        {
            get { return int.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_MAILSIZE, KEY_USE_USER_MAILSIZE_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_MAILSIZE, value.ToString()); }
        }

        /// <summary>
        /// Directory text, returned as is. Assigning null throws NullReferenceException in the
        /// setter's ToString call.
        /// </summary>
        public string USE_MAILSTORAGESERVICE_DIR
        {            
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MAILSTORAGESERVICE_DIR, KEY_USE_MAILSTORAGESERVICE_DIR_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MAILSTORAGESERVICE_DIR, value.ToString()); }
        }

        /// <summary>
        /// Photo flag, default "True".
        /// </summary>
        public bool USE_USER_PHOTO
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_PHOTO, KEY_USE_USER_PHOTO_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_PHOTO, value.ToString()); }
        }

        /// <summary>
        /// Name flag, default "True".
        /// </summary>
        public bool USE_USER_NAME
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_NAME, KEY_USE_USER_NAME_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_USER_NAME, value.ToString()); }
        }

        /// <summary>
        /// File size as an int. Setting 15 stores "15", and the next read parses it back to 15; no
        /// upper or lower bound is applied.
        /// </summary>
        public int USE_FILE_SIZE
        {
            get { return int.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_FILE_SIZE, KEY_USE_FILE_SIZE_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_FILE_SIZE, value.ToString()); }
        }

        /// <summary>
        /// Chat flag, default off.
        /// </summary>
        public bool USE_CREWCHAT
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CREWCHAT, KEY_USE_CREWCHAT_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CREWCHAT, value.ToString()); }
        }

        /// <summary>
        /// Mobile chat flag, default on.
        /// </summary>
        public bool USE_CREWCHATMOBILE
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CREWCHATMOBILE, KEY_USE_CREWCHATMOBILE_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CREWCHATMOBILE, value.ToString()); }
        }

        /// <summary>
        /// Notify user id text, "crewnotifer" on the default, returned without changes.
        /// </summary>
        public string CREWCHAT_NOTIFY_USERID
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_CREWCHAT_NOTIFY_USERID, KEY_CREWCHAT_NOTIFY_USERID_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_CREWCHAT_NOTIFY_USERID, value.ToString()); }
        }

        /// <summary>
        /// Notify URL text, returned without parsing or validation.
        /// </summary>
        public string CREWCHAT_NOTIFY_URL
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_CREWCHAT_NOTIFY_URL, KEY_CREWCHAT_NOTIFY_URL_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_CREWCHAT_NOTIFY_URL, value.ToString()); }
        }


        /// <summary>
        /// Allowed extensions as one string; callers split or match it.
        /// </summary>
        public string USE_FILE_UPLOAD_ALLOWANCE_EXTENSION
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_FILE_UPLOAD_ALLOWANCE_EXTENSION, KEY_USE_FILE_UPLOAD_ALLOWANCE_EXTENSION_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_FILE_UPLOAD_ALLOWANCE_EXTENSION, value.ToString()); }
        }

        /// <summary>
        /// Excluded extensions as one string, stored and read the same way as the allowed list
        /// above.
        /// </summary>
        public string USE_FILE_UPLOAD_EXCEPT_EXTENSION
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_FILE_UPLOAD_EXCEPT_EXTENSION, KEY_USE_FILE_UPLOAD_EXCEPT_EXTENSION_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_FILE_UPLOAD_EXCEPT_EXTENSION, value.ToString()); }
        }

        /// <summary>
        /// Work alarm flag, parsed as a bool.
        /// </summary>
        public bool CREWCHAT_WORK_ALRAM
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_CREWCHAT_WORK_ALRAM, KEY_CREWCHAT_WORK_ALRAM_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_CREWCHAT_WORK_ALRAM, value.ToString()); }
        }

        /// <summary>
        /// Display length as an int, 3 on the default. int.Parse accepts a leading minus sign, and
        /// the setter stores any int, so negative values pass through this class.
        /// </summary>
        public int MAIL_ADDR_DISPLAY_LENGTH
        {
            get { return int.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_MAIL_ADDR_DISPLAY_LENGTH, KEY_MAIL_ADDR_DISPLAY_LENGTH_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_MAIL_ADDR_DISPLAY_LENGTH, value.ToString()); }
        }

        /// <summary>
        /// Scrollbar flag, default off.
        /// </summary>
        public bool USE_CustomScrollbar_Enabled
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CustomScrollbar_Enabled, KEY_USE_CustomScrollbar_Enabled_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CustomScrollbar_Enabled, value.ToString()); }
        }
        
        /// <summary>
        /// List scrollbar flag, read independently of USE_CustomScrollbar_Enabled.
        /// </summary>
        public bool USE_CustomScrollbar_List_Enabled
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CustomScrollbar_List_Enabled, KEY_USE_CustomScrollbar_List_Enabled_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CustomScrollbar_List_Enabled, value.ToString()); }
        }

        /// <summary>
        /// Licence API address text, returned as is.
        /// </summary>
        public string Licence_API_URL
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_Licence_API_URL, KEY_Licence_API_URL_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_Licence_API_URL, value.ToString()); }
        }

        /// <summary>
        /// Mail content search flag, default off.
        /// </summary>
        public bool USE_Mail_Content_Search_Enabled
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Mail_Content_Search_Enabled, KEY_USE_Mail_Content_Search_Enabled_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Mail_Content_Search_Enabled, value.ToString()); }
        }

        /// <summary>
        /// Schedule alarm flag, parsed as a bool.
        /// </summary>
        public bool USE_Schedule_Alarm
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Schedule_Alarm, KEY_USE_Schedule_Alarm_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Schedule_Alarm, value.ToString()); }
        }

        /// <summary>
        /// String property: returns the raw text, "False" on the default. The setter stores exactly
        /// the string given, so callers that compare the text see whatever case they wrote.
        /// </summary>
        public string USE_File_ViewAPI
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_File_ViewAPI, KEY_USE_File_ViewAPI_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_File_ViewAPI, value.ToString()); }
        }

        /// <summary>
        /// Shared comments flag, default off.
        /// </summary>
        public bool USE_SharedComments
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_SharedComments, KEY_USE_SharedComments_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_SharedComments, value.ToString()); }
        }

        /// <summary>
        /// Annual goal flag, default off.
        /// </summary>
        public bool USE_Annualgoal
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Annualgoal, KEY_USE_Annualgoal_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Annualgoal, value.ToString()); }
        }

        /// <summary>
        /// Popup view flag for mail, parsed as a bool.
        /// </summary>
        public bool USE_MailPopupView
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MailPopupView, KEY_USE_MailPopupView_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MailPopupView, value.ToString()); }
        }

        /// <summary>
        /// Temporary storage delete flag for mail, default off.
        /// </summary>
        public bool USE_MailtemporarystorageDel
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MailtemporarystorageDel, KEY_USE_MailtemporarystorageDel_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MailtemporarystorageDel, value.ToString()); }
        }

        /// <summary>
        /// Bcc setting flag, default off.
        /// </summary>
        public bool USE_BccSetting
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_BccSetting, KEY_USE_BccSetting_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_BccSetting, value.ToString()); }
        }
        /// <summary>
        /// Cooperation list flag, parsed as a bool.
        /// </summary>
        public bool USE_CooperationList
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CooperationList, KEY_USE_CooperationList_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CooperationList, value.ToString()); }
        }

        /// <summary>
        /// Department-with-children flag; defaults to true.
        /// </summary>
        public bool USE_DepartmentAndIncludeChild
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_DepartmentAndIncludeChild, KEY_USE_DepartmentAndIncludeChild_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_DepartmentAndIncludeChild, value.ToString()); }
        }

        /// <summary>
        /// Convert.ToInt32 on a non-null string parses like int.Parse: "0" gives 0, "90" gives 90,
        /// and non-numeric text throws FormatException. Setting 90 stores "90".
        /// </summary>
        public int USE_PasswordCycle
        {
            get { return Convert.ToInt32(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_PasswordCycle, KEY_USE_PasswordCycle_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_PasswordCycle, value.ToString()); }
        }

        /// <summary>
        /// Popup write flag for mail, separate from USE_MailPopupView.
        /// </summary>
        public bool USE_MailPopupWrite
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MailPopupWrite, KEY_USE_MailPopupWrite_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MailPopupWrite, value.ToString()); }
        }

        /// <summary>
        /// Main HTML view setting returned as text, unparsed.
        /// </summary>
        public string USE_MainHtmlView
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MainHtmlView, KEY_USE_MainHtmlView_DEFAULT_VALUE)["Value"].ToString() ; }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MainHtmlView, value.ToString()); }
        }

        /// <summary>
        /// Organization opened flag, default off.
        /// </summary>
        public bool USE_Organization_Opened
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Organization_Opened, KEY_USE_Organization_Opened_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Organization_Opened, value.ToString()); }
        }

        /// <summary>
        /// Organization view type, stored as a bool flag despite its name.
        /// </summary>
        public bool USE_Organization_ViewType
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Organization_ViewType, KEY_USE_Organization_ViewType_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Organization_ViewType, value.ToString()); }
        }
        /// <summary>
        /// Parsed with bool.Parse, so only true or false words read back; the setter stores "True"
        /// or "False".
        /// </summary>
        public bool USE_BslgMailYn
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_BslgMailYn, KEY_USE_BslgMailYn_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_BslgMailYn, value.ToString()); }
        }

        /// <summary>
        /// Mobile device restriction flag; unlike USE_MOBILE_DOMAIN_ACCESSRESTRICTIONS, a failed
        /// read or parse here throws.
        /// </summary>
        public bool USE_MobileDevicesAccessrestrictions
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MobileDevicesAccessrestrictions, KEY_USE_MobileDevicesAccessrestrictions_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MobileDevicesAccessrestrictions, value.ToString()); }
        }
        /// <summary>
        /// Reply and forward send flag, default off.
        /// </summary>
        public bool USE_MailSend_RE_FW
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MailSend_RE_FW, KEY_USE_MailSend_RE_FW_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MailSend_RE_FW, value.ToString()); }
        }
        /// <summary>
        /// Board mail content setting returned as plain text, so any stored word is passed to the
        /// caller unchanged.
        /// </summary>
        public string USE_BoardMailContent
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_BoardMailContent, KEY_USE_BoardMailContent_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_BoardMailContent, value.ToString()); }
        }
        /// <summary>
        /// Webhook flag, parsed as a bool.
        /// </summary>
        public bool USE_MAILPLUG_WEBHOOK
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MAILPLUG_WEBHOOK, KEY_USE_MAILPLUG_WEBHOOK_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MAILPLUG_WEBHOOK, value.ToString()); }
        }
        /// <summary>
        /// Organization search field flag, default off.
        /// </summary>
        public bool USE_Organization_SearchField
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Organization_SearchField, KEY_USE_Organization_SearchField_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Organization_SearchField, value.ToString()); }
        }

        /// <summary>
        /// Service directory text, returned as is.
        /// </summary>
        public string USE_HRWorks_Service_DIR
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_HRWorks_Service_DIR, KEY_USE_HRWorks_Service_DIR_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_HRWorks_Service_DIR, value.ToString()); }
        }

        /// <summary>
        /// Int count parsed with int.Parse; "0" gives 0. Setting 5 stores "5".
        /// </summary>
        public int USE_LOGIN_PasswordMust_Cnt
        {
            get { return int.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_LOGIN_PasswordMust_Cnt, KEY_USE_LOGIN_PasswordMust_Cnt_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_LOGIN_PasswordMust_Cnt, value.ToString()); }
        }

        /// <summary>
        /// Browser tab title flag, default true.
        /// </summary>
        public bool USE_Browser_Tap_ModuleTitle
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Browser_Tap_ModuleTitle, KEY_USE_Browser_Tap_ModuleTitle_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Browser_Tap_ModuleTitle, value.ToString()); }
        }

        /// <summary>
        /// The only getter here that catches exceptions. Any failure in GetConfiguration, the
        /// "Value" lookup, ToString or bool.Parse yields false instead of throwing.
        /// </summary>
        public bool USE_MOBILE_DOMAIN_ACCESSRESTRICTIONS
        {
            get {
                // Starts as false, so the result stays false unless the parse in the try block
                // succeeds.
                bool reultValue = false;
                try
                {
                    // Stored "True" gives true; stored "yes" makes bool.Parse throw, the catch
                    // runs, and the getter returns false.
                    reultValue = bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MOBILE_DOMAIN_ACCESSRESTRICTIONS, KEY_USE_MOBILE_DOMAIN_ACCESSRESTRICTIONS_DEFAULT_VALUE)["Value"].ToString());
                }
                catch
                {
                    // The bare catch also covers data-access errors, so a failed read returns the
                    // same false as a stored "False".
                    reultValue = false;
                }
                return reultValue;
            }
            // The setter has no try block, so errors from InsertConfiguration reach the caller.
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MOBILE_DOMAIN_ACCESSRESTRICTIONS, value.ToString()); }
        }

        /// <summary>
        /// Base64 auto-login flag, defaulting to true.
        /// </summary>
        public bool USE_AutoLogin_Base64
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_AutoLogin_Base64, KEY_USE_AutoLogin_Base64_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_AutoLogin_Base64, value.ToString()); }
        }

        /// <summary>
        /// Design type returned as text, unparsed.
        /// </summary>
        public string USE_DesignType
        {
            get { return mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_DesignType, KEY_USE_DesignType_DEFAULT_VALUE)["Value"].ToString(); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_DesignType, value.ToString()); }
        }

        /// <summary>
        /// Sex display flag, default off.
        /// </summary>
        public bool USE_Sex_DISPLAY
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Sex_DISPLAY, KEY_USE_Sex_DISPLAY_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Sex_DISPLAY, value.ToString()); }
        }
        /// <summary>
        /// Entrance date display flag, default off.
        /// </summary>
        public bool USE_EntranceDate_DISPLAY
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_EntranceDate_DISPLAY, KEY_USE_EntranceDate_DISPLAY_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_EntranceDate_DISPLAY, value.ToString()); }
        }
        /// <summary>
        /// Birth date display flag, read apart from USE_BirthDateType.
        /// </summary>
        public bool USE_BirthDate_DISPLAY
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_BirthDate_DISPLAY, KEY_USE_BirthDate_DISPLAY_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_BirthDate_DISPLAY, value.ToString()); }
        }
        /// <summary>
        /// Company phone display flag, default off.
        /// </summary>
        public bool USE_CompanyPhone_DISPLAY
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CompanyPhone_DISPLAY, KEY_USE_CompanyPhone_DISPLAY_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CompanyPhone_DISPLAY, value.ToString()); }
        }
        /// <summary>
        /// Cell phone display flag, default off.
        /// </summary>
        public bool USE_CellPhone_DISPLAY
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CellPhone_DISPLAY, KEY_USE_CellPhone_DISPLAY_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_CellPhone_DISPLAY, value.ToString()); }
        }

        /// <summary>
        /// Deduplication flag, default true.
        /// </summary>
        public bool USE_isDeduplication
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_isDeduplication, KEY_USE_isDeduplication_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_isDeduplication, value.ToString()); }
        }

        /// <summary>
        /// Int size parsed with int.Parse; "0" gives 0, and setting 2048 stores "2048".
        /// </summary>
        public int USE_MAILCONTENTSIZE
        {
            get { return int.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MAILCONTENTSIZE, KEY_USE_MAILCONTENTSIZE_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_MAILCONTENTSIZE, value.ToString()); }
        }
        
        /// <summary>
        /// Parsed as a bool, "False" on the default, even though the name says Type.
        /// </summary>
        public bool USE_BirthDateType
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_BirthDateType, KEY_USE_BirthDateType_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_BirthDateType, value.ToString()); }
        }

        /// <summary>
        /// Position tab flag, default true.
        /// </summary>
        public bool USE_Organization_Position_Tap_Enabled
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Organization_Position_Tap_Enabled, KEY_USE_Organization_Position_Tap_Enabled_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Organization_Position_Tap_Enabled, value.ToString()); }
        }

        /// <summary>
        /// Mail footer flag, parsed as a bool.
        /// </summary>
        public bool USE_Mailfooter_Enabled
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Mailfooter_Enabled, KEY_USE_Mailfooter_Enabled_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_Mailfooter_Enabled, value.ToString()); }
        }

        /// <summary>
        /// OpenAI flag, default off; parsed like the other plain bool getters.
        /// </summary>
        public bool USE_OpenAI_Enabled
        {
            get { return bool.Parse(mConfigurationDac.GetConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_OpenAI_Enabled, KEY_USE_OpenAI_Enabled_DEFAULT_VALUE)["Value"].ToString()); }
            set { mConfigurationDac.InsertConfiguration(mUserInfoHelper.UserNo, DateTime.Now, KEY_USE_OpenAI_Enabled, value.ToString()); }
        }
        #endregion

        #region 구성 업데이트
        /// <summary>
        /// Calls UpdateConfiguration rather than InsertConfiguration, as the property setters do,
        /// and returns the data layer's bool. The key constants are private, so callers must pass
        /// the exact stored key text, for example "KEY_USE_OpenAI_Enabled", or a different entry is
        /// targeted.
        /// </summary>
        public bool UpdateConfiguration(string Key,string Value)
        {
            // Key and Value are passed on without ToString, so a null Value reaches the data layer
            // as null rather than throwing here.
            return mConfigurationDac.UpdateConfiguration(mUserInfoHelper.UserNo, DateTime.Now, Key, Value);
        }
        #endregion

    }
}
