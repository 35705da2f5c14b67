/*
 * Renders a node of a nested HTML tree as <ul>/<li> markup, from Razor tags or from a node object
 * registered in the view model's AllOfControls under its ID. ProcessAsync copies every non-default
 * value from the registered node over the tag's attributes, captures the tag's child content, and
 * replaces the tag with this object. WriteTo then writes the node, its captured inner HTML, and
 * its ChildNodes recursively. TreeNodes.Add sets ParentNode, Depth and the PrevNode/NextNode
 * links, which WriteTo uses for the depth attribute and the connector images. Values left at None
 * by ResetHtmlContent are skipped by the merge.
 */
using System.IO;
using System.Net.Http;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Center;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Mvc.HtmlControls;
using Dapper;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
	/// <summary>
	/// The second target has no tag name, so it matches any element directly inside a
	/// NordeLor:TreeNode.
	/// </summary>
	[HtmlTargetElement("NordeLor:TreeNode", ParentTag = "NordeLor:Tree", TagStructure = TagStructure.NormalOrSelfClosing)]
	[HtmlTargetElement(ParentTag = "NordeLor:TreeNode")]
	public class TreeNode : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		/// <summary>
		/// Cleared by SetParentNode with a non-null parent, or by a self-closing tag in
		/// ProcessAsync. Together with Depth 1, it selects the root markup in WriteTo.
		/// </summary>
		private bool IsRoot;
		/// <summary>
		/// Holds the rendered child tags. WriteTo writes them inside the node's inner &lt;ul&gt;,
		/// before ChildNodes.
		/// </summary>
		private TagHelperContent InnerHtml;

		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("CssClass")]
		public string CssClass { get; set; }

		[HtmlAttributeName("Text")]
		public string Text { get; set; }

		[HtmlAttributeName("Count")]
		public string Count { get; set; }

		[HtmlAttributeName("ImageUrl")]
		public string ImageUrl { get; set; }

		[HtmlAttributeName("IsFolder")]
		public TrueOrFalse IsFolder { get; set; } = TrueOrFalse.False;

		[HtmlAttributeName("FolderImageStyle")]
		public TreeFolderImageStyle FolderImageStyle { get; set; } = TreeFolderImageStyle.Normal;

		[HtmlAttributeName("IsCheckBox")]
		public TrueOrFalse IsCheckBox { get; set; } = TrueOrFalse.False;

		[HtmlAttributeName("IsTextBox")]
		public TrueOrFalse IsTextBox { get; set; } = TrueOrFalse.False;

		[HtmlAttributeName("IsTag")]
		public TrueOrFalse IsTag { get; set; } = TrueOrFalse.False;

		[HtmlAttributeName("TextBoxID")]
		public string TextBoxID { get; set; }

		[HtmlAttributeName("Expanded")]
		public TrueOrFalse Expanded { get; set; } = TrueOrFalse.False;

		/// <summary>
		/// A list whose ParentNode is this node, so adding to it links the child back here.
		/// </summary>
		public TreeNodes ChildNodes { get; set; }

		public TreeNode ParentNode { get; set; }

		public TreeNode PrevNode { get; set; }

		public TreeNode NextNode { get; set; }

		/// <summary>
		/// Stays 0 until SetDepth runs. Children added to a depth-0 node get depth 1, and WriteTo
		/// gives depth-1 nodes root markup as well.
		/// </summary>
		public int Depth { get; private set; }

		/// <summary>
		/// Extra attributes, written into the &lt;li&gt; through ToString().
		/// </summary>
		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

		public TreeNode() : base()
		{
			IsRoot = true;
			ChildNodes = new TreeNodes(this);
		}

		public void SetParentNode(TreeNode node)
		{
			// A null parent is ignored, leaving IsRoot and ParentNode unchanged.
			if (node != null)
			{
				IsRoot = false;
				ParentNode = node;
			}
		}

		public void SetPrevNextNode(TreeNode prev, TreeNode next)
		{
			PrevNode = prev;
			NextNode = next;
		}

		/// <summary>
		/// Passes the depth down recursively. For example, SetDepth(2) gives children 3 and
		/// grandchildren 4, so a subtree stays consistent when it is added under a new parent.
		/// </summary>
		public void SetDepth(int depth)
		{
			Depth = depth;
			foreach (TreeNode child in ChildNodes)
			{
				child.SetDepth(depth + 1);
			}
		}

		private static string EncodeText(HtmlEncoder encoder, string value)
		{
			return value is null ? "" : encoder.Encode(value);
		}

		/// <summary>
		/// Sets the enum properties to the None marker, which the merge in ProcessAsync skips.
		/// String properties need no reset because the merge already skips nulls.
		/// </summary>
		public void ResetHtmlContent()
		{
			Visible = Visibility.None;
			IsFolder = TrueOrFalse.None;
			FolderImageStyle = TreeFolderImageStyle.None;
			IsCheckBox = TrueOrFalse.None;
			IsTextBox = TrueOrFalse.None;
			IsTag = TrueOrFalse.None;
			Expanded = TrueOrFalse.None;
		}

		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			// None is the unset marker, so it is turned back into Visible for rendering.
			if (Visible is Visibility.None)
				Visible = Visibility.Visible;

			// A self-closing tag loses root status, so it renders through the nested <li> branch
			// unless its Depth is 1.
			if (output.TagMode is TagMode.SelfClosing)
				IsRoot = false;

			output.Reinitialize("", TagMode.SelfClosing);

			// Assumes the view model is stored in HttpContext.Items; the cast fails otherwise.
			CCControllerViewModel _ViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
			// Values are merged only when ID is non-empty and registered.
			if (string.IsNullOrEmpty(this.ID) == false && _ViewModel.AllOfControls.ContainsKey(this.ID))
			{
				TreeNode _Control = (TreeNode)_ViewModel.AllOfControls[this.ID];

				if (_Control.Visible is not Visibility.None)
					Visible = _Control.Visible;
				if (_Control.CssClass is not null)
					CssClass = _Control.CssClass;
				if (_Control.Text is not null)
					Text = _Control.Text;
                if (_Control.Count is not null)
                    Count = _Control.Count;
                if (_Control.ImageUrl is not null)
					ImageUrl = _Control.ImageUrl;
				if (_Control.IsFolder is not TrueOrFalse.None)
					IsFolder = _Control.IsFolder;
				if (_Control.FolderImageStyle is not TreeFolderImageStyle.None)
					FolderImageStyle = _Control.FolderImageStyle;
				if (_Control.IsCheckBox is not TrueOrFalse.None)
					IsCheckBox = _Control.IsCheckBox;
				if (_Control.IsTextBox is not TrueOrFalse.None)
					IsTextBox = _Control.IsTextBox;
				if (_Control.IsTag is not TrueOrFalse.None)
					IsTag = _Control.IsTag;
				if (_Control.TextBoxID is not null)
					TextBoxID = _Control.TextBoxID;
				if (_Control.Expanded is not TrueOrFalse.None)
					Expanded = _Control.Expanded;

				// ChildNodes becomes the registered node's list object, whose ParentNode is still
				// that registered node. Its already linked children are what WriteTo writes.
				Attributes = _Control.Attributes;
				ChildNodes = _Control.ChildNodes;
			}
			// Blocks until the child tags have rendered, and keeps their content for WriteTo.
			InnerHtml = output.GetChildContentAsync().Result;

			output.Content.SetHtmlContent(this);
			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			// Hidden writes nothing, including all children.
			if (Visible is Visibility.Hidden)
				return;

			// Root markup wraps the node in <ul class="root"> with depth fixed at 1.
			if (IsRoot || Depth is 1)
			{
				// The integer value of FolderImageStyle is placed after "icon_on0"/"icon_off0" to
				// choose the icon file.
				if (IsFolder.Equals(TrueOrFalse.True))
				{
					if (IsTextBox.Equals(TrueOrFalse.True))
					{
						// Editable variant: the text is the value of a text input, and the input
						// gets TextBoxID as its id when one is set. ischild is "true" only when
						// ChildNodes is non-empty.
						writer.Write("<ul class=\"root\"><li{0} class=\"folder{1}\" depth=\"1\" ischild=\"{2}\" expanded=\"{3}\"{4}><img class=\"on\" src=\"/Common/ControlImgs/Tree/icon_on0{5}.png?ver=1\" /><img class=\"off\" src=\"/Common/ControlImgs/Tree/icon_off0{5}.png?ver=1\" />{6}<input{7} type=\"text\" value=\"{8}\" /><ul>"
								, string.IsNullOrWhiteSpace(ID) ? "" : $" id=\"{ID}\""
								, string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass
								, ChildNodes.Count is 0 ? "false" : "true"
								, Expanded.Equals(TrueOrFalse.True) ? "true" : "false"
								, Attributes.ToString()
								, (int)FolderImageStyle
								, IsCheckBox.Equals(TrueOrFalse.True) ? $"<input class=\"checkbox\" type=\"checkbox\" />" : ""
								, string.IsNullOrEmpty(TextBoxID) ? "" : $" id=\"{TextBoxID}\""
								, EncodeText(encoder, Text));
					}
					else
					{
						// The text appears both as the span's title and as its content. A count
						// span is added only when Count is non-empty.
						writer.Write("<ul class=\"root\"><li{0} class=\"folder{1}\" depth=\"1\" ischild=\"{2}\" expanded=\"{3}\"{4}><img class=\"on\" src=\"/Common/ControlImgs/Tree/icon_on0{5}.png?ver=1\" /><img class=\"off\" src=\"/Common/ControlImgs/Tree/icon_off0{5}.png?ver=1\" />{6}<span title='{7}'>{7}</span>{8}<ul>"
								, string.IsNullOrWhiteSpace(ID) ? "" : $" id=\"{ID}\""
								, string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass
								, ChildNodes.Count is 0 ? "false" : "true"
								, Expanded.Equals(TrueOrFalse.True) ? "true" : "false"
								, Attributes.ToString()
								, (int)FolderImageStyle
								, IsCheckBox.Equals(TrueOrFalse.True) ? $"<input class=\"checkbox\" type=\"checkbox\" />" : ""
								, EncodeText(encoder, Text), !string.IsNullOrEmpty(Count) ? $"<span class=\"count\">{this.Count}</span>" : "");
                    }
				}
				else
				{
					// A non-folder closes its <li> and root <ul> at once, uses ImageUrl as its
					// icon, and returns, so InnerHtml and ChildNodes are not written.
					writer.Write("<ul class=\"root\"><li{0} class=\"{1}\" depth=\"1\" ischild=\"{2}\"{3}><img src=\"{4}\" />{5}<span title='{6}'>{6}</span>{7}</li></ul>"
							, string.IsNullOrWhiteSpace(ID) ? "" : $" id=\"{ID}\""
							, string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass
							, ChildNodes.Count is 0 ? "false" : "true"
							, Attributes.ToString()
							, ImageUrl
							, IsCheckBox.Equals(TrueOrFalse.True) ? $"<input class=\"checkbox\" type=\"checkbox\" />" : ""
							, EncodeText(encoder, Text), !string.IsNullOrEmpty(Count) ? $"<span class=\"count\">{this.Count}</span>" : "");
					return;
				}
				// Captured tag content comes before the code-built children.
				if (InnerHtml is not null)
				{
					writer.Write(InnerHtml.GetContent(encoder));
				}

				foreach (TreeNode child in ChildNodes)
					child.WriteTo(writer, encoder);

				// Closes the inner <ul>, the <li> and the root <ul> opened above.
				writer.Write("</ul></li></ul>");
			}
			else
			{
				if (IsFolder.Equals(TrueOrFalse.True))
				{
					// When IsTag is True, the tag variant wins even if IsTextBox is True.
					if (IsTextBox.Equals(TrueOrFalse.True) && !IsTag.Equals(TrueOrFalse.True))
					{
						// The connector image is line01 when a next sibling exists and line03 for
						// the last sibling. The inner <ul> gets the padding class only when Depth
						// is above 1.
						writer.Write("<li{0} class=\"folder{1}\" depth=\"{2}\" ischild=\"{3}\" expanded=\"{4}\"{5}>{6}<img class=\"on\" src=\"/Common/ControlImgs/Tree/icon_on0{7}.png?ver=1\" /><img class=\"off\" src=\"/Common/ControlImgs/Tree/icon_off0{7}.png?ver=1\" />{8}<input{9} type=\"text\" value=\"{10}\" /><ul{11}>"
							, string.IsNullOrWhiteSpace(ID) ? "" : $" id=\"{ID}\""
							, string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass
							, Depth
							, ChildNodes.Count is 0 ? "false" : "true"
							, Expanded.Equals(TrueOrFalse.True) ? "true" : "false"
							, Attributes.ToString()
							, NextNode is not null ? "<img src=\"/Common/ControlImgs/Tree/line01.png\" />" : "<img src=\"/Common/ControlImgs/Tree/line03.png\" />"
							, (int)FolderImageStyle
							, IsCheckBox.Equals(TrueOrFalse.True) ? $"<input class=\"checkbox\" type=\"checkbox\" />" : ""
							, string.IsNullOrEmpty(TextBoxID) ? "" : $" id=\"{TextBoxID}\""
							, EncodeText(encoder, Text)
							, Depth > 1 ? " class=\"padding\"" : "");
					}
					else if (IsTag.Equals(TrueOrFalse.True))
					{
						// Tag variant: an imgTag div replaces the folder icons, and no text box is
						// written.
						writer.Write("<li{0} class=\"folder{1}\" depth=\"{2}\" ischild=\"{3}\" expanded=\"{4}\"{5}>{6}{7}{8}<span title='{9}'>{9}</span>{10}<ul{11}>"
						, string.IsNullOrWhiteSpace(ID) ? "" : $" id=\"{ID}\""
						, string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass
						, Depth
						, ChildNodes.Count is 0 ? "false" : "true"
						, Expanded.Equals(TrueOrFalse.True) ? "true" : "false"
						, Attributes.ToString()
						, NextNode is not null ? "<img src=\"/Common/ControlImgs/Tree/line01.png\" />" : "<img src=\"/Common/ControlImgs/Tree/line03.png\" />"
						, "<div class=\"imgTag\"></div>"
						, IsCheckBox.Equals(TrueOrFalse.True) ? $"<input class=\"checkbox\" type=\"checkbox\" />" : ""
						, EncodeText(encoder, Text), !string.IsNullOrEmpty(Count) ? $"<span class='count'>{this.Count}</span>" : "", Depth > 1 ? " class=\"padding\"" : "");
					}
					else
					{
						// Plain folder. Unlike the root and text-box variants, its icon URLs carry
						// no ver query.
						writer.Write("<li{0} class=\"folder{1}\" depth=\"{2}\" ischild=\"{3}\" expanded=\"{4}\"{5}>{6}<img class=\"on\" src=\"/Common/ControlImgs/Tree/icon_on0{7}.png\" /><img class=\"off\" src=\"/Common/ControlImgs/Tree/icon_off0{7}.png\" />{8}<span title='{9}'>{9}</span>{10}<ul{11}>"
							, string.IsNullOrWhiteSpace(ID) ? "" : $" id=\"{ID}\""
							, string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass
							, Depth
							, ChildNodes.Count is 0 ? "false" : "true"
							, Expanded.Equals(TrueOrFalse.True) ? "true" : "false"
							, Attributes.ToString()
							, NextNode is not null ? "<img src=\"/Common/ControlImgs/Tree/line01.png\" />" : "<img src=\"/Common/ControlImgs/Tree/line03.png\" />"
							, (int)FolderImageStyle
							, IsCheckBox.Equals(TrueOrFalse.True) ? $"<input class=\"checkbox\" type=\"checkbox\" />" : ""
							, EncodeText(encoder, Text), !string.IsNullOrEmpty(Count) ? $"<span class='count'>{this.Count}</span>" : "", Depth > 1 ? " class=\"padding\"" : "");
					}
				}
				else
				{
					// A nested leaf still gets a class starting with "folder". It closes its <li>
					// immediately and returns without writing InnerHtml or children.
					writer.Write("<li{0} class=\"folder{1}\" depth=\"{2}\" ischild=\"{3}\"{4}>{5}<img src=\"{6}\" />{7}<span title='{8}'>{8}</span>{9}</li>"
							, string.IsNullOrWhiteSpace(ID) ? "" : $" id=\"{ID}\""
							, string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass
							, Depth
							, ChildNodes.Count is 0 ? "false" : "true"
							, Attributes.ToString()
							, NextNode is not null ? "<img src=\"/Common/ControlImgs/Tree/line01.png\" />" : "<img src=\"/Common/ControlImgs/Tree/line03.png\" />"
							, ImageUrl
							, IsCheckBox.Equals(TrueOrFalse.True) ? $"<input class=\"checkbox\" type=\"checkbox\" />" : ""
							, EncodeText(encoder, Text), !string.IsNullOrEmpty(Count) ? $"<span class='count'>{this.Count}</span>" : "");
					return;
				}
				if (InnerHtml is not null)
				{
					writer.Write(InnerHtml.GetContent(encoder));
				}

				foreach (TreeNode child in ChildNodes)
					child.WriteTo(writer, encoder);

				// Closes the inner <ul> and the <li> opened by the folder branches.
				writer.Write("</ul></li>");
			}
		}
	}
}
