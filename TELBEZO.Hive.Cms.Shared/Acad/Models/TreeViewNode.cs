using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// A node of the design menu tree that the AutoCAD add-in returns: its name and its child nodes.
    /// </summary>
    public class TreeViewNode
    {
        public string Name { get; set; }

        public List<TreeViewNode> Children { get; set; }

        public TreeViewNode()
        {
            Children = new List<TreeViewNode>();
        }
    }
}
