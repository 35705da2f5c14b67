using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Mvc.HtmlControls;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    /// <summary>
    /// Placeholder row wrapped in its own &lt;tbody&gt;, shown only when the body row reported no
    /// data.
    /// </summary>
    [HtmlTargetElement("NordeLor:TableEmptyRow", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:Table")]
    public class TableEmptyRow : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        TagHelperContent InnerHtml;

        [HtmlAttributeName("ID")]
        public string ID { get; set; }


        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            var vmodel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrWhiteSpace(ID) && vmodel.AllOfControls.ContainsKey(ID))
            {
                var control = (TableEmptyRow)vmodel.AllOfControls[ID];

                if (control.Visible != Visibility.None)
                {
                    this.Visible = control.Visible;
                }

                if (control.CssClass != null)
                {
                    this.CssClass = control.CssClass;
                }
            }

            this.InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            // Renders when the empty flag is missing or true. TableBodyRow must be written first
            // to set it; if the row comes first, the flag is absent and the placeholder always
            // shows.
            if (ViewContext.ViewData.ContainsKey(TableBodyRow.ViewContextKey_IsEmptyDataSource) && !Convert.ToBoolean(ViewContext.ViewData[TableBodyRow.ViewContextKey_IsEmptyDataSource]))
            {
              return;
            }
            

            // Child cells are written between these tags with no escaping of the surrounding
            // markup.
            writer.Write("<tbody><tr>");

            if (this.InnerHtml != null)
            {
                writer.Write(this.InnerHtml.GetContent(encoder));
            }

            writer.Write("</tr></tbody>");
        }
    }
}
