/*
 * Keeps a list of tab items together with a selected position that can be read or set through the
 * index, the key or the text. The key and text setters search from the start and select the first
 * match. A value with no match leaves the selection unchanged. The Add overloads build items from
 * plain values.
 */
using System.Collections.Generic;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    public class TabItems : List<TabItem>
    {
        public int SelectedIndex { get; set; }

        public string SelectedKey
        {
            get
            {
                // An empty list yields "" instead of indexing. Otherwise SelectedIndex must be
                // within range, or the indexer throws.
                return this.Count == 0 ? "" : this[this.SelectedIndex].Key!;
            }
            set
            {
                // With duplicate keys the first match wins. Keys ["a","b","a"] set to "a" select
                // index 0.
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Key == value)
                    {
                        this.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public string SelectedText
        {
            get
            {
                return this.Count == 0 ? "" : this[this.SelectedIndex].Text!;
            }
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Text == value)
                    {
                        this.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public TabItem SelectedItem
        {
            get
            {
                // Unlike SelectedKey and SelectedText, this getter has no empty-list guard, so it
                // throws when the list is empty.
                return this[this.SelectedIndex];
            }
        }

        public void Add(string? id, string? cssClass, string? key, string? text)
        {
            base.Add(new TabItem() { ID = id, CssClass = cssClass, Key = key, Text = text });
        }

        /// <summary>
        /// Overloads without an id store "" as the ID rather than null.
        /// </summary>
        public void Add(string? cssClass, string? key, string? text)
        {
            base.Add(new TabItem() { ID = "", CssClass = cssClass, Key = key, Text = text });
        }

        /// <summary>
        /// Integer keys are stored as their string form, so the key 5 is matched by SelectedKey =
        /// "5".
        /// </summary>
        public void Add(string? id, string? cssClass, int key, string? text)
        {
            base.Add(new TabItem() { ID = id, CssClass = cssClass, Key = key.ToString(), Text = text });
        }

        public void Add(string? cssClass, int key, string? text)
        {
            base.Add(new TabItem() { ID = "", CssClass = cssClass, Key = key.ToString(), Text = text });
        }

        /// <summary>
        /// Comparison is ordinal string equality, so keys that differ only in case do not match.
        /// </summary>
        public bool ContainsKey(string key)
        {
            foreach (TabItem item in this)
            {
                if (item.Key == key) return true;
            }
            return false;
        }

        public bool ContainsText(string text)
        {
            foreach (TabItem item in this)
            {
                if (item.Text == text) return true;
            }
            return false;
        }

        public TabItem GetAt(int index)
        {
            return this[index];
        }
    }
}
