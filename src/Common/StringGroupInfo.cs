/*
 * Loads one module's localized strings from a Strings.xml file into five dictionaries (Korean,
 * English, Vietnamese, Japanese, Chinese), each keyed by the id attribute of a String element. The
 * constructor loads the base file first. If a Strings_Custom.xml sits beside it, that file is
 * loaded second, so its values overwrite base values with the same id. Languages missing from an
 * entry are filled from English or Korean while loading. GetString then picks one dictionary by
 * language code and returns the entry, or an empty string on any failure.
 */
using System.Collections.Generic;
using WelmeVex.Platform.Logging;
using System;
using System.Net;
using System.Threading;
using System.Xml;
using WelmeVex.Platform.Configuration;
using System.IO;

namespace WelmeVex.Platform.Common
{
    public class StringGroupInfo
    {
        /// <summary>
        /// All five maps ignore case in keys. Ids that differ only in case share one entry, the
        /// later one wins, and lookups ignore the id's case too.
        /// </summary>
        Dictionary<string, string> Strings_KO = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> Strings_EN = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> Strings_VN = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> Strings_JP = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> Strings_CH = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The custom path is made by replacing "Strings.xml" within the whole path. The custom
        /// file is only read when it exists on disk, and because it loads second, its values win
        /// for matching ids.
        /// </summary>
        public StringGroupInfo(string filePath)
        {
            LoadStringsXml(filePath);
            if (File.Exists(filePath.Replace("Strings.xml", "Strings_Custom.xml"))) LoadStringsXml(filePath.Replace("Strings.xml", "Strings_Custom.xml"));

        }
        /// <summary>
        /// Reads the XML from disk when the file exists, and otherwise downloads it. It then walks
        /// the String children of the first Strings element. Any exception is logged with the path
        /// and stops the rest of the load, leaving entries already stored in place. This includes a
        /// missing Strings element, a String without an id attribute, or an entry with neither a KO
        /// nor an EN child.
        /// </summary>
        private void LoadStringsXml(string filePath)
        {
            XmlDocument xml = new XmlDocument();

            try
            {
                if (File.Exists(filePath))
                {

                    // The file gets up to five attempts to open and parse, one second apart, and
                    // each failure is logged. The calling thread sleeps during the waits. If all
                    // five fail, the document stays empty and the Strings lookup below throws into
                    // the outer catch.
                    for (int i = 0; i < 5; i++)
                    {
                        try
                        {
                            using (FileStream stream = System.IO.File.Open(filePath, FileMode.Open, FileAccess.Read))
                            {
                                xml.Load(stream);
                            }
                            break;
                        }
                        catch (Exception e)
                        {
                            Thread.Sleep(1000);
                            LogHelper.ExceptionLog(e);
                        }

                    }
                }
                else
                {
                    // When the file is not on disk, the same relative path from "Areas" onward is
                    // fetched over HTTP from the site's main domain (AppSettings.MainDomain), never
                    // from the host a request names, so this branch needs a live HTTP context.
                    string url = string.Format("{0}://{1}/{2}", HttpContextHelper.HttpContext.Request.Scheme, AppSettings.MainDomain, filePath.Substring(filePath.IndexOf("Areas")).Replace(System.IO.Path.DirectorySeparatorChar, '/'));

                    // A path without an "Areas" segment makes the Substring above throw before any
                    // request. WebClient.DownloadString also throws on a failed download. Both end
                    // in the outer catch.
                    xml.LoadXml(new WebClient().DownloadString(url));
                }

                // Only the first Strings element is read. Without one, strings is null and the
                // loop below throws.
                XmlNode strings = xml.GetElementsByTagName("Strings")[0];


                // All five language nodes are reset at the start of each String, so a language
                // missing from one entry never reuses the previous entry's node.
                XmlNode KO, EN, VN, JP, CH = null;
                // tempENValue is set for every entry. tempKOValue is updated only when an entry
                // has non-empty Korean text.
                string tempKOValue = "";
                string tempENValue = "";

                foreach (XmlNode node in strings.ChildNodes)
                {

                    // Comments and every node not named String are skipped, so only String
                    // elements are read.
                    if (node.NodeType == XmlNodeType.Comment) continue;
                    if (node.Name != "String") continue;

                    KO = null;
                    EN = null;
                    VN = null;
                    JP = null;
                    CH = null;

                    foreach (XmlNode node2 in node.ChildNodes)
                    {

                        // Child names match exactly and by case. A repeated language child
                        // replaces the earlier one, and unknown names are ignored.
                        switch (node2.Name)
                        {
                            case "KO":
                                KO = node2;
                                break;
                            case "EN":
                                EN = node2;
                                break;
                            case "VN":
                                VN = node2;
                                break;
                            case "JP":
                                JP = node2;
                                break;
                            case "CH":
                                CH = node2;
                                break;

                        }

                    }
                    // English falls back to Korean. With EN missing or empty, the KO text is
                    // stored as English and kept in tempENValue, so KO "A" with no EN stores "A"
                    // under both. If KO is also absent, KO.InnerText throws and the load ends.
                    if (EN != null && !string.IsNullOrEmpty(EN.InnerText)) { tempENValue = Strings_EN[node.Attributes["id"].Value] = EN.InnerText; }
                    else { Strings_EN[node.Attributes["id"].Value] = tempENValue = KO.InnerText; }

                    // Korean falls back to this entry's English result. That result is the EN
                    // text, or the KO text itself when EN was empty.
                    if (KO != null && !string.IsNullOrEmpty(KO.InnerText)) { tempKOValue = Strings_KO[node.Attributes["id"].Value] = KO.InnerText; }
                    else { Strings_KO[node.Attributes["id"].Value] = tempENValue; }
                    // Value 가 존재하지 않는 경우 예외처리
                    if (VN != null && !string.IsNullOrEmpty(VN.InnerText)) Strings_VN[node.Attributes["id"].Value] = VN.InnerText;
                    else if (string.IsNullOrWhiteSpace(tempENValue)) Strings_VN[node.Attributes["id"].Value] = tempKOValue;
                    else Strings_VN[node.Attributes["id"].Value] = tempENValue;


                    // Vietnamese (above), Japanese and Chinese share one rule. Each uses its own
                    // text if non-empty, else tempENValue, else tempKOValue when tempENValue is
                    // blank or whitespace. For example, an entry with only KO "A" stores "A" in
                    // all five maps.
                    if (JP != null && !string.IsNullOrEmpty(JP.InnerText)) Strings_JP[node.Attributes["id"].Value] = JP.InnerText;
                    else if (string.IsNullOrWhiteSpace(tempENValue)) Strings_JP[node.Attributes["id"].Value] = tempKOValue;
                    else Strings_JP[node.Attributes["id"].Value] = tempENValue;

                    if (CH != null && !string.IsNullOrEmpty(CH.InnerText)) Strings_CH[node.Attributes["id"].Value] = CH.InnerText;
                    else if (string.IsNullOrWhiteSpace(tempENValue)) Strings_CH[node.Attributes["id"].Value] = tempKOValue;
                    else Strings_CH[node.Attributes["id"].Value] = tempENValue;


                }
            }
            catch (Exception e)
            {
                // The caller still gets a StringGroupInfo, holding whatever entries were stored
                // before the failure.
                LogHelper.ExceptionLog(e, "StringHelper", filePath);
            }
        }
        /// <summary>
        /// Language codes KO, EN, VN, JP and CH are compared by exact case, while VI, JA and ZH are
        /// uppercased first. So "ko" falls through to English while "vi" reaches Vietnamese. Any
        /// code not matched also uses English.
        /// </summary>
        public string GetString(string stringID, string languageCode)
        {
            try
            {
                // A missing id throws KeyNotFoundException, and a null code throws at the first
                // ToUpper. Both are swallowed below and give an empty string.
                if (languageCode == "KO") { return Strings_KO[stringID]; }
                else if (languageCode == "EN") { return Strings_EN[stringID]; }
                else if (languageCode == "VN") { return Strings_VN[stringID]; }
                else if (languageCode.ToUpper() == "VI") { return Strings_VN[stringID]; }
                else if (languageCode == "JP") { return Strings_JP[stringID]; }
                else if (languageCode.ToUpper() == "JA") { return Strings_JP[stringID]; }
                else if (languageCode == "CH") { return Strings_CH[stringID]; }
                else if (languageCode.ToUpper() == "ZH") { return Strings_CH[stringID]; }
                else { return Strings_EN[stringID]; }
            }
            catch (Exception)
            {
            }

            // The empty string means not found. StringHelper's three-argument
            // GetStringForApplication turns it into a default or the id.
            return "";
        }
    }
}
