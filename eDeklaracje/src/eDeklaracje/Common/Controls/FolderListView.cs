using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using eDeklaracje.Entities;

namespace eDeklaracje.Common.Controls
{
    /// <summary>
    /// Base of a module's view in the main window: the folder tree (the Current folder over its
    /// working folders) and the list of the current folder's items, whose selection and scroll
    /// position are kept across refills; helpers for the module's tool strip buttons.
    /// </summary>
    public abstract class FolderListView : UserControl
    {
        private readonly Func<Folder, string> folderCaption;
        private readonly Folder[] workingFolders;
        private readonly TreeView folders;
        private bool refreshing;

        protected readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = true };
        /// <summary>
        /// Ids of the selected items, kept while the list has no handle or is refilled.
        /// </summary>
        protected List<int> selectedIds = new List<int>();
        /// <summary>
        /// The row to scroll to after a refill.
        /// </summary>
        protected int topRow;

        /// <summary>
        /// The tree: the Current folder with the working folders under it, then the other folders.
        /// </summary>
        protected FolderListView(Func<Folder, string> folderCaption, int folderTreeWidth, Folder[] workingFolders, params Folder[] otherFolders)
        {
            this.folderCaption = folderCaption;
            this.workingFolders = workingFolders;
            folders = new TreeView { Dock = DockStyle.Left, Width = folderTreeWidth, HideSelection = false };
            TreeNode current = Node(Folder.Current);
            foreach (Folder folder in workingFolders)
                current.Nodes.Add(Node(folder));
            folders.Nodes.AddRange(new[] { current }.Concat(otherFolders.Select(Node)).ToArray());
            folders.ExpandAll();
            folders.AfterSelect += (s, e) =>
            {
                if (!refreshing && e.Node != null)
                    FolderSelected((Folder)e.Node.Tag);
            };
            list.SelectedIndexChanged += (s, e) => SelectionChanged();
            list.HandleCreated += (s, e) => ApplySelection();
        }

        /// <summary>
        /// The user chose the folder in the tree.
        /// </summary>
        protected abstract void FolderSelected(Folder folder);

        /// <summary>
        /// The user changed the selection: the last selected item's id, null when none.
        /// </summary>
        protected abstract void SummarySelected(int? id);

        private TreeNode Node(Folder folder)
        {
            return new TreeNode(folderCaption(folder)) { Tag = folder };
        }

        private IEnumerable<TreeNode> AllNodes()
        {
            return folders.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>()));
        }

        /// <summary>
        /// Puts the content right of the folder tree, with a splitter between them.
        /// </summary>
        protected void AddBesideFolders(Control content)
        {
            Controls.AddRange(new Control[] { content, new Splitter { Dock = DockStyle.Left }, folders });
        }

        /// <summary>
        /// Selects the node of the folder with the caption without telling the module.
        /// </summary>
        protected void SelectFolder(string caption)
        {
            refreshing = true;
            folders.SelectedNode = AllNodes().FirstOrDefault(n => folderCaption((Folder)n.Tag) == caption);
            refreshing = false;
        }

        /// <summary>
        /// Counts after the captions; the Current node counts the working folders together.
        /// </summary>
        protected void ShowCountInFolders(Dictionary<Folder, int> countInFolders)
        {
            Func<Folder, int> countIn = f => countInFolders.ContainsKey(f) ? countInFolders[f] : 0;
            foreach (TreeNode node in AllNodes())
            {
                var folder = (Folder)node.Tag;
                int count = folder == Folder.Current ? workingFolders.Sum(countIn) : countIn(folder);
                node.Text = folderCaption(folder) + (count > 0 ? " (" + count + ")" : string.Empty);
            }
        }

        /// <summary>
        /// The ids of the selected items; set, selects them without telling the module.
        /// </summary>
        protected List<int> SelectedIds
        {
            get
            {
                if (list.IsHandleCreated)
                    selectedIds = list.SelectedItems.Cast<ListViewItem>().Select(i => (int)i.Tag).ToList();
                return new List<int>(selectedIds);
            }
            set
            {
                selectedIds = new List<int>(value ?? new List<int>());
                ApplySelection();
            }
        }

        /// <summary>
        /// Tells the module the last selected item, unless the list is being refilled.
        /// </summary>
        protected void SelectionChanged()
        {
            if (refreshing)
                return;
            List<int> ids = SelectedIds;
            SummarySelected(ids.Count > 0 ? ids[ids.Count - 1] : (int?)null);
        }

        /// <summary>
        /// Selects the list items of the remembered ids without telling the module.
        /// </summary>
        protected void ApplySelection()
        {
            refreshing = true;
            foreach (ListViewItem item in list.Items)
            {
                item.Selected = selectedIds.Contains((int)item.Tag);
                if (item.Selected && list.IsHandleCreated)
                {
                    item.Focused = true;
                    item.EnsureVisible();
                }
            }
            refreshing = false;
        }

        /// <summary>
        /// Replaces the list's items without telling the module of selection changes.
        /// </summary>
        protected void FillList(IEnumerable<ListViewItem> items)
        {
            refreshing = true;
            list.BeginUpdate();
            list.Items.Clear();
            foreach (ListViewItem item in items)
                list.Items.Add(item);
            list.EndUpdate();
            refreshing = false;
        }

        /// <summary>
        /// The index of the top visible row; 0 when the list cannot tell.
        /// </summary>
        protected int TopItemIndex()
        {
            try
            {
                return list.TopItem != null ? list.TopItem.Index : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Scrolls to the remembered top row, when the list has it and can scroll.
        /// </summary>
        protected void ScrollToTopRow()
        {
            if (topRow > 0 && topRow < list.Items.Count && list.IsHandleCreated)
            {
                try
                {
                    list.TopItem = list.Items[topRow];
                }
                catch (Exception)
                {
                }
            }
        }

        protected static ToolStripButton Button(string text, Action click)
        {
            var button = new ToolStripButton(text) { DisplayStyle = ToolStripItemDisplayStyle.Text };
            button.Click += (s, e) => click();
            return button;
        }

        protected static void Set(ToolStripItem button, bool visible, bool enabled)
        {
            button.Visible = visible;
            button.Enabled = enabled;
        }

        protected static string Date(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("yyyy-MM-dd HH:mm") : string.Empty;
        }
    }
}
