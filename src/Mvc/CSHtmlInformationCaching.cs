/*
 * Process-wide cache of CSHtmlInformation keyed by view path, held in one static dictionary shared
 * by all threads. Both reads and writes lock that dictionary, so they can run concurrently. A path
 * that was never set yields null rather than an exception. Setting a path that already exists
 * replaces its entry.
 */
using System.Collections.Generic;

namespace WelmeVex.Platform.Mvc
{   
    public class CSHtmlInformationCaching
    {
        private static Dictionary<string, CSHtmlInformation> mDicOfCSHtmlInformations = new Dictionary<string, CSHtmlInformation>();

        public static CSHtmlInformation GetCSHtmlInformation(string viewPath)
        {
            lock (mDicOfCSHtmlInformations)
            {
                if (!mDicOfCSHtmlInformations.ContainsKey(viewPath))
                {
                    return null;
                }
                return mDicOfCSHtmlInformations[viewPath];
            }
        }

        public static void SetCSHtmlInformation(string viewPath, CSHtmlInformation information)
        {
            lock (mDicOfCSHtmlInformations)
            {
                mDicOfCSHtmlInformations[viewPath] = information;
            }
        }
    }
}
