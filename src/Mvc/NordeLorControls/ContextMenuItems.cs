/*
 * A list of context menu items, with shortcuts that add an item from an ID and text and that read
 * an item by position; GetAt throws for an index outside the list.
 */
using System.Collections.Generic;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    public class ContextMenuItems : List<ContextMenuItem>
    {
        public void Add(string id, string text)
        {
            base.Add(new ContextMenuItem { ID = id, Text = text });
        }
        public ContextMenuItem GetAt(int index)
        {
            return base[index];
        }
    }
}
