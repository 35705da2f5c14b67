/*
 * Renders an asp:Panel as a div whose content comes from three sources in a fixed order: the
 * markup's child content, the controls in Controls, then the InnerHtml string. ProcessAsync parses
 * the inline style attribute into Style, then overlays state from the same-ID Panel in the
 * request's view model, taking over its Attributes, Controls and script dictionary by reference.
 * WriteTo emits the collected scripts ahead of the div, then the div's attributes and content,
 * handing its own ViewContext to each child control before that control writes.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
    [HtmlTargetElement("asp:Panel", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class Panel : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("style")]
        public string _Style { get; set; }

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();

        public string InnerHtml { get; set; }

        public HtmlControls.HtmlControls Controls { get; private set; }

        /// <summary>
        /// Only the values are written, verbatim and before the opening div, in dictionary
        /// enumeration order.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> ListOfScripts { get; private set; } = new System.Collections.Generic.Dictionary<string, string>();

        private TagHelperContent _InnerHtml;

        public IHtmlContent Parent { get; set; }

        public Panel()
        {
            this.Controls = new HtmlControls.HtmlControls(this);
        }

        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        /// <summary>
        /// 하위 Controls에 ViewContext를 재할당해준다
        /// </summary>
        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(tagName: "", tagMode: TagMode.SelfClosing);

            var viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            // Splits the style text on ';' and then on the first ':' only. Example:
            // "color:red;background:url(a:b)" gives color → red and background → url(a:b). A part
            // with no colon is dropped, and whitespace is not trimmed, so " width" keeps its
            // leading space.
            if (context.AllAttributes.ContainsName("style"))
            {
                var style = context.AllAttributes["style"].Value.ToString();
                char[] colon = { ':' };
                foreach (string textStyle in style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] splitStyle = textStyle.Split(colon, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (splitStyle.Length >= 2) Style[splitStyle[0]] = splitStyle[1];
                }
            }

            if (!string.IsNullOrWhiteSpace(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                var control = (Panel)viewModel.AllOfControls[ID];
                if (control.Visible != Visibility.None) this.Visible = control.Visible;
                if (control.CssClass != null) this.CssClass = control.CssClass;
                if (control.InnerHtml != null) this.InnerHtml = control.InnerHtml;
                // Attributes, Controls and ListOfScripts are taken by reference, so anything the
                // controller added to them renders here. Style instead goes through Combine on
                // this instance's Style, which already holds the parsed inline entries.
                this.Attributes = control.Attributes;
                this.Style.Combine(control.Style);
                this.Controls = control.Controls;
                this.ListOfScripts = control.ListOfScripts;
            }

            // Child content is captured now and written first inside the div by WriteTo.
            _InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) return;

            foreach (var script in ListOfScripts.Values)
            {
                writer.Write(script);
            }

            writer.Write("<div id=\"{0}\"", encoder.Encode(this.ID ?? string.Empty));
            Style.WriteTo(writer, encoder);
            Attributes.WriteTo(writer, encoder);

            if (!string.IsNullOrEmpty(this.CssClass)) writer.Write(" class=\"{0}\"", encoder.Encode(this.CssClass));

            writer.Write(">");

            if (_InnerHtml != null)
            {
                writer.Write(_InnerHtml.GetContent(encoder));
            }

            foreach (IHtmlContent control in Controls)
            {
                // Controls built outside the view get no [ViewContext] injection, so a public
                // ViewContext property, when one exists, is set by reflection before the control
                // writes.
                var prop = control.GetType().GetProperty("ViewContext");
                if (prop != null)
                {
                    prop.SetValue(control, this.ViewContext);
                }
                control.WriteTo(writer, encoder);
            }

            // InnerHtml is written raw, after all child controls.
            if (InnerHtml != null)
            {
                writer.Write(InnerHtml);
            }

            writer.Write("</div>");
        }
    }
}
