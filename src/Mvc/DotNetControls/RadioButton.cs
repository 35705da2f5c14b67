/*
 * Renders an asp:RadioButton as a radio input followed by its label. ProcessAsync drops the
 * element's tag and overlays Visible, CssClass, Text, GroupName and Checked from the same-ID
 * RadioButton in the request's view model. It then sets itself as the output content so that
 * WriteTo writes the markup.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
    [HtmlTargetElement("asp:RadioButton", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class RadioButton : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("Checked")]
        public CheckedState Checked { get; set; } = CheckedState.Unchecked;

        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        [HtmlAttributeName("GroupName")]
        public string GroupName { get; set; }

        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
            // Checked also becomes None, the unset marker the merge skips, so a reset instance
            // leaves the markup's checked state alone.
            this.Checked = CheckedState.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(tagName: "", tagMode: TagMode.SelfClosing);

            var viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrWhiteSpace(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                var control = (RadioButton)viewModel.AllOfControls[ID];
                if (control.Visible != Visibility.None) this.Visible = control.Visible;
                if (control.CssClass != null) this.CssClass = control.CssClass;
                if (control.Text != null) this.Text = control.Text;
                if (control.GroupName != null) this.GroupName = control.GroupName;
                // Only Checked or Unchecked are copied; None keeps this instance's value.
                if (control.Checked != CheckedState.None) this.Checked = control.Checked;
            }

            output.Content.SetHtmlContent(this);
            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) return;

            // The name attribute groups radios; with no GroupName the ID is used, which makes the
            // button a group of its own. Example: ID "a", GroupName "g", Checked gives an input
            // with id a, name g, value a and checked="checked", then a label for a and a trailing
            // space.
            string groupName = this.GroupName == null ? this.ID : this.GroupName;
            string id = encoder.Encode(this.ID ?? string.Empty);

            // The submitted value is the encoded ID, not the Text.
            writer.Write("<input id=\"{0}\" type=\"radio\" name=\"{1}\" value=\"{0}\"{2} />", id, encoder.Encode(groupName ?? string.Empty), this.Checked == CheckedState.Checked ? " checked=\"checked\"" : "");
            writer.Write("<label for=\"{0}\">{1}</label> ", id, encoder.Encode(this.Text ?? string.Empty));
        }
    }
}
