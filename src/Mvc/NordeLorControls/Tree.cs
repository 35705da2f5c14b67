/*
 * Renders a tree as a div with the bz_tree class, containing any captured child content followed
 * by the markup of each root node. ProcessAsync merges Visible and CssClass from a control
 * registered under the same ID in the request's view model. It takes that instance's RootNodes
 * outright, so the nodes built on the registered instance are the ones rendered.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using SixLabors.ImageSharp;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:Tree", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class Tree : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        private TagHelperContent InnerHtml;

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public HtmlControls.Visibility Visible { get; set; } = HtmlControls.Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        /// <summary>
        /// Replaced by the registered instance's collection in ProcessAsync; otherwise it stays the
        /// collection created here.
        /// </summary>
        public TreeNodes RootNodes { get; private set; } = new TreeNodes(new TreeNode());

        public void ResetHtmlContent()
        {
            Visible = HtmlControls.Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            var controlDic = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            // The lookup runs only for a non-empty ID, and the entry must be a Tree or the cast
            // throws.
            if (!string.IsNullOrEmpty(ID) && controlDic.AllOfControls.ContainsKey(ID))
            {
                var c = (Tree)controlDic.AllOfControls[ID];

                if (c.Visible != HtmlControls.Visibility.None) Visible = c.Visible;
                if (c.CssClass != null) CssClass = c.CssClass;

                // Taken unconditionally, unlike Visible and CssClass.
                RootNodes = c.RootNodes;
            }

            // Blocks until the children render, so InnerHtml is set before WriteTo runs.
            InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == HtmlControls.Visibility.Hidden) return;

            writer.Write(string.Format("<div{0} class=\"bz_tree{1}\">",
                !string.IsNullOrEmpty(ID) ? string.Format(" id=\"{0}\"", ID) : "",
                string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass));

            // Child content is written before the nodes, so markup inside the tag appears above
            // them.
            if (InnerHtml != null) writer.Write(InnerHtml.GetContent(encoder));

            // Each root node renders itself with the same writer and encoder.
            foreach (TreeNode rootNode in RootNodes) rootNode.WriteTo(writer, encoder);

            writer.Write("</div>");
        }
    }
}
