/*
 * Renders the site header as a Razor tag helper that writes its own HTML instead of wrapping child
 * content. ProcessAsync runs first: it pulls the user and string helpers from the per-request view
 * model and applies any settings made on a control registered under the same ID. It then hands the
 * instance itself to the output as content, so the real rendering happens later, in WriteTo.
 * WriteTo works out the administrator flag, the user's first-project code and the configuration,
 * and stores them in fields that the layout methods read. It then picks exactly one of four
 * layouts, checked in the order 2, 3, 4, with the default last. Each layout writes a company mark,
 * a row of application blocks, a user area and popup menu containers identified by fixed element
 * ids.
 */
namespace WelmeVex.Platform.Mvc.NordeLorControls;

using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Authority.Business;
using WelmeVex.Platform.Authority.DataModel;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Main.Business;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Repository;
using User = WelmeVex.Platform.Organization.DataModel.User;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

using WelmeVex.Platform.Data;

using WelmeVex.Platform.Main.DataModel;

using System.Data.SqlClient;

using WelmeVex.Platform.Mvc.HtmlControls;


/// <summary>
/// The helper matches the element only when it carries runat='server', so the same tag without that
/// attribute is left untouched; both self-closing and paired forms are accepted.
/// </summary>
[HtmlTargetElement("NordeLor:HeaderMenus", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
public class HeaderMenus : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent {
    /// <summary>
    /// Copied from the view model in ProcessAsync; it stays null until then, so WriteTo and every
    /// layout method depend on ProcessAsync having run first on this instance.
    /// </summary>
    private UserInfoHelper mUserInfoHelper;
    /// <summary>
    /// Supplies the localized labels for menu items and module titles; it is taken from the same
    /// view model as the user helper, in ProcessAsync.
    /// </summary>
    private StringHelper mStringHelper;

    /// <summary>
    /// Recomputed at the start of every WriteTo call. When true, the IP filter check in the
    /// application loops is skipped, so every block keeps isaccess='true', and the administrator
    /// item is added to the user popup menu.
    /// </summary>
    private bool mIsAdministrator = false;

    /// <summary>
    /// Read from the user's settings in WriteTo. It forms the home URL as /UI/{code}, and the
    /// literal values Main, MainBootstrap and MainBootstrap_Type1 decide which main-type entry gets
    /// the check image and whether the dashboard edit item appears.
    /// </summary>
    private string mFirstProjectCode;

    /// <summary>
    /// Key into the view model's AllOfControls map; when a registered control exists under this
    /// key, its Visible and CurrentModuleCode override the values given in markup.
    /// </summary>
    [HtmlAttributeName("ID")]
    public string ID { get; set; }

    /// <summary>
    /// Only Hidden suppresses output in WriteTo. None is what ResetHtmlContent sets, and
    /// ProcessAsync treats it as "no override" when copying from a registered control.
    /// </summary>
    [HtmlAttributeName("Visible")]
    public Visibility Visible { get; set; } = Visibility.Visible;

    /// <summary>
    /// Compared with each application's ProjectCode (and with "Main" for the home block) to add the
    /// 'current' class to the matching block; the comparison is ordinal and case-sensitive.
    /// </summary>
    [HtmlAttributeName("CurrentModuleCode")]
    public string CurrentModuleCode { get; set; }
    /// <summary>
    /// Created fresh in WriteTo from the user helper; its USE_* flags choose the layout and switch
    /// optional pieces such as the quick menu, image logo and language item on or off.
    /// </summary>
    WelmeVex.Platform.Center.Business.ConfigurationBiz mConfigurationBiz;

    /// <summary>
    /// Puts the control into the None state. A registered control left in this state does not
    /// overwrite the tag's own Visible value in ProcessAsync.
    /// </summary>
    public void ResetHtmlContent() {
        this.Visible = Visibility.None;
    }

    // This method is executed when the Tag Helper is triggered.
    public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output) {
        // Reinitializing with an empty tag name drops the original element, so the page receives
        // only what WriteTo writes and no wrapper element around it.
        output.Reinitialize("", TagMode.SelfClosing);

        // The view model must already be stored under this Items key before the tag runs; if the
        // entry is missing, the cast yields null and the next line fails when it reads the
        // helpers.
        var viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

        mUserInfoHelper = viewModel.UserInfoHelper;
        mStringHelper = viewModel.StringHelper;

        // A controller can register a HeaderMenus instance under the same ID to change this tag at
        // run time. For example, markup with Visible=Visible and a registered control set to
        // Hidden renders nothing, because Hidden is copied over.
        if (!string.IsNullOrEmpty(this.ID) && viewModel.AllOfControls.ContainsKey(this.ID)) {
            WelmeVex.Platform.Mvc.NordeLorControls.HeaderMenus tempControl = (WelmeVex.Platform.Mvc.NordeLorControls.HeaderMenus)viewModel.AllOfControls[this.ID];

            if (tempControl.Visible != Visibility.None) {
                this.Visible = tempControl.Visible;
            }

            // A null CurrentModuleCode on the registered control leaves the markup value in place,
            // so only an explicit setting wins.
            if (tempControl.CurrentModuleCode != null) {
                this.CurrentModuleCode = tempControl.CurrentModuleCode;
            }
        }

        // The instance itself becomes the content. Rendering is deferred until the output is
        // written, and at that point the framework calls WriteTo with the page's writer and
        // encoder.
        output.Content.SetHtmlContent(this);

        // Nothing asynchronous happens here; the base implementation is returned only to satisfy
        // the override.
        return base.ProcessAsync(context, output);
    }

    /// <summary>
    /// Entry point for all rendering. It resolves the shared per-user state first, because every
    /// layout method reads mIsAdministrator, mFirstProjectCode and mConfigurationBiz.
    /// </summary>
    public void WriteTo(TextWriter writer, HtmlEncoder encoder) {
        if (Visible == Visibility.Hidden) {
            return;
        }

        // Site permission type 1 marks an administrator. A missing permission record, or any other
        // type, leaves the flag false, so a user without a record is treated as a regular user.
        AuthorityBiz authorityBiz = new AuthorityBiz();
        SitePermission oSitePermission = authorityBiz.GetSitePermission(mUserInfoHelper.UserNo);
        if (oSitePermission != null) {
            if (oSitePermission.PermissionType == 1) {
                mIsAdministrator = true;
            } else {
                mIsAdministrator = false;
            }
        } else {
            mIsAdministrator = false;
        }

        // The user's settings give the first-project code that every layout uses for the home
        // link; the method reads FirstProjectCode from the result without a null check.
        SettingBiz settingBiz = new SettingBiz();
        UserSetting oUserSetting = settingBiz.GetUserSetting(mUserInfoHelper.UserNo);
        mFirstProjectCode = oUserSetting.FirstProjectCode;

        // Created here rather than in ProcessAsync, so the flags are read at render time for the
        // current user.
        mConfigurationBiz = new ConfigurationBiz(mUserInfoHelper);

        // The flags are checked in a fixed order and the first true one wins. For example, with
        // both USE_HEADER_MENU_2 and USE_HEADER_MENU_3 set, layout 2 is rendered and layout 3 is
        // never reached.
        if (mConfigurationBiz.USE_HEADER_MENU_2) {
            this.HeaderMenus2ToHtml(writer, encoder);

            return;
        }
        if (mConfigurationBiz.USE_HEADER_MENU_3) {
            this.HeaderMenus3ToHtml(writer, encoder);

            return;
        }
        if (mConfigurationBiz.USE_HEADER_MENU_4) {
            this.HeaderMenus4ToHtml(writer, encoder);

            return;
        }

        // The default layout is used only when none of the three alternative flags is set.
        this.HeaderMenusToHtml(writer, encoder);
    }

    /// <summary>
    /// Default layout: a script that publishes user data, the bz_header_menus bar (logo or company
    /// name, quick menu, filtered application blocks, user area), then, outside the bar, the user
    /// popup menu, the language and main-type submenus and an empty overflow container.
    /// </summary>
    private void HeaderMenusToHtml(TextWriter writer, HtmlEncoder encoder) {
        UserBiz userBiz = new UserBiz();
        ApplicationBiz applicationBiz = new ApplicationBiz();
        AuthorityBiz authorityBiz = new AuthorityBiz();
        IPFilterBiz ipFilterBiz = new IPFilterBiz();

        User oUser = userBiz.GetUser(mUserInfoHelper.UserNo);

        // Publishes the user number, ID and language on window.UserInfoHelper for page scripts. ID
        // and language go through JavaScriptStringEncode so they stay inside their quoted string
        // literals; UserNo is written without quotes, so it appears in the script as a bare value.
        writer.Write(
            string.Format(@"<script type=""text/javascript"">window.UserInfoHelper = {{}};window.UserInfoHelper.UserNo = {0};window.UserInfoHelper.UserID = '{1}';window.UserInfoHelper.LanguageCode = '{2}';</script>"
            , mUserInfoHelper.UserNo, System.Web.HttpUtility.JavaScriptStringEncode(mUserInfoHelper.UserID), System.Web.HttpUtility.JavaScriptStringEncode(mUserInfoHelper.LanguageCode)));


        // Opened here and closed just before the popup menus, so the popups are siblings of the
        // bar rather than children of it.
        writer.Write(@"<div id='bz_header_menus'>");

        #region 회사 마크

        // With the image option, the logo path is the CompanyMarks web path plus the company
        // number and .png; for example, company number 7 gives {path}/7.png. The url attribute
        // points to the user's home, /UI/{first project}.
        if (mConfigurationBiz.USE_HEADER_MENU_IMG) {
            writer.Write(
                string.Format(@"<div id='bz_header_menus_companyNameImg' url='{0}'>{1}</div>"
                , string.Format("/UI/{0}", mFirstProjectCode)
                , string.Format("<img src='{0}/{1}.png' />", new RepositoryHelper().GetRepositoryWebPath("CompanyMarks"), mUserInfoHelper.CompanyNo)));
        } else {
            // Without the image option, the company name from the company information settings is
            // shown as text inside a span, under the same home url attribute.
            string CompanyName = new CompanyInformationBiz(mUserInfoHelper).COMPANY_NAME;

            writer.Write(
                string.Format(@"<div id='bz_header_menus_companyName' url='{0}'><span>{1}</span></div>"
                , string.Format("/UI/{0}", mFirstProjectCode)
                , CompanyName));
        }

        #endregion

        // 서비스 블록 열기
        writer.Write(@"<div class='serviceBlocks'>");


        #region 퀵 메뉴

        // The quick menu is a placeholder button plus a popup holding one fixed organization-chart
        // item. The item asks for a 1000 by 600 popup window through its ispopup, popupWidth and
        // popupHeight attributes.
        if (mConfigurationBiz.USE_QUICK_MENU) {
            writer.Write(
                string.Format(@"<div id='bz_header_menus_quick' class='quick'></div>"));

            writer.Write(
                string.Format(@"<div id='__Quick__Menu' class='sb_popup'>"));

            writer.Write(
                string.Format(@"<div class='menuItem fixed' url='{0}' ispopup='true' popupWidth='1000' popupHeight='600'><img src='{1}' /><span>{2}</span></div>"
                , @"/UI/Organization/Organization.aspx"
                , "/Common/ControlImgs/HeaderMenus/Organization.png?t=1"
                , mStringHelper.GetStringForApplication("Main", "Header_0001")));

            writer.Write(@"</div>");
        }

        #endregion


        // 어플리케이션 리스트
        List<_Application> listApplication = applicationBiz.GetApplications();

        // 어플리케이션 리스트보기
        string ip = HttpContextHelper.HttpContext.Connection.RemoteIpAddress.ToString();

        // Starts as true and is reassigned only for non-administrators, so administrators get
        // isaccess='true' on every block. For other users, it is recomputed for each application
        // before that application's block is written.
        bool isAccess = true;

        #region 조직도 및 어플리케이션 항목
        // The user's first membership supplies the department number for the access-restriction
        // check; a user with no memberships is checked with department 0.
        var belongs = userBiz.GetUser(mUserInfoHelper.UserNo).Belongs;
        int departNo = belongs.Count > 0 ? belongs[0].DepartNo : 0; // 조직도처럼 Optimize 를 적용하면 Null이 리턴됨, MenuIcon 인식안됨. GetBelongs 사용해야함

        for (int i = 0; i < listApplication.Count; i++) {
            _Application application = listApplication[i];

            // A restricted application is skipped entirely, so no block is written. This differs
            // from the IP filter below, which still writes the block and only marks it
            // isaccess='false'.
            bool Accessrestriction = authorityBiz.GetModuleAccessrestriction(application.ApplicationNo, mUserInfoHelper.UserNo, departNo);

            if (Accessrestriction == true) {
                continue;
            }

            // Applications whose status is None are also left out of the header.
            if (application.Status == Center.ApplicationStatus.None) {
                continue;
            }

            // For non-administrators, the client address from the current connection is compared
            // against the application's IP filter; the result only changes the isaccess attribute
            // of the block.
            if (!mIsAdministrator) {
                isAccess = ipFilterBiz.IPComparisonForApplication(application.ApplicationNo, ip);
            }

            // Blocks appear in the order GetApplications returns them; AddHeaderMenu decides the
            // markup by the application's configured type.
            AddHeaderMenu(application, writer, isAccess, encoder);
        }

        // An empty 'more' element closes the block row, next to the separate __moreBlocks__
        // container written at the end of the method.
        writer.Write(@"<div class='more'></div>");

        writer.Write(@"</div>"); // serviceBlocks
        #endregion


        #region 사용자 정보 항목

        // The user area shows a photo only when the stored file name is non-blank and the file
        // exists under the UserPhoto repository's real path; otherwise it shows the empty-user
        // placeholder image. The name, department and menu arrow follow.
        writer.Write(@"<div id='__UserInfo__'>");


        // 사용자 이미지
        if (!string.IsNullOrWhiteSpace(oUser.Photo) && new FileInfo(new RepositoryHelper().GetRepositoryRealPath("UserPhoto") + "/" + oUser.Photo).Exists) {
            writer.Write(@"<div class='image'><img src='" + new RepositoryHelper().GetRepositoryWebPath("UserPhoto") + "/" + oUser.Photo + "' /></div>");
        } else {
            writer.Write(@"<div class='image'><img src='/Common/ControlImgs/HeaderMenus/EmptyUserImage.png' /></div>");
        }

        // 사용자 이름과 부서
        writer.Write(@"<div class='name'>");
        // The user name is HTML-encoded, and a null name is written as an empty div.
        writer.Write(@"<div class='user'>" + encoder.Encode(oUser.Name ?? string.Empty) + "</div>");
        // With no memberships, a fixed Korean no-affiliation label is shown. Otherwise, the first
        // membership's department name is encoded and shown, matching the membership that supplied
        // departNo above.
        if (oUser.Belongs.Count == 0) {
            writer.Write(@"<div class='depart'>" + "소속 없음" + "</div>");
        } else {
            writer.Write(@"<div class='depart'>" + encoder.Encode(oUser.Belongs[0].DepartName ?? string.Empty) + "</div>");
        }
        writer.Write(@"</div>");

        // 메뉴 화살표
        writer.Write(@"<div class='menu'><img src='/Common/ControlImgs/HeaderMenus/MenuArrow.png' /></div>");

        writer.Write(@"</div>"); // __UserInfo__

        #endregion

        // Closes bz_header_menus; everything after this is popup markup, written outside the bar.
        writer.Write(@"</div>"); // bz_header_menus

        #region 사용자 정보 (팝업 메뉴)

        // User popup menu. Its items carry cmd values (my, myDashboard, admin, logout) or a
        // submenu id instead of URLs; My page and logout are always present, and the other items
        // are conditional.
        writer.Write(
            @"<div id='__UserInfo__Menu' class='sb_popup'>");

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='my'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/My.png"
            , mStringHelper.GetStringForApplication("Main", "HeaderMenu_MyPage")));

        // The dashboard edit item appears only when the first-project code is exactly "Main".
        if (mFirstProjectCode == "Main") {
            writer.Write(
                string.Format(@"<div class='menuItem' cmd='myDashboard'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/Edit.png"
                , mStringHelper.GetStringForApplication("Main", "HeaderMenu_MyPage_EditMain")));
        }

        // The administrator item depends on the site permission type computed in WriteTo.
        if (mIsAdministrator) {
            writer.Write(
                string.Format(@"<div class='menuItem' cmd='admin'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/Tools.png"
                , mStringHelper.GetStringForApplication("Main", "HeaderMenu_Administrator")));
        }

        // This item only points at the language submenu by id. The submenu itself is written
        // further down whether or not this flag is set.
        if (mConfigurationBiz.USE_LANGUAGE_SELECTION) {
            writer.Write(
                string.Format(@"<div class='menuItem' submenu='__UserInfo__SubMenu_Language'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/Language.png"
                , mStringHelper.GetStringForApplication("Main", "HeaderMenu_Language")));
        }

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='logout'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/Logout.png"
            , mStringHelper.GetStringForApplication("Main", "HeaderMenu_Logout")));

        writer.Write(@"</div>");

        #endregion


        #region 사용자 정보 (팝업 메뉴) 서브 - 언어

        // Language submenu with five fixed entries. The one whose code equals the user's
        // LanguageCode gets the check image, and the rest get the empty image. For example, "EN"
        // checks English; a code outside the five, or a different case such as "en", checks none.
        writer.Write(
            @"<div id='__UserInfo__SubMenu_Language' class='__UserInfo__SubMenu sb_popup'>");

        string languageCode = mUserInfoHelper.LanguageCode;

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_KO'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "KO" ? "Check" : "EmptyImage") + ".png"
            , "한국어"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_EN'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "EN" ? "Check" : "EmptyImage") + ".png"
            , "English"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_VN'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "VN" ? "Check" : "EmptyImage") + ".png"
            , "Tiếng Việt"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_JP'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "JP" ? "Check" : "EmptyImage") + ".png"
            , "日本語"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_CH'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "CH" ? "Check" : "EmptyImage") + ".png"
            , "中國語"));
        writer.Write(@"</div>");

        #endregion


        #region 사용자 정보 (팝업 메뉴) 서브 - 메인 타입

        // Main-type submenu. In this layout the basic entry is always written, and the two
        // shared-layout entries are added only for single-site builds. For example, a
        // first-project code of MainBootstrap_Type1 checks the third entry.
        writer.Write(
            @"<div id='__UserInfo__SubMenu_MainType' class='__UserInfo__SubMenu sb_popup'>");

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='MainType_Main'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (mFirstProjectCode == "Main" ? "Check" : "EmptyImage") + ".png"
            , "기본"));

        if (AppSettings.BuildSingleSite) {
            writer.Write(
                string.Format(@"<div class='menuItem' cmd='MainType_MainBootstrap'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/" + (mFirstProjectCode == "MainBootstrap" ? "Check" : "EmptyImage") + ".png"
                , "공용1"));

            writer.Write(
                string.Format(@"<div class='menuItem' cmd='MainType_MainBootstrap_Type1'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/" + (mFirstProjectCode == "MainBootstrap_Type1" ? "Check" : "EmptyImage") + ".png"
                , "공용2"));
        }

        writer.Write(@"</div>");

        #endregion

        // Empty container written last in every layout, paired with the 'more' element in the
        // block row.
        writer.Write(@"<div id='__moreBlocks__' class='bz_contextpopup'></div>");
    }

    /// <summary>
    /// Builds a home block for the Main module that links to the user's home URL. It is marked
    /// current when CurrentModuleCode is "Main", and its isaccess is fixed to true.
    /// </summary>
    private void AddHeaderHomeMenu(TextWriter writer, HtmlEncoder encoder) {
        string homeUrl = string.Format(@"/UI/{0}", mFirstProjectCode);
        string iconUrl = @"/UI/Main/Resource/Images/Title/selected.png?t=1";
        string iconCurrentUrl = @"/UI/Main/Resource/Images/Title/selected.png?t=1";
        string text = mStringHelper.GetStringForModuleTitle("Main");

        if ("Main" == this.CurrentModuleCode) {
            writer.Write(string.Format(@"<div class='block current' url='{0}' isaccess='true'>", homeUrl));
            writer.Write(string.Format(@"<div class='icon'>{0}</div>", string.Format(@"<img src='{0}'/>", iconUrl)));
        } else {
            writer.Write(string.Format(@"<div class='block' url='{0}' isaccess='true'>", homeUrl));
            writer.Write(string.Format(@"<div class='icon'>{0}</div>", string.Format(@"<img src='{0}'/>", iconCurrentUrl)));
        }
        writer.Write(string.Format(@"<div class='text'>{0}</div>", text));
        writer.Write(@"</div>");
    }

    /// <summary>
    /// Writes one application block according to Option["type"]. Only "Application" and "PopupUrl"
    /// produce markup; any other type writes nothing.
    /// </summary>
    private void AddHeaderMenu(_Application application, TextWriter writer, bool isAccess, HtmlEncoder encoder) {
        string type = application.Option["type"];

        if (type == "Application") {
            // URL and icon both derive from ProjectCode. For example, ProjectCode "Mail" gives url
            // /UI/Mail and icon /UI/Mail/Resource/Images/Title/selected.png?t=1, and the title is
            // looked up by the same code.
            string url = string.Format(@"/UI/{0}", application.ProjectCode);
            string iconUrl = string.Format(@"/UI/{0}/Resource/Images/Title/selected.png?t=1", application.ProjectCode);
            string iconCurrentUrl = string.Format(@"/UI/{0}/Resource/Images/Title/selected.png?t=1", application.ProjectCode);
            string text = mStringHelper.GetStringForModuleTitle(application.ProjectCode);

            // The 'current' class marks the block of the module being shown, matched by ordinal
            // comparison with CurrentModuleCode.
            if (application.ProjectCode == this.CurrentModuleCode) {
                // bool.ToString gives "True" or "False", and lowering it yields the 'true' or
                // 'false' attribute values used in every block.
                writer.Write(string.Format(@"<div class='block current' url='{0}' isaccess='{1}'>", url, isAccess.ToString().ToLower()));
                writer.Write(string.Format(@"<div class='icon'>{0}</div>", string.Format(@"<img src='{0}'/>", iconUrl)));
            } else {
                writer.Write(string.Format(@"<div class='block' url='{0}' isaccess='{1}'>", url, isAccess.ToString().ToLower()));
                writer.Write(string.Format(@"<div class='icon'>{0}</div>", string.Format(@"<img src='{0}'/>", iconCurrentUrl)));
            }
            writer.Write(string.Format(@"<div class='text'>{0}</div>", text));
            writer.Write(@"</div>");
        } else if (type == "PopupUrl") {
            string url = application.Option["url"];

            var UserBiz = new UserBiz();
            User oUser = UserBiz.GetUser(mUserInfoHelper.UserNo);

            string password = oUser.Password;
            var pwEncoded = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(password));

            string userid = mUserInfoHelper.UserID;
            var idEncoded = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userid));

            url = url.Replace("$$id$$", userid);
            url = url.Replace("$$base64_id$$", idEncoded);
            url = url.Replace("$$pw$$", password);
            url = url.Replace("$$base64_pw$$", pwEncoded);

            // The title is picked by the user's language code, falling back to the "EN" entry when
            // that key is absent. For example, LanguageCode "JP" with only KO and EN titles shows
            // the EN title.
            var title = application.Option["title"];
            string text;
            if (title.ContainsKey(mUserInfoHelper.LanguageCode) == true) {
                text = title[mUserInfoHelper.LanguageCode];
            } else {
                text = title["EN"];
            }

            // Popup blocks carry popup='true' and an icon with an empty src, since these
            // applications have no project folder to take an icon from.
            writer.Write(string.Format(@"<div class='block' url='{0}' isaccess='{1}' popup='true'>", url, isAccess.ToString().ToLower()));
            writer.Write(string.Format(@"<div class='icon'>{0}</div>", string.Format(@"<img src='{0}'/>", "")));
            writer.Write(string.Format(@"<div class='text'>{0}</div>", text));
            writer.Write(@"</div>");
        }
    }

    #region HeaderMenus2ToHtml

    /// <summary>
    /// Layout 2 always uses the company mark image, and shows it outside the bar in its own
    /// container. The block row is text-only, built by AddHeaderMenu2. Popups carry the extra 'two'
    /// class, and the overflow container has menutype='2'. No user-data script is written.
    /// </summary>
    private void HeaderMenus2ToHtml(TextWriter writer, HtmlEncoder encoder) {
        UserBiz userBiz = new UserBiz();
        ApplicationBiz applicationBiz = new ApplicationBiz();
        AuthorityBiz authorityBiz = new AuthorityBiz();
        IPFilterBiz ipFilterBiz = new IPFilterBiz();

        User oUser = userBiz.GetUser(mUserInfoHelper.UserNo);


        // 회사 마크 혹은 홈으로 가는 메뉴
        writer.Write(
            string.Format(@"<div id='bz_header_menus_company_mark' url='{0}'>"
            , string.Format("/UI/{0}", mFirstProjectCode)));

        // The mark image path is built the same way as the image option of the default layout,
        // from the CompanyMarks web path and the company number.
        writer.Write(
            string.Format("<img src='{0}/{1}.png' />"
            , new RepositoryHelper().GetRepositoryWebPath("CompanyMarks")
            , mUserInfoHelper.CompanyNo));

        writer.Write(@"</div>");


        // The bar uses id bz_header_menus_2 instead of bz_header_menus; layout 4 reuses this same
        // id.
        writer.Write(@"<div id='bz_header_menus_2'>");

        // 서비스 블록 열기
        writer.Write(@"<div class='serviceBlocks'>");


        #region 퀵 메뉴

        // Same quick menu as the default layout, except that its popup also carries the 'two'
        // class.
        if (mConfigurationBiz.USE_QUICK_MENU) {
            writer.Write(
                string.Format(@"<div id='bz_header_menus_quick' class='quick'></div>"));

            writer.Write(
                string.Format(@"<div id='__Quick__Menu' class='sb_popup two'>"));

            writer.Write(
                string.Format(@"<div class='menuItem fixed' url='{0}' ispopup='true' popupWidth='1000' popupHeight='600'><img src='{1}' /><span>{2}</span></div>"
                , @"/UI/Organization/Organization.aspx"
                , "/Common/ControlImgs/HeaderMenus/Organization.png?t=1"
                , mStringHelper.GetStringForApplication("Main", "Header_0001")));

            writer.Write(@"</div>");
        }

        #endregion


        // 어플리케이션 리스트
        List<_Application> listApplication = applicationBiz.GetApplications();

        // 어플리케이션 리스트보기
        string ip = HttpContextHelper.HttpContext.Connection.RemoteIpAddress.ToString();

        // As in the default layout, administrators keep isaccess='true', and other users get the
        // IP filter result for each application.
        bool isAccess = true;

        #region 조직도 및 어플리케이션 항목
        var belongs = userBiz.GetUser(mUserInfoHelper.UserNo).Belongs;
        int departNo = belongs.Count > 0 ? belongs[0].DepartNo : 0; // 조직도처럼 Optimize 를 적용하면 Null이 리턴됨, MenuIcon 인식안됨. GetBelongs 사용해야함

        for (int i = 0; i < listApplication.Count; i++) {
            _Application application = listApplication[i];

            bool Accessrestriction = authorityBiz.GetModuleAccessrestriction(application.ApplicationNo, mUserInfoHelper.UserNo, departNo); // 리턴값이 TRUE : 접근제한 조직원 FALSE : 접근가능 조직원

            if (Accessrestriction == true) {
                continue;
            }

            if (application.Status == Center.ApplicationStatus.None) {
                // Applications with status None are dropped here as well, after the restriction
                // check.
                continue;
            }

            if (!mIsAdministrator) {
                isAccess = ipFilterBiz.IPComparisonForApplication(application.ApplicationNo, ip);
            }

            // AddHeaderMenu2 writes text-only blocks, and it also handles the "JavaScript" type,
            // which the default layout's AddHeaderMenu ignores.
            AddHeaderMenu2(application, writer, isAccess, encoder);
        }

        writer.Write(@"<div class='more'></div>");

        writer.Write(@"</div>"); // serviceBlocks
        #endregion

        #region 사용자 정보 항목

        // Same user area as the default layout: the photo if the file exists, else the
        // placeholder, followed by the encoded name, department and menu arrow.
        writer.Write(@"<div id='__UserInfo__'>"); // __UserInfo__

        // 사용자 이미지
        if (!string.IsNullOrWhiteSpace(oUser.Photo) && new FileInfo(new RepositoryHelper().GetRepositoryRealPath("UserPhoto") + "/" + oUser.Photo).Exists) {
            writer.Write(@"<div class='image'><img src='" + new RepositoryHelper().GetRepositoryWebPath("UserPhoto") + "/" + oUser.Photo + "' /></div>");
        } else {
            writer.Write(@"<div class='image'><img src='/Common/ControlImgs/HeaderMenus/EmptyUserImage.png' /></div>");
        }

        // 사용자 이름과 부서
        writer.Write(@"<div class='name'>");
        writer.Write(@"<div class='user'>" + encoder.Encode(oUser.Name ?? string.Empty) + "</div>");
        if (oUser.Belongs.Count == 0) {
            writer.Write(@"<div class='depart'>" + "소속 없음" + "</div>");
        } else {
            writer.Write(@"<div class='depart'>" + encoder.Encode(oUser.Belongs[0].DepartName ?? string.Empty) + "</div>");
        }
        writer.Write(@"</div>");

        // 메뉴 화살표
        writer.Write(@"<div class='menu'><img src='/Common/ControlImgs/HeaderMenus/MenuArrow.png' /></div>");

        writer.Write(@"</div>"); // __UserInfo__
        #endregion

        // Closes bz_header_menus_2; the popup menus below are written outside the bar, as in the
        // default layout.
        writer.Write(@"</div>"); // bz_header_menus_2

        #region 사용자 정보 (팝업 메뉴)

        // Same items and conditions as the default user popup; only the 'two' class is added to
        // the container.
        writer.Write(
            @"<div id='__UserInfo__Menu' class='sb_popup two'>");

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='my'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/My.png"
            , mStringHelper.GetStringForApplication("Main", "HeaderMenu_MyPage")));

        if (mFirstProjectCode == "Main") {
            writer.Write(
                string.Format(@"<div class='menuItem' cmd='myDashboard'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/Edit.png"
                , mStringHelper.GetStringForApplication("Main", "HeaderMenu_MyPage_EditMain")));
        }

        if (mIsAdministrator) {
            writer.Write(
                string.Format(@"<div class='menuItem' cmd='admin'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/Tools.png"
                , mStringHelper.GetStringForApplication("Main", "HeaderMenu_Administrator")));
        }

        if (mConfigurationBiz.USE_LANGUAGE_SELECTION) {
            writer.Write(
                string.Format(@"<div class='menuItem' submenu='__UserInfo__SubMenu_Language'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/Language.png"
                , mStringHelper.GetStringForApplication("Main", "HeaderMenu_Language")));
        }

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='logout'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/Logout.png"
            , mStringHelper.GetStringForApplication("Main", "HeaderMenu_Logout")));

        writer.Write(@"</div>");

        #endregion


        #region 사용자 정보 (팝업 메뉴) 서브 - 언어

        // The language submenu markup and check logic are the same as in the default layout; the
        // exact code compare decides which entry is checked.
        writer.Write(
            @"<div id='__UserInfo__SubMenu_Language' class='__UserInfo__SubMenu sb_popup'>");

        string languageCode = mUserInfoHelper.LanguageCode;

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_KO'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "KO" ? "Check" : "EmptyImage") + ".png"
            , "한국어"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_EN'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "EN" ? "Check" : "EmptyImage") + ".png"
            , "English"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_VN'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "VN" ? "Check" : "EmptyImage") + ".png"
            , "Tiếng Việt"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_JP'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "JP" ? "Check" : "EmptyImage") + ".png"
            , "日本語"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_CH'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "CH" ? "Check" : "EmptyImage") + ".png"
            , "中國語"));

        writer.Write(@"</div>");

        #endregion


        #region 사용자 정보 (팝업 메뉴) 서브 - 메인 타입

        // Unlike the default layout, every main-type entry here, including the basic one, is gated
        // by BuildSingleSite, so the container is empty otherwise. Only the Main and MainBootstrap
        // entries exist.
        writer.Write(
            @"<div id='__UserInfo__SubMenu_MainType' class='__UserInfo__SubMenu sb_popup'>");

        if (AppSettings.BuildSingleSite) {
            writer.Write(
                string.Format(@"<div class='menuItem' cmd='MainType_Main'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/" + (mFirstProjectCode == "Main" ? "Check" : "EmptyImage") + ".png"
                , "기본"));

            writer.Write(
                string.Format(@"<div class='menuItem' cmd='MainType_MainBootstrap'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/" + (mFirstProjectCode == "MainBootstrap" ? "Check" : "EmptyImage") + ".png"
                , "공용"));
        }

        writer.Write(@"</div>");

        #endregion

        // menutype='2' on the overflow container accompanies the 'two' styling used throughout
        // this layout.
        writer.Write(@"<div id='__moreBlocks__' class='bz_contextpopup two' menutype='2'></div>");
    }

    /// <summary>
    /// Layout 4 follows layout 2 for the logo, block row and submenus. Its user area has only the
    /// name and department, with no photo or arrow, and it writes no __UserInfo__Menu popup, so
    /// there are no My page, admin or logout items.
    /// </summary>
    private void HeaderMenus4ToHtml(TextWriter writer, HtmlEncoder encoder) {
        UserBiz userBiz = new UserBiz();
        ApplicationBiz applicationBiz = new ApplicationBiz();
        AuthorityBiz authorityBiz = new AuthorityBiz();
        IPFilterBiz ipFilterBiz = new IPFilterBiz();

        User oUser = userBiz.GetUser(mUserInfoHelper.UserNo);


        // 회사 마크 혹은 홈으로 가는 메뉴
        writer.Write(
            string.Format(@"<div id='bz_header_menus_company_mark' url='{0}'>"
            , string.Format("/UI/{0}", mFirstProjectCode)));

        writer.Write(
            string.Format("<img src='{0}/{1}.png' />"
            , new RepositoryHelper().GetRepositoryWebPath("CompanyMarks")
            , mUserInfoHelper.CompanyNo));

        writer.Write(@"</div>");


        // Uses the same bar id as layout 2, so markup and styles keyed on bz_header_menus_2 apply
        // to both.
        writer.Write(@"<div id='bz_header_menus_2'>");

        // 서비스 블록 열기
        writer.Write(@"<div class='serviceBlocks'>");


        #region 퀵 메뉴

        if (mConfigurationBiz.USE_QUICK_MENU) {
            writer.Write(
                string.Format(@"<div id='bz_header_menus_quick' class='quick'></div>"));

            writer.Write(
                string.Format(@"<div id='__Quick__Menu' class='sb_popup two'>"));

            writer.Write(
                string.Format(@"<div class='menuItem fixed' url='{0}' ispopup='true' popupWidth='1000' popupHeight='600'><img src='{1}' /><span>{2}</span></div>"
                , @"/UI/Organization/Organization.aspx"
                , "/Common/ControlImgs/HeaderMenus/Organization.png?t=1"
                , mStringHelper.GetStringForApplication("Main", "Header_0001")));

            writer.Write(@"</div>");
        }

        #endregion


        // 어플리케이션 리스트
        List<_Application> listApplication = applicationBiz.GetApplications();

        // 어플리케이션 리스트보기
        string ip = HttpContextHelper.HttpContext.Connection.RemoteIpAddress.ToString();

        // Administrators keep isaccess='true'; for other users, the value is replaced by each
        // application's IP filter result.
        bool isAccess = true;

        #region 조직도 및 어플리케이션 항목
        var belongs = userBiz.GetUser(mUserInfoHelper.UserNo).Belongs;
        int departNo = belongs.Count > 0 ? belongs[0].DepartNo : 0; // 조직도처럼 Optimize 를 적용하면 Null이 리턴됨, MenuIcon 인식안됨. GetBelongs 사용해야함

        for (int i = 0; i < listApplication.Count; i++) {
            _Application application = listApplication[i];

            bool Accessrestriction = authorityBiz.GetModuleAccessrestriction(application.ApplicationNo, mUserInfoHelper.UserNo, departNo); // 리턴값이 TRUE : 접근제한 조직원 FALSE : 접근가능 조직원

            if (Accessrestriction == true) {
                continue;
            }

            if (application.Status == Center.ApplicationStatus.None) {
                continue;
            }

            if (!mIsAdministrator) {
                isAccess = ipFilterBiz.IPComparisonForApplication(application.ApplicationNo, ip);
            }

            // Blocks are written by AddHeaderMenu2, the same text-only writer that layout 2 uses.
            AddHeaderMenu2(application, writer, isAccess, encoder);
        }

        writer.Write(@"<div class='more'></div>");

        writer.Write(@"</div>"); // serviceBlocks
        #endregion

        #region 사용자 정보 항목

        // The user area here has only the name and department; no image or menu arrow elements are
        // written.
        writer.Write(@"<div id='__UserInfo__'>"); // __UserInfo__

        // 사용자 이름과 부서
        writer.Write(@"<div class='name'>");
        writer.Write(@"<div class='user'>" + encoder.Encode(oUser.Name ?? string.Empty) + "</div>");
        if (oUser.Belongs.Count == 0) {
            writer.Write(@"<div class='depart'>" + "소속 없음" + "</div>");
        } else {
            writer.Write(@"<div class='depart'>" + encoder.Encode(oUser.Belongs[0].DepartName ?? string.Empty) + "</div>");
        }
        writer.Write(@"</div>");

        writer.Write(@"</div>"); // __UserInfo__
        #endregion

        // Closes bz_header_menus_2. The language submenu follows directly, with no user popup menu
        // before it.
        writer.Write(@"</div>"); // bz_header_menus_2


        #region 사용자 정보 (팝업 메뉴) 서브 - 언어

        // The language submenu is written exactly as in the other layouts, with five entries and a
        // check on the exact code match.
        writer.Write(
            @"<div id='__UserInfo__SubMenu_Language' class='__UserInfo__SubMenu sb_popup'>");

        string languageCode = mUserInfoHelper.LanguageCode;

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_KO'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "KO" ? "Check" : "EmptyImage") + ".png"
            , "한국어"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_EN'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "EN" ? "Check" : "EmptyImage") + ".png"
            , "English"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_VN'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "VN" ? "Check" : "EmptyImage") + ".png"
            , "Tiếng Việt"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_JP'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "JP" ? "Check" : "EmptyImage") + ".png"
            , "日本語"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_CH'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "CH" ? "Check" : "EmptyImage") + ".png"
            , "中國語"));

        writer.Write(@"</div>");

        #endregion


        #region 사용자 정보 (팝업 메뉴) 서브 - 메인 타입

        // As in layout 2, both main-type entries require BuildSingleSite, and the container is
        // written empty otherwise.
        writer.Write(
            @"<div id='__UserInfo__SubMenu_MainType' class='__UserInfo__SubMenu sb_popup'>");

        if (AppSettings.BuildSingleSite) {
            writer.Write(
                string.Format(@"<div class='menuItem' cmd='MainType_Main'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/" + (mFirstProjectCode == "Main" ? "Check" : "EmptyImage") + ".png"
                , "기본"));

            writer.Write(
                string.Format(@"<div class='menuItem' cmd='MainType_MainBootstrap'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/" + (mFirstProjectCode == "MainBootstrap" ? "Check" : "EmptyImage") + ".png"
                , "공용"));
        }

        writer.Write(@"</div>");

        #endregion

        // The overflow container carries the same 'two' class and menutype='2' as in layout 2.
        writer.Write(@"<div id='__moreBlocks__' class='bz_contextpopup two' menutype='2'></div>");
    }


    /// <summary>
    /// Writes one text-only block by Option["type"]. "Application" uses the V2 module title and no
    /// icon. "PopupUrl" writes the stored url with popup='true'. "JavaScript" writes a script
    /// element for javascriptsrc followed by a block that carries onclick instead of url. Other
    /// types write nothing.
    /// </summary>
    private void AddHeaderMenu2(_Application application, TextWriter writer, bool isAccess, HtmlEncoder encoder) {
        string type = application.Option["type"];

        if (type == "Application") {
            string url = string.Format(@"/UI/{0}", application.ProjectCode);
            // The V2 module title lookup replaces the one used by AddHeaderMenu; the URL is still
            // /UI/{ProjectCode}.
            string text = mStringHelper.GetStringForModuleTitle_V2(application.ProjectCode);

            if (application.ProjectCode == this.CurrentModuleCode) {
                writer.Write(string.Format(@"<div class='block current' url='{0}' isaccess='{1}'>", url, isAccess.ToString().ToLower()));
            } else {
                writer.Write(string.Format(@"<div class='block' url='{0}' isaccess='{1}'>", url, isAccess.ToString().ToLower()));
            }
            writer.Write(string.Format(@"<div class='text'>{0}</div>", text));
            writer.Write(@"</div>");
        } else if (type == "PopupUrl") {
            string url = application.Option["url"];
            
            var title = application.Option["title"];
            string text;
            // Unlike AddHeaderMenu, this checks the indexer result for null rather than testing
            // ContainsKey, and falls back to the "EN" title when the value is null.
            if (title[mUserInfoHelper.LanguageCode] != null) {
                text = title[mUserInfoHelper.LanguageCode];
            } else {
                text = title["EN"];
            }

            writer.Write(string.Format(@"<div class='block' url='{0}' isaccess='{1}' popup='true'>", url, isAccess.ToString().ToLower()));
            writer.Write(string.Format(@"<div class='text'>{0}</div>", text));
            writer.Write(@"</div>");
        } else if (type == "JavaScript") {
            string url = application.Option["url"];
            
            var title = application.Option["title"];
            
            var javascriptsrc = application.Option["javascriptsrc"];
            
            var onclick = application.Option["onclick"];

            string text;
            // Same title choice as the PopupUrl branch: the user's language entry when it is
            // non-null, otherwise "EN".
            if (title[mUserInfoHelper.LanguageCode] != null) {
                text = title[mUserInfoHelper.LanguageCode];
            } else {
                text = title["EN"];
            }

            // The script element is written immediately before its block, inside the block row, so
            // the loaded script precedes the element that calls it.
            writer.Write("<script src=\"" + javascriptsrc + "\" type=\"text/javascript\"></script>");
            writer.Write("<div class='block' onclick='" + onclick + "' isaccess='" + isAccess.ToString().ToLower() + "'>");
            writer.Write(string.Format(@"<div class='text'>{0}</div>", text));
            writer.Write(@"</div>");
        }
    }

    #endregion





    /// <summary>
    /// Layout 3 is a fixed portal header that does not use the application list. It writes a logo
    /// and search bar, a row of eight hard-coded blocks, a user area, and a second row of hidden
    /// sub menus keyed by block. It ends with reduced user popup, language and main-type menus.
    /// Some items depend on the user's workplace type, which is read from the database.
    /// </summary>
    private void HeaderMenus3ToHtml(TextWriter writer, HtmlEncoder encoder) {
        UserBiz userBiz = new UserBiz();
        ApplicationBiz applicationBiz = new ApplicationBiz();
        AuthorityBiz authorityBiz = new AuthorityBiz();
        IPFilterBiz ipFilterBiz = new IPFilterBiz();

        User oUser = userBiz.GetUser(mUserInfoHelper.UserNo);


        string testWine = $@"CallType:ExternalCall|LoginID:" + oUser.UserID + "|LoginPWD:" + oUser.Password + "|ServiceURL:http://erp.intranet.example:8082/|ServiceName:ErpLive|OpenFormID:|LangID:KOR";

        string testWine_base64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(testWine));

        // 회사 마크 혹은 홈으로 가는 메뉴
        writer.Write(
            string.Format(@"<div id='bz_header_menus_company_mark3' url='{0}'>"
            , string.Format("/UI/{0}", mFirstProjectCode)));

        // The logo image comes from the CompanyMarks path and the company number, as in the other
        // layouts, but it is sized inline and wrapped in a link.
        writer.Write(
            string.Format("<a href='http://portal.intranet.example'><img src='{0}/{1}.png' style='width:125px;margin:6px 4px 0px 6px;' /></a>"
            , new RepositoryHelper().GetRepositoryWebPath("CompanyMarks")
            , mUserInfoHelper.CompanyNo));

        writer.Write(@"<span class='logoText' style='color:#56B6D4; '>Intranet Portal Explorer</span>");




        #region 통합검색


        // Search area: a category select with values 0 to 3 (all, notices, integrated files,
        // community), a keyword input and a search button, each given a fixed id.
        writer.Write("<div id ='bz_header_menus_selectbox' style='width:520px;'>");
        writer.Write("<select id='sbIntegratedSearch' class='sbIntegratedSearch' style='float:left;height:28px;border:1px solid #bebebe;'>");
        writer.Write("<option selected='selected' value='0'>전체</option>");
        writer.Write("<option value='1'>공지사항</option>");
        writer.Write("<option value='2'>통합자료</option>");
        writer.Write("<option value='3'>커뮤니티</option>");
        writer.Write("</select>");
        writer.Write("<input id='inputSearchKeyword' type='text' placeholder='전체' class='tb_m' style='margin-left:10px;float:left;line-height: inherit;font-family: inherit;font: inherit;color: inherit;cursor:text;' />");
        writer.Write("<div class='btn_b_b' id='btnIntegratedSearch' style='margin-left:5px;'><span>검색</span></div>");
        writer.Write("<div style='float:right;margin:5px 3px 0px 0px;font-size:14px;font-family:initial;display:inline-block;width:230px;'>");
        writer.Write("<span class='spanLink' style='padding-left:10px;padding-right:10px;'><a href='http://www.company.example/index/' style='cursor:pointer;text-decoration:none;color:#3498db;' target='_blank'>홈페이지</a></span>");

        writer.Write($@"<span class='spanLink' style='padding-left:10px;padding-right:10px;'><a href='jbrowser.PortalHome:{testWine_base64}' style='cursor:pointer;text-decoration:none;color:#3498db;'>ERP접속</a></span>");

        writer.Write("<span class='spanLink' style='padding-left:10px;padding-right:10px;'><a href='/UI/NoticeSyn/Start.aspx?mode=View&no=251080' target='_self' style='cursor:pointer;text-decoration:none;color:#3498db;'>(구)WIN</a></span>");
        writer.Write("</div>");

        writer.Write("</div>");



        #endregion






        // This closing tag ends bz_header_menus_company_mark3, opened before the logo, so the
        // logo, logo text and search bar all sit inside that container.
        writer.Write(string.Format(@"</div>"));


        // The bar of this layout has its own id, bz_header_menus_3, distinct from the other
        // layouts.
        writer.Write(@"<div id='bz_header_menus_3'>");

        // 서비스 블록 열기
        writer.Write(@"<div class='serviceBlocks'>");


        // Reads the user's settings again, with the same call WriteTo makes; its FirstProjectCode
        // builds the URL of the first block.
        WelmeVex.Platform.Main.DataModel.UserSetting oUserSetting = new WelmeVex.Platform.Main.Business.SettingBiz().GetUserSetting(mUserInfoHelper.UserNo);

        #region 서브사업장 여부체크



        // workPlaceType starts empty. If the query throws, including when the scalar is null and
        // ToString fails, the exception is logged and the value stays empty, which hides every
        // HQ-only item. The finally block closes the connection on both paths.
        SqlHelper sqlHelper = new SqlHelper(new BaseDac().GetSqlConnectionString());
        string workPlaceType = string.Empty;

        string user = $@"select WorkPlaceType from organization_users where userid = '{(mUserInfoHelper.UserID ?? string.Empty).Replace("'", "''")}'";
        sqlHelper.SetCommand(user, CommandType.Text);

        try {
            workPlaceType = sqlHelper.ExecuteForScalar().ToString();
        } catch (Exception e) {
            LogHelper.ExceptionLog(e);
        } finally {
            sqlHelper.CloseConnection();
        }
        #endregion

        #region 서비스 블록에 어플리케이션 항목


        // Each top block has an item attribute from menu1 to menu8 that matches the id of a hidden
        // sub block in bz_header_menus_sub_3. Every block is written with isaccess='true', since
        // this layout applies no restriction or IP filter checks.
        writer.Write(
           string.Format(@"<div class='block' item='menu1' url='{0}' isaccess='{1}'>"
           + "<div class='text'>마이데스크</div>"
           + "</div>"
           , @"/UI/" + oUserSetting.FirstProjectCode
           , @"true"));


        writer.Write(
            string.Format(@"<div class='block' item='menu2' url='{0}' isaccess='{1}'>"
            + "<div class='text'>전자우편</div>"
            + "</div>"
            , @"/UI/Mail3"
            , @"true"));


        writer.Write(
            string.Format(@"<div class='block' item='menu3' url='{0}' isaccess='{1}'>"
            + "<div class='text'>전자결재</div>"
            + "</div>"
            , @"/UI/_EAPP"
            , @"true"));


        writer.Write(
            string.Format(@"<div class='block' item='menu4' url='{0}' isaccess='{1}'>"
            + "<div class='text'>공지사항</div>"
            + "</div>"
            , @"/UI/NoticeSyn/Start.aspx?view=List&divno=1"
            , @"true"));


        writer.Write(
            string.Format(@"<div class='block' item='menu5' url='{0}' isaccess='{1}'>"
            + "<div class='text'>통합자료실</div>"
            + "</div>"
            , @"/UI/Integrated"
            , @"true"));


        writer.Write(
            string.Format(@"<div class='block' item='menu6' url='{0}' isaccess='{1}'>"
            + "<div class='text'>커뮤니티</div>"
            + "</div>"
            , @"/UI/Board"
            , @"true"));


        // Only the exact value "HQ" adds the last two blocks. For example, "HQ" gives eight top
        // blocks, while an empty or other value gives six.
        if (workPlaceType == "HQ") {
            writer.Write(
                string.Format(@"<div class='block' item='menu7' url='{0}' isaccess='{1}'>"
            + "<div class='text'>전자공람</div>"
            + "</div>"
                , @"/UI/_EDMS"
                , @"true"));



            writer.Write(
                string.Format(@"<div class='block' item='menu8' url='{0}' isaccess='{1}'>"
            + "<div class='text'>전략회의</div>"
            + "</div>"
                , @"/UI/Strategic"
                , @"true"));
        }


        // Closes the serviceBlocks row after the 'more' placeholder, as in the other layouts.
        writer.Write("<div class='more'></div>");

        writer.Write("</div>");


        #endregion


        #region 사용자 정보 항목

        // Same photo rule as the other layouts, but the fallback image is /Images/avatar.jpg
        // instead of the empty-user placeholder.
        writer.Write(@"<div id='__UserInfo__'>"); // __UserInfo__

        // 사용자 이미지
        if (!string.IsNullOrWhiteSpace(oUser.Photo) && new FileInfo(new RepositoryHelper().GetRepositoryRealPath("UserPhoto") + "/" + oUser.Photo).Exists) {
            writer.Write(@"<div class='image'><img src='" + new RepositoryHelper().GetRepositoryWebPath("UserPhoto") + "/" + oUser.Photo + "' /></div>");
        } else {
            writer.Write(@"<div class='image'><img src='/Images/avatar.jpg' /></div>");
        }

        // 사용자 이름과 부서
        writer.Write(@"<div class='name'>");
        writer.Write(@"<div class='user'>" + encoder.Encode(oUser.Name ?? string.Empty) + "</div>");
        // As in the other layouts, a user with no memberships gets the fixed no-affiliation label,
        // and otherwise the encoded first department name.
        if (oUser.Belongs.Count == 0) {
            writer.Write(@"<div class='depart'>" + "소속 없음" + "</div>");
        } else {
            writer.Write(@"<div class='depart'>" + encoder.Encode(oUser.Belongs[0].DepartName ?? string.Empty) + "</div>");
        }
        writer.Write(@"</div>");

        // 메뉴 화살표
        writer.Write(@"<div class='menu'><img src='/Common/ControlImgs/HeaderMenus/MenuArrow.png' /></div>");

        writer.Write(@"</div>"); // __UserInfo__

        #endregion

        // Closes bz_header_menus_3 before the second row, so the sub menus form a separate sibling
        // element.
        writer.Write(@"</div>"); // bz_header_menus_3


        #region


        // Second row: one sub block per top item, each starting hidden with display:none and
        // matched by id to the top block's item attribute. The entries carry url or popup
        // attributes, and they change color and weight on hover through inline handlers.
        writer.Write(@"<div id='bz_header_menus_sub_3'>");

        writer.Write(@"<div class='serviceBlocks_sub'>");

        writer.Write(@"<div class='block' id='menu1' style='display:none;'>");  //마이페이지
        writer.Write(@"<div class='text' url='/UI/WorkingTime' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">출근부</div>");
        
        // The organization-chart entry of menu1 opens as a 1000 by 600 popup and is written only
        // for HQ users.
        if (workPlaceType == "HQ") {
            writer.Write(@"<div class='text' popup='true' url='/UI/Organization/Organization.aspx' popupheight='600' popupwidth='1000' "
                + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
                + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">조직도</div>");
        }

        writer.Write(@"<div class='text' url='/UI/Contacts' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">개인 주소록</div>");
        writer.Write(@"<div class='text' url='/UI/Schedule' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">일정관리</div>");
        writer.Write(@"<div class='text' url='/UI/Schedule/resource_start.ubi' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">자원관리</div>");
        writer.Write(@"</div>");
        // menu2 holds the mail shortcuts; one of them opens the write form as a 1000 by 600 popup
        // instead of navigating.
        writer.Write(@"<div class='block' id='menu2' style='display:none;'>");  //메일
        writer.Write(@"<div class='text' url='/UI/Mail3/Start.aspx?mode=write' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">메일쓰기</div>");
        writer.Write(@"<div class='text' popup='true' url='/UI/Mail3/Content.aspx?mode=window_new&shareuserno=0' popupheight='600' popupwidth='1000' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">새창쓰기</div>");
        writer.Write(@"<div class='text' url='/UI/Mail3/Start.aspx?mode=allmails' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">전체메일</div>");
        writer.Write(@"<div class='text' url='/UI/Mail3/Start.aspx?mode=unreadmails' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">읽지않은메일</div>");
        writer.Write(@"<div class='text' url='/UI/Mail3/Start.aspx?mode=receivedmails' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">받은메일</div>");
        writer.Write(@"</div>");
        // menu3 holds the approval shortcuts; each URL passes the list page and its Type and State
        // values through the FrameSrc parameter.
        writer.Write(@"<div class='block' id='menu3' style='display:none;'>");  //결재
        writer.Write(@"<div class='text' url='/UI/_EAPP/start.aspx?FrameSrc=EAFormList.aspx' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">기안작성</div>");
        writer.Write(@"<div class='text' url='/UI/_EAPP/start.aspx?FrameSrc=EADocumentList.aspx?Type=0&State=0' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">결재문서</div>");
        writer.Write(@"<div class='text' url='/UI/_EAPP/start.aspx?FrameSrc=EADocumentList.aspx?Type=1&State=0' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">결재현황</div>");
        writer.Write(@"<div class='text' url='/UI/_EAPP/start.aspx?FrameSrc=EADocumentList.aspx?Type=2&State=0' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">결재종결</div>");
        writer.Write(@"</div>");
        // The company-wide and group notice entries are always present; the entry between them
        // depends on the workplace type.
        writer.Write(@"<div class='block' id='menu4' style='display:none;'>"); // 전사공지
        writer.Write(@"<div class='text' url='/UI/NoticeSyn/Start.aspx?view=List&divno=1' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">전사공지</div>");

        // The HQ notice board, divno=2, is listed only when the workplace type is "HQ".
        if (workPlaceType == "HQ") {
            // 서브사업장에서는 본사공지가 안보이도록 수정
            writer.Write(@"<div class='text' url='/UI/NoticeSyn/Start.aspx?view=List&divno=2' "
                + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
                + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">본사공지</div>");
        }

        writer.Write(@"<div class='text' url='/UI/NoticeSyn/Start.aspx?view=List&divno=5' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">그룹공지</div>");
        writer.Write(@"</div>"); // menu4
        // menu5 links to fixed tree numbers of the integrated file area.
        writer.Write(@"<div class='block' id='menu5' style='display:none;'>");
        writer.Write(@"<div class='text' url='/UI/Integrated/Start.aspx?treeno=1&mode=List' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">교육&행사</div>");
        writer.Write(@"<div class='text' url='/UI/Integrated/Start.aspx?treeno=22&mode=List' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">우수관리사례</div>");
        writer.Write(@"<div class='text' url='/UI/Integrated/Start.aspx?treeno=23&mode=List' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">표준문서관리</div>");
        writer.Write(@"<div class='text' url='/UI/Integrated/Start.aspx?treeno=24&mode=List' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">기술&운영</div>");
        writer.Write(@"<div class='text' url='/UI/Integrated/Start.aspx?treeno=25&mode=List' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">법령&판례</div>");
        writer.Write(@"</div>");
        writer.Write(@"<div class='block' id='menu6' style='display:none;'>"); // 커뮤니티
        writer.Write(@"<div class='text' url='/UI/Board?folderno=1' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">직종별방</div>");
        writer.Write(@"<div class='text' url='/UI/Board?boardno=15' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">묻고답하기</div>");
        writer.Write(@"<div class='text' url='/UI/Board?boardno=17' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">사내제안</div>");
        writer.Write(@"<div class='text' url='/UI/Board?folderno=8' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">동아리방</div>");
        writer.Write(@"</div>");
        // The menu7 and menu8 sub blocks are written for every workplace type; their top blocks
        // exist only for "HQ".
        writer.Write(@"<div class='block' id='menu7' style='display:none;'>"); // 전자공람
        writer.Write(@"<div class='text' url='/UI/_EDMS/Default.aspx?mode=Write' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">자료등록</div>");
        writer.Write(@"<div class='text' url='/UI/_EDMS/Default.aspx?mode=Tab&tabid=1' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">보관</div>");
        writer.Write(@"<div class='text' url='/UI/_EDMS/Default.aspx?mode=Tab&tabid=2' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">분류</div>");
        writer.Write(@"<div class='text' url='/UI/_EDMS/Default.aspx?mode=Tab&tabid=3' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">부서</div>");
        writer.Write(@"<div class='text' url='/UI/_EDMS/Default.aspx?mode=Tab&tabid=4' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">개인</div>");
        writer.Write(@"</div>");
        writer.Write(@"<div class='block' id='menu8' style='display:none;'>"); // 전략회의
        writer.Write(@"<div class='text' url='/UI/Strategic/Start.aspx?mode=List&boardno=1' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">그룹장회의</div>");
        writer.Write(@"<div class='text' url='/UI/Strategic/Start.aspx?mode=List&boardno=3' "
            + "onmouseover=\"this.style.color='#3498DB';this.style.fontWeight = 'bold';\" "
            + "onmouseout=\"this.style.color='#000000';this.style.fontWeight='';\">사업장미수관리</div>");
        writer.Write(@"</div>");

        // These two tags close serviceBlocks_sub and then bz_header_menus_sub_3.
        writer.Write(@"</div>");
        writer.Write(@"</div>");


        #endregion


        #region 사용자 정보 (팝업 메뉴)

        // This layout's user popup has no My page or language items; it keeps the dashboard edit
        // item (for first project "Main"), the administrator item and logout.
        writer.Write(
            @"<div id='__UserInfo__Menu' class='sb_popup two'>");

        if (mFirstProjectCode == "Main") {
            writer.Write(
                string.Format(@"<div class='menuItem' cmd='myDashboard'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/Edit.png"
                , mStringHelper.GetStringForApplication("Main", "HeaderMenu_MyPage_EditMain")));
        }

        if (mIsAdministrator) {
            writer.Write(
                string.Format(@"<div class='menuItem' cmd='admin'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/Tools.png"
                , mStringHelper.GetStringForApplication("Main", "HeaderMenu_Administrator")));
        }

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='logout'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/Logout.png"
            , mStringHelper.GetStringForApplication("Main", "HeaderMenu_Logout")));

        writer.Write(@"</div>"); // __UserInfo__Menu
        #endregion


        #region 사용자 정보 (팝업 메뉴) 서브 - 언어

        // The language submenu is still written with the same five entries and exact-code check as
        // in the other layouts.
        writer.Write(
            @"<div id='__UserInfo__SubMenu_Language' class='__UserInfo__SubMenu sb_popup'>");

        string languageCode = mUserInfoHelper.LanguageCode;

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_KO'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "KO" ? "Check" : "EmptyImage") + ".png"
            , "한국어"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_EN'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "EN" ? "Check" : "EmptyImage") + ".png"
            , "English"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_VN'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "VN" ? "Check" : "EmptyImage") + ".png"
            , "Tiếng Việt"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_JP'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "JP" ? "Check" : "EmptyImage") + ".png"
            , "日本語"));

        writer.Write(
            string.Format(@"<div class='menuItem' cmd='lang_CH'><img src='{0}' /><span>{1}</span></div>"
            , "/Common/ControlImgs/HeaderMenus/" + (languageCode == "CH" ? "Check" : "EmptyImage") + ".png"
            , "中國語"));

        writer.Write(@"</div>");

        #endregion


        #region 사용자 정보 (팝업 메뉴) 서브 - 메인 타입

        writer.Write(
            @"<div id='__UserInfo__SubMenu_MainType' class='__UserInfo__SubMenu sb_popup'>");

        // As in layouts 2 and 4, both main-type entries depend on BuildSingleSite, and the
        // container is empty otherwise.
        if (AppSettings.BuildSingleSite) {
            writer.Write(
                string.Format(@"<div class='menuItem' cmd='MainType_Main'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/" + (mFirstProjectCode == "Main" ? "Check" : "EmptyImage") + ".png"
                , "기본"));

            writer.Write(
                string.Format(@"<div class='menuItem' cmd='MainType_MainBootstrap'><img src='{0}' /><span>{1}</span></div>"
                , "/Common/ControlImgs/HeaderMenus/" + (mFirstProjectCode == "MainBootstrap" ? "Check" : "EmptyImage") + ".png"
                , "공용"));
        }

        writer.Write(@"</div>");

        #endregion


        // The same overflow container with menutype='2' as in layouts 2 and 4 ends this layout.
        writer.Write(@"<div id='__moreBlocks__' class='bz_contextpopup two' menutype='2'></div>");
    }



}
