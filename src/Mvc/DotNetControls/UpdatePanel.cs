/*
 * Renders asp:UpdatePanel as a div containing its child markup, controls added in code, and
 * registered scripts. ProcessAsync first merges state from the instance stored under the same ID
 * in the view model, then publishes itself in context.Items so nested tags can reach the panel. It
 * then renders the children and picks up any AsyncPostBackTrigger they recorded. WriteTo writes
 * these parts in order, and Update sets CanUpdatingPanel.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
	[HtmlTargetElement("asp:UpdatePanel", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class UpdatePanel : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		private TagHelperContent InnerHtml;

		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

		public List<IHtmlContent> Controls { get; private set; } = new List<IHtmlContent>();

		public Dictionary<string, string> ListOfScripts { get; private set; } = new Dictionary<string, string>();

		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("CssClass")]
		public string CssClass { get; set; }

		public AsyncPostBackTrigger AsyncPostBackTrigger { get; internal set; }

		public void ResetHtmlContent()
		{
			this.Visible = Visibility.None;
		}

		[ViewContext]
		public ViewContext ViewContext { get; set; }

		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			output.Reinitialize("", TagMode.SelfClosing);

			CCControllerViewModel ccvm = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

			if (!string.IsNullOrWhiteSpace(this.ID) && ccvm.AllOfControls.ContainsKey(this.ID))
			{
				UpdatePanel otherUpdatePanel = (UpdatePanel)ccvm.AllOfControls[this.ID];

				if (otherUpdatePanel.Visible != Visibility.None)
				{
					this.Visible = otherUpdatePanel.Visible;
				}

				if (otherUpdatePanel.CssClass != null)
				{
					this.CssClass = otherUpdatePanel.CssClass;
				}

				this.Attributes = otherUpdatePanel.Attributes;
				// Controls and ListOfScripts are shared with the stored instance, so scripts
				// registered for it through ScriptManager render here.
				this.Controls = otherUpdatePanel.Controls;
				this.ListOfScripts = otherUpdatePanel.ListOfScripts;
			}

            // Must be set before the children run, because nested tag helpers receive their own
            // copy of the items when they execute.
            context.Items["_welmevex_platform_update_panel_"] = this;

            this.InnerHtml = output.GetChildContentAsync().Result;
			// Read after the children have rendered; a trigger nested in Triggers writes only to
			// its own copy of the context items, so it also sets itself on the panel.
			if (context.Items.ContainsKey("_welmevex_platform_update_panel_trigger"))
			{
				this.AsyncPostBackTrigger = (AsyncPostBackTrigger)context.Items["_welmevex_platform_update_panel_trigger"];
			}

			output.Content.SetHtmlContent(this);

			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			if (this.Visible == Visibility.Hidden)
			{
				return;
			}

			writer.Write("<div id=\"{0}\"", this.ID);
			this.Attributes.WriteTo(writer, encoder);
			if (!string.IsNullOrEmpty(this.CssClass))
			{
				writer.Write(" class=\"{0}\"", this.CssClass);
			}
			writer.Write(">");

			if (this.InnerHtml != null)
			{
				writer.Write(this.InnerHtml.GetContent(encoder));
			}

			foreach (IHtmlContent content in this.Controls)
			{
				// Controls with a ViewContext property are given this panel's ViewContext by
				// reflection before they write; others render unchanged.
				PropertyInfo piViewContext = content.GetType().GetProperty("ViewContext");
				if ((object)piViewContext != null)
				{
					piViewContext.SetValue(content, this.ViewContext);
				}
				content.WriteTo(writer, encoder);
			}

			// Registered scripts go after all content, just before the closing div.
			foreach (var item in this.ListOfScripts.Values)
			{
				writer.Write(item);
			}

			writer.Write("</div>");
		}

		/// <summary>
		/// Starts false, and only the Update overloads change it.
		/// </summary>
		public bool CanUpdatingPanel { get;  set; } = false;

		/// <summary>
		/// Same as Update(true).
		/// </summary>
		public void Update()
		{
			this.CanUpdatingPanel = true;
		}

		public void Update(bool canUpdatingPanel)
		{
			this.CanUpdatingPanel = canUpdatingPanel;
		}
	}
}
