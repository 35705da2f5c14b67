/*
 * Holds a value and display text pair for a list entry, along with its own attribute set.
 * ListItems is a plain list of these with no added members.
 */
using WelmeVex.Platform.Mvc.HtmlControls;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
	public class ListItem
	{
		public string Value { get; set; }
		public string Text { get; set; }
		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

		public ListItem(string value, string text)
		{
			Value = value;
			Text = text;
		}
	}

	public class ListItems : System.Collections.Generic.List<ListItem>
	{
	}
}
