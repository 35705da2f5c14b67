/*
 * Emits a jQuery script that binds a click on the element with the given ControlID to a
 * client-side update-panel call carrying the panel ID and the current request path and query. It
 * renders only when both attributes are set, an UpdatePanel is in the context items under the
 * panel key, and the event name is Click. In that case it also records itself in the context items
 * and on that panel.
 */
using WelmeVex.Platform.Common;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
	[HtmlTargetElement("asp:AsyncPostBackTrigger", ParentTag = "Triggers", TagStructure = TagStructure.WithoutEndTag)]
	public class AsyncPostBackTrigger : TagHelper
	{
		/// <summary>
		/// Placeholders: {0} element ID, {1} jQuery event method, {2} encoded path and query, {3}
		/// panel ID, {4} ControlID; doubled braces are literal braces. unbind() drops earlier
		/// handlers, and returning false stops the browser's default action.
		/// </summary>
		private const string JavaScriptContent = "$(function () {{$(\"#{0}\").unbind().{1}(function () {{window.Sys._welmevex_platform_update_panel_trigger(\"{3}\", \"{4}\", \"{2}\");return false;}});}});";
		[HtmlAttributeName("ControlID")]
		public string ControlID { get; set; }

		[HtmlAttributeName("EventName")]
		public string EventName { get; set; }

		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			output.Reinitialize("", TagMode.SelfClosing);

			if (ControlID == null || EventName == null)
				return base.ProcessAsync(context, output);

			if (context.Items.ContainsKey("_welmevex_platform_update_panel_") == false)
				return base.ProcessAsync(context, output);

			// Case-sensitive: only "Click" maps to jQuery's click; "click" or any other name
			// clears EventName, so no script is written.
			if (EventName == "Click")
				EventName = "click";
			else
				EventName = "";

			if (EventName == "")
				return base.ProcessAsync(context, output);

			TagHelperContent content = output.Content;
			UpdatePanel panel = (UpdatePanel)context.Items["_welmevex_platform_update_panel_"];

			content.AppendHtml("<script type=\"text/javascript\">");
			// The path and query are JavaScript-encoded because they are placed inside a string
			// literal in the script.
			content.AppendHtml(String.Format(JavaScriptContent, ControlID, EventName, JavaScriptEncoder.Default.Encode(HttpContextHelper.HttpContext.Request.Path + HttpContextHelper.HttpContext.Request.QueryString.Value), panel.ID, ControlID));
			content.AppendHtml("</script>");

			context.Items.Add("_welmevex_platform_update_panel_trigger", this);
			panel.AsyncPostBackTrigger = this;

			return base.ProcessAsync(context, output);
		}
	}
}
