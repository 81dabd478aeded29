/*
 * Builds the main window in code: a side panel with a tree of regions and their kens, a list of
 * events and a property grid, beside a tab control of opened pages. Selecting a node or list entry
 * shows a properties wrapper for a ken or event; a double-click or Enter opens it. Each tab is
 * named by a key: K plus the ken ID, E plus the event name, or C plus the member's ID. Later calls
 * find tabs by that name to select or refresh them and to avoid opening one twice. The menu
 * exports, closes the current tab or closes the form.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using EvnoFen;

namespace TaskVision
{
    /// <summary>
    /// The main window: the regions with their kens, the open events, the selected one's
    /// properties, and a tab for each opened ken, event or member.
    /// </summary>
    public class MainForm : Form
    {
        private TreeView tvKens = new TreeView();
        private ListBox lstEvents = new ListBox();
        private PropertyGrid propertyGrid = new PropertyGrid();
        private TabControl tabPages = new TabControl();

        public MainForm(ArrayList regions)
        {
            Text = "רישום חניכים";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            Size = new Size(1100, 700);

            // Each node's Tag holds its Region or Ken, which is what the property grid and
            // OpenItem act on; region nodes open nothing and clear the grid.
            foreach (EvnoFen.Region region in regions)
            {
                TreeNode regionNode = tvKens.Nodes.Add(region.RegionName);
                regionNode.Tag = region;
                foreach (Ken ken in region.Kens)
                    regionNode.Nodes.Add(ken.KenName).Tag = ken;
            }
            tvKens.ExpandAll();
            tvKens.Dock = DockStyle.Fill;
            // With no selected node, null clears the property grid.
            tvKens.AfterSelect += delegate { ShowProperties(tvKens.SelectedNode == null ? null : tvKens.SelectedNode.Tag); };
            tvKens.NodeMouseDoubleClick += delegate(object sender, TreeNodeMouseClickEventArgs e) { OpenItem(e.Node.Tag); };
            tvKens.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter && tvKens.SelectedNode != null) OpenItem(tvKens.SelectedNode.Tag); };

            // Event objects are fetched through DBObjectsObserver by ID, with the ID and the row
            // passed along; the list shows each through its text form.
            foreach (DataRow dr in DataLayerSingleton.Instance().DsEvents.Event)
                lstEvents.Items.Add(DBObjectsObserver.Instance().GetDBObject(typeof(Event), Convert.ToInt32(dr["EventID"]), new object[] { Convert.ToInt32(dr["EventID"]), dr }));
            lstEvents.Dock = DockStyle.Bottom;
            lstEvents.Height = 160;
            lstEvents.SelectedIndexChanged += delegate { ShowProperties(lstEvents.SelectedItem); };
            lstEvents.DoubleClick += delegate { OpenItem(lstEvents.SelectedItem); };
            // Enter with no selected item passes null, which OpenItem ignores.
            lstEvents.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) OpenItem(lstEvents.SelectedItem); };

            propertyGrid.Dock = DockStyle.Bottom;
            propertyGrid.Height = 200;
            propertyGrid.ToolbarVisible = false;

            // Docking goes from the last added control back: the property grid takes the bottom
            // edge first, the events box sits above it, and the tree fills what remains.
            Panel side = new Panel();
            side.Dock = DockStyle.Right;
            side.Width = 260;
            side.Controls.Add(tvKens);
            side.Controls.Add(Titled("אירועים פתוחים", lstEvents));
            side.Controls.Add(propertyGrid);
            tabPages.Dock = DockStyle.Fill;
            tabPages.RightToLeftLayout = true;
            // With docking running from the last added control back, the menu takes the top and
            // the side panel the right. The splitter lies against the panel's left edge, so it can
            // resize it, and the tabs fill the rest.
            Controls.Add(tabPages);
            Controls.Add(new Splitter() { Dock = DockStyle.Right });
            Controls.Add(side);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("קובץ");
            file.DropDownItems.Add("ייצוא ל-Excel", null, delegate { ExportCurrentPage(); });
            file.DropDownItems.Add("סגירת הלשונית", null, delegate { CloseCurrentPage(); });
            file.DropDownItems.Add("יציאה", null, delegate { Close(); });
            menu.Items.Add(file);
            MainMenuStrip = menu;
            Controls.Add(menu);
        }

        private static Control Titled(string title, ListBox list)
        {
            GroupBox box = new GroupBox();
            box.Text = title;
            box.Dock = DockStyle.Bottom;
            // The box is 20 pixels taller than the list so its caption fits, and the list then
            // fills it.
            box.Height = list.Height + 20;
            list.Dock = DockStyle.Fill;
            box.Controls.Add(list);
            return box;
        }

        private void ShowProperties(object item)
        {
            // The grid shows a properties wrapper, not the object itself; anything else, including
            // a region or null, clears it.
            if (item is Ken)
                propertyGrid.SelectedObject = new KenProperties((Ken)item);
            else if (item is Event)
                propertyGrid.SelectedObject = new EventProperties((Event)item);
            else
                propertyGrid.SelectedObject = null;
        }

        /// <summary>
        /// Opens a ken's or an event's page, or selects it when it is open already.
        /// </summary>
        public void OpenItem(object item)
        {
            Ken ken = item as Ken;
            Event ev = item as Event;
            // A tab is added only when none has the key; otherwise SelectPage has already brought
            // the existing one forward.
            if (ken != null && !SelectPage("K" + ken.KenId))
                AddPage("K" + ken.KenId, ken.KenName, new ManageNode(ken.KenId));
            else if (ev != null && !SelectPage("E" + ev.EventName))
            {
                // The event keeps the registrations it loaded; a new page shows the current ones.
                ev.ReloadPeople();
                // Event tabs are keyed by name, so two events with the same name share one tab.
                AddPage("E" + ev.EventName, ev.EventName, new ShowEvent(ev));
            }
        }

        private bool SelectPage(string key)
        {
            // Tabs are found by their Name, which AddPage sets to the key.
            if (!tabPages.TabPages.ContainsKey(key))
                return false;
            tabPages.SelectedTab = tabPages.TabPages[key];
            return true;
        }

        private void AddPage(string key, string text, Control page)
        {
            TabPage tab = new TabPage(text);
            tab.Name = key;
            page.Dock = DockStyle.Fill;
            tab.Controls.Add(page);
            tabPages.TabPages.Add(tab);
            // The new tab is selected at once.
            tabPages.SelectedTab = tab;
        }

        /// <summary>
        /// Opens a tab with the member's details: each column's caption and value.
        /// </summary>
        public void CreateNewCandidateTab(int israelId, object candidate)
        {
            if (SelectPage("C" + israelId))
                return;
            // The object must be a DataRow; anything else throws on this cast.
            DataRow row = (DataRow)candidate;
            ListView details = new ListView();
            details.View = View.Details;
            details.RightToLeftLayout = true;
            details.Columns.Add("שדה", 150);
            details.Columns.Add("ערך", 300);
            foreach (DataColumn column in row.Table.Columns)
                details.Items.Add(new ListViewItem(new string[] { column.Caption, Convert.ToString(row[column]) }));
            // The tab title needs FirstName and LastName columns in the row.
            AddPage("C" + israelId, Convert.ToString(row["FirstName"]) + " " + Convert.ToString(row["LastName"]), details);
        }

        /// <summary>
        /// Finds the member through the data layer, then opens the member's tab.
        /// </summary>
        public void CreateNewCandidateTab(int israelId)
        {
            DataLayerResult result = DataLayerSingleton.Instance().FindPeople(israelId.ToString(), "");
            // A result other than Success, or an empty first table, shows a notice and opens
            // nothing.
            if (result.ResultType != DataLayerResultType.Success || result.DataSet.Tables[0].Rows.Count == 0)
            {
                HebMessageBox.Show(this, "החניך לא נמצא.", MessageBoxIcon.Information);
                return;
            }
            CreateNewCandidateTab(israelId, result.DataSet.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Reloads the open page with the key; does nothing when no such page is open.
        /// </summary>
        public void RefreshPage(string key)
        {
            if (!tabPages.TabPages.ContainsKey(key))
                return;
            // A ken or event tab holds its page as its only child, at index 0, as AddPage put it;
            // a member tab holds a ListView and is not reloaded.
            Control page = tabPages.TabPages[key].Controls[0];
            if (page is ManageNode)
                ((ManageNode)page).LoadAll();
            else if (page is ShowEvent)
                ((ShowEvent)page).LoadAll();
        }

        private Control CurrentPage
        {
            // Null when no tab is open; otherwise the page that AddPage put at index 0.
            get { return tabPages.SelectedTab == null ? null : tabPages.SelectedTab.Controls[0]; }
        }

        /// <summary>
        /// Exports the current ken's or event's grid to Excel, with the counter column.
        /// </summary>
        public void ExportCurrentPage()
        {
            DevExpress.XtraGrid.Views.Grid.GridView grid = null;
            // Only ken and event pages have a grid to export; a member page, or no page at all,
            // leaves the call doing nothing.
            if (CurrentPage is ManageNode)
                grid = ((ManageNode)CurrentPage).ExcelReportGrid;
            else if (CurrentPage is ShowEvent)
                grid = ((ShowEvent)CurrentPage).ExcelReportGrid;
            if (grid == null)
                return;
            CExporter exporter = new CExporter();
            exporter.PromptAndReport(grid, true, tabPages.SelectedTab.Text, Text, true);
            exporter.DestroyExcel();
        }

        public void CloseCurrentPage()
        {
            if (tabPages.SelectedTab == null)
                return;
            // Mono's tab control fails when the focus leaves its closing last tab for the tab
            // control itself, so the focus goes to the kens first.
            if (tabPages.SelectedTab.Contains(ActiveControl))
                tvKens.Focus();
            // Disposing the selected tab also removes it from the tab control.
            tabPages.SelectedTab.Dispose();
        }
    }
}
