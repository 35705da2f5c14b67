/*
 * Renders a navigation area made of a container div, buttons and a bottom panel. Each is a tag
 * helper that replaces its tag with itself and writes its markup in WriteTo. Navigation,
 * NavigationBottomPanel and NavigationButton each fetch the request's CCControllerViewModel. When
 * their ID matches a registered control, they take that control's set values, so controller code
 * can change visibility, CSS, text, counts and images. Navigation keeps the view model for
 * WriteTo, where configuration flags built from its UserInfoHelper choose the container's CSS
 * class. Navigation and the bottom panel write captured child markup inside their divs; buttons
 * read no child content.
 */
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Newtonsoft.Json;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:Navigation", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class Navigation : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// Stored in ProcessAsync because WriteTo builds ConfigurationBiz from its UserInfoHelper,
        /// so ProcessAsync must run before WriteTo.
        /// </summary>
        private CCControllerViewModel ViewModel;

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        private TagHelperContent InnerHtml;

        public NavigationItems Items { get; private set; } = new NavigationItems();

        public void ResetHtmlContent() { Visible = Visibility.None; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            // 생성된 컨트롤 가져옴 : 탭헬퍼 생성되는 시점의 뷰 컨텍스트 아이템컬렉션에는 만들어둔 컨트롤이 없음
            ViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items[CCControllerViewModel.ViewContextKey];
            // Visible is taken only when it isn't Empty. Items is replaced by the control's list
            // reference.
            if (!string.IsNullOrEmpty(this.ID) && ViewModel.AllOfControls.ContainsKey(this.ID))
            {
                var control = (Navigation)ViewModel.AllOfControls[this.ID];
                if (control.Visible != Visibility.Empty) { this.Visible = control.Visible; }
                this.Items = control.Items;
            }

            // Nested buttons and bottom panels are processed here, and WriteTo writes their markup
            // inside the container div.
            InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);
            
            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {

            if (Visible == Visibility.Hidden) { return; }

			ConfigurationBiz configurationBiz = new ConfigurationBiz(ViewModel.UserInfoHelper);
			// Flags 2 and 4 both give class 'two'. Flag 3 applies only when neither of them is
			// set, so with 3 and 4 both on the class is 'two'. With no flag set, the div has no
			// class.
			if (configurationBiz.USE_HEADER_MENU_2 || configurationBiz.USE_HEADER_MENU_4)
			{
				writer.Write("<div id='bz_navigation' class='two'>");
			}
			else if (configurationBiz.USE_HEADER_MENU_3)
			{
				writer.Write("<div id='bz_navigation' class='three'>");
			}
			else
			{
				writer.Write("<div id='bz_navigation'>");
			}
			if (InnerHtml != null) { writer.Write(this.InnerHtml.GetContent(encoder)); }

            writer.Write("</div>");
        }
    }

    /// <summary>
    /// Allowed only directly inside NordeLor:Navigation, and matched without requiring a runat
    /// attribute.
    /// </summary>
    [HtmlTargetElement("NordeLor:NavigationBottomPanel", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:Navigation")]
    public class NavigationBottomPanel : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        private CCControllerViewModel ViewModel;

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }


        private TagHelperContent InnerHtml;
        
        public void ResetHtmlContent() { Visible = Visibility.None; }


        
        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            // 생성된 컨트롤 가져옴 : 탭헬퍼 생성되는 시점의 뷰 컨텍스트 아이템컬렉션에는 만들어둔 컨트롤이 없음
            ViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items[CCControllerViewModel.ViewContextKey];
            if (!string.IsNullOrEmpty(this.ID) && ViewModel.AllOfControls.ContainsKey(this.ID))
            {
                var control = (NavigationBottomPanel)ViewModel.AllOfControls[this.ID];
                if (control.Visible != Visibility.Empty) { this.Visible = control.Visible; }
                if (control.CssClass != null) { this.CssClass = control.CssClass; }
            }

            // A failure while rendering the children is swallowed. InnerHtml becomes null, and the
            // panel then renders with an empty body instead of failing the page.
            try { InnerHtml = output.GetChildContentAsync().Result; }
            catch (Exception) { InnerHtml = null; }

            output.Content.SetHtmlContent(this);
            
            return base.ProcessAsync(context, output);
        }
        

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {

            if (Visible == Visibility.Hidden) { return; }

			// Closes the div that is open where the panel's markup lands (inside Navigation, the
			// bz_navigation container), so the panel's own div follows that element rather than
			// nesting in it.
			writer.Write("</div>");

			// CssClass is appended after a space only when it contains non-whitespace text; for
			// example, 'wide' gives class 'bz_navigation_bottom wide'.
			writer.Write(string.Format(@"<div id=""{0}"" class=""bz_navigation_bottom{1}"">"
                    , this.ID
                    , string.IsNullOrWhiteSpace(this.CssClass) ? "" : " " + this.CssClass
                )
                );
            if (InnerHtml != null) { writer.Write(this.InnerHtml.GetContent(encoder)); }
            writer.Write("</div>");
        }
    }

    /// <summary>
    /// Registered twice so the button can sit directly inside Navigation or inside a
    /// NordeLor:NavigationPanel tag.
    /// </summary>
    [HtmlTargetElement("NordeLor:NavigationButton", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:Navigation")]
    [HtmlTargetElement("NordeLor:NavigationButton", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:NavigationPanel")]
    public class NavigationButton : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        private CCControllerViewModel ViewModel;

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Text")]
        public string Text { get; set; }
        [HtmlAttributeName("Count")]
        public string Count { get; set; }

        [HtmlAttributeName("ImageUrl")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Extra attributes set from code, written into the button div through ToString.
        /// ProcessAsync swaps in the matching control's instance.
        /// </summary>
        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        public void ResetHtmlContent() { Visible = Visibility.None; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            // 생성된 컨트롤 가져옴 : 탭헬퍼 생성되는 시점의 뷰 컨텍스트 아이템컬렉션에는 만들어둔 컨트롤이 없음
            ViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items[CCControllerViewModel.ViewContextKey];
            if (!string.IsNullOrEmpty(this.ID) && ViewModel.AllOfControls.ContainsKey(this.ID))
            {
                var control = (NavigationButton)ViewModel.AllOfControls[this.ID];
                if (control.Visible != Visibility.Empty) { this.Visible = control.Visible; }
                if (control.Text != null) { this.Text = control.Text; }
                if (control.Count != null) { this.Count = control.Count; }
                if (control.ImageUrl != null) { this.ImageUrl = control.ImageUrl; }
                this.Attributes = control.Attributes;
            }

            // No child content is read, so anything placed between the button tags is not
            // rendered.
            output.Content.SetHtmlContent(this);
            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) { return; }

            // Without an ImageUrl, the button is text plus an optional count span. With one, an
            // img with an empty alt comes before the text.
            if (string.IsNullOrEmpty(ImageUrl))
            {
                writer.Write(string.Format(@"<div id='{0}' class='bz_navigation_button'{1}><span class='text'>{2}</span>{3}</div>"
                        , this.ID
                        , this.Attributes.ToString()
                        , encoder.Encode(this.Text ?? "")
                        , string.IsNullOrEmpty(this.Count) ? "" : string.Format("<span class='count'>{0}</span>", encoder.Encode(this.Count))
                    )
                );
                return;
            }

            writer.Write(string.Format(@"<div id='{0}' class='bz_navigation_button'{1}><img src='{2}' alt='' /><span class='text'>{3}</span>{4}</div>"
                    , this.ID
                    , this.Attributes.ToString()
                    , encoder.Encode(this.ImageUrl)
                    , encoder.Encode(this.Text ?? "")
                    , string.IsNullOrEmpty(this.Count) ? "" : string.Format("<span class='count'>{0}</span>", encoder.Encode(this.Count))
                )
            );
        }
    }
}
