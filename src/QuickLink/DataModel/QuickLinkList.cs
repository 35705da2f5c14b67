/*
 * Holds a list of QuickLinkVM entries; the list stays null until something assigns it.
 */
using System.Collections.Generic;
namespace WelmeVex.Platform.QuickLink.DataModel
{
    /// <summary>
    /// QuickLink 목록입니다.
    /// </summary>
    public class QuickLinkList
    {
        public List<QuickLinkVM> QuickLinks { get; set; }
    }
}
