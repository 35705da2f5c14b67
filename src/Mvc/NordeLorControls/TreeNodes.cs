/*
 * A list of TreeNode that, when owned by a parent node, sets each added node's parent and depth
 * and links it to the previous sibling through PrevNode and NextNode.
 */
using System.Collections.Generic;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
	public class TreeNodes : List<TreeNode>
	{
		public TreeNode ParentNode { get; set; }

		public TreeNodes() : base()
		{
		}

		public TreeNodes(TreeNode parentNode) : base()
		{
			ParentNode = parentNode;
		}

		/// <summary>
		/// Hides List.Add, so nodes added through a List&lt;TreeNode&gt; reference or AddRange get
		/// no links.
		/// </summary>
		public new void Add(TreeNode Node)
		{
			if (ParentNode is not null)
			{
				Node.SetParentNode(ParentNode);
				Node.SetDepth(ParentNode.Depth + 1);
			}

			base.Add(Node);

			int i = Count - 1;
			if (i > 0)
			{
				Node.PrevNode = this[i - 1];
				Node.PrevNode.NextNode = Node;
			}
		}
	}
}
