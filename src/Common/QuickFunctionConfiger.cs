/*
 * Loads quick-function definitions from a project's QuickFunctions.xml into one static map keyed
 * by FunctionId and hands out copies of that map. Each entry becomes a QuickFunctionInfo with
 * read-only properties. Its Name is chosen at read time from the current user's language, falling
 * back to KO and then EN. Entries from every Load call share the same map.
 */
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Configuration;
using System.Collections.Generic;
using System.Xml;

namespace WelmeVex.Platform.Common
{
    public sealed class QuickFunctionHelper
    {
        /// <summary>
        /// Static and process-wide; nothing in this class removes entries, so a FunctionId dropped
        /// from the XML stays until the process restarts.
        /// </summary>
        static Dictionary<string, QuickFunctionInfo> QuickFunctions = new Dictionary<string, QuickFunctionInfo>(); // 빠른 기능 전체 벨류맵.        
        public static Dictionary<string, QuickFunctionInfo> GetAllQuickFunctions()
        {
            // Returns a new dictionary, so callers can add or remove keys without touching the
            // shared map; the QuickFunctionInfo objects inside are the same instances.
            return new Dictionary<string, QuickFunctionInfo>(QuickFunctions);
        }
        /// <summary>
        /// Returns quietly when the project has no QuickFunctions.xml. Each QuickFunction element
        /// of the file is added to QuickFunctions under its FunctionId, replacing an earlier entry.
        /// </summary>
        public static void Load(int applicationNo, string projectCode)
        {
            // MapPath needs the leading slash, which places the file under the web root at
            // UI/<projectCode>/Resource.
            string configFilePath = HttpServerUtility.GetCurrent().MapPath(string.Format("/UI/{0}/Resource/QuickFunctions.xml", projectCode));
            if (!System.IO.File.Exists(configFilePath))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            using (System.IO.FileStream fileStream = System.IO.File.Open(configFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                doc.Load(fileStream);
            }
            foreach (XmlElement element in doc.GetElementsByTagName("QuickFunction"))
            {
                Dictionary<string, string> names = new Dictionary<string, string>();
                // Names are keyed by the Language attribute; when two Name elements share a
                // language, the later one wins.
                foreach (XmlElement name in element.GetElementsByTagName("Name"))
                {
                    names[name.GetAttribute("Language")] = name.InnerText;
                }
                // A missing or non-numeric size leaves 0, because TryParse sets the out value to 0
                // on failure.
                int.TryParse(element.GetAttribute("PopupWidth"), out int popupWidth);
                int.TryParse(element.GetAttribute("PopupHeight"), out int popupHeight);
                // IsPopup is true only for the exact text "true"; "True" or "1" gives false.
                QuickFunctions[element.GetAttribute("FunctionId")] = new QuickFunctionInfo(applicationNo, projectCode, element.GetAttribute("FunctionId"), element.GetAttribute("IconUrl"), names,
                    element.GetAttribute("Description"), element.GetAttribute("Url"), element.GetAttribute("IsPopup") == "true", popupWidth, popupHeight);
            }
        }
    }
    public sealed class QuickFunctionInfo
    {
        public int ApplicationNo { get; private set; }
        public string ProjectCode { get; private set; }
        public string FunctionId { get; private set; }
        public string IconUrl { get; private set; }
        public Dictionary<string, string> Names { get; private set; }
        public string Name
        {
            get
            {
                // Example: for language "JA" with names for KO and EN, the KO text is returned;
                // with neither, an empty string.
                string languageCode = UserInfoHelper.GetLanguageCode();
                if (Names.ContainsKey(languageCode)) { return Names[languageCode]; }
                else if (Names.ContainsKey("KO")) { return Names["KO"]; }
                else if (Names.ContainsKey("EN")) { return Names["EN"]; }
                return "";
            }
        }
        public string Description { get; private set; }
        public string Url { get; private set; }
        public bool IsPopup { get; private set; }
        public int PopupWidth { get; private set; }
        public int PopupHeight { get; private set; }
        public QuickFunctionInfo(int applicationNo, string projectCode, string functionId, string iconUrl, Dictionary<string, string> names, string description, string url, bool isPopup, int popupWidth, int popupHeight)
        {
            ApplicationNo = applicationNo;
            ProjectCode = projectCode;
            FunctionId = functionId;
            IconUrl = iconUrl;
            Names = names;
            Description = description;
            Url = url;
            IsPopup = isPopup;
            PopupWidth = popupWidth;
            PopupHeight = popupHeight;
        }
    }
}
