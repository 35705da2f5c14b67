/*
 * Reads and writes a user's company profile values as keyed entries through CompanyInformationDac.
 * Entries are scoped by the UserNo of the helper given to the constructor and stamped with
 * DateTime.Now. Name, domain, mobile domain and crew-chat domain request the sentinel "_Empty_" as
 * their default. When the sentinel comes back, the getter picks a replacement and stores it, so
 * later reads find a real value. The replacement is an empty string in single-site builds, and
 * otherwise comes from the company record loaded through CompanyBiz with the helper's CompanyNo.
 */
using System;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Authentication;

namespace WelmeVex.Platform.Center.Business
{
	public class CompanyInformationBiz : WelmeVex.Platform.Common.BaseBiz
	{
        /// <summary>
        /// Supplies UserNo, which scopes every stored entry, and CompanyNo, used only for fallback
        /// lookups; a null helper makes every property access throw.
        /// </summary>
        private UserInfoHelper _UserInfoHelper;

        /// <summary>
        /// These are the keys each value is stored under; after a key changes, entries stored under
        /// the old key are no longer read by these properties.
        /// </summary>
        public const string KEY_COMPANY_NAME = "Company_Name";
        public const string KEY_COMPANY_DOMAIN = "Company_Domain";
        public const string KEY_COMPANY_MOBILEDOMAIN = "Company_MobileDomain";
        public const string KEY_COMPANY_CREWCHATDOMAIN = "Company_CrewChatDomain";
        public const string KEY_COMPANY_ADDRESS = "Company_Address";
        public const string KEY_COMPANY_PHONE = "Company_Phone";
        public const string KEY_COMPANY_FAX = "Company_Fax";
        public const string KEY_COMPANY_MAIL = "Company_Mail";
        public const string KEY_COMPANY_HOMEPAGE = "Company_Homepage";

        private const string KEY_COMPANY_NAME_DEFAULT_VALUE = "_Empty_";
        private const string KEY_COMPANY_DOMAIN_DEFAULT_VALUE = "_Empty_";
        private const string KEY_COMPANY_MOBILEDOMAIN_DEFAULT_VALUE = "_Empty_";
        private const string KEY_COMPANY_CREWCHATDOMAIN_DEFAULT_VALUE = "_Empty_";
        /// <summary>
        /// With these empty defaults, the last five getters return "" when nothing is stored and
        /// write nothing on read.
        /// </summary>
        private const string KEY_COMPANY_ADDRESS_DEFAULT_VALUE = "";
        private const string KEY_COMPANY_PHONE_DEFAULT_VALUE = "";
        private const string KEY_COMPANY_FAX_DEFAULT_VALUE = "";
        private const string KEY_COMPANY_MAIL_DEFAULT_VALUE = "";
        private const string KEY_COMPANY_HOMEPAGE_DEFAULT_VALUE = "";




        private CompanyInformationDac cCompanyInformationDac = new CompanyInformationDac();

        public CompanyInformationBiz(UserInfoHelper userInfoHelper)
        {
            _UserInfoHelper = userInfoHelper;
        }

        
        public string COMPANY_NAME
        {
            get {
                // The same literal is passed as the default and compared below, so both must
                // change together. A real name equal to "_Empty_" cannot be told apart from a
                // missing one.
                string NAME = (string)cCompanyInformationDac.GetCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_NAME,"_Empty_")["Value"];
                // Either branch stores its replacement, so later reads skip this block;
                // single-site builds store an empty name without consulting CompanyBiz.
                if (AppSettings.BuildSingleSite)
                {
                    if (NAME == "_Empty_")
                    {
                        NAME = "";
                        cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_NAME, NAME);
                    }
                }
                else {
                   
                    if (NAME == "_Empty_")
                    {
                        // Falls back to the Name of the company record for the helper's CompanyNo;
                        // if GetCompany finds no row it returns null and this line throws
                        // NullReferenceException.
                        NAME = new CompanyBiz().GetCompany(_UserInfoHelper.CompanyNo).Name;
                        // Persisting the fallback makes the getter write on first read. Once this
                        // entry exists, later changes to the company record are no longer picked
                        // up.
                        cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_NAME, NAME);
                    }

                }
                return NAME; 
            }
            set
            {
                // Stores the value as given; setting "_Empty_" sends the next read down the
                // fallback path again.
                cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_NAME, value);
            }
        }
        
       
        public string COMPANY_DOMAIN
        {
            get{

                // Follows the same sentinel steps as COMPANY_NAME, but the fallback is the company
                // Domain.
                string URL = (string)cCompanyInformationDac.GetCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_DOMAIN,"_Empty_")["Value"];
                if (AppSettings.BuildSingleSite)
                {
                    if (URL == "_Empty_")
                    {
                        URL = "";
                        cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_DOMAIN, URL);
                    }
                }
                else {
            
                    if (URL == "_Empty_")
                    {
                        URL = new CompanyBiz().GetCompany(_UserInfoHelper.CompanyNo).Domain;
                        cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_DOMAIN, URL);
                    }

                }
                return URL;
             
            }

            set {
                cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_DOMAIN, value);
            }
        }
        
        public string COMPANY_MOBILEDOMAIN
        {
            get {
                string URL = (string)cCompanyInformationDac.GetCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_MOBILEDOMAIN,"_Empty_")["Value"];
                if (AppSettings.BuildSingleSite)
                {
                    if (URL == "_Empty_")
                    {
                        URL = "";
                        cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_MOBILEDOMAIN, URL);
                    }
                }
                else {
            
                    if (URL == "_Empty_")
                    {
                        // The mobile domain is seeded from the company's main Domain, so until it
                        // is set separately it matches the company's domain.
                        URL = new CompanyBiz().GetCompany(_UserInfoHelper.CompanyNo).Domain;
                        cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_MOBILEDOMAIN, URL);
                    }

                }
                return URL;

            }
            set {
                cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_MOBILEDOMAIN, value);
             }
        }


        public string COMPANY_CREWCHATDOMAIN
        {
            get
            {
                string URL = (string)cCompanyInformationDac.GetCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_CREWCHATDOMAIN, "_Empty_")["Value"];
                if (AppSettings.BuildSingleSite)
                {
                    if (URL == "_Empty_")
                    {
                        URL = "";
                        cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_CREWCHATDOMAIN, URL);
                    }
                }
                else
                {

                    if (URL == "_Empty_")
                    {
                        // The crew-chat domain is seeded from the same Domain value.
                        URL = new CompanyBiz().GetCompany(_UserInfoHelper.CompanyNo).Domain;
                        cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_CREWCHATDOMAIN, URL);
                    }

                }
                return URL;

            }
            set
            {
                cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_CREWCHATDOMAIN, value);
            }
        }
        /// <summary>
        /// 주소
        /// </summary>
        public string COMPANY_ADDRESS
        {
            get {
                // The cast assumes the stored Value is a string; a missing entry reads as "" and
                // nothing is written.
                return (string)cCompanyInformationDac.GetCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_ADDRESS, KEY_COMPANY_ADDRESS_DEFAULT_VALUE)["Value"];
             }
            set {
                cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_ADDRESS, value);
             }
        }
        /// <summary>
        /// 전화번호
        /// </summary>
        public string COMPANY_PHONE
        {
            get {
                return  (string)cCompanyInformationDac.GetCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_PHONE, KEY_COMPANY_PHONE_DEFAULT_VALUE)["Value"];
             }
            set {
                cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_PHONE, value);
             }
        }

        /// <summary>
        /// 팩스번호
        /// </summary>
        public string COMPANY_FAX
        {
            get {
                return (string)cCompanyInformationDac.GetCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_FAX, KEY_COMPANY_FAX_DEFAULT_VALUE)["Value"];
             }
            set {
                cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_FAX, value);
             }
        }
        /// <summary>
        /// 메일
        /// </summary>
        public string COMPANY_MAIL
        {
            get {
                return  (string)cCompanyInformationDac.GetCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_MAIL, KEY_COMPANY_MAIL_DEFAULT_VALUE)["Value"];
             }
            set {
                cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_MAIL, value);
             }
        }
        public string COMPANY_HOMEPAGE
        {
            get {
                // Follows the same plain pattern as address, phone, fax and mail: empty default,
                // no write on read.
                return (string)cCompanyInformationDac.GetCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_HOMEPAGE, KEY_COMPANY_HOMEPAGE_DEFAULT_VALUE)["Value"];
             }
            set {
                cCompanyInformationDac.InsertCompanyInformation(_UserInfoHelper.UserNo, DateTime.Now, KEY_COMPANY_HOMEPAGE, value);
             }
        }
	}
}
