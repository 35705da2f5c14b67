/*
 * Describes a menu or application entry for a view, with its link, title, type, icons, script
 * source, click handler and application number, and nests child entries in Items to form a tree.
 */
using System;
using System.Collections.Generic;

namespace WelmeVex.Platform.Center.DataModel
{
    public class ApplicationVM
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string Icons { get; set; }
        public string JavaScriptSrc { get; set; }
        public string OnClick { get; set; } // javascript funtion
        public string ApplicationNo { get; set; }
        public List<ApplicationVM> Items { get; set; }

        /// <summary>
        /// Items starts as an empty list, so children can be added to a new entry without a null
        /// check.
        /// </summary>
        public ApplicationVM()
        {
            Items = new List<ApplicationVM>();
        }
    }
}
