/*
 * A list of drop-down entries that also tracks one selected position, so the selected text or item
 * can be read, or chosen by text. The selection is an index into the list rather than a reference
 * to an item. Inside this class, only the SelectedText setter and Clear change it. Add overloads
 * build items from a text, a text and value pair, or a two-key array. Lookups compare Text or
 * Value with ordinal string equality.
 */
using System.Collections.Generic;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    public class DropDownListItems : List<DropDownListItem> {
        /// <summary>
        /// A single static instance shared by every list; it is returned while a list is empty, so
        /// callers get an item instead of null.
        /// </summary>
        private static DropDownListItem EmptyItem = new DropDownListItem();

        /// <summary>
        /// Starts at 0 and is reset by Clear but not by removing items, so a stale index can point
        /// past the end after items are removed.
        /// </summary>
        public int SelectedIndex = 0;

        public string SelectedText {
            get {
                // An empty list yields an empty string; otherwise the indexer throws if
                // SelectedIndex is out of range.
                if (this.Count == 0) return "";
                else return this[SelectedIndex].Text;
            }
            set {
                for (int i = 0; i < this.Count; i++)
                {
                    // The first item whose Text matches wins; if no item matches, SelectedIndex
                    // keeps its previous value.
                    if (this[i].Text == value)
                    {
                        SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public DropDownListItem DropDownListItem {
            get {
                if (this.Count == 0) {
                    return DropDownListItems.EmptyItem;
                }
                return this[SelectedIndex];
            }
        }

        public int Count {
            get {
                return base.Count;
            }
        }

        public void Add(string text, string value) {
            this.Add(new DropDownListItem() { Value = value, Text = text });
        }

        public void Add(string[] keys, string text) {
            // keys needs at least two elements, and keys[0] becomes both Key and Value, so keys A
            // and B give Key A, Key2 B and Value A.
            this.Add(new DropDownListItem() { Key = keys[0], Key2 = keys[1], Value = keys[0], Text = text });
        }

        public void Add(string text) {
            this.Add(new DropDownListItem() {Value = text, Text = text });
        }

        public bool ContainsValue(string Value) {
            foreach (DropDownListItem item in this)
            {
                if (item.Value == Value) return true;
            }
            return false;
        }

        public bool ContainsText(string text) {
            foreach (DropDownListItem item in this)
            {
                if (item.Text == text)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Plain indexer access; any index outside 0 to Count-1 throws ArgumentOutOfRangeException.
        /// </summary>
        public DropDownListItem GetAt(int index) {
            return this[index];
        }

        /// <summary>
        /// Hides List.Clear and resets SelectedIndex, and calls through a base-class
        /// reference skip this method.
        /// </summary>
        new public void Clear() {
            base.Clear();
            SelectedIndex = 0;
        }
    }
}
