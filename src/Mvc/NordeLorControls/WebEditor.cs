/*
 * Renders a rich-text editor placeholder: a hidden textarea with the HTML-encoded content.
 * Depending on the editor type, it adds either hidden size inputs and a container div, or script
 * tags that load an editor script and set an image upload URL. ProcessAsync stores the user info
 * helper from the view model, copies non-null values from a control registered under the same ID,
 * and leaves output to WriteTo. In WriteTo, a configuration value read through ConfigurationBiz
 * can force the XTagFreeWebEditor type regardless of the EditorType attribute.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Mvc.HtmlControls;
using Dapper;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
	[HtmlTargetElement("NordeLor:WebEditor", Attributes = "[runat='server']", TagStructure = TagStructure.NormalOrSelfClosing)]
	public class WebEditor : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("Width")]
		public string Width { get; set; }

		[HtmlAttributeName("Height")]
		public string Height { get; set; }

		[HtmlAttributeName("Content")]
		public string Content { get; set; }

		[HtmlAttributeName("ImageUploadHandlerUrl")]
		public string ImageUploadHandlerUrl { get; set; }

		[HtmlAttributeName("EditorType")]
		public string EditorType { get; set; }

		/// <summary>
		/// Set in ProcessAsync and used by WriteTo to build ConfigurationBiz, so ProcessAsync must
		/// run before WriteTo.
		/// </summary>
		private UserInfoHelper mUserInfoHelper;

		/// <summary>
		/// Only Visible has an unset marker; null strings are already skipped by the merge.
		/// </summary>
		public void ResetHtmlContent()
		{
			Visible = Visibility.None;
		}

		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			output.Reinitialize("", TagMode.SelfClosing);

			CCControllerViewModel _ViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
			mUserInfoHelper = _ViewModel.UserInfoHelper;

			if (string.IsNullOrEmpty(this.ID) == false && _ViewModel.AllOfControls.ContainsKey(this.ID))
			{
				WebEditor _Control = (WebEditor)_ViewModel.AllOfControls[this.ID];

				if (_Control.Visible is not Visibility.None)
					Visible = _Control.Visible;
				if (_Control.Width is not null)
					Width = _Control.Width;
				if (_Control.Height is not null)
					Height = _Control.Height;
				if (_Control.Content is not null)
					Content = _Control.Content;
				if (_Control.ImageUploadHandlerUrl is not null)
					ImageUploadHandlerUrl = _Control.ImageUploadHandlerUrl;
				if (_Control.EditorType is not null)
					EditorType = _Control.EditorType;
			}

			output.Content.SetHtmlContent(this);
			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			if (Visible is Visibility.Hidden)
				return;

			var ConfigBiz = new ConfigurationBiz(mUserInfoHelper);
			// The configuration value overrides the attribute. Otherwise EditorType decides which
			// markup is written.
			if (ConfigBiz.USE_EDITORTYPE == "XTagFreeWebEditor")
			{
				EditorType = "XTagFreeWebEditor";
			}

			if (EditorType == "XTagFreeWebEditor")
			{
				StringBuilder sb = new StringBuilder();
				// This textarea also gets a name equal to ID, unlike the textarea in the other
				// branch.
				sb.AppendFormat("<textarea id=\"{0}\" name=\"{0}\" rows=\"0\" cols=\"0\" style=\"display:none;\">", ID);
				sb.Append(encoder.Encode(Content ?? ""));
				sb.Append("</textarea>");
				// Sizes go into hidden inputs named hWidth and hHeight, with null written as an
				// empty value.
				sb.AppendFormat(@"<INPUT id='hWidth' type='hidden' name='hWidth' value='{0}'>", Width == null ? "" : Width);
				sb.AppendFormat(@"<INPUT id='hHeight' type='hidden' name='hHeight' value='{0}'>", Height == null ? "" : Height);
				sb.AppendFormat(@"<DIV id='{0}'></DIV>", "XTagFreeEditorContent");
				writer.Write(sb.ToString());
			}
			else
			{
				StringBuilder sb = new StringBuilder();

				// Width and height become inline style rules, each added only when non-blank.
				sb.AppendFormat("<textarea id=\"{0}\" rows=\"0\" cols=\"0\" style=\"display:none;", ID);
				if (string.IsNullOrWhiteSpace(Width) == false)
				{
					sb.AppendFormat("width:{0};", Width);
				}
				if (string.IsNullOrWhiteSpace(Height) == false)
				{
					sb.AppendFormat("height:{0};", Height);
				}
				sb.Append("\">");
				sb.Append(encoder.Encode(Content ?? ""));
				sb.Append("</textarea>");

				writer.Write(sb.ToString());

                // The doubled braces are format escapes, producing "window._bz_webeditor_options_
                // = {};" before the URL assignment.
                string strScriptContent = string.Format("window._bz_webeditor_options_ = {{}};window._bz_webeditor_options_.imageUploadHandlerUrl = '{0}';", ImageUploadHandlerUrl);

                // One script object is written twice: first with src as an external script, then
                // with src removed and InnerHtml set as an inline script.
                HtmlScript _Script = new HtmlScript();
				_Script.Attributes["type"] = "text/javascript";
				_Script.Attributes["src"] = "/SE2.8.2.O12056/js/HuskyEZCreator.js?1";
				_Script.WriteTo(writer, encoder);

				_Script.Attributes.Remove("src");
				_Script.InnerHtml = strScriptContent;
				_Script.WriteTo(writer, encoder);
			}
		}
	}
}
