/*
 * Renders a window frame around the tag's child content: a header with the title and a
 * close-button div, a content area and a footer. ProcessAsync copies non-default values from a
 * control registered in the view model under the same ID, captures the child content, and replaces
 * the tag with this object. WriteTo writes the frame with the captured content inside the content
 * div.
 */
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Center;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Mvc.HtmlControls;
using Dapper;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
	[HtmlTargetElement("NordeLor:Window", Attributes = "[runat='server']", TagStructure = TagStructure.NormalOrSelfClosing)]
	public class Window : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
		/// <summary>
		/// Rendered child tags, written into the content div.
		/// </summary>
		private TagHelperContent InnerHtml;

		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("CssClass")]
		public string CssClass { get; set; }

		[HtmlAttributeName("Title")]
		public string Title { get; set; }

		[HtmlAttributeName("IsContextMenu")]
		public TrueOrFalse IsContextMenu { get; set; } = TrueOrFalse.False;

		/// <summary>
		/// Sets the enum properties to None so the merge skips them unless they are set again.
		/// </summary>
		public void ResetHtmlContent()
		{
			Visible = Visibility.None;
			IsContextMenu = TrueOrFalse.None;
		}

		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			output.Reinitialize("", TagMode.SelfClosing);

			CCControllerViewModel _ViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
			// Values are merged only when ID is non-empty and registered.
			if (string.IsNullOrEmpty(this.ID) == false && _ViewModel.AllOfControls.ContainsKey(this.ID))
			{
				Window _Control = (Window)_ViewModel.AllOfControls[this.ID];

				if (_Control.Visible is not Visibility.None)
					Visible = _Control.Visible;
				if (_Control.CssClass is not null)
					CssClass = _Control.CssClass;
				if (_Control.Title is not null)
					Title = _Control.Title;
				if (_Control.IsContextMenu is not TrueOrFalse.None)
					IsContextMenu = _Control.IsContextMenu;
			}

			// Blocks until the child tags have rendered.
			InnerHtml = output.GetChildContentAsync().Result;

			output.Content.SetHtmlContent(this);
			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			// Hidden writes nothing, including the child content.
			if (Visible is Visibility.Hidden)
				return;

			// The id attribute is written only for a non-empty ID. When IsContextMenu is True,
			// bz_contextpopup is added to the bz_window class.
			writer.Write($"<div{((string.IsNullOrEmpty(ID) ? "" : $" id=\"{ID}\""))} class=\"bz_window{(IsContextMenu.Equals(TrueOrFalse.True) ? " bz_contextpopup" : "")}\">" +
				"<div class=\"header\"><div class=\"left\"></div><div class=\"center\"><span>" + Title + "</span><div class=\"btn_close\"></div></div><div class=\"right\"></div></div>" +
				"<div class=\"content\">");
			if (InnerHtml is not null)
			{
				writer.Write(InnerHtml.GetContent(encoder));
			}
			writer.Write("</div>" +
				"<div class=\"footer\"><div class=\"left\"></div><div class=\"center\"></div><div class=\"right\"></div></div>" +
				"</div>");
		}
	}
}
