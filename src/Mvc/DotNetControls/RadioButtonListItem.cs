/*
 * Renders one radio option inside an asp:RadioButtonList as a table cell, and supplies
 * RadioButtonListItems, the list type that holds the parent's code-added items. ProcessAsync only
 * removes the item's tag and makes the item the output content. WriteTo relies on the parent list
 * having already stored itself and the current index in ViewData, and it increments that index
 * when done so that the next item gets the following number.
 */
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
    /// <summary>
    /// ParentTag limits the match to ListItem elements whose direct parent is a RadioButtonList.
    /// </summary>
    [HtmlTargetElement("asp:ListItem", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "asp:RadioButtonList")]
    public class RadioButtonListItem : TagHelper, IHtmlContent
    {
        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        [HtmlAttributeName("Value")]
        public string Value { get; set; }

        [HtmlAttributeName("Disabled")]
        public TrueOrFalse Disabled { get; set; } = TrueOrFalse.False;

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(tagName: "", tagMode: TagMode.SelfClosing);
            output.Content.SetHtmlContent(this);
            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            RadioButtonList radioButtonList = (RadioButtonList)this.ViewContext.ViewData[RadioButtonList.ViewContextKey_RadioButtonList];
            int index = (int)this.ViewContext.ViewData[RadioButtonList.ViewContextKey_RadioButtonListCurrentIndexItem];

            writer.Write("<td>");

            // A span wrapper carrying the attributes is written only when Attributes has entries.
            if (this.Attributes.Count > 0)
            {
                writer.Write("<span");
                Attributes.WriteTo(writer, encoder);
                writer.Write(">");
            }

            string listId = encoder.Encode(radioButtonList.ID ?? string.Empty);

            // Every item uses the list's ID as its name, so all of them form one radio group; the
            // id adds the index. Example: list ID "color" at index 2 gives name color and id
            // color_2.
            writer.Write("<input name=\"{0}\" id=\"{0}_{1}\" type=\"radio\" value=\"{2}\"", listId, index, encoder.Encode(this.Value ?? string.Empty));
            // A match on SelectedIndex checks the item; otherwise Value is compared with the
            // list's SelectedValue by string equality.
            if (index != -1 && index == radioButtonList.SelectedIndex)
            {
                writer.Write(" checked=\"checked\"");
            }
            else if (this.Value == radioButtonList.SelectedValue)
            {
                writer.Write(" checked=\"checked\"");
            }
            if (this.Disabled == TrueOrFalse.True)
            {
                writer.Write(" disabled=\"disabled\"");
            }
            writer.Write("/>");

            writer.Write("<label for=\"{0}_{1}\">{2}</label>", listId, index, encoder.Encode(this.Text ?? string.Empty));

            if (this.Attributes.Count > 0)
            {
                writer.Write("</span>");
            }

            writer.Write("</td>");

            //Next Index
            this.ViewContext.ViewData[RadioButtonList.ViewContextKey_RadioButtonListCurrentIndexItem] = index + 1;
        }
    }

    public class RadioButtonListItems : List<RadioButtonListItem>
    {
        /// <summary>
        /// Items created here are not run by Razor, so their ViewContext stays null until
        /// RadioButtonList.WriteTo sets it.
        /// </summary>
        public void Add(string text, string value)
        {
            this.Add(new RadioButtonListItem() { Text = text, Value = value });
        }

        public void Add(string text, string value, TrueOrFalse Disabled)
        {
            this.Add(new RadioButtonListItem() { Text = text, Value = value, Disabled = Disabled });
        }

        /// <summary>
        /// Linear scan with ordinal string equality; a null value matches items whose Value is
        /// null.
        /// </summary>
        public bool ContainsValue(string value)
        {
            foreach (RadioButtonListItem item in this)
            {
                if (item.Value == value)
                    return true;
            }

            return false;
        }

        public void RemoveValue(string value)
        {
            // Iterates over a copy because removing from a List while enumerating it throws; every
            // item with a matching value is removed.
            foreach (RadioButtonListItem item in new List<RadioButtonListItem>(this))
            {
                if (item.Value == value)
                {
                    this.Remove(item);
                }
            }
        }
    }
}
