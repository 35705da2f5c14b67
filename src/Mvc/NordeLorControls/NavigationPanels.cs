/*
 * Razor tag helpers that render a navigation sidebar: a header panel with numbered buttons,
 * general and custom panels, a tree, and calendar lists with their items. Each helper clears its
 * own tag and reads the view model from HttpContext.Items. When the helper's ID is a key in the
 * view model's AllOfControls, it copies from that same-typed object only the values that differ
 * from the "not given" sentinels (Visibility.None, TrueOrFalse.None, null, -1, Color.Empty). Each
 * helper then registers itself as the output content, so its HTML comes later from WriteTo.
 * Containers write their captured child markup first and then their item lists. The header panel
 * resets a per-view button counter in ViewData before its buttons render.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using WelmeVex.Platform.Utility;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    // 캘린더리스트 캘린더 아이템
    [HtmlTargetElement("NordeLor:NavigationCalendarItem", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class NavigationCalendarItem : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// When ID is non-empty and is a key in the view model's AllOfControls, ProcessAsync lays
        /// that object's set values over the markup attributes.
        /// </summary>
        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }
        /// <summary>
        /// -1 means "not given": ProcessAsync copies CalendarType from the view-model object only
        /// when it is not -1, so -1 itself can never be pushed from there; the same holds for
        /// CalendarNo.
        /// </summary>
        [HtmlAttributeName("CalendarType")]
        public int CalendarType { get; set; } = -1;
        [HtmlAttributeName("CalendarNo")]
        public int CalendarNo { get; set; } = -1;
        [HtmlAttributeName("Text")]
        public string Text { get; set; }
        /// <summary>
        /// Color.Empty means "not given" for the overlay; if it reaches WriteTo unchanged, its R, G
        /// and B are all 0, so the background renders as 000000.
        /// </summary>
        [HtmlAttributeName("Color")]
        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Empty;
        [HtmlAttributeName("IsAddSchedule")]
        public TrueOrFalse IsAddSchedule { get; set; } = TrueOrFalse.False; // 일정추가기능 가능여부
        [HtmlAttributeName("IsFixed")]
        public TrueOrFalse IsFixed { get; set; } = TrueOrFalse.False; // 고정사용여부
        [HtmlAttributeName("IsView")]
        public TrueOrFalse IsView { get; set; } = TrueOrFalse.False; // 보기여부

        /// <summary>
        /// Sets the enum and color fields to the sentinels ProcessAsync skips, so an instance used
        /// as the view-model copy overrides only what is set on it afterwards. CalendarType,
        /// CalendarNo, CssClass and Text already start at their sentinels (-1 or null), so they are
        /// not touched here.
        /// </summary>
        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
            Color = System.Drawing.Color.Empty;
            IsAddSchedule = TrueOrFalse.None;
            IsFixed = TrueOrFalse.None;
            IsView = TrueOrFalse.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // An empty tag name drops the NordeLor element itself, so only what WriteTo emits
            // reaches the page.
            output.Reinitialize("", TagMode.SelfClosing);
            // Precondition: when ID is set, the request must carry the view model under this key,
            // because the lookup below dereferences it.
            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrEmpty(ID))
            {
                //지정한 ID로 viewModel에 있는 Attributes 가져옴
                if (viewModel.AllOfControls.ContainsKey(ID))
                {
                    // The cast requires the object stored under this ID to be a
                    // NavigationCalendarItem; a different control type with the same ID throws
                    // InvalidCastException.
                    NavigationCalendarItem pm = (NavigationCalendarItem)viewModel.AllOfControls[ID];
                    // Each field is overwritten only when the view-model copy holds something
                    // other than its sentinel, so markup values survive wherever the copy left a
                    // field unset.
                    if (pm.Visible != Visibility.None)
                    {
                        Visible = pm.Visible;
                    }
                    if (pm.CssClass != null)
                    {
                        CssClass = pm.CssClass;
                    }
                    if (pm.CalendarType != -1)
                    {
                        CalendarType = pm.CalendarType;
                    }
                    if (pm.CalendarNo != -1)
                    {
                        CalendarNo = pm.CalendarNo;
                    }
                    if (pm.Text != null)
                    {
                        Text = pm.Text;
                    }
                    if (pm.Color != System.Drawing.Color.Empty)
                    {
                        Color = pm.Color;
                    }
                    if (pm.IsAddSchedule != TrueOrFalse.None)
                    {
                        IsAddSchedule = pm.IsAddSchedule;
                    }
                    if (pm.IsFixed != TrueOrFalse.None)
                    {
                        IsFixed = pm.IsFixed;
                    }
                    if (pm.IsView != TrueOrFalse.None)
                    {
                        IsView = pm.IsView;
                    }
                }
            }
            // Registering this instance defers rendering: WriteTo runs with the merged values when
            // the output is written, not at this point.
            output.Content.SetHtmlContent(this);
            return base.ProcessAsync(context, output);
        }

        /// <summary>
        /// Only Visibility.Hidden suppresses output; Visible and None (the reset value) both render
        /// the item.
        /// </summary>
        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
            {
                return;
            }

            // Each channel becomes two uppercase hex digits, e.g. R=51, G=102, B=204 gives
            // "3366CC"; alpha is dropped.
            string ColorValue = string.Format("{0:X2}{1:X2}{2:X2}", Color.R, Color.G, Color.B);
            // The border color is the item color with its brightness shifted by -60 through
            // HSBColor, formatted the same way.
            Color Color_H = HSBColor.ShiftBrighness(Color, -60);
            string Color_H_Value = string.Format("{0:X2}{1:X2}{2:X2}", Color_H.R, Color_H.G, Color_H.B);

            // fixed carries the lower-cased enum name, e.g. TrueOrFalse.True gives "true" and
            // TrueOrFalse.None gives "none"; the number attributes are written as plain integers,
            // so -1 appears when a value was never given.
            writer.Write(string.Format("<div class='bz_calendarlist_content_item' calendartype='{0}' calendarno='{1}' fixed='{2}'>", CalendarType, CalendarNo, IsFixed.ToString().ToLower()));
            // The checkbox is checked only for TrueOrFalse.True; False and None both produce an
            // unchecked box.
            if (IsView == TrueOrFalse.True)
            {
                writer.Write("<input type='checkbox' checked='checked' />");
            }
            else
            {
                writer.Write("<input type='checkbox' />");
            }
            // Text is HTML-encoded and a null Text becomes an empty span; the colored box stays
            // open so the optional tack can sit inside it.
            writer.Write(string.Format("<div style='background-color:#{0};border:1px solid #{1};'><span>{2}</span>", ColorValue, Color_H_Value, encoder.Encode(Text ?? string.Empty)));
            // The tack image is added only for TrueOrFalse.True and is separated by a left border
            // in the darker color.
            if (IsAddSchedule == TrueOrFalse.True)
            {
                writer.Write(string.Format("<div class='bz_calendarlist_content_item_tack' style='border-left:1px solid #{1};'><img src='/common/controlimgs/navigation/calendarlist_item_tack.png?ver=1'/></div>", ColorValue, Color_H_Value));
            }
            // Closes the colored box and then the outer item div, in that order.
            writer.Write("</div></div>");
        }
    }

    // 캘린더리스트 캘린더 아이템 집합
    public class NavigationCalendarItems : System.Collections.Generic.List<NavigationCalendarItem>
    {
        /// <summary>
        /// Typed wrapper over List.Add so callers pass calendar items explicitly.
        /// </summary>
        public void Add(NavigationCalendarItem CalendarItem)
        {
            base.Add(CalendarItem);
        }

        /// <summary>
        /// Uses the List indexer, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public NavigationCalendarItem GetAt(int Index) => base[Index];
    }

    // 캘린더 리스트
    [HtmlTargetElement("NordeLor:NavigationCalendarList", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class NavigationCalendarList : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }
        [HtmlAttributeName("Text")]
        public string Text { get; set; }
        [HtmlAttributeName("IsAddButton")]
        public TrueOrFalse IsAddButton { get; set; } = TrueOrFalse.False;  // 추가버튼 보기여부
        [HtmlAttributeName("IsSettingButton")]
        public TrueOrFalse IsSettingButton { get; set; } = TrueOrFalse.False;  // 설정버튼 보기여부
        [HtmlAttributeName("IsPopupButton")]
        public TrueOrFalse IsPopupButton { get; set; } = TrueOrFalse.False;  // 팝업버튼 보기여부
        [HtmlAttributeName("IsView")]
        public TrueOrFalse IsView { get; set; } = TrueOrFalse.False; // 보기여부
        /// <summary>
        /// Calendar items rendered under the header row; ProcessAsync replaces this with the
        /// view-model object's list reference when the ID matches.
        /// </summary>
        public List<NavigationCalendarItem> Items { get; private set; } = new List<NavigationCalendarItem>();

        /// <summary>
        /// Only Visible is reset, so the TrueOrFalse fields of a view-model copy keep their default
        /// False and, being different from None, always override the markup values for those
        /// fields.
        /// </summary>
        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // Drops the NordeLor element so only WriteTo's markup is emitted.
            output.Reinitialize("", TagMode.SelfClosing);
            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrEmpty(ID))
            {
                //지정한 ID로 viewModel에 있는 Attributes 가져옴
                if (viewModel.AllOfControls.ContainsKey(ID))
                {
                    // The same-ID object must be a NavigationCalendarList or the cast throws.
                    NavigationCalendarList pm = (NavigationCalendarList)viewModel.AllOfControls[ID];
                    if (pm.Visible != Visibility.None)
                    {
                        Visible = pm.Visible;
                    }
                    if (pm.CssClass != null)
                    {
                        CssClass = pm.CssClass;
                    }
                    if (pm.Text != null)
                    {
                        Text = pm.Text;
                    }
                    if (pm.IsAddButton != TrueOrFalse.None)
                    {
                        IsAddButton = pm.IsAddButton;
                    }
                    if (pm.IsSettingButton != TrueOrFalse.None)
                    {
                        IsSettingButton = pm.IsSettingButton;
                    }
                    if (pm.IsPopupButton != TrueOrFalse.None)
                    {
                        IsPopupButton = pm.IsPopupButton;
                    }
                    if (pm.IsView != TrueOrFalse.None)
                    {
                        IsView = pm.IsView;
                    }
                    // Items is taken by reference whenever the ID matches, even if the view-model
                    // list is empty, which replaces any list on this instance.
                    Items = pm.Items;
                }
            }

            output.Content.SetHtmlContent(this);
            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
            {
                return;
            }

            // ID and CssClass are written as given, without encoding; a non-blank CssClass is
            // appended after a space, e.g. "bz_calendarlist wide".
            writer.Write(string.Format("<div id='{0}' class='bz_calendarlist{1}'>", ID, (string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass)));
            if (IsView == TrueOrFalse.True)
            {
                writer.Write("<input type='checkbox' checked='checked' />");
            }
            else
            {
                writer.Write("<input type='checkbox' />");
            }
            writer.Write(string.Format("<span>{0}</span>", encoder.Encode(Text ?? string.Empty)));
            // At most one action button is written, with add taking precedence over settings and
            // settings over popup.
            if (IsAddButton == TrueOrFalse.True)
            {
                writer.Write("<div class='bz_calendarlist_add gBtn_add_n01'></div>");
            }
            else if (IsSettingButton == TrueOrFalse.True)
            {
                writer.Write("<div class='bz_calendarlist_set gBtn_set_n01'></div>");
            }
            else if (IsPopupButton == TrueOrFalse.True)
            {
                writer.Write("<div class='bz_calendarlist_set gBtn_set_n02'></div>");
            }

            // The header row is closed before the items, so the item container is a sibling of the
            // header, not its child.
            writer.Write("</div>");

            // An empty list writes no content wrapper at all.
            if (Items.Count > 0)
            {
                writer.Write("<div class='bz_calendarlist_content'>");
                foreach (NavigationCalendarItem CalendarItem in Items)
                {
                    // Items render straight from their own fields; no view-model overlay happens
                    // for them here, but each still honors its own Hidden check.
                    CalendarItem.WriteTo(writer, encoder);
                }
                writer.Write("</div>");
            }
        }
    }

    // 커스텀
    [HtmlTargetElement("NordeLor:NavigationCustomPanel", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class NavigationCustomPanel : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// Rendered child markup captured in ProcessAsync and written before Items.
        /// </summary>
        private TagHelperContent InnerHtml;
        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }
        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
        /// <summary>
        /// Accepts any IHtmlContent; each entry's WriteTo is called in list order after the child
        /// markup.
        /// </summary>
        public NavigationCustomPanelItems Items { get; private set; } = new NavigationCustomPanelItems();

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // Drops the NordeLor element so only WriteTo's markup is emitted.
            output.Reinitialize("", TagMode.SelfClosing);
            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrEmpty(ID))
            {
                //지정한 ID로 viewModel에 있는 Attributes 가져옴
                if (viewModel.AllOfControls.ContainsKey(ID))
                {
                    // The same-ID object must be a NavigationCustomPanel or the cast throws.
                    NavigationCustomPanel pm = (NavigationCustomPanel)viewModel.AllOfControls[ID];
                    if (pm.Visible != Visibility.None)
                    {
                        Visible = pm.Visible;
                    }
                    if (pm.CssClass != null)
                    {
                        CssClass = pm.CssClass;
                    }
                    // Attributes and Items are both taken by reference from the view-model object
                    // whenever the ID matches.
                    Attributes = pm.Attributes;
                    Items = pm.Items;
                }
            }

            // .Result blocks until the child tag helpers have run; there is no catch here, so a
            // failure in child content surfaces as an AggregateException.
            InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);
            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
            {
                return;
            }

            writer.Write(string.Format("<div id=\"{0}\" class=\"bz_navigation_custom{1}\"", ID, (string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass)));
            // Extra attributes go inside the start tag, between the class attribute and the
            // closing bracket.
            Attributes.WriteTo(writer, encoder);
            writer.Write(">");

            // Child markup comes first, then the Items entries, all inside the one panel div.
            if (InnerHtml != null)
            {
                writer.Write(InnerHtml.GetContent(encoder));
            }

            foreach (var CustomPanelItem in Items)
            {
                CustomPanelItem.WriteTo(writer, encoder);
            }

            writer.Write("</div>");
        }
    }

    // 커스텀 아이템 집합
    public class NavigationCustomPanelItems : System.Collections.Generic.List<IHtmlContent> { }

    // 헤더버튼
    [HtmlTargetElement("NordeLor:NavigationHeaderButton", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:NavigationHeaderPanel")]
    public class NavigationHeaderButton : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("Text")]
        public string Text { get; set; }
        [HtmlAttributeName("Disabled")]
        public TrueOrFalse Disabled { get; set; } = TrueOrFalse.False;

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
            Disabled = TrueOrFalse.None;
        }

        /// <summary>
        /// Injected by the framework; its ViewData holds the button counter shared with
        /// NavigationHeaderPanel.
        /// </summary>
        [ViewContext]
        public ViewContext ViewContext { get; set; }

        /// <summary>
        /// Runs synchronously and captures no child content. The element is matched only directly
        /// inside NordeLor:NavigationHeaderPanel, which supplies the counter this button's WriteTo
        /// needs.
        /// </summary>
        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            // Drops the NordeLor element so only WriteTo's markup is emitted.
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrEmpty(ID))
            {
                if (viewModel.AllOfControls.ContainsKey(ID))
                {
                    //viewModel에 있는 Attributes 가져옴
                    NavigationHeaderButton pm = (NavigationHeaderButton)viewModel.AllOfControls[ID];
                    // Visible, Disabled and Text are copied only when the view-model copy set
                    // them, since ResetHtmlContent puts Visible and Disabled at None.
                    if (pm.Visible != Visibility.None)
                    {
                        Visible = pm.Visible;
                    }
                    if (pm.Disabled != TrueOrFalse.None)
                    {
                        Disabled = pm.Disabled;
                    }
                    if (pm.Text != null)
                    {
                        Text = pm.Text;
                    }
                }
            }

            output.Content.SetHtmlContent(this);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
            {
                return;
            }

            // Precondition: the header panel's WriteTo must already have stored the counter. It
            // does so just before writing its child content, which is when this method runs.
            int current_index = (int)ViewContext.ViewData[NavigationHeaderPanel.ViewContextKey_NavigationHeaderButtonCurrentIndex];
            // The index is appended to the class name with no separator, e.g.
            // "bz_navigation_header_button2"; a disabled button also gets disabled="disabled" in
            // its start tag.
            writer.Write(string.Format("<div id=\"{0}\" class=\"bz_navigation_header_button{1}\"{3}><span>{2}</span></div>", ID, current_index, encoder.Encode(Text ?? string.Empty), Disabled == TrueOrFalse.True ? " disabled=\"disabled\"" : ""));
            // The counter advances only for buttons that render, because hidden buttons return
            // earlier. With buttons A, hidden B and C, A gets 1 and C gets 2.
            ViewContext.ViewData[NavigationHeaderPanel.ViewContextKey_NavigationHeaderButtonCurrentIndex] = current_index + 1;
        }
    }

    // 헤더영역
    [HtmlTargetElement("NordeLor:NavigationHeaderPanel", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:Navigation")]
    public class NavigationHeaderPanel : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// ViewData key shared with NavigationHeaderButton for numbering buttons within one header.
        /// </summary>
        public const string ViewContextKey_NavigationHeaderButtonCurrentIndex = "_welmevex_platform_navigation_header_button_current_index_";
        /// <summary>
        /// Rendered child markup, normally the header buttons; null when capturing it failed.
        /// </summary>
        private TagHelperContent InnerHtml;

        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        /// <summary>
        /// The element is matched only directly inside NordeLor:Navigation; buttons inside it
        /// render through the captured child content.
        /// </summary>
        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // Drops the NordeLor element so only WriteTo's markup is emitted.
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrEmpty(ID))
            {
                if (viewModel.AllOfControls.ContainsKey(ID))
                {
                    //viewModel에 있는 Attributes 가져옴
                    NavigationHeaderPanel pm = (NavigationHeaderPanel)viewModel.AllOfControls[ID];
                    if (pm.Visible != Visibility.None)
                    {
                        Visible = pm.Visible;
                    }
                    if (pm.CssClass != null)
                    {
                        CssClass = pm.CssClass;
                    }
                }
            }

            try
            {
                // Any failure while rendering children is swallowed, and the header then renders
                // with no buttons.
                InnerHtml = output.GetChildContentAsync().Result;
            }
            catch (Exception)
            {
                InnerHtml = null;
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
            {
                return;
            }

            writer.Write(string.Format("<div id=\"{0}\" class=\"bz_navigation_header{1}\">", ID, (string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass)));

            // Resetting the counter to 1 right before writing the children makes numbering restart
            // at 1 for each header panel rendered in the view.
            ViewContext.ViewData[ViewContextKey_NavigationHeaderButtonCurrentIndex] = 1;

            if (InnerHtml != null)
            {
                // GetContent is what invokes each child button's WriteTo, so the buttons read and
                // advance the counter at this point, in document order.
                writer.Write(InnerHtml.GetContent(encoder));
            }

            // The header div closes here, and the content div opened next is left open by this
            // method, so markup written after it lands inside that div.
            writer.Write("</div>");

            // TitlePanel의 경우 별도의 Panel 없이 Write 하므로 이곳에서 수행
            writer.Write("<div id=\"bz_navigation_content\">");
        }
    }

    // 네비게이션 아이템 집합
    public class NavigationItems : List<IHtmlContent>
    {
        /// <summary>
        /// Overloads for the four navigation item types, each appending to the underlying
        /// IHtmlContent list.
        /// </summary>
        public void Add(NavigationButton Button)
        {
            base.Add(Button);
        }

        public void Add(NavigationTree Tree)
        {
            base.Add(Tree);
        }

        public void Add(NavigationCalendar Calendar)
        {
            base.Add(Calendar);
        }

        //캘린더리스트
        public void Add(NavigationCalendarList CalendarList)
        {
            base.Add(CalendarList);
        }

        /// <summary>
        /// Uses the List indexer, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IHtmlContent GetAt(int Index) => base[Index];
    }

    /// <summary>
    /// General navigation panel, matched only directly inside NordeLor:Navigation; it writes child
    /// markup and then its Items inside one div.
    /// </summary>
    [HtmlTargetElement("NordeLor:NavigationPanel", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:Navigation")]
    public class NavigationPanel : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// View model read in ProcessAsync and kept on the instance.
        /// </summary>
        private CCControllerViewModel ViewModel;
        private TagHelperContent InnerHtml;
        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }
        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
        public NavigationItems Items { get; private set; } = new NavigationItems();

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // Output이 원래 div가 아니므로
            output.Reinitialize("", TagMode.SelfClosing);

            this.ViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrEmpty(ID))
            {
                if (ViewModel.AllOfControls.ContainsKey(ID))
                {
                    // The same-ID object must be a NavigationPanel or the cast throws.
                    NavigationPanel pm = (NavigationPanel)ViewModel.AllOfControls[ID];

                    if (pm.Visible != Visibility.None)
                    {
                        Visible = pm.Visible;
                    }
                    if (pm.CssClass != null)
                    {
                        CssClass = pm.CssClass;
                    }
                    // Attributes and Items are taken by reference from the view-model object
                    // whenever the ID matches.
                    Attributes = pm.Attributes;

                    Items = pm.Items;
                }
            }

            // Blocks until child tag helpers have run; unlike the header panel and tree, there is
            // no catch here, so failures propagate.
            InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
            {
                return;
            }

            // ID and CssClass are written without encoding; a non-blank CssClass is appended after
            // a space.
            writer.Write(string.Format("<div id=\"{0}\" class=\"bz_navigation_panel{1}\"", ID, (string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass)));
            // Extra attributes go inside the start tag, before the closing bracket.
            Attributes.WriteTo(writer, encoder);
            writer.Write(">");

            if (InnerHtml != null)
            {
                writer.Write(InnerHtml.GetContent(encoder));
            }

            // Items render after the child markup, each through its own WriteTo.
            foreach (var NavigationItem in Items)
            {
                NavigationItem.WriteTo(writer, encoder);
            }

            writer.Write("</div>");
        }
    }

    // 트리
    [HtmlTargetElement("NordeLor:NavigationTree", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:Navigation")]
    public class NavigationTree : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// View model read in ProcessAsync and kept on the instance.
        /// </summary>
        private CCControllerViewModel ViewModel;
        private TagHelperContent InnerHtml;
        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        /// <summary>
        /// Top-level nodes of the tree, each written by its own WriteTo; replaced by the view-model
        /// object's collection when the ID matches.
        /// </summary>
        public TreeNodes RootNodes { get; private set; } = new TreeNodes();

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // Drops the NordeLor element so only WriteTo's markup is emitted.
            output.Reinitialize("", TagMode.SelfClosing);

            this.ViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrEmpty(ID))
            {
                if (ViewModel.AllOfControls.ContainsKey(ID))
                {
                    // The same-ID object must be a NavigationTree or the cast throws.
                    NavigationTree pm = (NavigationTree)ViewModel.AllOfControls[ID];
                    if (pm.Visible != Visibility.None)
                    {
                        Visible = pm.Visible;
                    }
                    // RootNodes is taken by reference whenever the ID matches, replacing this
                    // instance's collection.
                    RootNodes = pm.RootNodes;
                }
            }

            try
            {
                // A failure while rendering child content is swallowed, and the tree then renders
                // only its RootNodes.
                InnerHtml = output.GetChildContentAsync().Result;
            }
            catch (Exception)
            {
                InnerHtml = null;
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
            {
                return;
            }

            // The class is always just bz_tree, since this helper has no CssClass; the ID is
            // written without encoding.
            writer.Write(string.Format("<div id='{0}' class='bz_tree'>", ID));

            if (InnerHtml != null)
            {
                writer.Write(InnerHtml.GetContent(encoder));
            }

            // Root nodes render after any child markup, in collection order.
            foreach (var RootNode in RootNodes)
            {
                RootNode.WriteTo(writer, encoder);
            }

            writer.Write("</div>");
        }
    }
}
