/*
 * Serves localized strings per module. One StringGroupInfo per project code is cached in a static
 * dictionary shared by all instances, and each instance holds only the language code it reads
 * with. A module is loaded on its first lookup, from
 * WebRootPath/Areas/<code>/Resource/Strings.xml, under the dictionary lock. It is then reused for
 * the life of the process, since no code here removes or reloads an entry. The many GetStringForX
 * methods pass a fixed project code to GetStringForApplication, which returns the text found, the
 * given default, or the id itself. Module titles and icons come from entries in the Main module's
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Logging;
namespace WelmeVex.Platform.Common
{
    public class StringHelper
    {
        /// <summary>
        /// Reads below take the same lock as writes, so a read cannot overlap a write.
        /// </summary>
        static Dictionary<string, StringGroupInfo> mStringGroups = new Dictionary<string, StringGroupInfo>();
        /// <summary>
        /// This is the language the instance-language lookups read. The four-argument
        /// GetStringForApplication takes its code per call instead.
        /// </summary>
        string mLanguageCode = "";
        /// <summary>
        /// The code is passed unchanged to StringGroupInfo.GetString, where case matters, so "ko"
        /// reads English strings.
        /// </summary>
        public StringHelper(string languageCode)
        {
            mLanguageCode = languageCode;
        }
        /// <summary>
        /// The callers below check for the code and add it under the same lock, so each code is
        /// loaded once; adding a code that is already there throws on the duplicate key.
        /// </summary>
        public static void AddStringInfo(string projectCode)
        {
            lock (mStringGroups)
            {
                // The path uses the platform separator; for example, code Mail gives
                // WebRootPath/Areas/Mail/Resource/Strings.xml. StringGroupInfo logs load errors
                // instead of throwing, so a failed load still adds a group, possibly empty, and
                // that code is not loaded again.
                mStringGroups.Add(projectCode, new StringGroupInfo(FolderPaths.WebRootPath + System.IO.Path.DirectorySeparatorChar + "Areas" + System.IO.Path.DirectorySeparatorChar + @projectCode + System.IO.Path.DirectorySeparatorChar + "Resource" + System.IO.Path.DirectorySeparatorChar + "Strings.xml"));
            }
        }
        /// <summary>
        /// Loads the file for the first code only and registers that one instance under every code,
        /// so the aliases share one set of strings. An empty array throws at index 0. A code
        /// already present throws partway through, leaving the earlier codes added.
        /// </summary>
        public static void AddStringInfo(string[] projectCodes)
        {
            lock (mStringGroups)
            {
                StringGroupInfo stringGroupInfo = new StringGroupInfo(FolderPaths.WebRootPath + System.IO.Path.DirectorySeparatorChar + "Areas" + System.IO.Path.DirectorySeparatorChar + @projectCodes[0] + System.IO.Path.DirectorySeparatorChar + "Resource" + System.IO.Path.DirectorySeparatorChar + "Strings.xml");

                foreach (string projectCode in projectCodes)
                {
                    mStringGroups.Add(projectCode, stringGroupInfo);
                }
            }
        }

        /// <summary>
        /// Changes the language for later lookups by this instance only. The shared cache is
        /// untouched.
        /// </summary>
        public void SetLanguageCode(string languageCode)
        {
            mLanguageCode = languageCode;
        }


        /// <summary>
        /// BsLg 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForBsLg(string stringID, string Default = "")
        {
            return GetStringForApplication("BsLg", stringID, Default);
        }
        public string GetStringForAccessories(string stringID, string Default = "")
        {
            return GetStringForApplication("Accessories", stringID, Default);
        }
        /// <summary>
        /// Approval and EAPP both read the EAPP project, so these two methods return the same
        /// strings.
        /// </summary>
        public string GetStringForApproval(string stringID, string Default = "")
        {
            return GetStringForApplication("EAPP", stringID, Default);
        }
        public string GetStringForEAPP(string stringID, string Default = "")
        {
            return GetStringForApplication("EAPP", stringID, Default);
        }

        public string GetStringForEAPPMobile(string stringID, string Default = "")
        {
            // EAPPMobile is its own project code, with a file separate from EAPP.
            return GetStringForApplication("EAPPMobile", stringID, Default);
        }

        /// <summary>
        /// 연락처 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForContacts(string stringID, string Default = "")
        {
            return GetStringForApplication("Contacts", stringID, Default);
        }
        /// <summary>
        /// 전자회의실 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForEDMS(string stringID, string Default = "")
        {
            return GetStringForApplication("EDMS", stringID, Default);
        }
        /// <summary>
        /// 로그인 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForLogin(string stringID, string Default = "")
        {
            return GetStringForApplication("Login", stringID, Default);
        }
        /// <summary>
        /// Admin 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForAdmin(string stringID, string Default = "")
        {
            return GetStringForApplication("Admin", stringID, Default);
        }
        public string GetStringForMail(string stringID, string Default = "")
        {
            return GetStringForApplication("Mail", stringID, Default);
        }
        /// <summary>
        /// Main 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForMain(string stringID, string Default = "")
        {
            return GetStringForApplication("Main", stringID, Default);
        }
        /// <summary>
        /// Note 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForNote(string stringID, string Default = "")
        {
            return GetStringForApplication("Note", stringID, Default);
        }
        /// <summary>
        /// Notice 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForNotice(string stringID, string Default = "")
        {
            return GetStringForApplication("Notice", stringID, Default);
        }
        public string GetStringForNoticeSyn(string stringID, string Default = "")
        {
            return GetStringForApplication("NoticeSyn", stringID, Default);
        }
        /// <summary>
        /// 개인정보 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForPersonal(string stringID, string Default = "")
        {
            return GetStringForApplication("Personal", stringID, Default);
        }

        /// <summary>
        /// 일정 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForSchedule(string stringID, string Default = "")
        {
            return GetStringForApplication("Schedule", stringID, Default);
        }
        /// <summary>
        /// 폼 빌더 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForFormBuilder(string stringID, string Default = "")
        {
            return GetStringForApplication("FormBuilder", stringID, Default);
        }

        /// <summary>
        /// 우비톡 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForSNS(string stringID, string Default = "")
        {
            return GetStringForApplication("SNS", stringID, Default);
        }
        /// <summary>
        /// 설문 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForSurvey(string stringID, string Default = "")
        {
            return GetStringForApplication("Survey", stringID, Default);
        }
        /// <summary>
        /// 업무 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForWork(string stringID, string Default = "")
        {
            return GetStringForApplication("Work", stringID, Default);
        }
        /// <summary>
        /// 근태 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForWorkingTime(string stringID, string Default = "")
        {
            // On first load of "WorkingTime", GetStringForApplication also registers the alias
            // "Workingtime" against the same strings.
            return GetStringForApplication("WorkingTime", stringID, Default);
        }

        /// <summary>
        /// EdBoard 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForBoard(string stringID, string Default = "")
        {
            return GetStringForApplication("Board", stringID, Default);
        }

        /// <summary>
        /// DDay 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForDday(string stringID, string Default = "")
        {
            return GetStringForApplication("Dday", stringID, Default);
        }

        /// <summary>
        /// Drive 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForDrive(string stringID, string Default = "")
        {
            return GetStringForApplication("Drive", stringID, Default);
        }

        /// <summary>
        /// Integrated 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForIntegrated(string stringID, string Default = "")
        {
            return GetStringForApplication("Integrated", stringID, Default);
        }

        /// <summary>
        /// Proposal 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForProposal(string stringID, string Default = "")
        {
            return GetStringForApplication("Proposal", stringID, Default);
        }

        /// <summary>
        /// WebHard 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForWebHard(string stringID, string Default = "")
        {
            return GetStringForApplication("WebHard", stringID, Default);
        }

        /// <summary>
        /// SMS 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForSMS(string stringID, string Default = "")
        {
            return GetStringForApplication("SMS", stringID, Default);
        }
        /// <summary>
        /// Fax 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForWebFax(string stringID, string Default = "")
        {
            return GetStringForApplication("WebFax", stringID, Default);
        }
        /// <summary>
        /// TCM 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForTCM(string stringID, string Default = "")
        {
            return GetStringForApplication("TCM", stringID, Default);
        }
        /// <summary>
        /// Vacations 프로젝트 문자열을 반환합니다.
        /// </summary>
        public string GetStringForVacations(string stringID, string Default = "")
        {
            return GetStringForApplication("Vacations", stringID, Default);
        }
        public string GetStringForDynamicMaker(string stringID, string Default = "")
        {
            return GetStringForApplication("DynamicMaker", stringID, Default);
        }

        public string GetStringForLayout(string stringID, string Default = "")
        {
            return GetStringForApplication("Layout", stringID, Default);
        }
        /// <summary>
        /// Main's "&lt;code&gt;_ModuleTitle" entry wins; the module's own "ModuleTitle" is used
        /// only when Main returns an empty string or the id itself.
        /// </summary>
        public string GetStringForModuleTitle_V2(string projectCode)
        {
            string ResultData = string.Empty;
            try
            {
                // An empty default makes a missing Main entry return the id itself rather than "",
                // so the fallback also applies when the id itself comes back.
                ResultData = GetStringForMain(projectCode + "_ModuleTitle", "");
                if (ResultData == "" || ResultData == projectCode + "_ModuleTitle") ResultData = GetStringForModuleTitle(projectCode);

                return ResultData;
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex, "projectCode : " + projectCode);
            }
            // The bare project code becomes the title when the lookups above throw.
            return projectCode;
        }
        /// <summary>
        /// Returns "fa-list-alt" when Main has no "&lt;code&gt;_Icons" entry or the lookup throws.
        /// </summary>
        public string GetModuleTitle_Icons(string projectCode)
        {
            string ResultData = "fa-list-alt";
            try
            {
                ResultData = GetStringForMain(projectCode + "_Icons", ResultData);

            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex, "GetModuleTitle_Icons : " + projectCode);

            }
            return ResultData;
        }
        /// <summary>
        /// Reads "ModuleTitle" from the module's own strings in this instance's language, loading
        /// the module on first use. A missing entry comes back as the empty string and is returned
        /// as is. If anything inside the lock throws, the Main entry "&lt;code&gt;_ModuleTitle" is
        /// tried instead; ContainsKey fails for a null code, for example. That Main lookup yields
        /// the id text itself when it is missing.
        /// </summary>
        public string GetStringForModuleTitle(string projectCode)
        {
            try
            {
                lock (mStringGroups)
                {
                    if (mStringGroups.ContainsKey(projectCode))
                    {
                        return mStringGroups[projectCode].GetString("ModuleTitle", mLanguageCode);
                    }
                    else
                    {
                        // WorkingTime is registered together with the alias "Workingtime", so a
                        // later lookup under either spelling finds the loaded file; the cache keys
                        // are case-sensitive. AddStringInfo takes the same lock again, which the
                        // holding thread may re-enter.
                        if (projectCode == "WorkingTime") { AddStringInfo(new string[] { "WorkingTime", "Workingtime" }); }
                        else { AddStringInfo(projectCode); }
                        return mStringGroups[projectCode].GetString("ModuleTitle", mLanguageCode);

                    }
                }
            }
            catch
            {
                try
                {
                    return GetStringForMain(projectCode + "_ModuleTitle", "");

                }
                catch (Exception ex)
                {
                    LogHelper.ExceptionLog(ex, "projectCode : " + projectCode);
                }
            }
            return projectCode;
        }
        /// <summary>
        /// Looks up an id in a module using this instance's language, loading the module on first
        /// use. The cache check and the add happen under one lock, so two threads cannot both add a
        /// code. The first load runs while the lock is held, including any file retries or HTTP
        /// download, and every other lookup waits for it. An empty result becomes Default, or the
        /// id itself when Default is empty. For example, a missing "Save" returns "Save" with
        /// Default "" and "OK" with Default "OK".
        /// </summary>
        public string GetStringForApplication(string projectCode, string stringID, string Default = "")
        {
            string ResultData = "";
            try
            {
                lock (mStringGroups)
                {
                    if (mStringGroups.ContainsKey(projectCode))
                    {
                        ResultData = mStringGroups[projectCode].GetString(stringID, mLanguageCode);
                    }
                    else
                    {
                        if (projectCode == "WorkingTime") { AddStringInfo(new string[] { "WorkingTime", "Workingtime" }); }
                        else { AddStringInfo(projectCode); }
                        // Reads the dictionary again after the add, because AddStringInfo returns
                        // nothing. For WorkingTime this finds the group stored under the first
                        // array element.
                        ResultData = mStringGroups[projectCode].GetString(stringID, mLanguageCode);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex, "projectCode : " + projectCode + "stringID : " + stringID);
            }
            // A caught exception and a found-but-empty entry both arrive here with an empty
            // result, and are treated like a missing id.
            if (ResultData == "")
            {
                if (Default == "")
                {
                    return stringID;
                }
                else
                {
                    return Default;
                }
            }
            else return ResultData;

        }
        /// <summary>
        /// Takes the language code per call instead of mLanguageCode. A missing id returns
        /// StringGroupInfo's empty string, and the id itself comes back only when an exception is
        /// caught. A call with exactly three positional strings binds to the overload above, where
        /// the third string is Default, so reaching this overload needs a fourth argument or a
        /// named languageCode.
        /// </summary>
        public string GetStringForApplication(string projectCode, string stringID, string languageCode, string Default = "")
        {

            try
            {
                lock (mStringGroups)
                {
                    if (mStringGroups.ContainsKey(projectCode))
                    {
                        return mStringGroups[projectCode].GetString(stringID, languageCode);
                    }
                    else
                    {
                        if (projectCode == "WorkingTime") { AddStringInfo(new string[] { "WorkingTime", "Workingtime" }); }
                        else { AddStringInfo(projectCode); }
                        return mStringGroups[projectCode].GetString(stringID, languageCode);

                    }
                }
            }
            catch(Exception ex)
            {
                LogHelper.ExceptionLog(ex, "projectCode : " + projectCode + "stringID : " + stringID + "languageCode : " + languageCode);
            }
            return stringID;
        }
    }
}
