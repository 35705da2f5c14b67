/*
 * Renders a server-side context menu tag as a div with class bz_contextmenu. The div holds the
 * tag's own child markup, then any items added in code, then an optional grid of color swatches.
 * ProcessAsync runs first: it looks up a control with the same ID in the request's view model and
 * copies over each of its values that is set, including the Items list itself. It then captures
 * the child content and registers the object as its own output. WriteTo runs later, when that
 * output is written, and builds the markup from the merged state.
 */
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:ContextMenu", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class ContextMenu : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// Rendered child tags, such as ContextMenuItem, captured in ProcessAsync; WriteTo writes
        /// them before the Items list.
        /// </summary>
        private TagHelperContent InnerHtml;

        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }
        [HtmlAttributeName("IsColorPicker")]
        public TrueOrFalse IsColorPicker { get; set; }
        /// <summary>
        /// Items added in code; ProcessAsync replaces this with the stored control's list, so both
        /// refer to one list object.
        /// </summary>
        public ContextMenuItems Items { get; private set; } = new ContextMenuItems();

        /// <summary>
        /// Marks Visible and IsColorPicker as unset (None), so when this instance is the stored
        /// control, ProcessAsync keeps the markup's values for them instead of overriding.
        /// </summary>
        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
            this.IsColorPicker = TrueOrFalse.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // An empty tag name means no wrapper element is emitted, only the content set below.
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            // Only tags with a non-empty ID take part in the merge, and a stored value wins only
            // when set. For example, markup CssClass "a" with a stored CssClass of null still
            // renders class "bz_contextmenu a".
            if (!string.IsNullOrEmpty(this.ID) && viewModel.AllOfControls.ContainsKey(this.ID))
            {
                ContextMenu _control = (ContextMenu)viewModel.AllOfControls[this.ID];

                if (_control.Visible != Visibility.None)
                {
                    this.Visible = _control.Visible;
                }

                if (_control.CssClass != null)
                {
                    this.CssClass = _control.CssClass;
                }

                if (_control.IsColorPicker != TrueOrFalse.None)
                {
                    this.IsColorPicker = _control.IsColorPicker;
                }

                this.Items = _control.Items;
            }

            // Waits for the child content so that child tags run their ProcessAsync now; the
            // result is written inside the menu div later by WriteTo.
            this.InnerHtml = output.GetChildContentAsync().Result;
            // The tag writes nothing by itself; using this object as content defers all markup to
            // WriteTo.
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Hidden suppresses all output; Visible and None both render.
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            // The id is written only for a non-empty ID, and CssClass is appended after a space;
            // ID "m1" with CssClass "x" gives <div id="m1" class="bz_contextmenu x">.
            writer.Write(string.Format("<div{0} class=\"bz_contextmenu{1}\">",
            ((string.IsNullOrEmpty(this.ID)) ? "" : string.Format(" id=\"{0}\"", this.ID)),
            ((string.IsNullOrEmpty(this.CssClass)) ? "" : " " + this.CssClass)
            ));

            if (this.InnerHtml != null)
            {
                writer.Write(this.InnerHtml.GetContent(encoder));
            }

            for (int i = 0; i < this.Items.Count; i++)
            {
                this.Items[i].WriteTo(writer, encoder);
            }

            // The swatch grid is three rows of five li elements, with the first row marked
            // firstline and the fifth of each row marked last. The bz_colorSep separator appears
            // only when items precede the grid; with no items the list gets topPadding instead.
            if (this.IsColorPicker == TrueOrFalse.True)
            {
                if (this.Items.Count > 0)
                {
                    writer.Write("<div class=\"bz_colorSep\"></div>");
                    writer.Write("<div class=\"bz_colorPicker\"><ul>");
                }
                else
                {
                    writer.Write("<div class=\"bz_colorPicker\"><ul class=\"topPadding\">");
                }

                writer.Write("<li class=\"firstline\" style=\"background-color:#3f7de3;\" />");
                writer.Write("<li class=\"firstline\" style=\"background-color:#3fc6e3;\" />");
                writer.Write("<li class=\"firstline\" style=\"background-color:#3cd88b;\" />");
                writer.Write("<li class=\"firstline\" style=\"background-color:#8bd13a;\" />");
                writer.Write("<li class=\"firstline last\" style=\"background-color:#e3bb3f;\" />");

                writer.Write("<li style=\"background-color:#e3663f;\" />");
                writer.Write("<li style=\"background-color:#e33f4e;\" />");
                writer.Write("<li style=\"background-color:#e33fb5;\" />");
                writer.Write("<li style=\"background-color:#993fe3;\" />");
                writer.Write("<li class=\"last\" style=\"background-color:#2e39cf;\" />");

                writer.Write("<li style=\"background-color:#e81919;\" />");
                writer.Write("<li style=\"background-color:#a06d2c;\" />");
                writer.Write("<li style=\"background-color:#4b9423;\" />");
                writer.Write("<li style=\"background-color:#868686;\" />");
                writer.Write("<li class=\"last\" style=\"background-color:#3e3e3e;\" />");
                writer.Write("</ul></div>");
            }

            writer.Write("</div>");
        }
    }
}
