/*
 * Shows one Ken's candidates in a DevExpress grid and lets the user mark rows, open one candidate,
 * and register the marked candidates for an event. The code keeps two notions of choice apart.
 * Grid selection is the highlighted row handles, set by clicks and the drag handlers. Marking is
 * the SELECTED column of the bound DataTable, which holds CheckEdit's checked value or its
 * unchecked value. Popup and menuNode commands turn a selection, clipboard text, typed IDs, a row
 * count or the last-action list into marks, and the bulk actions read the IsraelID of every marked
 * row. LoadAll binds the table; on a reload it first saves the marked IDs and the grid layout, and
 * FitGrid or FirstFit puts them back on the new table.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraGrid;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using ShadowPanel = fenbeMex.ShadowPanel;

namespace TaskVision
{
	/// <summary>
	/// Summary description for ManageNode.
	/// </summary>
	public class ManageNode : System.Windows.Forms.UserControl
	{
        private PersistentRepository persistentRepository1;
        private RepositoryItemCheckEdit CheckEdit;
        private GroupBox groupBox3;
        private Crownwood.Magic.Menus.MenuControl menuNode;
        private RepositoryItemDateEdit DateEdit;
        private RepositoryItemTextEdit repositoryItemTextEdit1;
        private ShadowPanel shadowPanel3;
        private GridControl grdCandidates;
        private GridView gvCandidates;
        private ToolBarButton AddExame;
        private ToolBarButton tbEditSurvey;
        private ToolBarButton sep1;
        internal ToolBarButton ImportNoteFilter;
        private ToolBar toolBar1;
        private ToolBarButton toolBarButton1;
        private ToolBarButton toolBarButton2;
        private ToolBarButton toolBarButton3;
        private ToolBarButton toolBarButton4;
        private ImageList imageList1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The Ken whose candidates fill the grid, fetched once by ID in the constructor; LoadAll
        /// asks it for a fresh candidates table on every load.
        /// </summary>
        private EvnoFen.Ken m_CurrentKen;
        /// <summary>
        /// Cache behind AvailableColumns; LoadAll sets it back to null so the next read fetches the
        /// list again from m_CurrentKen.
        /// </summary>
        private Hashtable m_arrAvailableColumns;
        private Hashtable m_arrGroupColumns = new Hashtable();
        /// <summary>
        /// IsraelIDs that were marked just before a reload, collected by SaveState and written back
        /// as marks by FitGrid or FirstFit once the new table is bound.
        /// </summary>
        private EvnoFen.PeopleList m_arrSelectedIds = new EvnoFen.PeopleList();
        /// <summary>
        /// IDs from the last bulk action or the last opened candidate; mnuMarkLast_Click marks them
        /// again, and the popup hides that command while this list is empty.
        /// </summary>
        private EvnoFen.PeopleList m_arrLastSelected = new EvnoFen.PeopleList();
        /// <summary>
        /// Lazily filled by the SelectedColumns property with the default visible columns, in
        /// display order.
        /// </summary>
        private ArrayList m_arrSelectedColumns;
        private GridLayoutPreserver m_Layout;
        /// <summary>
        /// Row handle where the current left-button drag started or last moved to; -1 means no drag
        /// is in progress.
        /// </summary>
        private int m_StartRowHandle = -1;

        /// <summary>
        /// Context menu shown on a right-click over a data row; its command objects are the same
        /// instances that menuNode holds.
        /// </summary>
        private Crownwood.Magic.Menus.PopupMenu popup;
        private Crownwood.Magic.Menus.MenuCommand mnuSelection;
        private Crownwood.Magic.Menus.MenuCommand mnuMark;
        private Crownwood.Magic.Menus.MenuCommand mnuMarkAll;
        private Crownwood.Magic.Menus.MenuCommand mnuMarkX;
        private Crownwood.Magic.Menus.MenuCommand mnuMarkLastSelected;
        private Crownwood.Magic.Menus.MenuCommand mnuUnMark;
        private Crownwood.Magic.Menus.MenuCommand mnuUnMarkAll;
        private Crownwood.Magic.Menus.MenuCommand mnuSep1;
        private Crownwood.Magic.Menus.MenuCommand mnuDetails;
        private Crownwood.Magic.Menus.MenuCommand mnuSep2;
        private Crownwood.Magic.Menus.MenuCommand mnuEvent;
        private Crownwood.Magic.Menus.MenuCommand mnuRegisterEvent;
        private Crownwood.Magic.Menus.MenuCommand mnuUnassignEvent;
        private Crownwood.Magic.Menus.MenuCommand mnuLetter;
        private Crownwood.Magic.Menus.MenuCommand mnuPasteMark;
        private Crownwood.Magic.Menus.MenuCommand mnuCopyMark;
        private Crownwood.Magic.Menus.MenuCommand mnuTypeMark;
        private Crownwood.Magic.Menus.MenuCommand mnuMarkNotComing;

        /// <summary>
        /// Builds the menus in code, binds the layout preserver to the grid view and resolves the
        /// Ken from KenId; the data itself is not loaded until the Load event runs.
        /// </summary>
        public ManageNode(int KenId)
        {
            // Must run first, because gvCandidates, menuNode and the other controls used below are
            // created there.
            InitializeComponent();

            popup = new Crownwood.Magic.Menus.PopupMenu();

            mnuSelection = new Crownwood.Magic.Menus.MenuCommand("בחירה");
            mnuMark = new Crownwood.Magic.Menus.MenuCommand("סמן");
            mnuMarkAll = new Crownwood.Magic.Menus.MenuCommand("סמן הכל");
            mnuMarkX = new Crownwood.Magic.Menus.MenuCommand("ראשונים X סמן");
            mnuPasteMark = new Crownwood.Magic.Menus.MenuCommand("סמן בהדבקה");
            mnuMarkLastSelected = new Crownwood.Magic.Menus.MenuCommand("סמן חניכים מפעולה אחרונה");
            mnuTypeMark = new Crownwood.Magic.Menus.MenuCommand("סמן חניכים בהקלדה");
            mnuCopyMark = new Crownwood.Magic.Menus.MenuCommand("העתק מסומנים");
            mnuUnMark = new Crownwood.Magic.Menus.MenuCommand("נקה");
            mnuUnMarkAll = new Crownwood.Magic.Menus.MenuCommand("נקה הכל");
            mnuMarkNotComing = new Crownwood.Magic.Menus.MenuCommand("סמן מבריזנים");
            mnuSep1 = new Crownwood.Magic.Menus.MenuCommand("-");
            mnuDetails = new Crownwood.Magic.Menus.MenuCommand("...הצג פרטים אישיים");
            mnuSep2 = new Crownwood.Magic.Menus.MenuCommand("-");
            mnuEvent = new Crownwood.Magic.Menus.MenuCommand("אירועים");
            mnuRegisterEvent = new Crownwood.Magic.Menus.MenuCommand("...רישום לאירוע");
            mnuUnassignEvent = new Crownwood.Magic.Menus.MenuCommand("הוצא מאירוע");
            mnuLetter = new Crownwood.Magic.Menus.MenuCommand("...הפק מכתב");

            // Tags are set on only some commands; no handler in this class reads them.
            mnuMark.Tag = "Mark";
            mnuMarkAll.Tag = "MarkAll";
            mnuMarkX.Tag = "MarkX";
            mnuUnMarkAll.Tag = "UnMarkAll";
            mnuUnMark.Tag = "UnMark";
            mnuDetails.Tag = "Details";
            mnuRegisterEvent.Tag = "CandEvent";
            mnuUnassignEvent.Tag = "Unassign";
            mnuMarkLastSelected.Tag = "LastSelected";
            mnuLetter.Tag = "Letter";

            // The shortcuts reach the user through menuNode, which gets these same commands at the
            // end of the constructor, and the Enter and Leave handlers switch menuNode on and off
            // with focus.
            mnuLetter.Shortcut = Shortcut.CtrlL;
            mnuMark.Shortcut = Shortcut.CtrlM;
            mnuMarkAll.Shortcut = Shortcut.CtrlA;
            mnuMarkX.Shortcut = Shortcut.CtrlX;
            mnuPasteMark.Shortcut = Shortcut.CtrlV;
            mnuCopyMark.Shortcut = Shortcut.CtrlC;
            mnuUnMarkAll.Shortcut = Shortcut.CtrlShiftU;
            mnuUnMark.Shortcut = Shortcut.CtrlU;
            mnuDetails.Shortcut = Shortcut.CtrlD;
            mnuMarkLastSelected.Shortcut = Shortcut.CtrlT;
            mnuTypeMark.Shortcut = Shortcut.CtrlK;
            mnuMarkNotComing.Shortcut = Shortcut.CtrlO;
            mnuRegisterEvent.Shortcut = Shortcut.CtrlR;

            // mnuSelection, mnuEvent and mnuUnassignEvent get no Click handler here, so choosing
            // them does nothing beyond opening their submenu, if they have one.
            mnuMarkAll.Click += new EventHandler(mnuMarkAll_Click);
            mnuUnMarkAll.Click += new EventHandler(mnuUnMarkAll_Click);
            mnuMarkX.Click += new EventHandler(mnuMarkX_Click);
            mnuPasteMark.Click += new EventHandler(mnuPasteMark_Click);
            mnuCopyMark.Click += new EventHandler(mnuCopyMark_Click);
            mnuMark.Click += new EventHandler(mnuMark_Click);
            mnuUnMark.Click += new EventHandler(mnuUnMark_Click);
            mnuDetails.Click += new EventHandler(mnuDetails_Click);
            mnuTypeMark.Click += new EventHandler(mnuTypeMark_Click);
            mnuLetter.Click += new EventHandler(mnuLetter_Click);
            mnuMarkLastSelected.Click += new EventHandler(mnuMarkLast_Click);
            mnuMarkNotComing.Click += new EventHandler(mnuMarkNotComing_Click);
            mnuRegisterEvent.Click += new EventHandler(mnuRegisterEvent_Click);

            // mnuSelection acts as a submenu, so all the marking commands appear one level down in
            // the popup, while details, event and letter commands sit at the top level.
            popup.MenuCommands.Add(mnuSelection);

            mnuSelection.MenuCommands.Add(mnuMark);
            mnuSelection.MenuCommands.Add(mnuMarkAll);
            mnuSelection.MenuCommands.Add(mnuMarkX);
            mnuSelection.MenuCommands.Add(mnuPasteMark);
            mnuSelection.MenuCommands.Add(mnuCopyMark);
            mnuSelection.MenuCommands.Add(mnuMarkLastSelected);
            mnuSelection.MenuCommands.Add(mnuTypeMark);
            mnuSelection.MenuCommands.Add(mnuUnMark);
            mnuSelection.MenuCommands.Add(mnuUnMarkAll);

            popup.MenuCommands.Add(mnuSep1);
            popup.MenuCommands.Add(mnuDetails);
            popup.MenuCommands.Add(mnuSep2);

            popup.MenuCommands.Add(mnuEvent);
            popup.MenuCommands.Add(mnuRegisterEvent);
            popup.MenuCommands.Add(mnuUnassignEvent);
            popup.MenuCommands.Add(mnuLetter);

            // menuNode is hidden by the designer but still holds the commands, so their keyboard
            // shortcuts can work without a visible menu bar.
            menuNode.MenuCommands.AddRange(new Crownwood.Magic.Menus.MenuCommand[] { mnuMarkNotComing, mnuTypeMark, mnuMarkLastSelected, mnuMark, mnuMarkAll, mnuMarkX, mnuUnMark, mnuUnMarkAll, mnuDetails, mnuRegisterEvent, mnuUnassignEvent, mnuLetter, mnuPasteMark, mnuCopyMark });

            // Bound to gvCandidates so that LoadAll can save and restore column layout and grid
            // selection across reloads.
            m_Layout = new GridLayoutPreserver(gvCandidates);

            // The Ken is looked up through the shared DBObjectsObserver by type and ID; the
            // resulting object supplies GetCandidates, Candidates and AvailableColumns later on.
            m_CurrentKen = (EvnoFen.Ken)EvnoFen.DBObjectsObserver.Instance().GetDBObject(typeof(EvnoFen.Ken), KenId);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Designers Code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.persistentRepository1 = new DevExpress.XtraEditors.Repository.PersistentRepository();
            this.CheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.DateEdit = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.shadowPanel3 = new ShadowPanel();
            this.grdCandidates = new DevExpress.XtraGrid.GridControl();
            this.gvCandidates = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.menuNode = new Crownwood.Magic.Menus.MenuControl();
            this.AddExame = new System.Windows.Forms.ToolBarButton();
            this.tbEditSurvey = new System.Windows.Forms.ToolBarButton();
            this.sep1 = new System.Windows.Forms.ToolBarButton();
            this.ImportNoteFilter = new System.Windows.Forms.ToolBarButton();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DateEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.shadowPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCandidates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCandidates)).BeginInit();
            this.SuspendLayout();
            // 
            // persistentRepository1
            // 
            this.persistentRepository1.Items.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.CheckEdit,
            this.DateEdit,
            this.repositoryItemTextEdit1});
            // 
            // CheckEdit
            // 
            this.CheckEdit.Name = "CheckEdit";
            this.CheckEdit.Properties.AllowFocused = false;
            this.CheckEdit.Properties.AutoHeight = false;
            this.CheckEdit.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.CheckEdit.Properties.CheckAlign = DevExpress.XtraEditors.Controls.CheckAlignStyles.Right;
            this.CheckEdit.Properties.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
            this.CheckEdit.Properties.ValueChecked = "כן";
            this.CheckEdit.Properties.ValueGrayed = "לא";
            this.CheckEdit.Properties.ValueUnchecked = "לא";
            // 
            // DateEdit
            // 
            this.DateEdit.Name = "DateEdit";
            this.DateEdit.Properties.AllowFocused = false;
            this.DateEdit.Properties.AutoHeight = false;
            this.DateEdit.Properties.BorderSides = DevExpress.XtraEditors.Controls.BorderSide.None;
            this.DateEdit.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.DateEdit.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo));
            this.DateEdit.Properties.ButtonsBorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.DateEdit.Properties.CloseUpKey = System.Windows.Forms.Keys.Return;
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            this.repositoryItemTextEdit1.Properties.AllowFocused = false;
            this.repositoryItemTextEdit1.Properties.AutoHeight = false;
            this.repositoryItemTextEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.shadowPanel3);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(0, 26);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(800, 470);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "רשימת חניכים";
            // 
            // shadowPanel3
            // 
            this.shadowPanel3.BackColor = System.Drawing.Color.Transparent;
            this.shadowPanel3.Controls.Add(this.grdCandidates);
            this.shadowPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.shadowPanel3.Font = new System.Drawing.Font("Arial", 10F);
            this.shadowPanel3.Location = new System.Drawing.Point(3, 18);
            this.shadowPanel3.Name = "shadowPanel3";
            this.shadowPanel3.Padding = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.shadowPanel3.ShadowColor = System.Drawing.Color.DimGray;
            this.shadowPanel3.ShadowWidth = 3;
            this.shadowPanel3.Size = new System.Drawing.Size(794, 449);
            this.shadowPanel3.TabIndex = 4;
            // 
            // grdCandidates
            // 
            this.grdCandidates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdCandidates.EditorsRepository = this.persistentRepository1;
            this.grdCandidates.Location = new System.Drawing.Point(0, 0);
            this.grdCandidates.MainView = this.gvCandidates;
            this.grdCandidates.Name = "grdCandidates";
            this.grdCandidates.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.grdCandidates.Size = new System.Drawing.Size(789, 444);
            this.grdCandidates.Styles.AddReplace("Actions", new DevExpress.Utils.ViewStyle("Actions", "", new System.Drawing.Font("Microsoft Sans Serif", 8F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Default, null, System.Drawing.Color.Cornsilk, System.Drawing.SystemColors.WindowText));
            this.grdCandidates.Styles.AddReplace("Row", new DevExpress.Utils.ViewStyle("Row", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Window, System.Drawing.SystemColors.WindowText));
            this.grdCandidates.Styles.AddReplace("DetailTip", new DevExpress.Utils.ViewStyle("DetailTip", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Info, System.Drawing.SystemColors.InfoText));
            this.grdCandidates.Styles.AddReplace("EvenRow", new DevExpress.Utils.ViewStyle("EvenRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.White, System.Drawing.SystemColors.WindowText));
            this.grdCandidates.Styles.AddReplace("HideSelectionRow", new DevExpress.Utils.ViewStyle("HideSelectionRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(228)))), ((int)(((byte)(248))))), System.Drawing.SystemColors.WindowText));
            this.grdCandidates.Styles.AddReplace("OddRow", new DevExpress.Utils.ViewStyle("OddRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(228)))), ((int)(((byte)(248))))), System.Drawing.SystemColors.WindowText));
            this.grdCandidates.Styles.AddReplace("Preview", new DevExpress.Utils.ViewStyle("Preview", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, true, false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Top, null, System.Drawing.SystemColors.Window, System.Drawing.Color.Navy));
            this.grdCandidates.Styles.AddReplace("GroupPanel", new DevExpress.Utils.ViewStyle("GroupPanel", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(116)))), ((int)(((byte)(205))))), System.Drawing.SystemColors.ControlText));
            this.grdCandidates.Styles.AddReplace("FooterPanel", new DevExpress.Utils.ViewStyle("FooterPanel", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Center, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(116)))), ((int)(((byte)(205))))), System.Drawing.Color.Black));
            this.grdCandidates.Styles.AddReplace("GroupButton", new DevExpress.Utils.ViewStyle("GroupButton", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlText));
            this.grdCandidates.Styles.AddReplace("FilterPanel", new DevExpress.Utils.ViewStyle("FilterPanel", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(116)))), ((int)(((byte)(205))))), System.Drawing.SystemColors.ControlLightLight));
            this.grdCandidates.Styles.AddReplace("FocusedCell", new DevExpress.Utils.ViewStyle("FocusedCell", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Highlight, System.Drawing.SystemColors.HighlightText));
            this.grdCandidates.Styles.AddReplace("FocusedRow", new DevExpress.Utils.ViewStyle("FocusedRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Highlight, System.Drawing.SystemColors.HighlightText));
            this.grdCandidates.Styles.AddReplace("FocusedGroup", new DevExpress.Utils.ViewStyle("FocusedGroup", "GridView", new System.Drawing.Font("Arial", 8.25F), "FocusedRow", DevExpress.Utils.StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Highlight, System.Drawing.SystemColors.HighlightText));
            this.grdCandidates.Styles.AddReplace("FilterButton", new DevExpress.Utils.ViewStyle("FilterButton", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlText));
            this.grdCandidates.Styles.AddReplace("VertLine", new DevExpress.Utils.ViewStyle("VertLine", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.ControlDark, System.Drawing.SystemColors.ControlDark));
            this.grdCandidates.Styles.AddReplace("SelectedRow", new DevExpress.Utils.ViewStyle("SelectedRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.RoyalBlue, System.Drawing.SystemColors.HighlightText));
            this.grdCandidates.Styles.AddReplace("Empty", new DevExpress.Utils.ViewStyle("Empty", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Window, System.Drawing.SystemColors.Window));
            this.grdCandidates.Styles.AddReplace("ColumnFilterButton", new DevExpress.Utils.ViewStyle("ColumnFilterButton", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Default, null, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlText));
            this.grdCandidates.Styles.AddReplace("ColumnFilterButtonPressed", new DevExpress.Utils.ViewStyle("ColumnFilterButtonPressed", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Default, null, System.Drawing.SystemColors.ControlText, System.Drawing.Color.Blue));
            this.grdCandidates.Styles.AddReplace("FilterButtonPressed", new DevExpress.Utils.ViewStyle("FilterButtonPressed", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.ControlText, System.Drawing.SystemColors.Window));
            this.grdCandidates.Styles.AddReplace("HorzLine", new DevExpress.Utils.ViewStyle("HorzLine", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.ControlDark, System.Drawing.SystemColors.ControlDark));
            this.grdCandidates.Styles.AddReplace("GroupFooter", new DevExpress.Utils.ViewStyle("GroupFooter", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlText));
            this.grdCandidates.Styles.AddReplace("GroupRow", new DevExpress.Utils.ViewStyle("GroupRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.ControlLight, System.Drawing.SystemColors.WindowText));
            this.grdCandidates.Styles.AddReplace("HeaderPanel", new DevExpress.Utils.ViewStyle("HeaderPanel", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.HotTrack));
            this.grdCandidates.Styles.AddReplace("PressedColumn", new DevExpress.Utils.ViewStyle("PressedColumn", "GridView", new System.Drawing.Font("Arial", 8.25F), "HeaderPanel", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseForeColor, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.Navy, System.Drawing.SystemColors.ControlLightLight));
            this.grdCandidates.TabIndex = 2;
            // 
            // gvCandidates
            // 
            this.gvCandidates.BehaviorOptions = ((DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags)(1443158));
            this.gvCandidates.CustomizationRowCount = 30;
            this.gvCandidates.DefaultEdit = this.repositoryItemTextEdit1;
            this.gvCandidates.GroupPanelText = "גרור כותרת עמודה לכאן על מנת לקבץ לפי עמודה זו";
            this.gvCandidates.Name = "gvCandidates";
            this.gvCandidates.VertScrollTipFieldName = null;
            this.gvCandidates.ViewOptions = ((DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags)(14814));
            this.gvCandidates.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvCandidates_CellValueChanging);
            this.gvCandidates.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvCandidates_CellValueChanged);
            this.gvCandidates.DoubleClick += new System.EventHandler(this.gvCandidates_DoubleClick);
            this.gvCandidates.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gvCandidates_MouseUp);
            this.gvCandidates.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gvCandidates_MouseDown);
            this.gvCandidates.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gvCandidates_MouseMove);
            // 
            // menuNode
            // 
            this.menuNode.AnimateStyle = Crownwood.Magic.Menus.Animation.SystemDefault;
            this.menuNode.AnimateTime = 100;
            this.menuNode.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.menuNode.Direction = Crownwood.Magic.Common.Direction.Horizontal;
            this.menuNode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.menuNode.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(177)));
            this.menuNode.HighlightTextColor = System.Drawing.SystemColors.MenuText;
            this.menuNode.Location = new System.Drawing.Point(0, 471);
            this.menuNode.Name = "menuNode";
            this.menuNode.Size = new System.Drawing.Size(800, 25);
            this.menuNode.Style = Crownwood.Magic.Common.VisualStyle.IDE;
            this.menuNode.TabIndex = 7;
            this.menuNode.TabStop = false;
            this.menuNode.Text = "menuNode";
            this.menuNode.Visible = false;
            // 
            // AddExame
            // 
            this.AddExame.Name = "AddExame";
            // 
            // tbEditSurvey
            // 
            this.tbEditSurvey.Name = "tbEditSurvey";
            // 
            // sep1
            // 
            this.sep1.Name = "sep1";
            // 
            // ImportNoteFilter
            // 
            this.ImportNoteFilter.Name = "ImportNoteFilter";
            // 
            // toolBar1
            // 
            this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButton1,
            this.toolBarButton2,
            this.toolBarButton3,
            this.toolBarButton4});
            this.toolBar1.Divider = false;
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(800, 26);
            this.toolBar1.TabIndex = 8;
            this.toolBar1.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar1_ButtonClick);
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.Text = "...מדבקות";
            this.toolBarButton1.ToolTipText = "...מדבקות";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Name = "toolBarButton2";
            this.toolBarButton2.Text = "...ניהול טפסים";
            this.toolBarButton2.ToolTipText = "...ניהול טפסים";
            this.toolBarButton2.Visible = false;
            // 
            // toolBarButton3
            // 
            this.toolBarButton3.Name = "toolBarButton3";
            this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Name = "toolBarButton4";
            this.toolBarButton4.Text = "...ייבוא וייצוא נתונים";
            this.toolBarButton4.Visible = false;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ManageNode
            // 
            this.BackColor = System.Drawing.Color.FromArgb(140, 180, 250);
            this.Controls.Add(this.menuNode);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.toolBar1);
            this.Font = new System.Drawing.Font("Arial", 9.75F);
            this.Name = "ManageNode";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Size = new System.Drawing.Size(800, 496);
            this.Enter += new System.EventHandler(this.ManageNode_Enter);
            this.Load += new System.EventHandler(this.ManageNode_Load);
            this.Leave += new System.EventHandler(this.ManageNode_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DateEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.shadowPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdCandidates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCandidates)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Loading
        /// <summary>
        /// Handles the first load. Whatever LoadAll sets for toolBar1, the line after it leaves the
        /// toolbar hidden.
        /// </summary>
        private void ManageNode_Load(object sender, System.EventArgs e)
		{
            this.Cursor = Cursors.WaitCursor;
            LoadAll();
            toolBar1.Visible = false;
            this.Cursor = Cursors.Default;
		}

        /// <summary>
        /// Used by LoadAll when m_Layout already holds a saved layout. The new table has already
        /// been bound and its columns populated at that point, so the saved column setup can be
        /// matched against them.
        /// </summary>
        public void FitGrid()
        {
            // The layout is loaded before the marks are written, and the saved row selection is
            // restored last, after OrderColumns.
            m_Layout.LoadLayout();
            gvCandidates.BeginUpdate();
            // Rows.Find returns null for a saved ID that is no longer in the new table, and that
            // mark is dropped. The marks are written after LoadLayout and before LoadSelectedRows.
            foreach (int Id in m_arrSelectedIds)
            {
                DataRow row = ((DataTable)grdCandidates.DataSource).Rows.Find(Id);
                if (row != null)
                    row["SELECTED"] = "כן";
            }
            gvCandidates.EndUpdate();
            m_Layout.OrderColumns();
            m_Layout.LoadSelectedRows();
        }

        /// <summary>
        /// Fits Grid
        /// </summary>
        /// 
        private void FirstFit()
        {
            // Any exception ends the fit quietly. The column settings made before the failing step
            // stay in place, and later steps are skipped.
            try
            {
                gvCandidates.BeginUpdate();
                DataColumn col;
                // Every grid column is first hidden with VisibleIndex -1, so only the columns
                // shown later by the layout or by SelectedColumns stay visible.
                foreach (GridColumn gridCol in gvCandidates.Columns)
                {
                    col = ((DataTable)grdCandidates.DataSource).Columns[gridCol.FieldName];
                    // A DataColumn with a "bool" extended property is shown with CheckEdit, whose
                    // checked and unchecked values are the strings the rest of the class compares
                    // against.
                    if (col.ExtendedProperties.ContainsKey("bool"))
                    {
                        gridCol.ColumnEdit = CheckEdit;
                    }
                    if (col.DataType == typeof(DateTime))
                    {
                        gridCol.FormatType = FormatTypeEnum.DateTime;
                        // "d" is the .NET short-date pattern, so DateTime cells show no time part.
                        gridCol.FormatString = "d";
                    }
                    
                    // The marking column cannot be filtered, so a grid filter never hides rows
                    // because of their mark.
                    if (gridCol.FieldName == "SELECTED")
                        gridCol.Options &= ~(DevExpress.XtraGrid.Columns.ColumnOptions.CanFiltered);
                    gridCol.VisibleIndex = -1;
                    // A unique column gets a Count summary, so the footer shows the number of rows
                    // through DisplayFormat's {0}.
                    if (col.Unique)
                    {
                        gridCol.SummaryItem.SummaryType = DevExpress.XtraGrid.SummaryItemType.Count;
                        gridCol.SummaryItem.FieldName = col.ColumnName;
                        gridCol.SummaryItem.DisplayFormat = "מספר חניכים: {0}";
                    }
                }
                gvCandidates.EndUpdate();

                // This branch does the same steps as FitGrid, but it does not skip IDs that
                // Rows.Find fails to find.
                if (m_Layout.HasLayout)
                {
                    m_Layout.LoadLayout();
                    foreach (int Id in m_arrSelectedIds)
                    {
                        ((DataTable)grdCandidates.DataSource).Rows.Find(Id)["SELECTED"] = "כן";
                    }
                    m_Layout.OrderColumns();
                    m_Layout.LoadSelectedRows();
                }
                else
                {
                    m_Layout.OrderColumns();

                    gvCandidates.BeginUpdate();
                    // VisibleIndex i follows the list order, so "Comments" gets index 0 and
                    // "SELECTED" gets index 9. A name missing from the grid's columns makes the
                    // indexer give null, which ends the fit through the catch.
                    for (int i = 0; i < SelectedColumns.Count; i++)
                    {
                        gvCandidates.Columns[SelectedColumns[i].ToString()].VisibleIndex = i;
                    }
                    gvCandidates.EndUpdate();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Binds a fresh candidates table and fits the grid. Called from Load and publicly for a
        /// reload. Grid layout and updates are suspended for the whole swap, so the grid does not
        /// redraw with a half-built column set.
        /// </summary>
        public void LoadAll()
        {
            // toolBar1 is visible only for administrators, as reported by the shared
            // DataLayerSingleton user information.
            toolBar1.Visible = EvnoFen.DataLayerSingleton.Instance().CurrentUserInformation.IsAdministrator;
            grdCandidates.SuspendLayout();
            grdCandidates.BeginUpdate();

            // A non-null DataSource means this is a reload. The marks and the layout must be
            // captured from the old table before the DataSource assignment below replaces it.
            if (grdCandidates.DataSource != null)
            {
                // A new list is created before SaveState runs, because SaveState only appends;
                // without it, IDs from earlier reloads would pile up.
                m_arrSelectedIds = new EvnoFen.PeopleList();
                m_arrAvailableColumns = null;
                SaveState();
                m_Layout.SaveLayout();
                m_Layout.SaveSelectedRows();
            }

            // Clears the Ken's cached candidates so that GetCandidates builds a new table instead
            // of returning the old one.
            m_CurrentKen.EmptyCandidatesObject();

            DataTable tb = m_CurrentKen.GetCandidates();
            grdCandidates.DataSource = tb;

            // Creates one grid column per DataTable column; FitGrid and FirstFit then shape these
            // columns.
            gvCandidates.PopulateColumns();

            if (m_Layout.HasLayout)
            {
                FitGrid();
            }
            else
            {
                FirstFit();
            }
            // Column widths are fitted after the layout is applied, so content width overrides any
            // width the layout restored.
            gvCandidates.BestFitColumns();
            grdCandidates.EndUpdate();
            grdCandidates.ResumeLayout(true);
        }
        #endregion

        #region Forms Methods
        /// <summary>
        /// A left release closes a drag-selection. A right release over a data row shows the popup,
        /// with each command shown only when its preconditions hold at that moment.
        /// </summary>
        private void gvCandidates_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                Point pt = new Point(e.X, e.Y);
                GridHitInfo hi = gvCandidates.CalcHitInfo(pt);

                if (e.Button == MouseButtons.Left)
                {
                    if (hi.InRow)
                    {
                        // Extends the selection from where the drag began to the release row. Then
                        // the drag state is cleared, whether the release was inside a row or not.
                        gvCandidates.SelectRange(m_StartRowHandle, hi.RowHandle);
                    }
                    m_StartRowHandle = -1;
                }
                // The right-click popup needs a hit inside a row and outside the group and column
                // panels, so header and group-panel clicks keep their own grid behaviour.
                if (e.Button == MouseButtons.Right && hi.InRow && !hi.InGroupPanel && !hi.InColumnPanel)
                {
                    bool IsSelected = this.IsSelected();
                    bool IsSingle = this.IsSingle();
                    bool IsUnMark = this.IsUnMark();
                    // Commands that act on marked rows (copy, clear all, register, letter) are
                    // shown only when at least one row in the whole table is marked, whatever the
                    // current grid selection.
                    int indCount = this.MarkedCount();
                    mnuSelection.Visible = true;
                    mnuMark.Visible = IsSelected;
                    mnuCopyMark.Visible = (indCount != 0);
                    mnuMarkLastSelected.Visible = (m_arrLastSelected.Count != 0);
                    mnuUnMark.Visible = IsUnMark;

                    mnuTypeMark.Visible = true;

                    mnuUnMarkAll.Visible = (indCount != 0);

                    mnuSep1.Visible = IsSingle;
                    // Details need exactly one selected data row; a single selected group row
                    // hides them, matching IsSingle.
                    mnuDetails.Visible = IsSingle;

                    mnuSep2.Visible = (indCount != 0);

                    mnuEvent.Visible = false;

                    // Event registration is offered only to administrators and only when at least
                    // one row is marked.
                    if (EvnoFen.DataLayerSingleton.Instance().CurrentUserInformation.IsAdministrator)
                        mnuRegisterEvent.Visible = (indCount != 0);
                    else
                        mnuRegisterEvent.Visible = false;
                    
                    mnuUnassignEvent.Visible = false;
                    mnuLetter.Visible = (indCount != 0);

                    popup.Style = Crownwood.Magic.Common.VisualStyle.IDE;

                    // pt is in grid coordinates. PointToScreen maps it as if relative to this
                    // control, and the offsets add the grid's position inside groupBox3 and
                    // shadowPanel3. Example: a click at (10,10) with the group box at (0,26), the
                    // panel at (3,18) and the grid at (0,0) lands at this control's screen origin
                    // plus (13,54).
                    pt = this.PointToScreen(pt);
                    pt.Offset(groupBox3.Left + shadowPanel3.Left + grdCandidates.Left, groupBox3.Top+ shadowPanel3.Top + grdCandidates.Top);
                    popup.TrackPopup(pt);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Builds one menu command per row of the shared events table. Each command carries its
        /// Event object in Tag, and its click goes to mnuRegisterEvent_Click. Each Event is
        /// resolved through DBObjectsObserver with the EventID and the data row as construction
        /// arguments.
        /// </summary>
        private Crownwood.Magic.Menus.MenuCommand[] GetCurrentMenuEvents()
        {
            EvnoFen.DataWS.DSEvents.EventDataTable events = EvnoFen.DataLayerSingleton.Instance().DsEvents.Event;

            Crownwood.Magic.Menus.MenuCommand[] mc = new Crownwood.Magic.Menus.MenuCommand[0];

            // The array is sized to the table's row count up front, and i fills it in the order
            // the rows are enumerated.
            Array.Resize(ref mc, events.Rows.Count);

            int i = 0;

            foreach (DataRow dr in events)
            {
                EvnoFen.Event current = (EvnoFen.Event)EvnoFen.DBObjectsObserver.Instance().GetDBObject(typeof(EvnoFen.Event), Convert.ToInt32(dr["EventID"]), new object[2] { Convert.ToInt32(dr["EventID"]), dr });

                Crownwood.Magic.Menus.MenuCommand mnuCommand = new Crownwood.Magic.Menus.MenuCommand(current.EventName, new EventHandler(mnuRegisterEvent_Click));
                mnuCommand.Tag = current;
                mc.SetValue(mnuCommand, i);
                i++;
            }
            return mc;
        }

        /// <summary>
        /// Writes the mark, or clears it, for every candidate under the current grid selection.
        /// Selected group rows count for all the data rows below them, and each ID is changed once
        /// even when both a group and its child are selected.
        /// </summary>
        public void ChangeSelectedCandidatesState(bool Mark)
        {
            EvnoFen.PeopleList CandsToChange = new EvnoFen.PeopleList();
            int[] rows = gvCandidates.GetSelectedRows();
            foreach (int row in rows)
            {
                SelectRows(row, CandsToChange);
            }

            // Mark true writes CheckEdit's checked value, false writes its unchecked value.
            string state = "לא";
            if (Mark)
                state = "כן";
            grdCandidates.BeginUpdate();
            gvCandidates.BeginUpdate();
            // All the Begin calls, and BeginLoadData on the table, hold back grid updates, sorting
            // and table notifications while many rows change. They are closed in reverse order
            // below.
            gvCandidates.BeginSelection();
            gvCandidates.BeginSort();
            ((DataTable)grdCandidates.DataSource).BeginLoadData();

            foreach (int Id in CandsToChange)
            {
                ((DataTable)grdCandidates.DataSource).Rows.Find(Id)["SELECTED"] = state;
            }
            ((DataTable)grdCandidates.DataSource).EndLoadData();
            gvCandidates.EndSort();
            gvCandidates.EndSelection();
            gvCandidates.EndUpdate();
            grdCandidates.EndUpdate();
            // After the bulk change every group is collapsed and the data source is refreshed, so
            // the grid redraws from the changed table.
            gvCandidates.CollapseAllGroups();
            grdCandidates.RefreshDataSource();
            grdCandidates.Refresh();
        }

        /// <summary>
        /// Clears every mark in the table, not just the marks of selected rows. Used after an
        /// action has consumed the marks, such as opening a candidate or registering for an event.
        /// Only rows that hold the checked value are written.
        /// </summary>
        public void UnMarkAll()
        {
            grdCandidates.BeginUpdate();
            gvCandidates.BeginUpdate();
            gvCandidates.BeginSelection();
            gvCandidates.BeginSort();
            foreach (DataRow dr in ((DataTable)grdCandidates.DataSource).Rows)
            {
                if (dr["SELECTED"].ToString() == "כן")
                {
                    dr["SELECTED"] = "לא";
                }
            }
            gvCandidates.EndSort();
            gvCandidates.EndSelection();
            gvCandidates.EndUpdate();
            grdCandidates.EndUpdate();

            grdCandidates.RefreshDataSource();
            grdCandidates.Refresh();
        }

        /// <summary>
        /// Replaces m_arrLastSelected with the IDs of all currently marked rows, so that a later
        /// mnuMarkLast_Click can restore them after UnMarkAll has cleared the marks.
        /// </summary>
        public void SaveLastSelected()
        {
            m_arrLastSelected.Clear();
            foreach (DataRow dr in ((DataTable)grdCandidates.DataSource).Rows)
            {
                if (dr["SELECTED"].ToString() == "כן")
                {
                    m_arrLastSelected.Add(Convert.ToInt32(dr["IsraelID"]));
                }
            }
        }

        /// <summary>
        /// True when the grid has at least one selected row handle; group rows count too.
        /// </summary>
        public bool IsSelected()
        {
            if (gvCandidates.GetSelectedRows() != null && gvCandidates.GetSelectedRows().Length != 0)
                return true;

            return false;
        }

        /// <summary>
        /// True only for exactly one selected handle that is a data row. ShowSelectedCandidate
        /// relies on this before reading its IsraelID.
        /// </summary>
        public bool IsSingle()
        {
            if (gvCandidates.GetSelectedRows() != null && gvCandidates.GetSelectedRows().Length == 1)
            {
                if (!gvCandidates.IsGroupRow(gvCandidates.GetSelectedRows()[0]))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True when at least one selected data row is marked; this decides whether the popup
        /// offers clearing. An exception while reading a row makes that row count as not marked.
        /// </summary>
        public bool IsUnMark()
        {
            if (gvCandidates.GetSelectedRows() != null && gvCandidates.GetSelectedRows().Length != 0)
            {
                foreach (int rowHandle in gvCandidates.GetSelectedRows())
                {
                    if (!gvCandidates.IsGroupRow(rowHandle))
                    {
                        try
                        {
                            if (gvCandidates.GetDataRow(rowHandle)["SELECTED"].ToString() == "כן")
                                return true;
                        }
                        catch
                        {
                        }
                    }

                }
            }

            return false;
        }

        /// <summary>
        /// Counts marked rows across the whole table, ignoring any grid filter or selection, by
        /// collecting their IDs into a temporary list and returning its Count.
        /// </summary>
        public int MarkedCount()
        {
            EvnoFen.PeopleList temp = new EvnoFen.PeopleList();
            foreach (DataRow dr in ((DataTable)grdCandidates.DataSource).Rows)
            {
                if (dr["SELECTED"].ToString() == "כן")
                {
                    temp.Add(Convert.ToInt32(dr["IsraelID"]));
                }
            }
            return temp.Count;
        }

        /// <summary>
        /// Adds to CandsToChange the IDs under one row handle, recursing into group rows. For a
        /// group, it starts at the first child handle and steps once per child: downward when that
        /// child is itself a group row, upward otherwise. Example: a group with three data children
        /// whose first handle is 4 visits 4, 5 and 6.
        /// </summary>
        private void SelectRows(int RowHandle, EvnoFen.PeopleList CandsToChange)
        {
            if (!gvCandidates.IsGroupRow(RowHandle))
            {
                int candId = Convert.ToInt32(gvCandidates.GetDataRow(RowHandle)["IsraelID"]);
                // The Contains check keeps each ID once when a group and rows inside it are both
                // selected.
                if (!CandsToChange.Contains(candId))
                {
                    CandsToChange.Add(candId);
                }
            }
            else
            {
                int childRowHandle = gvCandidates.GetChildRowHandle(RowHandle, 0);
                int ChildRows = gvCandidates.GetChildRowCount(RowHandle);
                bool Reversed = gvCandidates.IsGroupRow(childRowHandle);

                while (ChildRows > 0)
                {
                    SelectRows(childRowHandle, CandsToChange);
                    if (Reversed)
                    {
                        childRowHandle--;
                    }
                    else
                    {
                        childRowHandle++;
                    }
                    ChildRows--;
                }
            }
        }

        /// <summary>
        /// Opens the single selected candidate in a tab on MainForm, then records it as the
        /// last-action list and clears all marks. The casts assume the parent form is a MainForm
        /// and that the Ken's Candidates holds the padded key.
        /// </summary>
        public void ShowSelectedCandidate()
        {
            // A selected group row has no data row, so it opens nothing.
            if (IsSingle())
            {
                int israelId = Convert.ToInt32(gvCandidates.GetDataRow(gvCandidates.GetSelectedRows()[0])["IsraelID"]);
                // Keys in Candidates are nine-character strings. An ID with fewer than nine digits
                // gets zeros in front, so 12345678 is looked up as "012345678".
                if (israelId.ToString().Length < 9)
                    ((MainForm)ParentForm).CreateNewCandidateTab(israelId, m_CurrentKen.Candidates[israelId.ToString().PadLeft(9, '0')]);
                else
                    ((MainForm)ParentForm).CreateNewCandidateTab(israelId, m_CurrentKen.Candidates[israelId.ToString()]);
                // The opened candidate becomes the only entry of m_arrLastSelected, so Ctrl+T
                // afterwards marks just that one.
                m_arrLastSelected.Clear();
                m_arrLastSelected.Add(Convert.ToInt32(gvCandidates.GetDataRow(gvCandidates.GetSelectedRows()[0])["IsraelID"]));
                UnMarkAll();
            }
        }
        #endregion

        #region GridView Events

        /// <summary>
        /// Double-clicking a row does the same as the Details command, but without the message
        /// shown when the selection is not a single data row.
        /// </summary>
        private void gvCandidates_DoubleClick(object sender, System.EventArgs e)
        {
            ShowSelectedCandidate();
        }
        #endregion

        #region Drag-n-Drop
        /// <summary>
        /// Detects row selection according to first point of convergence
        /// </summary>
        /// 
        private void gvCandidates_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                GridHitInfo hi = gvCandidates.CalcHitInfo(new Point(e.X, e.Y));
                if (hi.InRow)
                {
                    m_StartRowHandle = hi.RowHandle;
                }
            }
        }

        /// <summary>
        /// Implements drag methodology
        /// </summary>
        private void gvCandidates_MouseMove(object sender, MouseEventArgs e)
        {
            // During a left drag, this selects from the stored handle to the row under the cursor,
            // then moves the stored handle to that row. Each move therefore adds the stretch since
            // the previous move. Leaving the rows stores the hit's RowHandle, which may not be a
            // data row.
            if (e.Button == MouseButtons.Left && m_StartRowHandle != -1)
            {
                GridHitInfo hi = gvCandidates.CalcHitInfo(new Point(e.X, e.Y));
                if (hi.InRow)
                {
                    gvCandidates.SelectRange(m_StartRowHandle, hi.RowHandle);
                }
                m_StartRowHandle = hi.RowHandle;
            }
        }

        #endregion

        #region Menu Events
        /// <summary>
        /// Marks again the IDs kept by the last registration or opened candidate. When none are
        /// kept, it shows a message and changes nothing.
        /// </summary>
        private void mnuMarkLast_Click(object sender, EventArgs e)
        {
            if (m_arrLastSelected.Count == 0)
            {
                HebMessageBox.Show("לא נעשתה פעולה ולכן אין חניכים לסמן", MessageBoxIcon.Information);
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            grdCandidates.BeginUpdate();
            gvCandidates.BeginUpdate();
            gvCandidates.BeginSelection();
            gvCandidates.BeginSort();
            // Rows.Find returns null for a remembered ID that is no longer in the table, and that
            // one is skipped.
            foreach (int Id in m_arrLastSelected)
            {
                DataRow row = ((DataTable)grdCandidates.DataSource).Rows.Find(Id);
                if (row != null)
                    row["SELECTED"] = "כן";
            }
            gvCandidates.EndSort();
            gvCandidates.EndSelection();
            gvCandidates.EndUpdate();
            grdCandidates.EndUpdate();
            grdCandidates.RefreshDataSource();
            grdCandidates.Refresh();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Marks every row in the table's DefaultView. The grid's own column filters are separate
        /// from DefaultView.
        /// </summary>
        private void mnuMarkAll_Click(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            grdCandidates.BeginUpdate();
            gvCandidates.BeginUpdate();
            gvCandidates.BeginSelection();
            gvCandidates.BeginSort();

            foreach (DataRowView dr in ((DataTable)grdCandidates.DataSource).DefaultView)
            {
                dr.Row["SELECTED"] = "כן";
            }
            gvCandidates.EndSort();
            gvCandidates.EndSelection();
            gvCandidates.EndUpdate();
            grdCandidates.EndUpdate();
            grdCandidates.RefreshDataSource();
            grdCandidates.Refresh();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Clears the SELECTED value on every row of the table. When nothing is marked, it shows a
        /// message instead of touching the table.
        /// </summary>
        private void mnuUnMarkAll_Click(object sender, System.EventArgs e)
        {
            if (this.MarkedCount() == 0)
            {
                HebMessageBox.Show("יש לבחור חניכים עליהם ברצונך לבצע את הפעולה", MessageBoxIcon.Information);
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            grdCandidates.BeginUpdate();
            gvCandidates.BeginUpdate();
            gvCandidates.BeginSelection();
            gvCandidates.BeginSort();
            foreach (DataRow dr in ((DataTable)grdCandidates.DataSource).Rows)
            {
                dr["SELECTED"] = "לא";
            }
            gvCandidates.EndSort();
            gvCandidates.EndSelection();
            gvCandidates.EndUpdate();
            grdCandidates.EndUpdate();
            grdCandidates.RefreshDataSource();
            grdCandidates.Refresh();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Marks the IDs found in clipboard text. Line breaks and tabs become commas, and trailing
        /// commas are trimmed: "123\r\n456\r\n" becomes "123,456", which is parsed as a PeopleList.
        /// </summary>
        private void mnuPasteMark_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                IDataObject idata = Clipboard.GetDataObject();
                if (idata.GetDataPresent(DataFormats.Text))
                {
                    string str = (string)idata.GetData(DataFormats.Text);
                    str = str.Replace("\r\n", ",");
                    str = str.Replace("\t", ",");

                    str = str.TrimEnd(',');

                    // A failure to parse the list goes to the outer catch before any Begin call,
                    // so the format message shows and no grid update is left open.
                    EvnoFen.PeopleList peopleList = new EvnoFen.PeopleList(str);
                    bool boolBadId = false;

                    grdCandidates.BeginUpdate();
                    gvCandidates.BeginUpdate();
                    gvCandidates.BeginSelection();
                    gvCandidates.BeginSort();

                    // Rows.Find returns null for an ID that is not in the table. Indexing that
                    // null throws, and the inner catch only sets the flag, so the remaining IDs
                    // are still marked.
                    foreach (int Id in peopleList)
                    {
                        try
                        {
                            ((DataTable)grdCandidates.DataSource).Rows.Find(Id)["SELECTED"] = "כן";
                        }
                        catch
                        {
                            boolBadId = true;
                        }
                    }

                    gvCandidates.EndSort();
                    gvCandidates.EndSelection();
                    gvCandidates.EndUpdate();
                    grdCandidates.EndUpdate();

                    grdCandidates.RefreshDataSource();
                    grdCandidates.Refresh();

                    // The message about missing candidates comes after the grid is refreshed, so
                    // the IDs that were found stay marked.
                    if (boolBadId)
                    {
                        HebMessageBox.Show(this, "חלק מהחניכים שניסית לבחור לא קיימים בקן.", MessageBoxIcon.Information);
                    }
                }
            }
            catch
            {
                HebMessageBox.Show(this, "החניכים שניסית להוסיף לא התווספו. יש לשמור על התבנית של תעודות זהות מופרדות בפסיקים.", MessageBoxIcon.Information);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Puts the PeopleList text of all marked IDs on the clipboard, with copy set to true so
        /// the data stays there after the application exits. mnuPasteMark_Click can read such text
        /// back.
        /// </summary>
        private void mnuCopyMark_Click(object sender, EventArgs e)
        {
            if (this.MarkedCount() == 0)
            {
                HebMessageBox.Show(this, "יש לבחור חניכים עליהם ברצונך לבצע את הפעולה", MessageBoxIcon.Information);
                return;
            }
            this.Cursor = Cursors.WaitCursor;

            EvnoFen.PeopleList toCopy = new EvnoFen.PeopleList();

            foreach (DataRow dr in ((DataTable)grdCandidates.DataSource).Rows)
            {
                if (dr["SELECTED"].ToString() == "כן")
                {
                    toCopy.Add(Convert.ToInt32(dr["IsraelID"]));
                }
            }

            Clipboard.SetDataObject(toCopy.ToString(), true);
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Marks the selected rows; the check only needs some grid selection, even when those rows
        /// are already marked.
        /// </summary>
        private void mnuMark_Click(object sender, EventArgs e)
        {
            if (!IsSelected())
            {
                HebMessageBox.Show(this, "יש לבחור חניכים עליהם ברצונך לבצע את הפעולה", MessageBoxIcon.Information);
                return;
            }
            ChangeSelectedCandidatesState(true);
        }

        /// <summary>
        /// Clears the selected rows' marks, but only when at least one selected data row is marked.
        /// </summary>
        private void mnuUnMark_Click(object sender, EventArgs e)
        {
            if (!IsUnMark())
            {
                HebMessageBox.Show(this, "יש לבחור חניכים עליהם ברצונך לבצע את הפעולה", MessageBoxIcon.Information);
                return;
            }
            ChangeSelectedCandidatesState(false);
        }

        /// <summary>
        /// Opens the candidate only for a single selected data row; otherwise it shows a message.
        /// </summary>
        private void mnuDetails_Click(object sender, EventArgs e)
        {
            if (!IsSingle())
            {
                HebMessageBox.Show(this, "יש לבחור חניך בודד עליו ברצונך לבצע את הפעולה", MessageBoxIcon.Information);
                return;
            }
            ShowSelectedCandidate();
        }

        /// <summary>
        /// Collects every marked IsraelID and opens frmEventStatus with them as an owned, non-modal
        /// window. The marks are then saved as the last-action list and cleared. Any exception is
        /// swallowed, and the wait cursor is always reset.
        /// </summary>
        private void mnuRegisterEvent_Click(object sender, EventArgs e)
        {
            if (this.MarkedCount() == 0)
            {
                HebMessageBox.Show("יש לבחור חניכים עליהם ברצונך לבצע את הפעולה", MessageBoxIcon.Information);
                return;
            }
            try
            {
                this.UseWaitCursor = true;
                EvnoFen.PeopleList arr = new EvnoFen.PeopleList();

                foreach (DataRow dr in ((DataTable)grdCandidates.DataSource).Rows)
                {
                    if (dr["SELECTED"].ToString() == "כן")
                    {
                        arr.Add(Convert.ToInt32(dr["IsraelID"]));
                    }
                }

                frmEventStatus frm = new frmEventStatus(arr, true, -1, "");
                frm.Show(this);
                // SaveLastSelected has to run before UnMarkAll, because it reads the marks that
                // UnMarkAll then clears.
                SaveLastSelected();
                UnMarkAll();
            }
            catch
            { }
            finally
            {
                this.UseWaitCursor = false;
            }
        }

        private void mnuUnassignEvent_Click(object sender, EventArgs e)
        {
        }

        private void mnuLetter_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows a small panel in the middle of this control that asks for a row count, starting at
        /// 100. Pressing Return marks that many rows from the top of the DefaultView, and losing
        /// focus removes the panel.
        /// </summary>
        private void mnuMarkX_Click(object sender, System.EventArgs e)
        {
            TextBox txtNum = new TextBox();
            Panel pNum = new Panel();
            pNum.Name = "pNum";
            pNum.Width = 120;
            pNum.BackColor = this.BackColor = System.Drawing.Color.FromArgb(140, 180, 250);
            pNum.Left = (this.Width - pNum.Width) / 2;
            pNum.Top = (this.Height - pNum.Height) / 2;
            pNum.BorderStyle = BorderStyle.FixedSingle;
            pNum.DockPadding.All = 10;
            pNum.DockPadding.Top = 5;
            txtNum.Name = "txtNum";
            txtNum.BorderStyle = BorderStyle.Fixed3D;
            txtNum.Text = "100";
            // Return is handled on KeyDown through TxtNum_KeyUp. KeyPress lets only digits and
            // editing keys through, and LostFocus closes the panel.
            txtNum.KeyDown += new KeyEventHandler(TxtNum_KeyUp);
            txtNum.KeyPress += new KeyPressEventHandler(TxtNum_KeyPress);
            txtNum.LostFocus += new EventHandler(TxtNum_LostFocus);

            Label lblNum = new Label();
            lblNum.Text = "מספר שורות";
            lblNum.TextAlign = ContentAlignment.TopCenter;

            // The panel's height is the label and text box heights plus the top padding (5) and
            // bottom padding (10).
            pNum.Height = lblNum.Height + txtNum.Height + pNum.DockPadding.Bottom + pNum.DockPadding.Top;
            pNum.Controls.Add(txtNum);
            pNum.Controls.Add(lblNum);
            txtNum.Dock = DockStyle.Bottom;
            lblNum.Dock = DockStyle.Top;
            pNum.Visible = true;
            lblNum.Visible = true;
            txtNum.Visible = true;
            this.Controls.Add(pNum);
            pNum.BringToFront();
            lblNum.BringToFront();
            txtNum.BringToFront();
            txtNum.Focus();
        }

        /// <summary>
        /// On Return, reads the count, removes the panel and marks the first rows of the
        /// DefaultView.
        /// </summary>
        private void TxtNum_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                try
                {
                    // The updates begin before the text is read, so the finally block's End calls
                    // always match them.
                    grdCandidates.BeginUpdate();
                    gvCandidates.BeginUpdate();
                    gvCandidates.BeginSelection();
                    gvCandidates.BeginSort();
                    // Convert throws on empty or non-numeric text. The panel is removed only after
                    // the number parses, so in that case the panel stays and the catch shows the
                    // digits-only message.
                    int num = Convert.ToInt32(((TextBox)sender).Text);
                    ((TextBox)sender).Parent.Visible = false;
                    this.Controls.Remove(((TextBox)sender).Parent);
                    this.Cursor = Cursors.WaitCursor;
                    DataView dv = ((DataTable)grdCandidates.DataSource).DefaultView;
                    // The count is capped at the view's row count. Example: 100 typed with 40 rows
                    // in the view marks rows 0 to 39.
                    if (num > dv.Count)
                        num = dv.Count;
                    for (int i = 0; i < num; i++)
                    {
                        ((DataTable)grdCandidates.DataSource).DefaultView[i].Row["SELECTED"] = "כן";
                    }
                }
                catch
                {
                    HebMessageBox.Show(this, "יש להכניס מספרים בלבד", MessageBoxIcon.Information);
                }
                finally
                {
                    gvCandidates.EndSort();
                    gvCandidates.EndSelection();
                    gvCandidates.EndUpdate();
                    grdCandidates.EndUpdate();
                    grdCandidates.RefreshDataSource();
                    grdCandidates.Refresh();
                    this.Cursor = Cursors.Default;
                }

            }
        }

        private void TxtNum_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Non-digit keys are swallowed unless they pass the test on the next line. Backspace
            // (char 8) and Delete (char 127) always pass.
            if (e.KeyChar > '9' || e.KeyChar < '0')
            {
                if (e.KeyChar != 8 && e.KeyChar != (char)127)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Closing on focus loss means that clicking anywhere else removes the panel without
        /// marking anything.
        /// </summary>
        private void TxtNum_LostFocus(object sender, EventArgs e)
        {
            ((TextBox)sender).Parent.Visible = false;
            this.Controls.Remove(((TextBox)sender).Parent);
        }
        #endregion

        #region Hepler Methods
        /// <summary>
        /// Appends the IsraelID of every marked row to m_arrSelectedIds and never clears the list.
        /// LoadAll gives it a new list first, so that only the current marks are carried over the
        /// reload.
        /// </summary>
        public void SaveState()
        {
            foreach (DataRow dr in ((DataTable)grdCandidates.DataSource).Rows)
            {
                if (dr["SELECTED"].ToString() == "כן")
                {
                    m_arrSelectedIds.Add(Convert.ToInt32(dr["IsraelID"]));
                }
            }
        }

        /// <summary>
        /// Returns false only when some marked row has the unchecked value in ISCURRENT and the
        /// user answers No to the confirmation. If no marked row matches, no question is asked and
        /// it returns true.
        /// </summary>
        private bool IsNonPresentAct()
        {
            bool boolAnyNotPresent = false;
            foreach (DataRow dr in ((DataTable)grdCandidates.DataSource).Rows)
            {
                if (dr["SELECTED"].ToString() == "כן" && dr["ISCURRENT"].ToString() == "לא")
                {
                    boolAnyNotPresent = true;
                    break;
                }
            }

            if (boolAnyNotPresent)
            {
                if (HebMessageBox.Show(this, "אתה עומד לבצע פעולה על חניכים שזוהי אינה הצומת הנוכחית שלהם, האם להמשיך?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Fetches the Ken's available columns on first read and caches them until LoadAll clears
        /// the cache.
        /// </summary>
        private System.Collections.Hashtable AvailableColumns
        {
            get
            {
                if (m_arrAvailableColumns == null)
                {
                    m_arrAvailableColumns = m_CurrentKen.AvailableColumns();
                }
                return m_arrAvailableColumns;
            }
        }

        /// <summary>
        /// Builds the default visible column list once and keeps it for the control's lifetime;
        /// FirstFit gives each name its position in the list as VisibleIndex.
        /// </summary>
        private System.Collections.ArrayList SelectedColumns
        {
            get
            {
                if (m_arrSelectedColumns == null)
                {
                    m_arrSelectedColumns = new ArrayList();

                    m_arrSelectedColumns.Add("Comments");
                    m_arrSelectedColumns.Add("CellPhone");
                    m_arrSelectedColumns.Add("Phone");
                    m_arrSelectedColumns.Add("Address");
                    m_arrSelectedColumns.Add("IsraelID");
                    m_arrSelectedColumns.Add("LayerName");
                    m_arrSelectedColumns.Add("GroupName");
                    m_arrSelectedColumns.Add("LastName");
                    m_arrSelectedColumns.Add("FirstName");
                    m_arrSelectedColumns.Add("SELECTED");
                }
                return m_arrSelectedColumns;
            }
        }

        /// <summary>
        /// Exposes the grid view itself, not a copy, so a caller that exports it sees the current
        /// columns, grouping and filter.
        /// </summary>
        public DevExpress.XtraGrid.Views.Grid.GridView ExcelReportGrid
        {
            get
            {
                return gvCandidates;
            }
        }
        #endregion

        /// <summary>
        /// Disabling menuNode when focus leaves this control keeps its shortcut commands from
        /// acting while another control has focus; Enter turns them back on.
        /// </summary>
        private void ManageNode_Leave(object sender, System.EventArgs e)
        {
            menuNode.Enabled = false;
        }

        private void ManageNode_Enter(object sender, System.EventArgs e)
        {
            menuNode.Enabled = true;
        }

        /// <summary>
        /// Opens a panel for typing one ID at a time. Return marks that ID and clears the box for
        /// the next one, Escape closes the panel, and losing focus closes it too.
        /// </summary>
        private void mnuTypeMark_Click(object sender, EventArgs e)
        {
            TextBox txtNum1 = new TextBox();
            Panel pNum = new Panel();
            pNum.Name = "pNum";
            pNum.Width = 150;
            pNum.BackColor = this.BackColor = System.Drawing.Color.FromArgb(140, 180, 250);
            pNum.Left = (this.Width - pNum.Width) / 2;
            pNum.Top = (this.Height - pNum.Height) / 2;
            pNum.BorderStyle = BorderStyle.FixedSingle;
            pNum.DockPadding.All = 10;
            pNum.DockPadding.Top = 5;
            txtNum1.Name = "txtNum1";
            txtNum1.BorderStyle = BorderStyle.Fixed3D;
            txtNum1.Text = "";
            txtNum1.KeyDown += new KeyEventHandler(TxtNum1_KeyDown);
            txtNum1.KeyPress += new KeyPressEventHandler(TxtNum1_KeyPress);
            txtNum1.LostFocus += new EventHandler(TxtNum1_LostFocus);

            Label lblNum = new Label();
            lblNum.Text = "תעודת זהות";
            lblNum.TextAlign = ContentAlignment.TopCenter;

            pNum.Height = lblNum.Height + txtNum1.Height + pNum.DockPadding.Bottom + pNum.DockPadding.Top;
            pNum.Controls.Add(txtNum1);
            // Setting Parent after Controls.Add attaches the control to the same panel again, so
            // both steps leave the text box and the label inside pNum.
            txtNum1.Parent = pNum;
            pNum.Controls.Add(lblNum);
            lblNum.Parent = pNum;
            txtNum1.Dock = DockStyle.Bottom;
            lblNum.Dock = DockStyle.Top;
            pNum.Visible = true;
            lblNum.Visible = true;
            txtNum1.Visible = true;
            this.Controls.Add(pNum);
            pNum.BringToFront();
            lblNum.BringToFront();
            txtNum1.BringToFront();
            txtNum1.Focus();
        }

        /// <summary>
        /// Escape removes the panel. Return checks the typed ID with CheckLegalID, finds its row by
        /// the table's primary key and marks it.
        /// </summary>
        private void TxtNum1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                ((TextBox)sender).Parent.Visible = false;
                this.Controls.Remove(((TextBox)sender).Parent);
                return;
            }
            if (e.KeyData == Keys.Return)
            {
                try
                {
                    // Convert.ToInt32 drops leading zeros: "012345678" becomes 12345678.
                    // CheckLegalID pads the value back to nine digits before it checks.
                    int num = Convert.ToInt32(((TextBox)sender).Text);
                    // CheckLegalID returns -1 for a valid ID, so any other result means the check
                    // digit did not match. After the message, a fresh input panel is opened.
                    if (CheckLegalID(num.ToString()) != -1)
                    {
                        HebMessageBox.Show(this, "מספר תעודת הזהות לא חוקי.", MessageBoxIcon.Information);
                        mnuTypeMark_Click(this, new EventArgs());
                        return;
                    }
                    // Rows.Find searches the table's primary key with the integer ID; null means
                    // this Ken's table has no such candidate.
                    DataRow dr = ((DataTable)grdCandidates.DataSource).Rows.Find(num);
                    if (dr == null)
                    {
                        HebMessageBox.Show(this, "החניך לא נמצא ברשימה.", MessageBoxIcon.Information);
                        mnuTypeMark_Click(this, new EventArgs());
                        return;
                    }
                    this.Cursor = Cursors.WaitCursor;
                    grdCandidates.BeginUpdate();
                    gvCandidates.BeginUpdate();
                    gvCandidates.BeginSelection();
                    gvCandidates.BeginSort();
                    dr["SELECTED"] = "כן";
                    gvCandidates.EndSort();
                    gvCandidates.EndSelection();
                    gvCandidates.EndUpdate();
                    grdCandidates.EndUpdate();
                    grdCandidates.RefreshDataSource();
                    grdCandidates.Refresh();
                    // After a successful mark the text is cleared and focus goes back to the box,
                    // so the next ID can be typed at once.
                    this.Cursor = Cursors.Default;
                    ((TextBox)sender).Text = "";
                    ((TextBox)sender).Focus();
                }
                catch
                {
                    HebMessageBox.Show(this, "מספר תעודת הזהות לא חוקי.", MessageBoxIcon.Information);
                    mnuTypeMark_Click(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Applies the same digit filter as TxtNum_KeyPress: Backspace and Delete pass, and any
        /// other non-digit key is swallowed.
        /// </summary>
        private void TxtNum1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar > '9' || e.KeyChar < '0')
            {
                if (e.KeyChar != 8 && e.KeyChar != (char)127)
                {
                    e.Handled = true;
                }
            }
        }

        private void TxtNum1_LostFocus(object sender, EventArgs e)
        {
            ((TextBox)sender).Parent.Visible = false;
            this.Controls.Remove(((TextBox)sender).Parent);
        }

        /// <summary>
        /// Returns -1 when the last of nine digits matches a Luhn-style check digit, and otherwise
        /// returns the check digit it expected. Example: "123456782" sums 1+4+3+8+5+3+7+7=38, which
        /// gives check digit (10-8)%10=2, equal to the last digit, so the result is -1.
        /// </summary>
        public int CheckLegalID(string checkID)
        {
            int i, j = 0, checkDigit, tempID;
            string tempString;
            int returnVal = -1;

            // Converting to an integer and back drops leading zeros and spaces, and PadLeft then
            // restores nine characters, so "12345678" is checked as "012345678". Text that does
            // not parse throws to the caller.
            tempID = Convert.ToInt32(checkID);
            tempString = tempID.ToString();
            tempString = tempString.PadLeft(9, '0');

            // Positions 1 to 8 go into the sum. Odd positions add the digit itself. Even positions
            // add the digit doubled, reduced to a single digit.
            for (i = 1; i <= 8; i++)
            {
                if (i % 2 == 0)
                {
                    switch (Convert.ToInt32(tempString.Substring(i - 1, 1)))
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                            {
                                j = j + (Convert.ToInt32(tempString.Substring(i - 1, 1)) * 2);
                                break;
                            }
                        // These cases add the digit sum of the doubled value: 5 gives 10, so 1; 6
                        // gives 12, so 3; 7 gives 14, so 5; 8 gives 16, so 7; 9 gives 18, so 9.
                        case 5:
                            j = j + 1;
                            break;
                        case 6:
                            j = j + 3;
                            break;
                        case 7:
                            j = j + 5;
                            break;
                        case 8:
                            j = j + 7;
                            break;
                        case 9:
                            j = j + 9;
                            break;
                    }
                }
                else
                    j = j + Convert.ToInt32(tempString.Substring(i - 1, 1));
            }

            // The outer % 10 makes a sum that already ends in 0 give check digit 0 rather than 10.
            checkDigit = (10 - (j % 10)) % 10;

            if (checkDigit == Convert.ToInt32(tempString.Substring(8, 1)))
                returnVal = -1;
            else
                returnVal = checkDigit;
            return returnVal;
        }

        private delegate void FunctionDelegate();

        private void mnuMarkNotComing_Click(object sender, EventArgs e)
        {
            
        }

        private void AddGradeKind()
        {
        }

        private void AddSurveyKind()
        {
        }

        private void PsycoTransfer()
        {
        }

        private void ExportData()
        {
        }

        private void ImportData()
        {
        }

        private string SelectGrade()
        {
            return "";
        }

        /// <summary>
        /// Saves an edit after it is committed, for columns that do not use CheckEdit. The row's
        /// IsraelID and the new value go to ChangeValue. A failure shows an error message, and the
        /// grid keeps the edited value.
        /// </summary>
        private void gvCandidates_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            if (e.Column.ColumnEdit != CheckEdit)
            {
                try
                {
                    int CandidateId = Convert.ToInt32(gvCandidates.GetDataRow(e.RowHandle)["IsraelID"]);
                    ChangeValue(e.Column.FieldName, CandidateId, e.Value);
                }
                catch
                {
                    HebMessageBox.Show(".חלה בעיה בשמירת הערך", MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Check-box columns are handled on CellValueChanging instead, so the value goes to
        /// ChangeValue as soon as the box is toggled rather than when the cell is left.
        /// </summary>
        private void gvCandidates_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            if (e.Column.ColumnEdit == CheckEdit)
            {
                try
                {
                    int CandidateId = Convert.ToInt32(gvCandidates.GetDataRow(e.RowHandle)["IsraelID"]);
                    ChangeValue(e.Column.FieldName, CandidateId, e.Value);
                }
                catch
                {
                    HebMessageBox.Show(".חלה בעיה בשמירת הערך", MessageBoxIcon.Error);
                }
            }
        }

        private void ChangeValue(string FieldName, int CandidateId, object newValue)
        {
        }

        /// <summary>
        /// Dispatches on each button's Text, so a button's Text must match one of the case labels
        /// exactly. A button whose text matches no case does nothing when clicked.
        /// </summary>
        private void ToolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            switch (e.Button.Text)
            {
                case "...ניהול מבחנים":
                    {
                        AddGradeKind();
                        break;
                    }
                case "...ניהול טפסים":
                    {
                        AddSurveyKind();
                        break;
                    }
                case "...ייבוא וייצוא נתונים מפסיכולוגיה":
                    {
                        PsycoTransfer();
                        break;
                    }
            }
        }
	}
}
