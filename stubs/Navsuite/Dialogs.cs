// Stand-in for the Navsuite shell's dialogs (Torrimex.Navsuite.UI): a list, a tree, a name input and a
// text edit dialog, each shown over the pane with its own soft-key menu.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.UI;

namespace Torrimex.Navsuite.UI
{
    public class NavTextboxContentChangedArgs : EventArgs
    {
        public string NewContent;

        public NavTextboxContentChangedArgs(string prNewContent)
        {
            NewContent = prNewContent;
        }
    }

    public delegate void NavTextboxContentChangedEventHandler(object sender, NavTextboxContentChangedArgs e);

    public delegate void EditFormClosedDelegate(object sender, EventArgs e);

    public class NavMessageResponseEventArgs : EventArgs
    {
        public bool Confirmed;

        public NavMessageResponseEventArgs(bool prConfirmed)
        {
            Confirmed = prConfirmed;
        }
    }

    public delegate void NavMessageResponseDelegate(object sender, NavMessageResponseEventArgs e);

    public class NodeClickedEventArgs : EventArgs
    {
    }

    public delegate void NodeClicked(object sender, NodeClickedEventArgs e);

    /// <summary>
    /// A dialog of the pane: a title and its content; the pane shows its soft-key menu in the menu area.
    /// </summary>
    public class NavDialog : UserControl
    {
        private string _key;
        private Label _title = new Label();
        private SoftKeyMenu _dialogMenu;

        public NavDialog(string prKey)
        {
            _key = prKey;
            BackColor = Color.WhiteSmoke;
            _title.Dock = DockStyle.Top;
            _title.Height = 24;
            _title.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            Controls.Add(_title);
        }

        public string Key
        {
            get { return _key; }
        }

        public string DialogTitle
        {
            get { return _title.Text; }
            set { _title.Text = value; }
        }

        public SoftKeyMenu DialogMenu
        {
            get { return _dialogMenu; }
            set
            {
                _dialogMenu = value;
                _dialogMenu.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// Whether the dialog covers the whole pane; otherwise it keeps its own bounds.
        /// </summary>
        internal virtual bool FillsPane
        {
            get { return true; }
        }

        /// <summary>
        /// The pane that shows this dialog.
        /// </summary>
        internal PaneBaseControl Pane { get; set; }

        /// <summary>
        /// The control that had the keyboard focus when the dialog opened.
        /// </summary>
        internal Control ReturnFocus { get; set; }

        /// <summary>
        /// Adds the content, filling the space below the title.
        /// </summary>
        protected void AddContent(Control prContent)
        {
            prContent.Dock = DockStyle.Fill;
            Controls.Add(prContent);
            prContent.BringToFront();
        }

        /// <summary>
        /// The cross key: true when the dialog has handled it, else the pane closes the dialog.
        /// </summary>
        internal virtual bool HandleCrossKey()
        {
            return false;
        }
    }

    /// <summary>
    /// A scrolling list of rows, each with a code.
    /// </summary>
    public class NavScrollingGridDialog : NavDialog
    {
        private ListBox _grid = new ListBox();
        private List<string> _codes = new List<string>();

        public NavScrollingGridDialog(string prKey) : base(prKey)
        {
            AddContent(_grid);
        }

        public void GridInitialise(int prColumns, int prRowHeight, float[] prColumnWidths)
        {
            _grid.DrawMode = DrawMode.OwnerDrawFixed;
            _grid.ItemHeight = prRowHeight;
            _grid.DrawItem += new DrawItemEventHandler(DrawRow);
        }

        private void DrawRow(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();

            if (e.Index >= 0)
            {
                TextRenderer.DrawText(e.Graphics, _grid.Items[e.Index].ToString(), _grid.Font, e.Bounds, e.ForeColor,
                                      TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }

        public void GridAddRow(string prCode, string[] prCells)
        {
            _codes.Add(prCode);
            _grid.Items.Add(string.Join("  ", prCells));
        }

        public void GridDeleteAllRows()
        {
            _codes.Clear();
            _grid.Items.Clear();
        }

        public void GridScrollToTop()
        {
            _grid.TopIndex = 0;
        }

        public string[] GridSelectedRowCodes()
        {
            List<string> codes = new List<string>();

            foreach (int index in _grid.SelectedIndices)
            {
                codes.Add(_codes[index]);
            }

            return codes.ToArray();
        }

        public void GridSetRowSelectedAll(bool prSelected, bool prRedraw)
        {
            for (int index = 0; index < _grid.Items.Count; index++)
            {
                _grid.SetSelected(index, prSelected);
            }
        }
    }

    /// <summary>
    /// A tree of branches holding leaves, each leaf with a code.
    /// </summary>
    public class NavTreeDialog : NavDialog
    {
        private Label _treeLabel = new Label();
        private TreeView _tree = new TreeView();
        private List<TreeNode> _branches = new List<TreeNode>();

        public event NodeClicked TreeNodeSelected;

        public NavTreeDialog(string prKey) : base(prKey)
        {
            AddContent(_tree);
            _treeLabel.Dock = DockStyle.Top;
            Controls.Add(_treeLabel);
            _treeLabel.BringToFront();
            _tree.BringToFront();
            _tree.HideSelection = false;
            _tree.AfterSelect += new TreeViewEventHandler(OnAfterSelect);
        }

        public string TreeLabelText
        {
            get { return _treeLabel.Text; }
            set { _treeLabel.Text = value; }
        }

        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            if (TreeNodeSelected != null)
            {
                TreeNodeSelected(this, new NodeClickedEventArgs());
            }
        }

        public void TreeClearAll()
        {
            _branches.Clear();
            _tree.Nodes.Clear();
        }

        public void TreeAddBranch(string prText)
        {
            _branches.Add(new TreeNode(prText));
        }

        public void TreeAddLeafToBranch(int prBranch, string prCode, string prText)
        {
            TreeNode leaf = new TreeNode(prText);
            leaf.Tag = prCode;
            _branches[prBranch].Nodes.Add(leaf);
        }

        public void TreeGenerateStructure()
        {
            _tree.Nodes.AddRange(_branches.ToArray());
            _tree.ExpandAll();
        }

        public void TreeScrollToTop()
        {
            if (_tree.Nodes.Count > 0)
            {
                _tree.TopNode = _tree.Nodes[0];
            }
        }

        /// <summary>
        /// The codes of the selected leaves (a branch has no code).
        /// </summary>
        public string[] TreeGetSelectedLeafCodes()
        {
            TreeNode selected = _tree.SelectedNode;
            return (selected != null && selected.Tag != null) ? new string[] { (string)selected.Tag } : new string[0];
        }
    }

    /// <summary>
    /// A text box to type a name into.
    /// </summary>
    public class NavNameInputDialog : NavDialog
    {
        private TextBox _textBox = new TextBox();

        public event NavTextboxContentChangedEventHandler TextBoxContentChanged;

        public NavNameInputDialog(string prKey) : base(prKey)
        {
            AddContent(_textBox);
            _textBox.TextChanged += new EventHandler(OnTextChanged);
        }

        public string TextBoxValue
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            if (TextBoxContentChanged != null)
            {
                TextBoxContentChanged(this, new NavTextboxContentChangedArgs(_textBox.Text));
            }
        }
    }

    /// <summary>
    /// Edits one text: OK (or Enter) hands the new content on, Cancel (or Escape) closes.
    /// </summary>
    public class NavTextboxEditDialog : NavDialog
    {
        private TextBox _textBox = new TextBox();
        private Theme _currentTheme;

        public event NavTextboxContentChangedEventHandler ContentChanged;
        public event EditFormClosedDelegate EditFormClosed;

        public NavTextboxEditDialog(string prInitialText) : base("TextboxEdit")
        {
            BorderStyle = BorderStyle.FixedSingle;
            _textBox.Text = prInitialText;
            _textBox.Dock = DockStyle.Top;
            _textBox.KeyDown += new KeyEventHandler(OnTextBoxKeyDown);
            Controls.Add(_textBox);
            _textBox.BringToFront();
        }

        internal override bool FillsPane
        {
            get { return false; }
        }

        public Theme CurrentTheme
        {
            get { return _currentTheme; }
            set
            {
                _currentTheme = value;
                BackColor = value.GetColor("DialogBackground");
            }
        }

        /// <summary>
        /// The text box that the user types in.
        /// </summary>
        public TextBox TextBox
        {
            get { return _textBox; }
        }

        /// <summary>
        /// Puts the OK and Cancel buttons into the dialog's menu.
        /// </summary>
        public void SetupSoftKeyMenu()
        {
            SoftKeyPanel panel = DialogMenu.AddPanel("MainPanel");
            panel.Controls.Add(new MultiButton("btnOK", "OK", delegate { Accept(); }));
            panel.Controls.Add(new MultiButton("btnCancel", "Cancel", delegate { Cancel(); }));
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Accept();
            }
        }

        private void Accept()
        {
            if (ContentChanged != null)
            {
                ContentChanged(this, new NavTextboxContentChangedArgs(_textBox.Text));
            }
        }

        private void Cancel()
        {
            if (EditFormClosed != null)
            {
                EditFormClosed(this, EventArgs.Empty);
            }
        }

        internal override bool HandleCrossKey()
        {
            Cancel();
            return true;
        }

        /// <summary>
        /// Closes the dialog if the pane still shows it.
        /// </summary>
        public void Close()
        {
            if (Pane != null)
            {
                Pane.CloseDialog(this);
            }
        }
    }
}
