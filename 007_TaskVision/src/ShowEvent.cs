/*
 * Lists the people of one Event in a right-to-left DevExpress grid, grouped by status, and lets
 * the user mark them through a SELECTED column that holds the CheckEdit's checked or unchecked
 * string. LoadAll reads the table from the event on Load and on each reload. Before replacing the
 * data source it saves the marked IDs and the grid layout, and afterwards it restores them through
 * FitGrid, or through FirstFit when no layout exists yet. Mouse handlers drive drag selection and
 * a context popup whose items are shown according to the current selection and marks; a hidden
 * menu bar carries the same commands with their keyboard shortcuts. Most marking commands find
 * rows with DataTable.Rows.Find on an IsraelID value, so the table's primary key must be that ID
 * column. The marks then feed the clipboard copy, the registration form and the last-action list.
 */
namespace TaskVision
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Data;
	using System.Windows.Forms;
	using DevExpress.XtraGrid;
	using DevExpress.XtraGrid.Columns;
	using DevExpress.XtraGrid.Views.Grid;
	using Crownwood.Magic.Common;
	using Crownwood.Magic.Menus;
	using DevExpress.XtraGrid.Views.Base;
	using DevExpress.XtraEditors.Repository;
	using EvnoFen;
	using ShadowPanel = fenbeMex.ShadowPanel;

	/// <summary>
	/// Summary description for ShowEvent.
	/// </summary>
	public class ShowEvent : System.Windows.Forms.UserControl
	{
		#region Properties and Paramaters

		/// <summary>
		/// Holds no entries in the shown code; nothing reads or writes it here.
		/// </summary>
		private Hashtable m_arrGroupColumns = new Hashtable();
		private PersistentRepository persistentRepository1;
		private RepositoryItemCheckEdit CheckEdit;
		private RepositoryItemDateEdit DateEdit;
		private GroupBox groupBox3;
		private Crownwood.Magic.Menus.MenuControl menuNode;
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
		private RepositoryItemTextEdit repositoryItemTextEdit1;
		/// <summary>
		/// IDs of rows marked before a reload; SaveState fills it and FitGrid or FirstFit writes
		/// the marks back after the new table is bound.
		/// </summary>
		private PeopleList m_arrSelectedIds  = new PeopleList();
		/// <summary>
		/// IDs from the last completed action, such as opening a person or registering marked
		/// people; it drives the "mark from last action" command and its visibility in the popup.
		/// </summary>
		private PeopleList m_arrLastSelected = new PeopleList();
		
		private Event m_CurrentEvent;
		private ArrayList m_arrSelectedColumns;
		private GridLayoutPreserver m_Layout;
	    private ShadowPanel shadowPanel3;
	    private DevExpress.XtraGrid.GridControl grdCandidates;
	    private DevExpress.XtraGrid.Views.Grid.GridView gvCandidates;
		/// <summary>
		/// Row handle where a left-button drag began; -1 means no drag is in progress.
		/// </summary>
		private int m_StartRowHandle = -1;

		/// <summary>
		/// Exposes the grid view itself, not a copy, so callers see the current columns, grouping
		/// and filter.
		/// </summary>
		public DevExpress.XtraGrid.Views.Grid.GridView ExcelReportGrid
		{
			get
			{
				return this.gvCandidates;
				
			}
		}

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
		private Crownwood.Magic.Menus.MenuCommand mnuLetter;
		private Crownwood.Magic.Menus.MenuCommand mnuPasteMark;
		private Crownwood.Magic.Menus.MenuCommand mnuCopyMark;
		private Crownwood.Magic.Menus.MenuCommand mnuTypeMark;
		private Crownwood.Magic.Menus.MenuCommand mnuMarkNotComing;
		#endregion

		

		#region Initializations
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only an explicit Dispose releases the designer components; a finalizer pass goes
			// straight to the base class.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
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
          this.CheckEdit.Properties.AllowFocused = false;
          this.CheckEdit.Properties.AutoHeight = false;
          this.CheckEdit.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
          this.CheckEdit.Properties.CheckAlign = DevExpress.XtraEditors.Controls.CheckAlignStyles.Center;
          this.CheckEdit.Name = "CheckEdit";
          this.CheckEdit.Properties.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
          this.CheckEdit.Properties.ValueChecked = "כן";
          this.CheckEdit.Properties.ValueGrayed = "לא";
          this.CheckEdit.Properties.ValueUnchecked = "לא";
          // 
          // DateEdit
          // 
          this.DateEdit.Properties.AllowFocused = false;
          this.DateEdit.Properties.AutoHeight = false;
          this.DateEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
          this.DateEdit.Properties.ButtonsBorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
          this.DateEdit.Properties.CloseUpKey = System.Windows.Forms.Keys.Return;
          this.DateEdit.Properties.BorderSides = DevExpress.XtraEditors.Controls.BorderSide.None;
          this.DateEdit.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
          this.DateEdit.Name = "DateEdit";
          // 
          // repositoryItemTextEdit1
          // 
          this.repositoryItemTextEdit1.Properties.AllowFocused = false;
          this.repositoryItemTextEdit1.Properties.AutoHeight = false;
          this.repositoryItemTextEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
          this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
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
          this.shadowPanel3.DockPadding.Bottom = 5;
          this.shadowPanel3.DockPadding.Right = 5;
          this.shadowPanel3.Font = new System.Drawing.Font("Arial", 10F);
          this.shadowPanel3.Location = new System.Drawing.Point(3, 18);
          this.shadowPanel3.Name = "shadowPanel3";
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
          this.grdCandidates.Styles.AddReplace("Preview", new DevExpress.Utils.ViewStyle("Preview", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, true, false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Top, null, System.Drawing.SystemColors.Window, System.Drawing.Color.Navy));
          this.grdCandidates.Styles.AddReplace("FooterPanel", new DevExpress.Utils.ViewStyle("FooterPanel", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Center, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(116)))), ((int)(((byte)(205))))), System.Drawing.Color.Black));
          this.grdCandidates.Styles.AddReplace("GroupButton", new DevExpress.Utils.ViewStyle("GroupButton", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlText));
          this.grdCandidates.Styles.AddReplace("FilterButtonPressed", new DevExpress.Utils.ViewStyle("FilterButtonPressed", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.ControlText, System.Drawing.SystemColors.Window));
          this.grdCandidates.Styles.AddReplace("EvenRow", new DevExpress.Utils.ViewStyle("EvenRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.White, System.Drawing.SystemColors.WindowText));
          this.grdCandidates.Styles.AddReplace("HideSelectionRow", new DevExpress.Utils.ViewStyle("HideSelectionRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(228)))), ((int)(((byte)(248))))), System.Drawing.SystemColors.WindowText));
          this.grdCandidates.Styles.AddReplace("FilterButton", new DevExpress.Utils.ViewStyle("FilterButton", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlText));
          this.grdCandidates.Styles.AddReplace("PressedColumn", new DevExpress.Utils.ViewStyle("PressedColumn", "GridView", new System.Drawing.Font("Arial", 8.25F), "HeaderPanel", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseForeColor, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.Navy, System.Drawing.SystemColors.ControlLightLight));
          this.grdCandidates.Styles.AddReplace("GroupPanel", new DevExpress.Utils.ViewStyle("GroupPanel", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(116)))), ((int)(((byte)(205))))), System.Drawing.SystemColors.ControlText));
          this.grdCandidates.Styles.AddReplace("ColumnFilterButtonPressed", new DevExpress.Utils.ViewStyle("ColumnFilterButtonPressed", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Default, null, System.Drawing.SystemColors.ControlText, System.Drawing.Color.Blue));
          this.grdCandidates.Styles.AddReplace("Empty", new DevExpress.Utils.ViewStyle("Empty", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Window, System.Drawing.SystemColors.Window));
          this.grdCandidates.Styles.AddReplace("HeaderPanel", new DevExpress.Utils.ViewStyle("HeaderPanel", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.HotTrack));
          this.grdCandidates.Styles.AddReplace("GroupRow", new DevExpress.Utils.ViewStyle("GroupRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.ControlLight, System.Drawing.SystemColors.WindowText));
          this.grdCandidates.Styles.AddReplace("HorzLine", new DevExpress.Utils.ViewStyle("HorzLine", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.ControlDark, System.Drawing.SystemColors.ControlDark));
          this.grdCandidates.Styles.AddReplace("ColumnFilterButton", new DevExpress.Utils.ViewStyle("ColumnFilterButton", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Default, null, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlText));
          this.grdCandidates.Styles.AddReplace("FocusedRow", new DevExpress.Utils.ViewStyle("FocusedRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Highlight, System.Drawing.SystemColors.HighlightText));
          this.grdCandidates.Styles.AddReplace("VertLine", new DevExpress.Utils.ViewStyle("VertLine", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.ControlDark, System.Drawing.SystemColors.ControlDark));
          this.grdCandidates.Styles.AddReplace("GroupFooter", new DevExpress.Utils.ViewStyle("GroupFooter", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlText));
          this.grdCandidates.Styles.AddReplace("FocusedCell", new DevExpress.Utils.ViewStyle("FocusedCell", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Highlight, System.Drawing.SystemColors.HighlightText));
          this.grdCandidates.Styles.AddReplace("OddRow", new DevExpress.Utils.ViewStyle("OddRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(228)))), ((int)(((byte)(248))))), System.Drawing.SystemColors.WindowText));
          this.grdCandidates.Styles.AddReplace("SelectedRow", new DevExpress.Utils.ViewStyle("SelectedRow", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.RoyalBlue, System.Drawing.SystemColors.HighlightText));
          this.grdCandidates.Styles.AddReplace("FocusedGroup", new DevExpress.Utils.ViewStyle("FocusedGroup", "GridView", new System.Drawing.Font("Arial", 8.25F), "FocusedRow", DevExpress.Utils.StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Highlight, System.Drawing.SystemColors.HighlightText));
          this.grdCandidates.Styles.AddReplace("Row", new DevExpress.Utils.ViewStyle("Row", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Window, System.Drawing.SystemColors.WindowText));
          this.grdCandidates.Styles.AddReplace("FilterPanel", new DevExpress.Utils.ViewStyle("FilterPanel", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(116)))), ((int)(((byte)(205))))), System.Drawing.SystemColors.ControlLightLight));
          this.grdCandidates.Styles.AddReplace("Actions", new DevExpress.Utils.ViewStyle("Actions", "", new System.Drawing.Font("Microsoft Sans Serif", 8F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Default, null, System.Drawing.Color.Cornsilk, System.Drawing.SystemColors.WindowText));
          this.grdCandidates.Styles.AddReplace("DetailTip", new DevExpress.Utils.ViewStyle("DetailTip", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseVertAlignment | DevExpress.Utils.StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Info, System.Drawing.SystemColors.InfoText));
          this.grdCandidates.TabIndex = 2;
          // 
          // gvCandidates
          // 
          this.gvCandidates.BehaviorOptions = ((DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags)(((((((((((DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.AllowFocusGroups | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.AllowSummaryUpdate) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.PopupMenuShowAggregates) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.PopupMenuShowFooter) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.PopupMenuShowGroupSummary) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.PopupMenuShowColumns) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.PopupMenuShowGroupBy) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.PopupMenuAllowSort) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.PopupMenuAllowColumnRemoving) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.PopupMenuAllowGroupingColumns) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.PopupMenuAllReason)));
          this.gvCandidates.CustomizationRowCount = 30;
          this.gvCandidates.DefaultEdit = this.repositoryItemTextEdit1;
          this.gvCandidates.GroupPanelText = "גרור כותרת עמודה לכאן על מנת לקבץ לפי עמודה זו";
          this.gvCandidates.Name = "gvCandidates";
          this.gvCandidates.ViewOptions = ((DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags)(((((DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.UseDisappearingViewInfoCache | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.AlwaysRowCollection) 
            | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.ShowColumnStyles) 
            | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.ShowColumnMenu) 
            | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.ColorInPlace)));
          this.gvCandidates.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gvCandidates_MouseDown);
          this.gvCandidates.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gvCandidates_MouseMove);
          this.gvCandidates.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gvCandidates_MouseUp);
          this.gvCandidates.DoubleClick += new System.EventHandler(this.gvCandidates_DoubleClick);
          this.gvCandidates.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvCandidates_CellValueChanging);
          this.gvCandidates.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvCandidates_CellValueChanged);
          this.gvCandidates.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gvCandidates_RowCellStyle);
          // 
          // menuNode
          // 
          this.menuNode.AnimateStyle = Crownwood.Magic.Menus.Animation.System;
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
          this.toolBarButton1.Text = "...מדבקות";
          this.toolBarButton1.ToolTipText = "...מדבקות";
          // 
          // toolBarButton2
          // 
          this.toolBarButton2.Text = "...ניהול טפסים";
          this.toolBarButton2.ToolTipText = "...ניהול טפסים";
          // 
          // toolBarButton3
          // 
          this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
          // 
          // toolBarButton4
          // 
          this.toolBarButton4.Text = "...ייבוא וייצוא נתונים";
          // 
          // imageList1
          // 
          this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
          this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
          // 
          // ShowEvent
          // 
          this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(180)))), ((int)(((byte)(250)))));
          this.Controls.Add(this.menuNode);
          this.Controls.Add(this.groupBox3);
          this.Controls.Add(this.toolBar1);
          this.Font = new System.Drawing.Font("Arial", 9.75F);
          this.Name = "ShowEvent";
          this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
          this.Size = new System.Drawing.Size(800, 496);
          this.Load += new System.EventHandler(this.ShowEvent_Load);
          this.Enter += new System.EventHandler(this.ShowEvent_Enter);
          this.Leave += new System.EventHandler(this.ShowEvent_Leave);
          ((System.ComponentModel.ISupportInitialize)(this.CheckEdit)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.DateEdit)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
          this.groupBox3.ResumeLayout(false);
          this.shadowPanel3.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.grdCandidates)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.gvCandidates)).EndInit();
          this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Builds the popup and command set in code after the designer controls exist; the event's
		/// people are not read here but on Load, through LoadAll.
		/// </summary>
		public ShowEvent(Event selectedEvent)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The popup nests the marking commands under mnuSelection; details, registration and
			// letter commands sit at its top level.
			popup = new PopupMenu();
			mnuSelection = new MenuCommand("בחירה");

			mnuMark = new MenuCommand("סמן");
			mnuMarkAll = new MenuCommand("סמן הכל");
			mnuMarkX = new MenuCommand ("ראשונים X סמן");
			mnuPasteMark = new MenuCommand("סמן בהדבקה");
			mnuMarkLastSelected = new MenuCommand("סמן חניכים מפעולה אחרונה");
			mnuTypeMark = new MenuCommand("סמן חניכים בהקלדה");
			mnuCopyMark = new MenuCommand("העתק מסומנים");

			mnuUnMark= new MenuCommand("נקה");
			mnuUnMarkAll=new MenuCommand("נקה הכל");
			mnuMarkNotComing = new MenuCommand("סמן מבריזנים");

			mnuSep1 = new MenuCommand("-");
			mnuDetails = new MenuCommand("...הצג פרטים אישיים");
			mnuSep2 = new MenuCommand("-");
			mnuEvent = new MenuCommand("אירועים");
			mnuRegisterEvent = new MenuCommand("...שינוי הרשמה לאירוע");
			
			mnuLetter = new MenuCommand("...הפק מכתב");

			// Tags identify each command by a fixed key; the click handlers below are wired
			// directly and do not read them.
			mnuMark.Tag=("Mark");
			mnuMarkAll.Tag=("MarkAll");
			mnuMarkX.Tag=("MarkX");
			mnuUnMarkAll.Tag=("UnMarkAll");
			mnuUnMark.Tag=("UnMark");
			mnuDetails.Tag=("Details");
			mnuRegisterEvent.Tag=("CandEvent");
			mnuMarkLastSelected.Tag=("LastSelected");
			mnuLetter.Tag=("Letter");

			// Shortcuts such as Ctrl+C and Ctrl+V are bound to mark copy and mark paste, not to
			// ordinary cell copy and paste.
			mnuLetter.Shortcut = Shortcut.CtrlL;
			mnuMark.Shortcut= Shortcut.CtrlM;
			mnuMarkAll.Shortcut= Shortcut.CtrlA;
			mnuMarkX.Shortcut= Shortcut.CtrlX;
			mnuPasteMark.Shortcut= Shortcut.CtrlV;
			mnuCopyMark.Shortcut= Shortcut.CtrlC;
			mnuUnMarkAll.Shortcut=Shortcut.CtrlShiftU;
			mnuUnMark.Shortcut= Shortcut.CtrlU;
			mnuDetails.Shortcut= Shortcut.CtrlD;
			mnuMarkLastSelected.Shortcut= Shortcut.CtrlT;
			mnuTypeMark.Shortcut= Shortcut.CtrlK;
			mnuMarkNotComing.Shortcut= Shortcut.CtrlO;
			mnuRegisterEvent.Shortcut= Shortcut.CtrlR;
	
			mnuMarkAll.Click+=new EventHandler(mnuMarkAll_Click);
			mnuUnMarkAll.Click+=new EventHandler(mnuUnMarkAll_Click);    
			mnuMarkX.Click+=new EventHandler(mnuMarkX_Click);
			mnuPasteMark.Click+=new EventHandler(mnuPasteMark_Click);
			mnuCopyMark.Click+=new EventHandler(mnuCopyMark_Click);
			mnuMark.Click+=new EventHandler(mnuMark_Click);
			mnuUnMark.Click+=new EventHandler(mnuUnMark_Click);
			mnuDetails.Click+=new EventHandler(mnuDetails_Click);
			mnuTypeMark.Click+=new EventHandler(mnuTypeMark_Click);
			mnuLetter.Click+=new EventHandler(mnuLetter_Click);
			
			mnuMarkLastSelected.Click+=new EventHandler(mnuMarkLast_Click);
			mnuMarkNotComing.Click += new EventHandler(mnuMarkNotComing_Click);
			mnuRegisterEvent.Click+=new EventHandler(mnuRegisterEvent_Click);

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
			popup.MenuCommands.Add(mnuLetter);
			
			// The menu bar is docked but invisible; it holds the same command objects, including
			// mnuMarkNotComing, which the popup never shows.
			menuNode.MenuCommands.AddRange(new MenuCommand[]{mnuMarkNotComing,mnuTypeMark,mnuMarkLastSelected,mnuMark,mnuMarkAll,mnuMarkX,mnuUnMark,mnuUnMarkAll,mnuDetails,mnuRegisterEvent, mnuLetter, mnuPasteMark,mnuCopyMark});

			// The layout preserver must wrap the view before LoadAll runs, because LoadAll asks it
			// whether a saved layout exists.
			m_Layout=new GridLayoutPreserver(gvCandidates);
			m_CurrentEvent = selectedEvent;
            		
		}

		#endregion

		private void ShowEvent_Load(object sender, System.EventArgs e)
		{
			// The wait cursor covers the database read and grid rebuild in LoadAll.
			this.Cursor = Cursors.WaitCursor;
			LoadAll();
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Reapplies a saved layout to a freshly bound table: layout first, then the saved marks,
		/// then column order and finally the saved row selection, so the selection is restored
		/// against the final row order.
		/// </summary>
		public void FitGrid()
		{
			m_Layout.LoadLayout();
			gvCandidates.BeginUpdate();
			// Rows.Find looks rows up by the table's primary key, which must be the ID, and
			// returns null for an ID not in the table; the mark of a person no longer in the
			// event is dropped.
			foreach (int CandID in m_arrSelectedIds)
			{
				DataRow row = ((DataTable)grdCandidates.DataSource).Rows.Find(CandID);
				if (row != null)
					row["SELECTED"]="כן";
			}
			gvCandidates.EndUpdate();
			m_Layout.OrderColumns();
			m_Layout.LoadSelectedRows();
		}

		/// <summary>
		/// First-time column setup for a table with no saved layout. Each column's editor,
		/// read-only flag and format come from its DataColumn's ExtendedProperties and type, and
		/// every column starts hidden until the default list makes some visible. An exception at
		/// any step leaves the remaining setup undone.
		/// </summary>
		private void FirstFit()
		{
			try
			{
				gvCandidates.BeginUpdate();
		
				DataColumn tempColumn;
				
				foreach (GridColumn gridColumn in gvCandidates.Columns)
				{
					// PopulateColumns made one grid column per table column, so this lookup by
					// FieldName finds the matching DataColumn.
					tempColumn=((DataTable)grdCandidates.DataSource).Columns[gridColumn.FieldName];
					// Setting default edit controls
					if (tempColumn.ExtendedProperties.ContainsKey("bool"))
					{
						// A "bool" extended property shows the column as a check box that stores
						// the checked and unchecked strings.
						gridColumn.ColumnEdit=CheckEdit;
					}

					// Setting read-only behaviour
					if (!tempColumn.ExtendedProperties.ContainsKey("edit"))
					{
						// Columns are read-only unless the DataColumn carries an "edit" extended
						// property.
						gridColumn.Options |= ColumnOptions.ReadOnly;
					}

					if (tempColumn.DataType == typeof(DateTime))
					{
						gridColumn.FormatType = FormatTypeEnum.DateTime;
						// "d" is the short date pattern of the current culture, so times are not
						// shown.
						gridColumn.FormatString = "d";
					}
					
					// SELECTED must stay editable even without an "edit" property, because ticking
					// it is how a row is marked.
					if (gridColumn.FieldName == "SELECTED")
						gridColumn.Options &= ~ColumnOptions.ReadOnly;
					
					// Visibility stuff
					gridColumn.VisibleIndex = -1;

					// A unique column yields one count per row, so its footer count equals the
					// number of people listed.
					if (tempColumn.Unique)
					{
						gridColumn.SummaryItem.SummaryType = DevExpress.XtraGrid.SummaryItemType.Count;
						gridColumn.SummaryItem.FieldName = tempColumn.ColumnName;
						gridColumn.SummaryItem.DisplayFormat = "מספר חניכים: {0}";
					}
				}

				// Registers the yellow "Problem" style that gvCandidates_RowCellStyle applies to
				// rows whose IsStillProblem cell holds the checked string.
				grdCandidates.Styles.AddReplace("Problem",new DevExpress.Utils.ViewStyle("StillProblem", "GridView", new System.Drawing.Font("Arial", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.Yellow, System.Drawing.Color.Black));
				// Groups the people by StatusText, with group order descending, and adds a count
				// per group.
				gvCandidates.Columns["StatusText"].GroupIndex=0;
				gvCandidates.Columns["StatusText"].SortOrder = ColumnSortOrder.Descending;
				gvCandidates.GroupSummary.Add(DevExpress.XtraGrid.SummaryItemType.Count, "StatusText", gvCandidates.Columns["StatusText"], DevExpress.XtraGrid.SummaryItemShowStyle.Default);
				gvCandidates.GroupSummary[0].DisplayFormat = "כמות חניכים: {0}";
				
				gvCandidates.EndUpdate();

				// With no saved layout only the SelectedColumns list becomes visible, in list
				// order: EventComments gets visible index 0 and SELECTED index 8.
				if (!m_Layout.HasLayout)
				{
					// Sort columns...
					m_Layout.OrderColumns();

					gvCandidates.BeginUpdate();

					// Show columns
					for (int i=0; i< SelectedColumns.Count; i++)
					{
						gvCandidates.Columns[SelectedColumns[i].ToString()].VisibleIndex=i;
					}
		
					gvCandidates.EndUpdate();
				}
				else
				{
					// This branch repeats FitGrid's restore, but Rows.Find is used without a null
					// check, so an ID no longer in the table throws and ends the method.
					m_Layout.LoadLayout();
					
					foreach (int CandID in m_arrSelectedIds)
					{
						((DataTable)grdCandidates.DataSource).Rows.Find(CandID)["SELECTED"]="כן";
					}

					m_Layout.OrderColumns();
					m_Layout.LoadSelectedRows();
				}
			}
			catch(Exception)
			{
			}
		}
		
		/// <summary>
		/// Rebinds the grid to a fresh table from the current event. On a reload the old table is
		/// still bound, so the marked IDs, layout and selected rows are saved from it before the
		/// data source is replaced.
		/// </summary>
		public void LoadAll()
		{
			// Disable toolbar since data is not complete...
			toolBar1.Visible = false;

			grdCandidates.SuspendLayout();

			grdCandidates.BeginUpdate();
			if  (grdCandidates.DataSource!=null)
			{
				// A new list is created before SaveState, because SaveState only appends; without
				// this, IDs from earlier reloads would be marked again.
				m_arrSelectedIds = new PeopleList();
				SaveState();
				m_Layout.SaveLayout();
				m_Layout.SaveSelectedRows();
			}
			
			DataTable dt = m_CurrentEvent.GetPeople();

			grdCandidates.DataSource= dt;
			
			// Regenerates grid columns from the new table's schema, which FitGrid and FirstFit
			// then configure.
			gvCandidates.PopulateColumns();

			if (m_Layout.HasLayout)
			{
				FitGrid();
			}
			else
			{
				FirstFit();
			}

			gvCandidates.BestFitColumns();
            // The status grouping is forced back to descending order after best-fit, whatever
            // order the saved layout held.
            gvCandidates.Columns["StatusText"].SortOrder = ColumnSortOrder.Descending;
			gvCandidates.ExpandAllGroups();

			grdCandidates.EndUpdate();

			grdCandidates.ResumeLayout(true);
		}

		/// <summary>
		/// Paints a row in the "Problem" style when its IsStillProblem cell reads as the checked
		/// string; every other row keeps the view's normal style.
		/// </summary>
		private void gvCandidates_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
		{
			GridView view = sender as GridView;

			if (view.GetRowCellValue(e.RowHandle, view.Columns["IsStillProblem"]).ToString()=="כן")
				e.CellStyle=view.GridControl.Styles["Problem"];
		}

		/// <summary>
		/// Ends a drag selection on left release and opens the context popup on right release over
		/// a data or group row, showing only the commands that apply to the current selection and
		/// marks.
		/// </summary>
		private void gvCandidates_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				Point p = new Point(e.X,e.Y);
				DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = gvCandidates.CalcHitInfo(p);

				if (e.Button == MouseButtons.Left)
				{
					if (hitInfo.InRow)
					{
						gvCandidates.SelectRange(m_StartRowHandle, hitInfo.RowHandle);
					}
					// The drag start is cleared whether or not the release was over a row, so the
					// next move without a press selects nothing.
					m_StartRowHandle = -1;
				}
				else if (e.Button == MouseButtons.Right)
				{
					if (hitInfo.InRow && !hitInfo.InGroupPanel && !hitInfo.InColumnPanel)
					{
						bool bSelected = IsSelected(); // are any rows selected
						bool bSingle = IsSingle(); // is exactly one data row selected
						bool bIsUnMark = IsUnMark(); // is any selected row marked
						int iMarkedCount = MarkedCount(); // marked count

						this.mnuSelection.Visible=true;
						this.mnuMark.Visible=(bSelected);
						this.mnuCopyMark.Visible=(iMarkedCount != 0);
						this.mnuMarkLastSelected.Visible = (m_arrLastSelected.Count != 0);
						this.mnuUnMark.Visible=(bIsUnMark);
						this.mnuTypeMark.Visible= true;
						this.mnuUnMarkAll.Visible=(iMarkedCount != 0);

						this.mnuSep1.Visible=(bSingle);
				
						this.mnuDetails.Visible=(bSingle);

						this.mnuSep2.Visible=(iMarkedCount != 0);

						this.mnuEvent.Visible=false;
						// Registration is offered only to administrators, and only when at least
						// one row is marked.
						if (DataLayerSingleton.Instance().CurrentUserInformation.IsAdministrator)
							this.mnuRegisterEvent.Visible=(iMarkedCount != 0);
						else
							this.mnuRegisterEvent.Visible=false;

						this.mnuLetter.Visible=(iMarkedCount != 0);

						popup.Style=Crownwood.Magic.Common.VisualStyle.IDE;

						// The hit point is in grid coordinates, so after converting to screen
						// coordinates it is shifted by the offsets of the group box, shadow panel
						// and grid nested inside this control.
						p = this.PointToScreen(p);
						p.Offset(
							this.groupBox3.Left +
							this.shadowPanel3.Left +
							this.grdCandidates.Left,

							this.groupBox3.Top +
							this.shadowPanel3.Top +
							this.grdCandidates.Top);
						
						popup.TrackPopup(p);
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// Marks or unmarks every person under the selected rows. Selected group rows are expanded
		/// to all their data rows through SelectRows, so selecting one status group changes every
		/// person in it.
		/// </summary>
		public void ChangeSelectedCandidatesState(bool Mark)
		{
			PeopleList arrSelected=new PeopleList();
			int[] selectedRows = gvCandidates.GetSelectedRows();
			
			foreach(int i in selectedRows)
			{
				SelectRows(i, arrSelected);
			}

			string newState = "לא";
			if (Mark) newState="כן";

			this.Cursor = Cursors.WaitCursor;
			((DataTable)grdCandidates.DataSource).BeginLoadData();
				foreach(int CandID in arrSelected)
				{
					((DataTable)grdCandidates.DataSource).Rows.Find(CandID)["SELECTED"]=newState;
				}
			((DataTable)grdCandidates.DataSource).EndLoadData();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Clears marks without the empty-list check that the Unmark All command performs, and
		/// writes only rows that are currently marked.
		/// </summary>
		public void UnMarkAll()
		{
			this.Cursor=Cursors.WaitCursor;
			foreach(DataRow row in ((DataTable)grdCandidates.DataSource).Rows)
			{
				if (row["SELECTED"].ToString()== "כן")
					row["SELECTED"]="לא";
			}
			this.Cursor=Cursors.Default;
		}

		/// <summary>
		/// Replaces the last-action list with the IDs of all rows marked right now, in table order.
		/// </summary>
		public void SaveLastSelected()
		{
			m_arrLastSelected.Clear();
			foreach (DataRow row in ((DataTable)grdCandidates.DataSource).Rows)
			{
				if (row["SELECTED"].ToString()== "כן")
					m_arrLastSelected.Add(Convert.ToInt32(row["IsraelID"]));
			}
		}

		/// <summary>
		/// Counts group rows too, so a selected group header alone makes this true.
		/// </summary>
		public bool IsSelected()
		{
			if (gvCandidates.GetSelectedRows() != null && gvCandidates.GetSelectedRows().Length != 0)
				return true;
			else return false;
		}	

		/// <summary>
		/// True only for exactly one selected row that is a data row; a single selected group
		/// header gives false.
		/// </summary>
		public bool IsSingle()
		{
			if (gvCandidates.GetSelectedRows() != null && gvCandidates.GetSelectedRows().Length == 1
				&& !gvCandidates.IsGroupRow(gvCandidates.GetSelectedRows()[0]))
				return true;
			else return false;
		}

		/// <summary>
		/// True as soon as one selected data row is marked; group rows are skipped, and a row whose
		/// data cannot be read is skipped through the empty catch.
		/// </summary>
		public bool IsUnMark()
		{
			if (gvCandidates.GetSelectedRows() != null && gvCandidates.GetSelectedRows().Length != 0)
			{
				// Any selected data row that is marked allows unmarking
				foreach (int selected in gvCandidates.GetSelectedRows())
				{
					if (!gvCandidates.IsGroupRow(selected))
					{
						try
						{
							if (gvCandidates.GetDataRow(selected)["SELECTED"].ToString()== "כן")
								return true;
						}
						catch{}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Scans every table row, not only rows visible in the grid, so filtered-out marked people
		/// are counted as well.
		/// </summary>
		public int MarkedCount()
		{
			this.Cursor = Cursors.WaitCursor;
			PeopleList arrMarked=new PeopleList();
			
			foreach (DataRow row in ((DataTable)grdCandidates.DataSource).Rows)
			{
				if (row["SELECTED"].ToString()== "כן")
					arrMarked.Add(Convert.ToInt32(row["IsraelID"]));
			}

			this.Cursor = Cursors.Default;
			return arrMarked.Count;
		}

		/// <summary>
		/// Adds the ID of a data row, or recursively of every data row under a group row, to
		/// CandsToChange without duplicates. The first child's kind sets the step: when it is a
		/// group row, each next sibling is taken one handle lower, otherwise one higher. For
		/// example, a group with three data children starting at handle 5 visits 5, 6 and 7.
		/// </summary>
		private void SelectRows(int RowHandle, PeopleList CandsToChange)
		{
			if (!gvCandidates.IsGroupRow(RowHandle))//Data rows
			{
				int CandId = Convert.ToInt32(gvCandidates.GetDataRow(RowHandle)["IsraelID"]);
				if (!CandsToChange.Contains(CandId))
					CandsToChange.Add(CandId);				
			}
			else
			{
				int childRow = gvCandidates.GetChildRowHandle(RowHandle,0);
				int rows = gvCandidates.GetChildRowCount(RowHandle);
				bool ascending = gvCandidates.IsGroupRow(childRow);

				for (;rows>0; rows-- )
				{
					SelectRows(childRow, CandsToChange);
					if (ascending) childRow--;
					else childRow++;
				}
			}
		}

		/// <summary>
		/// Opens the single selected person in a new tab of the MainForm that hosts this control,
		/// records that person as the last action and clears all marks.
		/// </summary>
		public void ShowSelectedCandidate()
		{
			// A selected group row has no data row, so it opens nothing.
			if(this.IsSingle())
			{
				int iIDNum =  Convert.ToInt32(gvCandidates.GetDataRow(gvCandidates.GetSelectedRows()[0])["IsraelID"]);
				((MainForm)this.ParentForm).CreateNewCandidateTab(iIDNum);
				m_arrLastSelected.Clear();
				m_arrLastSelected.Add(Convert.ToInt32(gvCandidates.GetDataRow(gvCandidates.GetSelectedRows()[0])["IsraelID"]));
				UnMarkAll();
			}
		}

		private void gvCandidates_DoubleClick(object sender, System.EventArgs e)
		{
			this.ShowSelectedCandidate();
		}

		/// <summary>
		/// Records where a left-button drag starts; a press outside the rows leaves the previous
		/// start, which MouseUp has already reset to -1.
		/// </summary>
		private void gvCandidates_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				Point p = new Point(e.X,e.Y);
				DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = gvCandidates.CalcHitInfo(p);
				if	(hitInfo.InRow)
				{
					m_StartRowHandle = hitInfo.RowHandle;
				}
			}
		}

		private void gvCandidates_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (m_StartRowHandle != -1)
				{
					Point p = new Point(e.X,e.Y);
					DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = gvCandidates.CalcHitInfo(p);
					// Each move over a row selects from the previous row to the current one, and the
					// current row becomes the new start; a move outside the rows keeps the start.
					if	(hitInfo.InRow)
					{
						gvCandidates.SelectRange(m_StartRowHandle, hitInfo.RowHandle);
						m_StartRowHandle = hitInfo.RowHandle;
					}
				}
			}
		}

		/// <summary>
		/// Re-marks the people from the last action; an empty list shows a message and changes
		/// nothing.
		/// </summary>
		private void mnuMarkLast_Click(object sender, System.EventArgs e)
		{
			
			
			if (m_arrLastSelected.Count == 0)
			{
				HebMessageBox.Show("לא נעשתה פעולה ולכן אין חניכים לסמן",MessageBoxIcon.Information);
				return;
			}
			this.Cursor=Cursors.WaitCursor;
			
			// A person no longer in the event is skipped.
			foreach (int CandID in m_arrLastSelected)
			{
				DataRow row = ((DataTable)grdCandidates.DataSource).Rows.Find(CandID);
				if (row != null)
					row["SELECTED"]="כן";
			}
			
			this.Cursor=Cursors.Default;
		}

		/// <summary>
		/// Marks every row exposed by the table's DefaultView, so a RowFilter set on that view
		/// limits the marking, while the grid's own filter does not.
		/// </summary>
		private void mnuMarkAll_Click(object sender, System.EventArgs e)
		{
			this.Cursor=Cursors.WaitCursor;
			foreach (DataRowView drv in ((DataTable)grdCandidates.DataSource).DefaultView)
			{
				drv.Row["SELECTED"]="כן";
			}
			this.Cursor=Cursors.Default;
		}

		/// <summary>
		/// Shows a message when nothing is marked; otherwise it writes the unchecked string to
		/// every row.
		/// </summary>
		private void mnuUnMarkAll_Click(object sender, System.EventArgs e)
		{
			if (MarkedCount()==0)
			{
				HebMessageBox.Show("יש לבחור חניכים עליהם ברצונך לבצע את הפעולה",MessageBoxIcon.Information);
				return;
			}
			this.Cursor=Cursors.WaitCursor;
			foreach(DataRow row in ((DataTable)grdCandidates.DataSource).Rows)
			{
				row["SELECTED"]="לא";
			}
			this.Cursor=Cursors.Default;
		}

		/// <summary>
		/// Marks people whose IDs are on the clipboard. Line breaks and tabs become commas and
		/// trailing commas are trimmed, so a column pasted from a spreadsheet such as "1\r\n2\r\n"
		/// becomes "1,2".
		/// </summary>
		private void mnuPasteMark_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor=Cursors.WaitCursor;
				IDataObject data=Clipboard.GetDataObject();
				if (data.GetDataPresent(DataFormats.Text))
				{
					String sTemp=(String)data.GetData(DataFormats.Text);
					// Changing from excel to clipboard format ,
					// ignoring line breaks
					sTemp = sTemp.Replace("\r\n",",");
					sTemp = sTemp.Replace("\t",",");
					sTemp=sTemp.TrimEnd(new char[]{','});

					// Any failure while reading the clipboard or building this list reaches the
					// outer catch, which reports that IDs must be comma-separated.
					PeopleList arrTempList=new PeopleList(sTemp);
					// Saving unary flag of whether not all people could
					// be selected.

					bool m_bAskedForIgnore=false;
					// An ID not in the event makes Rows.Find return null and the indexer throw;
					// the inner catch keeps going and sets the flag, so one message covers all
					// missing people.
					foreach(int Cand in arrTempList)
					{
						try
						{
							((DataTable)grdCandidates.DataSource).Rows.Find(Cand)["SELECTED"]="כן";
						}
						catch
						{
							m_bAskedForIgnore=true;
						}
					}
					
					if (m_bAskedForIgnore)
						HebMessageBox.Show(this,"חלק מהחניכים שניסית לבחור לא קיימים באירוע.",MessageBoxIcon.Information);
				}
			}
			catch
			{
				HebMessageBox.Show(this,"החניכים שניסית להוסיף לא התווספו. יש לשמור על התבנית של תעודות זהות מופרדות בפסיקים.",MessageBoxIcon.Information);
			}
			finally
			{
				this.Cursor=Cursors.Default;
			}
		}

		/// <summary>
		/// Puts the marked IDs, in table order, on the clipboard in the format produced by
		/// PeopleList.ToString; passing true keeps the data on the clipboard after the application
		/// exits.
		/// </summary>
		private void mnuCopyMark_Click(object sender, System.EventArgs e)
		{
			if (MarkedCount()==0)
			{				
				HebMessageBox.Show(this,"יש לבחור חניכים עליהם ברצונך לבצע את הפעולה",MessageBoxIcon.Information);
				return;
			}

			this.Cursor=Cursors.WaitCursor;

			PeopleList CandMarked=new PeopleList();
			
			foreach (DataRow row in ((DataTable)grdCandidates.DataSource).Rows)
			{
				if (row["SELECTED"].ToString()== "כן")
					CandMarked.Add(Convert.ToInt32(row["IsraelID"]));
			}

			Clipboard.SetDataObject(CandMarked.ToString(),true);
			this.Cursor=Cursors.Default;
		}

		/// <summary>
		/// Marks the people under the selected rows, including every member of a selected group.
		/// </summary>
		private void mnuMark_Click(object sender, System.EventArgs e)
		{
			if (!IsSelected())
			{				
				HebMessageBox.Show(this,"יש לבחור חניכים עליהם ברצונך לבצע את הפעולה",MessageBoxIcon.Information);
				return;
			}
			ChangeSelectedCandidatesState(true);
		}

		/// <summary>
		/// Unmarking is refused unless some selected data row is already marked, as checked by
		/// IsUnMark.
		/// </summary>
		private void mnuUnMark_Click(object sender, System.EventArgs e)
		{
			if (!IsUnMark())
			{				
				HebMessageBox.Show(this,"יש לבחור חניכים עליהם ברצונך לבצע את הפעולה",MessageBoxIcon.Information);
				return;
			}
			ChangeSelectedCandidatesState(false);
		}

		/// <summary>
		/// Personal details open only for a single selected data row.
		/// </summary>
		private void mnuDetails_Click(object sender, System.EventArgs e)
		{
			if (!IsSingle())
			{
				HebMessageBox.Show(this,"יש לבחור חניך בודד עליו ברצונך לבצע את הפעולה",MessageBoxIcon.Information);
				return;
			}
			ShowSelectedCandidate();
		}

		/// <summary>
		/// Opens the registration form for the marked people, then records them as the last action
		/// and clears the marks. The form is shown without waiting, so marks are cleared while it
		/// is still open; it already holds its own list.
		/// </summary>
		private void mnuRegisterEvent_Click(object sender, System.EventArgs e)
		{
			if (MarkedCount() == 0)
			{				
				HebMessageBox.Show("יש לבחור חניכים עליהם ברצונך לבצע את הפעולה",MessageBoxIcon.Information);
				return;
			}
			
			try
			{
				this.Cursor=Cursors.WaitCursor;

				string PaymentType = "";

				PeopleList CandsMarked=new PeopleList();

				foreach (DataRow row in ((DataTable)grdCandidates.DataSource).Rows)
				{
					if (row["SELECTED"].ToString()== "כן")
					{
						CandsMarked.Add(Convert.ToInt32(row["IsraelID"]));
						// Overwritten for each marked row, so the payment type passed on is the
						// one from the last marked row in table order.
						PaymentType = Convert.ToString(row["PaymentTypeName"]);
					}
				}
			
				frmEventStatus eventForm=new frmEventStatus(CandsMarked,false,m_CurrentEvent.EventId,PaymentType);
			
				this.Cursor=Cursors.Default;
				eventForm.Show(this);
				this.SaveLastSelected();
				this.UnMarkAll();
			}
			catch
			{
				int i =1;
				i++;
			}
		}

		private void mnuUnassignEvent_Click(object sender, System.EventArgs e)
		{
		}

		private void mnuLetter_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Shows a small floating panel asking for a row count, defaulting to 100 and centred on
		/// this control; Enter in its text box marks that many rows and leaving the box removes the
		/// panel.
		/// </summary>
		private void mnuMarkX_Click(object sender, System.EventArgs e)
		{ 
			TextBox txtNum = new TextBox();
			Panel pNum = new Panel();
		
			pNum.Name="pNum";
			pNum.Width = 120;
			pNum.BackColor=this.BackColor=System.Drawing.Color.FromArgb(140,180,250);
			pNum.Left = (this.Width-pNum.Width)/2;
			pNum.Top = (this.Height-pNum.Height)/2;
			pNum.BorderStyle = BorderStyle.FixedSingle;
			pNum.DockPadding.All = 10;
			pNum.DockPadding.Top = 5;
			

			txtNum.Name="txtNum";
			txtNum.BorderStyle = BorderStyle.Fixed3D;
			txtNum.Text="100";
			
			txtNum.KeyDown +=new KeyEventHandler(this.TxtNum_KeyUp);
			txtNum.KeyPress +=new KeyPressEventHandler(this.TxtNum_KeyPress);
			txtNum.LostFocus +=new EventHandler(this.TxtNum_LostFocus);

			Label title = new Label();
			title.Text="מספר שורות";
			title.TextAlign=ContentAlignment.TopCenter;

			// The panel height is summed from its children's default heights before they are
			// docked, so the label and box fit inside the padding.
			pNum.Height = title.Height + txtNum.Height + pNum.DockPadding.Bottom + pNum.DockPadding.Top;
			
			pNum.Controls.Add(txtNum);
			pNum.Controls.Add(title);

			txtNum.Dock = DockStyle.Bottom;
			title.Dock = DockStyle.Top;
			pNum.Visible = true;
			title.Visible=true;
			txtNum.Visible = true;

			this.Controls.Add(pNum);
			pNum.BringToFront();
			title.BringToFront();
			txtNum.BringToFront();

			txtNum.Focus();
		}

		/// <summary>
		/// Attached to KeyDown despite its name. Enter parses the count, removes the panel and
		/// marks the first rows of the table's DefaultView; a count beyond the row count is
		/// clamped, so 100 with 40 rows marks 40.
		/// </summary>
		private void TxtNum_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData==Keys.Return)
			{
				try
				{
					// Empty text makes the conversion throw, which leads to the digits-only
					// message.
					int iNum = Convert.ToInt32(((TextBox)sender).Text);
					((TextBox)sender).Parent.Visible = false;
					this.Controls.Remove(((TextBox)sender).Parent);

					this.Cursor = Cursors.WaitCursor;
					DataView grdView = ((DataTable)grdCandidates.DataSource).DefaultView;
					if (iNum>grdView.Count) iNum=grdView.Count;
					for (int i=0; i<iNum; i++)
						grdView[i].Row["SELECTED"]="כן";
				}
				catch
				{
					HebMessageBox.Show(this,"יש להכניס מספרים בלבד",MessageBoxIcon.Information);
				}
				finally
				{
					this.Cursor=Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Lets only digits, Backspace and character 127 into the box; any other key is swallowed,
		/// so a minus sign or letter never reaches the parse.
		/// </summary>
		private void TxtNum_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar<'0' || e.KeyChar>'9')
			{
				if (e.KeyChar != (char)Keys.Back && e.KeyChar != (char)127)
					e.Handled=true;
			}
		}

		/// <summary>
		/// Any focus loss, including a click elsewhere, removes the panel without marking.
		/// </summary>
		private void TxtNum_LostFocus(object sender, System.EventArgs e)
		{
			((TextBox)sender).Parent.Visible = false;
			this.Controls.Remove(((TextBox)sender).Parent);
		}


		/// <summary>
		/// Appends the IDs of all marked rows to m_arrSelectedIds; callers must reset the list
		/// first, as LoadAll does.
		/// </summary>
		public void SaveState()
		{
			foreach(DataRow row in ((DataTable)grdCandidates.DataSource).Rows)
			{
				if (row["SELECTED"].ToString()=="כן")
					this.m_arrSelectedIds.Add(Convert.ToInt32(row["IsraelID"]));
			}
		}


		/// <summary>
		/// Returns true unless some marked row has ISCURRENT holding the unchecked string and the
		/// user then answers No to the confirmation.
		/// </summary>
		private bool IsNonPresentAct()
		{
			bool bNonPresent = false;

			foreach(DataRow row in ((DataTable)grdCandidates.DataSource).Rows)
			{
				if (row["SELECTED"].ToString()=="כן" && row["ISCURRENT"].ToString()=="לא")
				{
					bNonPresent=true;
					break;
				}
			}
			if (bNonPresent &&
				HebMessageBox.Show(
				this,
				"אתה עומד לבצע פעולה על חניכים שזוהי אינה הצומת הנוכחית שלהם, האם להמשיך?",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question)==DialogResult.No)
				return false;
			return true;
		}

		/// <summary>
		/// Default visible columns for the first layout, built once on first use; list position
		/// becomes the visible index in FirstFit.
		/// </summary>
		private ArrayList SelectedColumns
		{
			get 
			{
				if (this.m_arrSelectedColumns==null)
				{
					m_arrSelectedColumns=new ArrayList();

					m_arrSelectedColumns.Add("EventComments");
					m_arrSelectedColumns.Add("PaymentTypeName");
					m_arrSelectedColumns.Add("Payment");
					m_arrSelectedColumns.Add("StatusText");
					m_arrSelectedColumns.Add("KenName");
					m_arrSelectedColumns.Add("Address");
					m_arrSelectedColumns.Add("LastName");
					m_arrSelectedColumns.Add("FirstName");
					m_arrSelectedColumns.Add("SELECTED");
				}
				return this.m_arrSelectedColumns;
			}
		}
		/// <summary>
		/// The hidden menu bar, which holds the shortcut commands, is disabled whenever focus
		/// leaves this control and enabled again on Enter.
		/// </summary>
		private void ShowEvent_Leave(object sender, System.EventArgs e)
		{
			menuNode.Enabled = false;	
		}

		private void ShowEvent_Enter(object sender, System.EventArgs e)
		{
			menuNode.Enabled = true;
		}

		/// <summary>
		/// Like the row-count panel, but asks for one ID at a time; the box is cleared and
		/// refocused after each successful mark, so several IDs can be typed in a row.
		/// </summary>
		private void mnuTypeMark_Click(object sender, System.EventArgs e)
		{
			TextBox txtNum = new TextBox();
			Panel pNum = new Panel();
		
			pNum.Name="pNum";
			pNum.Width = 150;
			pNum.BackColor=this.BackColor=System.Drawing.Color.FromArgb(140,180,250);
			pNum.Left = (this.Width-pNum.Width)/2;
			pNum.Top = (this.Height-pNum.Height)/2;
			pNum.BorderStyle = BorderStyle.FixedSingle;
			pNum.DockPadding.All = 10;
			pNum.DockPadding.Top = 5;
			
			txtNum.Name="txtNum1";
			txtNum.BorderStyle = BorderStyle.Fixed3D;
			txtNum.Text="";
			
			txtNum.KeyDown +=new KeyEventHandler(this.TxtNum1_KeyDown);
			txtNum.KeyPress +=new KeyPressEventHandler(this.TxtNum1_KeyPress);
			txtNum.LostFocus +=new EventHandler(this.TxtNum1_LostFocus);
			
			Label title = new Label();
			title.Text="תעודת זהות";
			title.TextAlign=ContentAlignment.TopCenter;

			pNum.Height = title.Height + txtNum.Height + pNum.DockPadding.Bottom + pNum.DockPadding.Top;
			
			pNum.Controls.Add(txtNum);
			txtNum.Parent = pNum;
			pNum.Controls.Add(title);
			title.Parent=pNum;
			txtNum.Dock = DockStyle.Bottom;
			title.Dock = DockStyle.Top;
			pNum.Visible = true;
			title.Visible=true;
			txtNum.Visible = true;

			this.Controls.Add(pNum);
			pNum.BringToFront();
			title.BringToFront();
			txtNum.BringToFront();

			txtNum.Focus();
		}

		/// <summary>
		/// Escape closes the panel. Enter checks the ID's check digit, then looks the ID up; on any
		/// failure a message is shown and a fresh panel is opened by calling mnuTypeMark_Click
		/// again.
		/// </summary>
		private void TxtNum1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData == Keys.Escape)
			{
				((TextBox)sender).Parent.Visible = false;
				this.Controls.Remove(((TextBox)sender).Parent);
			}
			else if (e.KeyData==Keys.Return)
			{
				try
				{
					// Check teudat zeut
					int iNum = Convert.ToInt32(((TextBox)sender).Text);
					// CheckLegalID returns -1 when the check digit matches, so any other value
					// means the ID is rejected.
					if (CheckLegalID(iNum.ToString()) !=-1)
					{
						HebMessageBox.Show(this,"מספר תעודת הזהות לא חוקי.",MessageBoxIcon.Information);
						this.mnuTypeMark_Click(this,new EventArgs());
						return;
					}
					else if (((DataTable)grdCandidates.DataSource).Rows.Find(iNum) == null)
					{
						HebMessageBox.Show(this,"החניך לא נמצא ברשימה.",MessageBoxIcon.Information);
						this.mnuTypeMark_Click(this,new EventArgs());
						return;
					}

					this.Cursor = Cursors.WaitCursor;
					((DataTable)grdCandidates.DataSource).Rows.Find(iNum)["SELECTED"]="כן";
					this.Cursor = Cursors.Default;
					((TextBox)sender).Text = "";
					((TextBox)sender).Focus();
				}
				catch
				{
					HebMessageBox.Show(this,"מספר תעודת הזהות לא חוקי.",MessageBoxIcon.Information);
					this.mnuTypeMark_Click(this,new EventArgs());
				}
			}
		}

		private void TxtNum1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar<'0' || e.KeyChar>'9')
			{
				if (e.KeyChar != (char)Keys.Back && e.KeyChar != (char)127)
					e.Handled=true;
			}
		}

		private void TxtNum1_LostFocus(object sender, System.EventArgs e)
		{
			((TextBox)sender).Parent.Visible = false;
			this.Controls.Remove(((TextBox)sender).Parent);
		}

		/// <summary>
		/// Computes a check digit over the first eight of nine digits, after left-padding with
		/// zeros to nine. Digits in odd positions are added as they are; digits in even positions
		/// are doubled and their digits summed, which the switch spells out for 5 to 9 (5 gives 1,
		/// 9 gives 9). It returns -1 when the ninth digit matches, otherwise the expected digit.
		/// For 123456782: 1+3+5+7 = 16, then 4+8+3+7 = 22, sum 38, (10 - 8) % 10 = 2, which
		/// matches, so -1.
		/// </summary>
		public int CheckLegalID(string checkID)
		{
			int ID;

			int posCount;
			int sum;
			int idDigit;

			int result = -1;
		    ID = Convert.ToInt32(checkID);	
			string sCheckID = ID.ToString();
			sCheckID = sCheckID.PadLeft(9,'0') ;
			sum = 0;
			
		    for (posCount = 1; posCount <= 8; posCount++)
			{	
				if (posCount%2 == 0)
				{
					switch (Convert.ToInt32(sCheckID.Substring(posCount -1,1)))
					{
						case 0 :
						case 1 :
						case 2 :
						case 3 :
         				case 4 : sum += Convert.ToInt32(sCheckID.Substring(posCount -1 , 1)) * 2 ;
							break;
				        case 5 : sum++;
							break;
						case 6 : sum += 3;
							break;
						case 7 : sum +=5;
							break;
						case 8 : sum += 7;
							break;
						case 9 : sum +=9;
							break;
					}
				}
				else
					sum +=Convert.ToInt32(sCheckID.Substring(posCount - 1, 1));
			}
			// The outer % 10 turns a sum already divisible by ten into digit 0 instead of 10.
			idDigit = (10 - sum%10) % 10;
			if (idDigit == Convert.ToInt32(sCheckID.Substring(8, 1)))
				result = -1;
			else
				result=idDigit;
			return result;
		}

		private void mnuMarkNotComing_Click(object sender, System.EventArgs e)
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
	

		#region Editing values

		/// <summary>
		/// Non-check-box columns are handed on only after the edit is committed.
		/// </summary>
		private void gvCandidates_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
		{
			if (e.Column.ColumnEdit!=CheckEdit)
			{
				try
				{
					int CandId=Convert.ToInt32(gvCandidates.GetDataRow(e.RowHandle)["IsraelID"]);
					ChangeValue(e.Column.FieldName,CandId,e.Value);
				}
				catch
				{
					HebMessageBox.Show(".חלה בעיה בשמירת הערך",MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Check-box columns are handed on while the value is still changing, so a toggle is acted
		/// on at once instead of waiting for the cell to lose focus.
		/// </summary>
		private void gvCandidates_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
		{
			if (e.Column.ColumnEdit==CheckEdit)
			{
				try
				{
					int CandId=Convert.ToInt32(gvCandidates.GetDataRow(e.RowHandle)["IsraelID"]);
					ChangeValue(e.Column.FieldName,CandId,e.Value);
				}
				catch
				{
					HebMessageBox.Show(".חלה בעיה בשמירת הערך",MessageBoxIcon.Error);
				}
			}
		}
		

		/// <summary>
		/// Dispatches a committed cell edit by field name; fields with no case fall to the default
		/// branch and are left alone.
		/// </summary>
		private void ChangeValue(string FieldName, int CandidateId, object newValue)
		{
			switch(FieldName)
			{
				default:
					break;
			}
		}

		#endregion
	    private System.ComponentModel.IContainer components;

	    /// <summary>
	    /// Routes toolbar clicks by the button's displayed Text, so a button whose text matches
	    /// none of the cases does nothing, and changing a text changes the routing.
	    /// </summary>
	    private void ToolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			switch(e.Button.Text)
			{
				case "...ניהול מבחנים":
					AddGradeKind();
					break;
				case "...ניהול טפסים":
					AddSurveyKind();
					break;
				case "...ייבוא וייצוא נתונים מפסיכולוגיה":
					PsycoTransfer();
					break;
			}
		}

		private delegate void FunctionDelegate();
	}
}
