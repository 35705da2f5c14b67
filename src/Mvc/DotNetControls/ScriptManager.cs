/*
 * Keeps per-request async postback and history state, and provides static helpers that emit script
 * tags. AddHistoryPoint stores a NameValueCollection; GetHistoryToString turns it into JSON and
 * then Base64. CallOnNavigate reverses this from HistoryData and raises OnNavigate. Script helpers
 * store tags in an UpdatePanel's or Panel's ListOfScripts, keyed by name, to be written with that
 * panel. For a CCController subclass, they write the tag directly to the response body.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
    public class ScriptManager
    {
        /// <summary>
        /// Starts empty, so GetHistoryToString works before any history point is added.
        /// </summary>
        private NameValueCollection HistoryCollection = new NameValueCollection();

        public bool EnableHistory { get; set; } = false;

        public string AsyncPostBackSourceElementID { get; set; } = "";

        public string AsyncPostBackErrorMessage { get; set; } = "";

        public bool IsInAsyncPostBack { get; set; } = false;

        public bool IsNavigating { get; set; } = false;

        public bool IsAddHistoryPoint { get; set; } = false;

        public bool HasException { get; set; } = false;

        public string HistoryData { get; set; } = "";

        public void AddHistoryPoint(NameValueCollection state)
        {
            // A null state is ignored, which keeps the earlier collection and flag.
            if (state != null)
            {
                this.IsAddHistoryPoint = true;
                // The collection is kept by reference, so later changes to it show in
                // GetHistoryToString.
                this.HistoryCollection = state;
            }
        }

        public string GetHistoryToString()
        {
            // The NameValueCollection indexer joins repeated values with commas; key "a" added
            // with "1" and "2" becomes "1,2".
            Dictionary<string, string> dict = this.HistoryCollection.AllKeys.ToDictionary(k => k, k => this.HistoryCollection[k]);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(dict)));
        }

        public delegate void NavigateEventHandler(object sender, HistoryEventArgs e);

        public event NavigateEventHandler OnNavigate;

        public delegate void AsyncPostBackErrorEventHandler(object sender, AsyncPostBackErrorEventArgs e);

        public event AsyncPostBackErrorEventHandler OnAsyncPostBackError;

        public void CallOnNavigate(CCController controller)
        {
            // HistoryData must be valid Base64 of UTF-8 JSON mapping strings to strings; invalid
            // Base64 throws FormatException, and JSON null gives an empty collection.
            Dictionary<string, string> dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.UTF8.GetString(Convert.FromBase64String(this.HistoryData)));
            NameValueCollection nvc = new NameValueCollection();
            if (dict != null)
            {
                foreach (var d in dict)
                {
                    nvc.Add(d.Key, d.Value);
                }
            }
            // OnNavigate is invoked without a null check, so a handler must be attached before
            // this is called.
            OnNavigate(controller, new HistoryEventArgs(nvc));
        }

        public void CallOnAsyncPostBackError(CCController controller, Exception e)
        {
            // HasException is set even when no handler is attached.
            this.HasException = true;
            OnAsyncPostBackError?.Invoke(controller, new AsyncPostBackErrorEventArgs(e));
        }

        public static void RegisterClientScriptBlock(object control, Type type, string key, string script, bool addScriptTags)
        {
            // The type is compared exactly, so a subclass of UpdatePanel or Panel skips these
            // branches. When addScriptTags is false nothing is stored; a duplicate key makes Add
            // throw.
            if (type == typeof(UpdatePanel))
            {
                UpdatePanel up = (UpdatePanel)control;
                if (addScriptTags)
                {
                    up.ListOfScripts.Add(key, $"<script type=\"text/javascript\">{script}</script>");
                }
                return;
            }
            else if (type == typeof(Panel))
            {
                Panel up = (Panel)control;
                if (addScriptTags)
                {
                    up.ListOfScripts.Add(key, $"<script type=\"text/javascript\">{script}</script>");
                }
                return;
            }

            // IsSubclassOf excludes CCController itself and matches only derived types; any other
            // type is ignored.
            if (type.GetTypeInfo().IsSubclassOf(typeof(CCController)))
            {
                // The script is written as UTF-8 and the response stream stays open.
                var bytes = Encoding.UTF8.GetBytes($"<script type=\"text/javascript\">{script}</script>");
                ((CCController)control).Response.Body.WriteAsync(bytes, 0, bytes.Length).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Stores a src-only script tag; unlike blocks, there is no Panel branch and no
        /// addScriptTags switch.
        /// </summary>
        public static void RegisterClientScriptInclude(object control, Type type, string key, string url)
        {
            if (type == typeof(UpdatePanel))
            {
                UpdatePanel up = (UpdatePanel)control;

                up.ListOfScripts.Add(key, $"<script type=\"text/javascript\" src=\"{url}\"></script>");

                return;
            }

            if (type.GetTypeInfo().IsSubclassOf(typeof(CCController)))
            {
                var bytes = Encoding.UTF8.GetBytes($"<script type=\"text/javascript\" src=\"{url}\"></script>");
                ((CCController)control).Response.Body.WriteAsync(bytes, 0, bytes.Length).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Delegates unchanged, so startup scripts go to the same place as script blocks.
        /// </summary>
        public static void RegisterStartupScript(object control, Type type, string key, string script, bool addScriptTags)
        {
            RegisterClientScriptBlock(control, type, key, script, addScriptTags);
        }
    }
}
