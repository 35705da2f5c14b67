/*
 * Renders a detail title: an image followed by a text span, inside a div with the fixed id
 * bz_detailtitle. ProcessAsync merges Visible, Text, ImageUrl, Type and Size from the stored
 * control with the same ID in the request's view model, each only when set. It then defers output
 * to WriteTo. Type selects the layout, and Size only adds a big class.
 */
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:DetailTitle", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class DetailTitle : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        /// <summary>
        /// Layout selector, compared as a string. "0" renders the image at its own size and "1"
        /// fixes it at 45 by 45 pixels; any other value renders nothing.
        /// </summary>
        [HtmlAttributeName("Type")]
        public string Type { get; set; } = "0";
        [HtmlAttributeName("Text")]
        public string Text { get; set; }
        [HtmlAttributeName("ImageUrl")]
        public string ImageUrl { get; set; }
        [HtmlAttributeName("Size")]
        public ControlSize Size { get; set; } = ControlSize.Medium;

        /// <summary>
        /// Marks Visible, Size and Type as unset (None or null), so when this instance is the
        /// stored control, it overrides only the values assigned to it later.
        /// </summary>
        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
            this.Size = ControlSize.None;
            this.Type = null;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            if (!string.IsNullOrEmpty(this.ID) && viewModel.AllOfControls.ContainsKey(this.ID))
            {
                DetailTitle _control = (DetailTitle)viewModel.AllOfControls[this.ID];

                if (_control.Visible != Visibility.None)
                {
                    this.Visible = _control.Visible;
                }

                if (_control.Text != null)
                {
                    this.Text = _control.Text;
                }

                if (_control.ImageUrl != null)
                {
                    this.ImageUrl = _control.ImageUrl;
                }

                if (_control.Type != null)
                {
                    this.Type = _control.Type;
                }

                if (_control.Size != ControlSize.None)
                {
                    this.Size = _control.Size;
                }
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Hidden writes nothing. Both branches encode ImageUrl and Text and write an empty
            // string for null.
            if (this.Visible == Visibility.Hidden) return;
          
			// With Size Big the div gains class big; Type "0", Size Big and Text "A" give <div
			// id="bz_detailtitle" class="big"><img src="..." /><span>A</span></div>.
			if (this.Type == "0")
			{
				writer.Write(string.Format("<div id=\"bz_detailtitle\"{0}><img src=\"{1}\" /><span>{2}</span></div>",
				(this.Size == ControlSize.Big) ? " class=\"big\"" : "",
				encoder.Encode(this.ImageUrl ?? ""),
				encoder.Encode(this.Text ?? "")
				));
			}

			else if (this.Type == "1")
			{
				writer.Write(string.Format("<div id=\"bz_detailtitle\"{0}><img src=\"{1}\" width='45px' height='45px' /><span>{2}</span></div>",
				(this.Size == ControlSize.Big) ? " class=\"big\"" : "",
				encoder.Encode(this.ImageUrl ?? ""),
				encoder.Encode(this.Text ?? "")
				));
			}
		}
    }
}
