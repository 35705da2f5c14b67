/*
 * Holds one Repeater row: its index, data item, and the controls created for it. FindControlByID
 * makes a new control of the requested type, registers it under the ID, and resets it to None
 * visibility so the markup's values still apply. During rendering, the Repeater makes this item's
 * AllOfControls the current lookup, so template tags with matching IDs take their values from
 * these instances.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.ViewFeatures;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
    public class RepeaterItem
	{
		public Visibility Visible { get; set; } = Visibility.Visible;

		public CCController Page { get; set; }

		public int ItemIndex { get; set; }

		public object DataItem { get; set; }

		public Dictionary<string, IHtmlContent> AllOfControls { get; private set; } = new Dictionary<string, IHtmlContent>();

		public Dictionary<string, UserControl> AllOfUserControls { get; private set; } = new Dictionary<string, UserControl>();

		public IHtmlContent FindControlByID(string controlID, Type controlType)
		{
			// The type needs a public parameterless constructor and must implement
			// IDefaultAttributesHtmlContent and IResetHtmlContent, or the casts below throw.
			IHtmlContent returnContent = (IHtmlContent)Activator.CreateInstance(controlType);
			// Each call creates a fresh control; asking twice for the same ID on one item throws
			// ArgumentException from Add.
			this.AllOfControls.Add(controlID, returnContent);

			((IDefaultAttributesHtmlContent)returnContent).ID = controlID;
			((IResetHtmlContent)returnContent).ResetHtmlContent();

			// Repeater or UserControl types, exact or derived, get the extra setup below.
			System.Reflection.TypeInfo typeInfo = returnContent.GetType().GetTypeInfo();
			if (typeof(Repeater).IsAssignableFrom(typeInfo))
			{
				((Repeater)returnContent).Page = this.Page;
			}
			else if (typeof(UserControl).IsAssignableFrom(typeInfo))
			{
                UserControl uc = (UserControl)returnContent;
                // User controls are also kept in their own dictionary by ID; the indexer replaces
                // any earlier entry.
                this.AllOfUserControls[controlID] = uc;

                uc.Page = this.Page;
                // Page is set before these two calls, which run in this order.
                uc.InitUserControl();
                uc.FindControls();
            }

			return returnContent;
		}

		public T FindControlByID<T>(string controlID)
		{
			return (T)this.FindControlByID(controlID, typeof(T));
		}
	}
}
