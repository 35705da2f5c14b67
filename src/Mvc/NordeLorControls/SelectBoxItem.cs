/*
 * Defines one entry of the NordeLor select box and the collection that holds the entries and the
 * current selection. As an inline child tag, a SelectBoxItem overlays values from a same-ID
 * control in the request's view model, with null and None meaning "not set". It renders itself as
 * a list item whose index comes from the counter its parent SelectBox keeps in ViewData.
 * SelectBoxItems is a list with an integer SelectedIndex. Its key, second key and text properties
 * read the item at that index, and setting them selects the first matching item.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    /// <summary>
    /// Matches only inside a NordeLor:SelectBox and, unlike the other controls, does not require
    /// runat='server'.
    /// </summary>
    [HtmlTargetElement("NordeLor:SelectBoxItem", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:SelectBox")]
    public class SelectBoxItem : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region < Public Property > 필드 - 일반 태그

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("Key")]
        public string Key { get; set; }

        [HtmlAttributeName("Key2")]
        public string Key2 { get; set; }

        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        [HtmlAttributeName("ImageUrl")]
        public string ImageUrl { get; set; }

        [HtmlAttributeName("IsItemImage")]
        public TrueOrFalse IsItemImage { get; set; } = TrueOrFalse.False;

        [HtmlAttributeName("BoxColor")]
        public string BoxColor { get; set; }

        [HtmlAttributeName("IsBoxColor")]
        public TrueOrFalse IsBoxColor { get; set; } = TrueOrFalse.False;

        #endregion

        #region < Public Method > 메서드 - 기본 HTML 콘텐츠

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
            // None is the "not set" value for both flags, while the property defaults are False.
            // ProcessAsync copies a stored control's flag only when it is not None.
            IsItemImage = TrueOrFalse.None;
            IsBoxColor = TrueOrFalse.None;
        }

        #endregion

        #region < Core Method > 메서드 - ASP.NET Core

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"]; // ViewModel에 추가된 컨트롤 정보를 가져옵니다.

            if (!string.IsNullOrEmpty(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                // ViewModel 이 존재하고 ID 로 찾아진 컨트롤이라면
                SelectBoxItem findControl = (SelectBoxItem)viewModel.AllOfControls[ID]; // ID로 ViewModel에 추가된 컨트롤 정보를 가져옵니다.

                if (findControl.Visible != Visibility.None)
                {
                    Visible = findControl.Visible;
                }

                if (findControl.Key != null)
                {
                    Key = findControl.Key;
                }

                if (findControl.Key2 != null)
                {
                    Key2 = findControl.Key2;
                }

                if (findControl.Text != null)
                {
                    Text = findControl.Text;
                }

                if (findControl.ImageUrl != null)
                {
                    ImageUrl = findControl.ImageUrl;
                }

                if (findControl.IsItemImage != TrueOrFalse.None)
                {
                    IsItemImage = findControl.IsItemImage;
                }

                if (findControl.BoxColor != null)
                {
                    BoxColor = findControl.BoxColor;
                }

                if (findControl.IsBoxColor != TrueOrFalse.None)
                {
                    IsBoxColor = findControl.IsBoxColor;
                }
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        #endregion

        #region < IHtmlContent > 메서드 - ASP.NET Core

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // A hidden item returns before taking an index, so the next visible item gets that
            // index.
            if (Visible == Visibility.Hidden) return;

            // 뷰에서 TagHelperContext 접근(Items)이 불가능으로 ViewContext.ViewData 이용해야함
            int idx = (int)ViewContext.ViewData[SelectBox.ViewContextKey_SelectBoxCurrentIndexItem];

            // The image URL is written to imgurl even when IsItemImage is not True. The swatch and
            // image markup appear only when their flags are True, and BoxColor is placed after a
            // '#' in the style.
            writer.Write("<li index=\"" + idx + "\" key=\"" + encoder.Encode(Key ?? "") + "\" key2=\"" + encoder.Encode(Key2 ?? "") + "\" imgurl=\"" + encoder.Encode(ImageUrl ?? "") + "\">" + (IsBoxColor == TrueOrFalse.True ? "<div class=\"sb_boxcolor\" style=\"background-color:#" + encoder.Encode(BoxColor ?? "") + ";\"></div> " : "") + (IsItemImage == TrueOrFalse.True ? "<img align=\"absmiddle\" src=\"" + encoder.Encode(ImageUrl ?? "") + "\" />" : "") + encoder.Encode(Text ?? "") + "</li>");

            // 뷰에서 TagHelperContext 접근(Items)이 불가능으로 ViewContext.ViewData 이용해야함
            ViewContext.ViewData[SelectBox.ViewContextKey_SelectBoxCurrentIndexItem] = idx + 1;
        }

        #endregion
    }

    /// <summary>
    /// A list of items with a selection by position. Adding or clearing items does not adjust
    /// SelectedIndex.
    /// </summary>
    public class SelectBoxItems : List<SelectBoxItem>
    {
        /// <summary>
        /// Returned by SelectedItem when the list is empty. It is a single static instance shared
        /// by every collection.
        /// </summary>
        private static SelectBoxItem EmptyItem = new SelectBoxItem();
        /// <summary>
        /// Starts at 0, the first item. The getters index the list with it whenever items exist, so
        /// it must then lie within 0 to Count-1, or the List indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int SelectedIndex = 0;

        public string SelectedKey
        {
            get
            {
                // An empty list yields an empty string rather than null.
                if (Count != 0)
                {
                    return this[SelectedIndex].Key;
                }

                return "";
            }

            set
            {
                // Selects the first item whose Key equals the value, so later duplicates are never
                // chosen. With no match, SelectedIndex is left unchanged. String equality is
                // ordinal, so a null value matches an item with a null Key.
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Key == value)
                    {
                        SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public string SelectedKey2
        {
            get
            {
                if (Count != 0)
                {
                    return this[SelectedIndex].Key2;
                }

                return "";
            }

            set
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Key2 == value)
                    {
                        SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public string SelectedText
        {
            get
            {
                if (Count != 0)
                {
                    return this[SelectedIndex].Text;
                }

                return "";
            }

            set
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Text == value)
                    {
                        SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public SelectBoxItem SelectedItem
        {
            get
            {
                if (Count == 0) return EmptyItem;
                return this[SelectedIndex];
            }
        }

        /// <summary>
        /// Hides List.Count with the same value. Code holding the list as List&lt;SelectBoxItem&gt;
        /// uses the base member and gets the same result.
        /// </summary>
        public new int Count
        {
            get { return base.Count; }
        }

        public void Add(string key, string text)
        {
            base.Add(new SelectBoxItem()
            {
                Key = key,
                Text = text
            });
        }

        /// <summary>
        /// The keys array needs at least two elements: keys[0] becomes Key and keys[1] becomes
        /// Key2.
        /// </summary>
        public void Add(string[] keys, string text)
        {
            base.Add(new SelectBoxItem()
            {
                Key = keys[0],
                Key2 = keys[1],
                Text = text
            });
        }

        public void Add(string key, string text, string imageUrl)
        {
            base.Add(new SelectBoxItem()
            {
                Key = key,
                Text = text,
                ImageUrl = imageUrl
            });
        }

        public void Add(string[] keys, string text, string imageUrl)
        {
            base.Add(new SelectBoxItem()
            {
                Key = keys[0],
                Key2 = keys[1],
                Text = text,
                ImageUrl = imageUrl
            });
        }

        /// <summary>
        /// The swatch is shown only when isBoxColor is True, with the color written after '#'.
        /// </summary>
        public void Add(string key, string text, string color, TrueOrFalse isBoxColor)
        {
            base.Add(new SelectBoxItem()
            {
                Key = key,
                Text = text,
                BoxColor = color,
                IsBoxColor = isBoxColor
            });
        }

        public bool ContainsKey(string key)
        {
            foreach (SelectBoxItem v in this)
            {
                if (v.Key == key) return true;
            }

            return false;
        }

        public bool ContainsKey2(string key2)
        {
            foreach (SelectBoxItem v in this)
            {
                if (v.Key2 == key2) return true;
            }

            return false;
        }

        public bool ContainsText(string text)
        {
            foreach (SelectBoxItem v in this)
            {
                if (v.Text == text) return true;
            }

            return false;
        }

        public SelectBoxItem GetAt(int index)
        {
            return this[index];
        }

        public new void Clear()
        {
            base.Clear();
        }
    }
}
