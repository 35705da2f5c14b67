/*
 * Renders a template once per bound data item. DataBind turns a List<T> or ReadOnlyCollection<T>
 * in CCDataSource into RepeaterItems and raises OnItemDataBound for each one, so handlers can set
 * up per-row controls. In the view, ProcessAsync finds the instance stored under the same ID in
 * the view model's AllOfControls and takes its data and items. It then renders the child markup
 * once per item that is not Hidden, with AllOfControls swapped to that item's dictionary, so
 * nested tags pick up that row's controls. WriteTo writes the collected renderings in order.
 */
using System.Collections.ObjectModel;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.IO;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
    /// <summary>
    /// Matches only asp:Repeater elements that carry runat='server'.
    /// </summary>
    [HtmlTargetElement("asp:Repeater", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class Repeater : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        public object CCDataSource { get; set; }

        private CCControllerViewModel ViewModel;
        private List<TagHelperContent> ListOfInnerHtmls = new List<TagHelperContent>();
        public List<RepeaterItem> RepeaterItems = new List<RepeaterItem>();

        public CCController Page;

        /// <summary>
        /// None means "not set": ProcessAsync copies a stored instance's visibility only when it is
        /// not None, so a reset control keeps the value from the markup.
        /// </summary>
        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            // The view model must already be in HttpContext.Items under this key; if it is
            // missing, ViewModel is null and the next access throws.
            this.ViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            if (!string.IsNullOrEmpty(this.ID))
            {
                if (this.ViewModel.AllOfControls.ContainsKey(this.ID))
                {
                    // The cast throws InvalidCastException if another control type is stored under
                    // this ID.
                    Repeater otherRepeater = (Repeater)this.ViewModel.AllOfControls[this.ID];
                    if (otherRepeater.Visible != Visibility.None)
                    {
                        this.Visible = otherRepeater.Visible;
                    }
                    this.CCDataSource = otherRepeater.CCDataSource;
                    // Both instances now share one RepeaterItems list, so items bound on the
                    // stored instance are the ones rendered here.
                    this.RepeaterItems = otherRepeater.RepeaterItems;
                }
            }

            // Nested tags look up their IDs in whichever dictionary is current, so the original is
            // saved and restored after the loop.
            var allOfControls = this.ViewModel.AllOfControls;
            foreach (var repeaterItem in this.RepeaterItems)
            {
                if (repeaterItem.Visible != Visibility.Hidden)
                {
                    this.ViewModel.AllOfControls = repeaterItem.AllOfControls;
                    // Passing false skips the cached result so the children run again for each
                    // item; with two visible items, the template is executed and stored twice.
                    // Result blocks until the rendering completes.
                    ListOfInnerHtmls.Add(output.GetChildContentAsync(false).Result);
                }
            }
            this.ViewModel.AllOfControls = allOfControls;

            // The content is the repeater itself, so the actual markup comes from WriteTo when the
            // page output is written.
            output.Content.SetHtmlContent(this);
            
            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Nothing is written when Hidden or when there are no items; None still renders.
            if (this.Visible == Visibility.Hidden || this.RepeaterItems.Count == 0)
            {
                return;
            }

            var allOfControls = this.ViewModel.AllOfControls;
            foreach (var listOfInnerHtml in this.ListOfInnerHtmls)
            {
                writer.Write(listOfInnerHtml.GetContent(encoder));
            }
            this.ViewModel.AllOfControls = allOfControls;
        }

        public delegate void RepeaterItemEventHandler(object sender, RepeaterItemEventArgs e);

        public event RepeaterItemEventHandler OnItemDataBound;

        /// <summary>
        /// Returns without adding items when the source is null, is not a List&lt;T&gt; or
        /// ReadOnlyCollection&lt;T&gt;, or is empty. Each call appends to RepeaterItems, so a
        /// second call adds a second set of items.
        /// </summary>
        public void DataBind()
        {
            if (this.CCDataSource == null)
            {
                return;
            }

            var type = this.CCDataSource.GetType();
            if (!type.IsConstructedGenericType)
            {
                return;
            }

            string typeName = type.GetGenericTypeDefinition().FullName;
            if (typeName != typeof(ReadOnlyCollection<>).FullName && typeName != typeof(List<>).FullName)
            {
                return;
            }

            // dynamic gives access to Count and the indexer without knowing the element type.
            dynamic list = this.CCDataSource;
            int count = list.Count;

            if (count == 0)
            {
                return;
            }

            // A single args object is reused, so e.Item changes on the next pass; a handler must
            // not keep e.
            RepeaterItemEventArgs e = new RepeaterItemEventArgs();

            for (int i = 0; i < count; i++)
            {
                e.Item = new RepeaterItem();
                this.RepeaterItems.Add(e.Item);

                // Page stays null here, so controls created through the item's FindControlByID get
                // a null Page unless the handler sets it. A list of three gives ItemIndex 0, 1 and
                // 2.
                e.Item.Page = null;
                e.Item.ItemIndex = i;
                e.Item.DataItem = list[i];

                this.OnItemDataBound?.Invoke(this, e);
            }
        }
    }
}
