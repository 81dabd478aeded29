/*
 * Applies one registration status, payment and note to a batch of people for a single event. On
 * load it styles both grids and builds an in-memory table of people. That table is pre-filled from
 * the passed list, grows by typed IDs, pasting or the right-click menu, and shrinks with Delete.
 * Load also binds the status combo to shared lookup data and lists events from the data layer.
 * Picking an event copies its price into the payment box and its Tag, which OK later uses as the
 * baseline for a changed amount, and choosing a status recomputes a fine and a refund note once
 * loading has finished. OK checks the inputs in a fixed order, sends the whole table with the
 * event to the data layer, and then reloads the event's people whether or not the insert
 * succeeded.
 */
using EvnoFen;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views;
using System.Text;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;


namespace TaskVision
{
	/// <summary>
	/// Opened with the people to process, a new-registration flag, an optional fixed event and an
	/// optional preset payment type; callers can read DialogResult, which becomes OK only after a
	/// successful insert.
	/// </summary>
	public class frmEventStatus : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private DevExpress.XtraGrid.GridControl gridControl1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox singleID;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// -1 means no fixed event: every fetched event is listed and none is preselected; any
		/// other value filters the events grid to that id and selects it on load.
		/// </summary>
		private int m_EventId = -1;
		internal System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.Button btnOK;
		private DevExpress.XtraEditors.Repository.PersistentRepository persistentRepository1;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
		private System.Windows.Forms.TextBox txtPayment;
		private System.Windows.Forms.ComboBox cbState;
		internal System.Windows.Forms.Label lblHistoryStatus;
		internal System.Windows.Forms.Label lblHistoryDueDate;
		internal System.Windows.Forms.Label lblHistoryProgress;
		internal System.Windows.Forms.TextBox txtComments;
		internal System.Windows.Forms.Label lblHistoryDescription;
		internal System.Windows.Forms.Label lblHistorySummary;
		private System.Windows.Forms.CheckBox cbIsProblem;
		private TaskVision.Components.GradientPanel gradientPanel1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Panel panel1;
		internal System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbPaymentType;
		private System.Windows.Forms.DateTimePicker dtUpdate;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Source of the people loaded into the temporary grid on load; it is only read when its
		/// Count is above zero.
		/// </summary>
		private EvnoFen.PeopleList m_PeopleList;
		/// <summary>
		/// When true the status combo is limited to one status; otherwise every status in the
		/// lookup table is offered.
		/// </summary>
		private bool m_IsNewRegistration;
		private DevExpress.XtraGrid.GridControl grdEvents;
		private DevExpress.XtraGrid.Views.Grid.GridView gvEvents;
		/// <summary>
		/// Payment type text preselected on load by matching it against the payment combo's item
		/// strings.
		/// </summary>
		private string m_PaymentType;
		private System.Windows.Forms.CheckBox IsNotPayAnnual;
		private System.Windows.Forms.CheckBox IsSwimming;
		private System.Windows.Forms.CheckBox IsMadatz;
		private System.Windows.Forms.CheckBox IsBrothers;
		private System.Windows.Forms.TextBox txtBrother;
		private System.Windows.Forms.TextBox txtSubsidizingSource;
		private System.Windows.Forms.CheckBox IsSubsidizing;
		private System.Windows.Forms.CheckBox cbIncludeEndedEvents;
		/// <summary>
		/// Stays false until frmEventStatus_Load ends, so cbState_SelectedIndexChanged ignores the
		/// change events raised while the status combo is being bound.
		/// </summary>
		private bool m_IsFullLoaded;

		/// <summary>
		/// Only stores the arguments; all data loading waits for the Load event, when the controls
		/// already exist.
		/// </summary>
		public frmEventStatus(EvnoFen.PeopleList pplList, bool IsNewRegistration, int EventId, string PaymentType)
		{
            InitializeComponent();

            m_PeopleList = pplList;
            m_IsNewRegistration = IsNewRegistration;
            m_PaymentType = PaymentType;
            m_EventId = EventId;

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the image list, so it is disposed only on an explicit Dispose call,
            // not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEventStatus));
            this.persistentRepository1 = new DevExpress.XtraEditors.Repository.PersistentRepository();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnCancel = new System.Windows.Forms.Button();
            this.gradientPanel1 = new TaskVision.Components.GradientPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.grdEvents = new DevExpress.XtraGrid.GridControl();
            this.gvEvents = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.cbIncludeEndedEvents = new System.Windows.Forms.CheckBox();
            this.txtSubsidizingSource = new System.Windows.Forms.TextBox();
            this.IsSubsidizing = new System.Windows.Forms.CheckBox();
            this.txtBrother = new System.Windows.Forms.TextBox();
            this.IsBrothers = new System.Windows.Forms.CheckBox();
            this.IsMadatz = new System.Windows.Forms.CheckBox();
            this.IsNotPayAnnual = new System.Windows.Forms.CheckBox();
            this.IsSwimming = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbPaymentType = new System.Windows.Forms.ComboBox();
            this.dtUpdate = new System.Windows.Forms.DateTimePicker();
            this.txtComments = new System.Windows.Forms.TextBox();
            this.txtPayment = new System.Windows.Forms.TextBox();
            this.lblHistoryStatus = new System.Windows.Forms.Label();
            this.lblHistoryProgress = new System.Windows.Forms.Label();
            this.cbState = new System.Windows.Forms.ComboBox();
            this.lblHistoryDueDate = new System.Windows.Forms.Label();
            this.lblHistorySummary = new System.Windows.Forms.Label();
            this.cbIsProblem = new System.Windows.Forms.CheckBox();
            this.lblHistoryDescription = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.label1 = new System.Windows.Forms.Label();
            this.singleID = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            this.gradientPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdEvents)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvEvents)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // persistentRepository1
            // 
            this.persistentRepository1.Items.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1});
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            this.repositoryItemTextEdit1.Properties.AllowFocused = false;
            this.repositoryItemTextEdit1.Properties.AutoHeight = false;
            this.repositoryItemTextEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = "Cancel";
            this.btnCancel.AccessibleName = "Cancel";
            this.btnCancel.BackColor = System.Drawing.SystemColors.HighlightText;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(90, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 17;
            this.btnCancel.Text = "ביטול";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(223)))), ((int)(((byte)(247)))));
            this.gradientPanel1.Controls.Add(this.panel1);
            this.gradientPanel1.Controls.Add(this.groupBox2);
            this.gradientPanel1.Controls.Add(this.groupBox1);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(210)))), ((int)(((byte)(248)))));
            this.gradientPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.SecondColor = System.Drawing.Color.White;
            this.gradientPanel1.Size = new System.Drawing.Size(752, 482);
            this.gradientPanel1.TabIndex = 33;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 452);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(752, 30);
            this.panel1.TabIndex = 33;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = "Update";
            this.btnOK.AccessibleName = "Update";
            this.btnOK.BackColor = System.Drawing.SystemColors.HighlightText;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOK.Location = new System.Drawing.Point(12, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 23);
            this.btnOK.TabIndex = 16;
            this.btnOK.Text = "אישור";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.grdEvents);
            this.groupBox2.Controls.Add(this.cbIncludeEndedEvents);
            this.groupBox2.Controls.Add(this.txtSubsidizingSource);
            this.groupBox2.Controls.Add(this.IsSubsidizing);
            this.groupBox2.Controls.Add(this.txtBrother);
            this.groupBox2.Controls.Add(this.IsBrothers);
            this.groupBox2.Controls.Add(this.IsMadatz);
            this.groupBox2.Controls.Add(this.IsNotPayAnnual);
            this.groupBox2.Controls.Add(this.IsSwimming);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.cbPaymentType);
            this.groupBox2.Controls.Add(this.dtUpdate);
            this.groupBox2.Controls.Add(this.txtComments);
            this.groupBox2.Controls.Add(this.txtPayment);
            this.groupBox2.Controls.Add(this.lblHistoryStatus);
            this.groupBox2.Controls.Add(this.lblHistoryProgress);
            this.groupBox2.Controls.Add(this.cbState);
            this.groupBox2.Controls.Add(this.lblHistoryDueDate);
            this.groupBox2.Controls.Add(this.lblHistorySummary);
            this.groupBox2.Controls.Add(this.cbIsProblem);
            this.groupBox2.Controls.Add(this.lblHistoryDescription);
            this.groupBox2.Location = new System.Drawing.Point(12, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(435, 431);
            this.groupBox2.TabIndex = 32;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "שינוי סטטוס באירוע";
            // 
            // grdEvents
            // 
            this.grdEvents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdEvents.EditorsRepository = this.persistentRepository1;
            this.grdEvents.Location = new System.Drawing.Point(6, 28);
            this.grdEvents.MainView = this.gvEvents;
            this.grdEvents.Name = "grdEvents";
            this.grdEvents.Size = new System.Drawing.Size(364, 183);
            this.grdEvents.TabIndex = 36;
            this.grdEvents.Click += new System.EventHandler(this.grdEvents_Click);
            this.grdEvents.DoubleClick += new System.EventHandler(this.grdEvents_Click);
            this.grdEvents.MouseClick += new System.Windows.Forms.MouseEventHandler(this.grdEvents_MouseClick);
            this.grdEvents.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.grdEvents_MouseClick);
            this.grdEvents.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grdEvents_KeyUp);
            // 
            // gvEvents
            // 
            this.gvEvents.BehaviorOptions = ((DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags)((((((DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.FocusMode_Default | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.MouseChangeFocus) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.MouseChangeRowPosition) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.MouseChangeColumn) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.MouseDownFocusRow) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.MouseDownFocusCell)));
            this.gvEvents.DefaultEdit = this.repositoryItemTextEdit1;
            this.gvEvents.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.CellFocus;
            this.gvEvents.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.Hidden;
            this.gvEvents.GroupPanelText = "";
            this.gvEvents.MenuOptions = default(DevExpress.XtraGrid.Views.Grid.MenuOptionsFlags);
            this.gvEvents.Name = "gvEvents";
            this.gvEvents.ViewOptions = ((DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags)((((((DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.ShowPreview | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.PaintStyleFlat) 
            | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.ColumnAutoWidth) 
            | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.RowAutoHeight) 
            | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.AllowHtmlPreview) 
            | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.AllowHtmlDrawGroups)));
            // 
            // cbIncludeEndedEvents
            // 
            this.cbIncludeEndedEvents.AutoSize = true;
            this.cbIncludeEndedEvents.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbIncludeEndedEvents.Location = new System.Drawing.Point(7, 9);
            this.cbIncludeEndedEvents.Name = "cbIncludeEndedEvents";
            this.cbIncludeEndedEvents.Size = new System.Drawing.Size(141, 20);
            this.cbIncludeEndedEvents.TabIndex = 44;
            this.cbIncludeEndedEvents.Text = "הצג אירועים שהסתיימו";
            this.cbIncludeEndedEvents.UseVisualStyleBackColor = true;
            this.cbIncludeEndedEvents.CheckedChanged += new System.EventHandler(this.cbIncludeEndedEvents_CheckedChanged);
            // 
            // txtSubsidizingSource
            // 
            this.txtSubsidizingSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtSubsidizingSource.Location = new System.Drawing.Point(6, 358);
            this.txtSubsidizingSource.Name = "txtSubsidizingSource";
            this.txtSubsidizingSource.Size = new System.Drawing.Size(228, 22);
            this.txtSubsidizingSource.TabIndex = 43;
            // 
            // IsSubsidizing
            // 
            this.IsSubsidizing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.IsSubsidizing.AutoSize = true;
            this.IsSubsidizing.Location = new System.Drawing.Point(240, 360);
            this.IsSubsidizing.Name = "IsSubsidizing";
            this.IsSubsidizing.Size = new System.Drawing.Size(130, 20);
            this.IsSubsidizing.TabIndex = 42;
            this.IsSubsidizing.Text = "סבסוד - מקור וסכום:";
            this.IsSubsidizing.UseVisualStyleBackColor = true;
            // 
            // txtBrother
            // 
            this.txtBrother.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtBrother.Location = new System.Drawing.Point(6, 332);
            this.txtBrother.Name = "txtBrother";
            this.txtBrother.Size = new System.Drawing.Size(126, 22);
            this.txtBrother.TabIndex = 41;
            // 
            // IsBrothers
            // 
            this.IsBrothers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.IsBrothers.AutoSize = true;
            this.IsBrothers.Location = new System.Drawing.Point(138, 332);
            this.IsBrothers.Name = "IsBrothers";
            this.IsBrothers.Size = new System.Drawing.Size(232, 20);
            this.IsBrothers.TabIndex = 40;
            this.IsBrothers.Text = "הנחת אחים, פרטי אח - שם, ת\"ז ומפעל:";
            this.IsBrothers.UseVisualStyleBackColor = true;
            // 
            // IsMadatz
            // 
            this.IsMadatz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.IsMadatz.AutoSize = true;
            this.IsMadatz.Location = new System.Drawing.Point(163, 306);
            this.IsMadatz.Name = "IsMadatz";
            this.IsMadatz.Size = new System.Drawing.Size(53, 20);
            this.IsMadatz.TabIndex = 39;
            this.IsMadatz.Text = "מד\"צ";
            this.IsMadatz.UseVisualStyleBackColor = true;
            // 
            // IsNotPayAnnual
            // 
            this.IsNotPayAnnual.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.IsNotPayAnnual.AutoSize = true;
            this.IsNotPayAnnual.Location = new System.Drawing.Point(252, 306);
            this.IsNotPayAnnual.Name = "IsNotPayAnnual";
            this.IsNotPayAnnual.Size = new System.Drawing.Size(118, 20);
            this.IsNotPayAnnual.TabIndex = 38;
            this.IsNotPayAnnual.Text = "לא שילם דמי חבר";
            this.IsNotPayAnnual.UseVisualStyleBackColor = true;
            // 
            // IsSwimming
            // 
            this.IsSwimming.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.IsSwimming.AutoSize = true;
            this.IsSwimming.Location = new System.Drawing.Point(31, 306);
            this.IsSwimming.Name = "IsSwimming";
            this.IsSwimming.Size = new System.Drawing.Size(102, 20);
            this.IsSwimming.TabIndex = 37;
            this.IsSwimming.Text = "לא יודע לשחות";
            this.IsSwimming.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "Progress";
            this.label2.AccessibleName = "Progress";
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(139, 255);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 19);
            this.label2.TabIndex = 34;
            this.label2.Text = "אופן תשלום:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cbPaymentType
            // 
            this.cbPaymentType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbPaymentType.FormattingEnabled = true;
            this.cbPaymentType.Items.AddRange(new object[] {
            "מזומן",
            "צ\'ק",
            "כרטיס אשראי",
            "חשבונית לקיבוץ",
            "חשבונית למועצה/מוסד",
            "משקי הקיבוצים"});
            this.cbPaymentType.Location = new System.Drawing.Point(6, 251);
            this.cbPaymentType.Name = "cbPaymentType";
            this.cbPaymentType.Size = new System.Drawing.Size(127, 24);
            this.cbPaymentType.TabIndex = 33;
            // 
            // dtUpdate
            // 
            this.dtUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dtUpdate.Checked = false;
            this.dtUpdate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtUpdate.Location = new System.Drawing.Point(6, 220);
            this.dtUpdate.Name = "dtUpdate";
            this.dtUpdate.RightToLeftLayout = true;
            this.dtUpdate.Size = new System.Drawing.Size(127, 22);
            this.dtUpdate.TabIndex = 27;
            // 
            // txtComments
            // 
            this.txtComments.AccessibleDescription = "Description TextBox";
            this.txtComments.AccessibleName = "Description TextBox";
            this.txtComments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtComments.Location = new System.Drawing.Point(6, 384);
            this.txtComments.MaxLength = 500;
            this.txtComments.Multiline = true;
            this.txtComments.Name = "txtComments";
            this.txtComments.Size = new System.Drawing.Size(364, 41);
            this.txtComments.TabIndex = 26;
            // 
            // txtPayment
            // 
            this.txtPayment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPayment.Location = new System.Drawing.Point(225, 252);
            this.txtPayment.Name = "txtPayment";
            this.txtPayment.Size = new System.Drawing.Size(145, 22);
            this.txtPayment.TabIndex = 30;
            // 
            // lblHistoryStatus
            // 
            this.lblHistoryStatus.AccessibleDescription = "Status";
            this.lblHistoryStatus.AccessibleName = "Status";
            this.lblHistoryStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHistoryStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblHistoryStatus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblHistoryStatus.Location = new System.Drawing.Point(376, 28);
            this.lblHistoryStatus.Name = "lblHistoryStatus";
            this.lblHistoryStatus.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblHistoryStatus.Size = new System.Drawing.Size(48, 16);
            this.lblHistoryStatus.TabIndex = 22;
            this.lblHistoryStatus.Text = "אירוע:";
            this.lblHistoryStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblHistoryProgress
            // 
            this.lblHistoryProgress.AccessibleDescription = "Progress";
            this.lblHistoryProgress.AccessibleName = "Progress";
            this.lblHistoryProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblHistoryProgress.BackColor = System.Drawing.Color.Transparent;
            this.lblHistoryProgress.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblHistoryProgress.Location = new System.Drawing.Point(139, 223);
            this.lblHistoryProgress.Name = "lblHistoryProgress";
            this.lblHistoryProgress.Size = new System.Drawing.Size(80, 19);
            this.lblHistoryProgress.TabIndex = 20;
            this.lblHistoryProgress.Text = "תאריך עדכון:";
            this.lblHistoryProgress.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cbState
            // 
            this.cbState.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbState.DropDownHeight = 150;
            this.cbState.DropDownWidth = 185;
            this.cbState.FormattingEnabled = true;
            this.cbState.IntegralHeight = false;
            this.cbState.Items.AddRange(new object[] {
            "רשום לאירוע",
            "היה באירוע",
            "ביטול מראש",
            "ביטול יומיים לפני",
            "ביטול ביום האירוע",
            "לא היה ולא ביטל"});
            this.cbState.Location = new System.Drawing.Point(225, 220);
            this.cbState.Name = "cbState";
            this.cbState.Size = new System.Drawing.Size(145, 24);
            this.cbState.TabIndex = 28;
            this.cbState.SelectedIndexChanged += new System.EventHandler(this.cbState_SelectedIndexChanged);
            // 
            // lblHistoryDueDate
            // 
            this.lblHistoryDueDate.AccessibleDescription = "Due Date";
            this.lblHistoryDueDate.AccessibleName = "Due Date";
            this.lblHistoryDueDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHistoryDueDate.BackColor = System.Drawing.Color.Transparent;
            this.lblHistoryDueDate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblHistoryDueDate.Location = new System.Drawing.Point(370, 223);
            this.lblHistoryDueDate.Name = "lblHistoryDueDate";
            this.lblHistoryDueDate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblHistoryDueDate.Size = new System.Drawing.Size(68, 19);
            this.lblHistoryDueDate.TabIndex = 19;
            this.lblHistoryDueDate.Text = "שינוי למצב:";
            this.lblHistoryDueDate.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblHistorySummary
            // 
            this.lblHistorySummary.AccessibleDescription = "Summary";
            this.lblHistorySummary.AccessibleName = "Summary";
            this.lblHistorySummary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHistorySummary.BackColor = System.Drawing.Color.Transparent;
            this.lblHistorySummary.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblHistorySummary.Location = new System.Drawing.Point(376, 255);
            this.lblHistorySummary.Name = "lblHistorySummary";
            this.lblHistorySummary.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblHistorySummary.Size = new System.Drawing.Size(48, 20);
            this.lblHistorySummary.TabIndex = 24;
            this.lblHistorySummary.Text = "תשלום:";
            this.lblHistorySummary.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cbIsProblem
            // 
            this.cbIsProblem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbIsProblem.AutoSize = true;
            this.cbIsProblem.BackColor = System.Drawing.Color.Transparent;
            this.cbIsProblem.Location = new System.Drawing.Point(73, 280);
            this.cbIsProblem.Name = "cbIsProblem";
            this.cbIsProblem.Size = new System.Drawing.Size(297, 20);
            this.cbIsProblem.TabIndex = 31;
            this.cbIsProblem.Text = "קיימת בעיה, עדיין לא הוסדרו כל הליכי הרישום לאירוע";
            this.cbIsProblem.UseVisualStyleBackColor = false;
            // 
            // lblHistoryDescription
            // 
            this.lblHistoryDescription.AccessibleDescription = "Description";
            this.lblHistoryDescription.AccessibleName = "Description";
            this.lblHistoryDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHistoryDescription.BackColor = System.Drawing.Color.Transparent;
            this.lblHistoryDescription.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblHistoryDescription.Location = new System.Drawing.Point(376, 384);
            this.lblHistoryDescription.Name = "lblHistoryDescription";
            this.lblHistoryDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblHistoryDescription.Size = new System.Drawing.Size(56, 16);
            this.lblHistoryDescription.TabIndex = 25;
            this.lblHistoryDescription.Text = "הערות:";
            this.lblHistoryDescription.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.gridControl1);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.singleID);
            this.groupBox1.Location = new System.Drawing.Point(453, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(284, 431);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "רשימת חניכים";
            // 
            // gridControl1
            // 
            this.gridControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControl1.EditorsRepository = this.persistentRepository1;
            this.gridControl1.Location = new System.Drawing.Point(6, 20);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(269, 377);
            this.gridControl1.TabIndex = 13;
            this.gridControl1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridControl1_KeyUp);
            this.gridControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridControl1_MouseUp);
            // 
            // gridView1
            // 
            this.gridView1.BehaviorOptions = ((DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags)(((((((DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.FocusMode_Default | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.MouseChangeFocus) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.MouseChangeRowPosition) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.MouseChangeColumn) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.RowClick_MouseDown) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.MouseDownFocusRow) 
            | DevExpress.XtraGrid.Views.Grid.BehaviorOptionsFlags.MouseDownFocusCell)));
            this.gridView1.DefaultEdit = this.repositoryItemTextEdit1;
            this.gridView1.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.CellFocus;
            this.gridView1.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.Hidden;
            this.gridView1.GroupPanelText = "";
            this.gridView1.MenuOptions = default(DevExpress.XtraGrid.Views.Grid.MenuOptionsFlags);
            this.gridView1.Name = "gridView1";
            this.gridView1.ViewOptions = ((DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags)((((((DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.ShowGroupedColumns | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.ShowPreview) 
            | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.ColumnAutoWidth) 
            | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.RowAutoHeight) 
            | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.AllowHtmlPreview) 
            | DevExpress.XtraGrid.Views.Grid.ViewOptionsFlags.HighlightFocusedRow)));
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.Location = new System.Drawing.Point(101, 406);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(168, 20);
            this.label1.TabIndex = 11;
            this.label1.Text = "הוספת חניך בודד לרשימה:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // singleID
            // 
            this.singleID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.singleID.Location = new System.Drawing.Point(6, 403);
            this.singleID.MaxLength = 9;
            this.singleID.Name = "singleID";
            this.singleID.Size = new System.Drawing.Size(89, 22);
            this.singleID.TabIndex = 10;
            this.singleID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.singleID_KeyPress);
            // 
            // frmEventStatus
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(752, 482);
            this.Controls.Add(this.gradientPanel1);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(758, 379);
            this.Name = "frmEventStatus";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.RightToLeftLayout = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "שינוי סטטוס חניכים באירוע";
            this.Load += new System.EventHandler(this.frmEventStatus_Load);
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            this.gradientPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdEvents)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvEvents)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);

        }

		#endregion

		/// <summary>
		/// Replaces each named style of the grid with fixed fonts, alignments and colors; the ref
		/// parameter is never reassigned, so the passed control is styled in place. DebuggerHidden
		/// keeps the debugger from stepping through these lines.
		/// </summary>
		[System.Diagnostics.DebuggerHidden()]
		public void MakeGridLookGood(ref DevExpress.XtraGrid.GridControl ctrlGrid)
		{
			ctrlGrid.Styles.AddReplace("Preview", new ViewStyle("Preview", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, true, false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Top, null, SystemColors.Window, Color.Navy));
			ctrlGrid.Styles.AddReplace("FooterPanel", new ViewStyle("FooterPanel", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Center, DevExpress.Utils.VertAlignment.Center, null, Color.FromArgb(85, 116, 205), Color.Black));
			ctrlGrid.Styles.AddReplace("GroupButton", new ViewStyle("GroupButton", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, SystemColors.Control, SystemColors.ControlText));
			ctrlGrid.Styles.AddReplace("FilterButtonPressed", new ViewStyle("FilterButtonPressed", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, SystemColors.ControlText, SystemColors.Window));
			ctrlGrid.Styles.AddReplace("EvenRow", new ViewStyle("EvenRow", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, Color.White, SystemColors.WindowText));
			ctrlGrid.Styles.AddReplace("HideSelectionRow", new ViewStyle("SelectedRow", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, Color.RoyalBlue, SystemColors.HighlightText));
			ctrlGrid.Styles.AddReplace("FilterButton", new ViewStyle("FilterButton", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, SystemColors.Control, SystemColors.ControlText));
			ctrlGrid.Styles.AddReplace("PressedColumn", new ViewStyle("PressedColumn", "GridView", new Font("Arial", 8.25f), "HeaderPanel", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseForeColor, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, Color.Navy, SystemColors.ControlLightLight));
			ctrlGrid.Styles.AddReplace("GroupPanel", new ViewStyle("GroupPanel", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, Color.FromArgb(85, 116, 205), SystemColors.ControlText));
			ctrlGrid.Styles.AddReplace("ColumnFilterButtonPressed", new ViewStyle("ColumnFilterButtonPressed", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Default, null, SystemColors.ControlText, Color.Blue));
			ctrlGrid.Styles.AddReplace("Empty", new ViewStyle("Empty", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, SystemColors.Window, SystemColors.Window));
			ctrlGrid.Styles.AddReplace("HeaderPanel", new ViewStyle("HeaderPanel", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, SystemColors.Control, SystemColors.HotTrack));
			ctrlGrid.Styles.AddReplace("GroupRow", new ViewStyle("GroupRow", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, SystemColors.ControlLight, SystemColors.WindowText));
			ctrlGrid.Styles.AddReplace("HorzLine", new ViewStyle("HorzLine", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, SystemColors.ControlDark, SystemColors.ControlDark));
			ctrlGrid.Styles.AddReplace("ColumnFilterButton", new ViewStyle("ColumnFilterButton", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Default, null, SystemColors.Control, SystemColors.ControlText));
			ctrlGrid.Styles.AddReplace("FocusedRow", new ViewStyle("FocusedRow", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, SystemColors.Highlight, SystemColors.HighlightText));
			ctrlGrid.Styles.AddReplace("VertLine", new ViewStyle("VertLine", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Center, null, SystemColors.ControlDark, SystemColors.ControlDark));
			ctrlGrid.Styles.AddReplace("GroupFooter", new ViewStyle("GroupFooter", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, SystemColors.Control, SystemColors.ControlText));
			ctrlGrid.Styles.AddReplace("FocusedCell", new ViewStyle("FocusedCell", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, SystemColors.Highlight, SystemColors.HighlightText));
			ctrlGrid.Styles.AddReplace("OddRow", new ViewStyle("OddRow", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, Color.FromArgb(218, 228, 248), SystemColors.WindowText));
			ctrlGrid.Styles.AddReplace("SelectedRow", new ViewStyle("SelectedRow", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseImage, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, Color.RoyalBlue, SystemColors.HighlightText));
			ctrlGrid.Styles.AddReplace("FocusedGroup", new ViewStyle("FocusedGroup", "GridView", new Font("Arial", 8.25f), "FocusedRow", StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, SystemColors.Highlight, SystemColors.HighlightText));
			ctrlGrid.Styles.AddReplace("Row", new ViewStyle("Row", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, SystemColors.Window, SystemColors.WindowText));
			ctrlGrid.Styles.AddReplace("FilterPanel", new ViewStyle("FilterPanel", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Center, null, Color.FromArgb(85, 116, 205), SystemColors.ControlLightLight));
			ctrlGrid.Styles.AddReplace("Actions", new ViewStyle("Actions", "", new Font("Microsoft Sans Serif", 8f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Default, null, Color.Cornsilk, SystemColors.WindowText));
			ctrlGrid.Styles.AddReplace("DetailTip", new ViewStyle("DetailTip", "GridView", new Font("Arial", 8.25f), "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseVertAlignment | StyleOptions.UseWordWrap, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, SystemColors.Info, SystemColors.InfoText));
		}

		private void frmEventStatus_Load(object sender, System.EventArgs e)
		{
			// The wait cursor and suspended layout cover the whole load and are undone only at the
			// end of this method, so any early return added here must restore both.
			this.Cursor = Cursors.WaitCursor;
			this.SuspendLayout();

			#region Prepare forms
            // Both grids get the same style set before any data is bound to them.
            MakeGridLookGood(ref gridControl1);
			MakeGridLookGood(ref grdEvents);
			#endregion

			#region Fill grid with names
			//Create structure of tmpIDs table
			DataTable dt = new System.Data.DataTable("tmpIDs");
			// Column order matters: InsertIDsToTempList adds rows by ItemArray position, so the
			// names table from the data layer must give the ID first and the two name columns
			// after it in this order.
			dt.Columns.Add("תעודת זהות");
			dt.Columns.Add("שם פרטי");
			dt.Columns.Add("שם משפחה");
			// The unique ID column makes adding an already listed person throw, which
			// InsertIDsToTempList counts as a duplicate.
			dt.Columns["תעודת זהות"].Unique = true;

			//Set structure of tmpIDs table to gridControl1
			gridControl1.DataSource = dt;
			// Columns are generated from the table, so column 0 is the ID column that the summary
			// below counts.
			gridView1.PopulateColumns();
			// The footer shows the number of people, counted on the ID column; three rows give a
			// footer with 3.
			gridView1.Columns[0].SummaryItem.DisplayFormat = "{0} :חניכים";
			gridView1.Columns[0].SummaryItem.FieldName = "תעודת זהות";
            gridView1.Columns[0].SummaryItem.SummaryType = DevExpress.XtraGrid.SummaryItemType.Count;
	
			gridView1.BestFitColumns();
			
			
			// The list is passed in its string form, the same kind of text that typed or pasted
			// IDs reach InsertIDsToTempList with.
			if (m_PeopleList.Count > 0)
				InsertIDsToTempList(m_PeopleList.ToString());
			#endregion

			#region Set state combo
			// Both branches bind the same DefaultView of the shared lookup table and differ only
			// in RowFilter; the filter stays on that view, which is why the other branch resets it
			// to empty.
			if (m_IsNewRegistration)
			{
				// Keeps only the status whose text equals the first item of the designer list, so
				// a new registration can only be given that status.
				DataLayerSingleton.Instance().DsLookupTables.PeopleInEventStatuses.DefaultView.RowFilter = "StatusText = 'רשום לאירוע'";
				this.cbState.DataSource = DataLayerSingleton.Instance().DsLookupTables.PeopleInEventStatuses.DefaultView;
				this.cbState.DisplayMember = DataLayerSingleton.Instance().DsLookupTables.PeopleInEventStatuses.StatusTextColumn.ColumnName;
				this.cbState.ValueMember = DataLayerSingleton.Instance().DsLookupTables.PeopleInEventStatuses.StatusIDColumn.ColumnName;
			}
			else
			{
				// Clears any filter left on the shared view by an earlier new-registration dialog.
				DataLayerSingleton.Instance().DsLookupTables.PeopleInEventStatuses.DefaultView.RowFilter = "";
				this.cbState.DataSource = DataLayerSingleton.Instance().DsLookupTables.PeopleInEventStatuses.DefaultView;
				this.cbState.DisplayMember = DataLayerSingleton.Instance().DsLookupTables.PeopleInEventStatuses.StatusTextColumn.ColumnName;
				this.cbState.ValueMember = DataLayerSingleton.Instance().DsLookupTables.PeopleInEventStatuses.StatusIDColumn.ColumnName;
			}

			//Set payment type (when canceling an event)
			if (m_PaymentType != "")
				this.cbPaymentType.SelectedItem = m_PaymentType;
			
			#endregion

			#region Set event list
			// Fills the events grid; with a fixed event it also selects that event and copies its
			// price into txtPayment and its Tag.
			ShowEventsList();
			#endregion

			// Gives the Tag a value even when no event has been picked, so the Tag.ToString()
			// comparison in OKButton_Click has something to compare.
			txtPayment.Tag = txtPayment.Text;

			// From here on, cbState_SelectedIndexChanged acts on status changes.
			m_IsFullLoaded = true;

            this.ResumeLayout(true);
            this.Cursor = Cursors.Default;
		}

		#region Events list functions
		/// <summary>
		/// Called from load and on every change of the ended-events checkbox; the grid is rebound
		/// each time, so the column setup below runs again on the new columns.
		/// </summary>
		private void ShowEventsList()
		{
			this.Cursor = Cursors.WaitCursor;
			// The checkbox decides whether ended events are fetched too; on a failed result the
			// grid keeps its previous binding.
			DataLayerResult dlrEvents =  DataLayerSingleton.Instance().GetEvents(this.cbIncludeEndedEvents.Checked);

			if(dlrEvents.ResultType == DataLayerResultType.Success)
			{
				EvnoFen.DataWS.DSEvents dsEvents = (EvnoFen.DataWS.DSEvents)dlrEvents.DataSet;
				   
				if(dsEvents != null)	
				{
					// With a given event id, the grid is bound to a view of the events filtered to
					// that event, so only it is listed, with the table's columns.
					if(m_EventId != -1)
						grdEvents.DataSource = new DataView(dsEvents.Event, "EventId = " + m_EventId, "", DataViewRowState.CurrentRows);
					else
						grdEvents.DataSource = dsEvents.Event;
					
					// Regenerating the columns discards earlier captions and widths, which is why
					// they are all set again below.
					this.gvEvents.PopulateColumns();

					// Hides every column first, so only the three set below appear, whatever else
					// the events table holds.
					foreach(DevExpress.XtraGrid.Columns.GridColumn gc in this.gvEvents.Columns)
					{
						gc.VisibleIndex = -1;
					}

					// These three columns are looked up by name and must exist in the events
					// table.
					this.gvEvents.Columns["EventComments"].Caption				= "הערות";
					this.gvEvents.Columns["EventComments"].VisibleIndex			= 1;
					this.gvEvents.Columns["EventComments"].Width				= 20;
			
					this.gvEvents.Columns["Price"].Caption						= "מחיר";
					this.gvEvents.Columns["Price"].VisibleIndex					= 2;
					this.gvEvents.Columns["Price"].Width						= 25;
			
					this.gvEvents.Columns["EventName"].Caption					= "אירוע";
					this.gvEvents.Columns["EventName"].VisibleIndex				= 3;
					this.gvEvents.Columns["EventName"].Width					= 220;
				}
			}
			// Runs even when fetching failed; grdEvents_Click copies a price only if exactly one
			// row ends up selected. Without a fixed event nothing here selects a row or touches
			// the price fields.
			if(m_EventId != -1)
			{
				gvEvents.SelectRow(0);
				grdEvents_Click(this, new EventArgs());
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// The flag is passed to GetEvents, so each toggle refetches the event list.
		/// </summary>
		private void cbIncludeEndedEvents_CheckedChanged(object sender, System.EventArgs e)
		{
			ShowEventsList();
		}
		#endregion

		#region Grid functions
		/// <summary>
		/// Filters typing in the single-ID box: Enter submits the text, Backspace passes through,
		/// and any other non-digit is swallowed by setting Handled; with MaxLength 9 at most nine
		/// digits fit.
		/// </summary>
		private void singleID_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			int keyChar = Convert.ToInt32(e.KeyChar);

			if(keyChar == 13)	//Enter key was pressed
				InsertIDsToTempList(singleID.Text);
			else if(keyChar == 8)  //Backspace key
			{}//Do nothing
			else if(keyChar < 48 || keyChar > 57)	//Not a digit
				e.Handled = true;
		}

		/// <summary>
		/// Shared path for load, Enter and paste: one data-layer call looks up the names of all
		/// given IDs, and each returned row is appended to the grid's table.
		/// </summary>
		private void InsertIDsToTempList(string IDs)
		{
			// Counts rows that failed to add; with the unique ID column this covers people already
			// in the list.
			int dupCount = 0;
			
			try
			{
				// A failure in the lookup or in reading Tables[0] lands in the outer catch, which
				// shows the ID-format error message.
				DataTable dtIDs = DataLayerSingleton.Instance().GetPeopleNames(IDs).DataSet.Tables[0];
				
				foreach(DataRow dr in dtIDs.Rows)
				{
					// A try per row lets one failing row not stop the rest; five IDs of which two
					// are listed already add three rows and leave dupCount at 2.
					try
					{	
						((DataTable)this.gridControl1.DataSource).Rows.Add(dr.ItemArray);
					}
					catch
					{
						dupCount ++;
					}
				}

				// Redraws the grid so the new rows and the count footer show.
				this.gridControl1.Refresh();
			}
			catch
			{
				HebMessageBox.Show(this, "החניכים שניסית להוסיף לא התווספו. יש לשמור על התבנית של תעודות זהות מופרדות בפסיקים.", MessageBoxIcon.Error);
			}
			finally
			{
				// One duplicate gets a singular message, two or more a message with the count;
				// being in finally, these also show after the error message.
				if(dupCount > 0 && dupCount < 2)
					HebMessageBox.Show(this, "אחד החניכים שניסית להזין כבר קיים ברשימה הזמנית.", MessageBoxIcon.Asterisk);
				if(dupCount > 1)
					HebMessageBox.Show(this, " ניסית להזין " + dupCount.ToString() + " חניכים שכבר קיימים ברשימה הזמנית. ", MessageBoxIcon.Asterisk);

				// The single-ID box is cleared after every call, including calls from load and
				// paste.
				this.singleID.Text					= "";
			}
		}

		/// <summary>
		/// Only the right button opens the menu; e.X and e.Y arrive in gridControl1 client
		/// coordinates.
		/// </summary>
		private void gridControl1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            if (e.Button == MouseButtons.Right)
            {
                #region Prepare vars
                System.Drawing.Point menuPos = new System.Drawing.Point(e.X, e.Y);
                // Keeps the raw click point, which the later offsets use to reset X.
                System.Drawing.Point clickPos = menuPos;
                Crownwood.Magic.Menus.PopupMenu menu = new Crownwood.Magic.Menus.PopupMenu();
                Crownwood.Magic.Menus.MenuCommand itemPaste = new Crownwood.Magic.Menus.MenuCommand("הדבק", imageList1, 0);
                Crownwood.Magic.Menus.MenuCommand itemDelete = new Crownwood.Magic.Menus.MenuCommand("מחק", imageList1, 1);
                #endregion

                // Paste is enabled only when the clipboard holds text.
                IDataObject d = Clipboard.GetDataObject();
                if (d.GetDataPresent(DataFormats.Text))
                    itemPaste.Enabled = true;
                else
                    itemPaste.Enabled = false;


                 // The hit test uses the point before it is turned into screen coordinates, so it
                 // must stay above the conversion below.
                 GridHitInfo hitInfo = gridView1.CalcHitInfo(menuPos);

                // Delete is enabled only when the click landed on a row; that row's handle is the
                // one deleted if Delete is chosen.
                if (hitInfo.InRow)
                    itemDelete.Enabled = true;
                else
                    itemDelete.Enabled = false;

                //Add items
                menu.MenuCommands.Add(itemPaste);
                menu.MenuCommands.Add(itemDelete);
                menu.Style = Crownwood.Magic.Common.VisualStyle.IDE;

                //Calc real screen position
                menuPos = PointToScreen(menuPos);
                menuPos.Offset(groupBox1.Left, groupBox1.Top);
                menuPos.Offset(gridControl1.Width - menuPos.X, gridControl1.Top);
                menuPos.Offset(gridControl1.Left, 0);
                menuPos.Offset(groupBox2.Width, 0);
                // This discards every earlier X offset. The final point is X = clickPos.X +
                // groupBox2.Width + gridControl1.Width + Location.X - 240 and Y = screen Y +
                // groupBox1.Top + gridControl1.Top. With the designer sizes, that is e.X + 435 +
                // 269 + form X - 240, and screen Y + 12 + 20.
                menuPos.Offset(clickPos.X - menuPos.X, 0);
                menuPos.Offset(groupBox2.Width, 0);
                menuPos.Offset(gridControl1.Width, 0);
                menuPos.Offset(Location.X, 0);
                menuPos.Offset(-240, 0);

                // A null result means no command was chosen, and nothing happens.
                Crownwood.Magic.Menus.MenuCommand item = menu.TrackPopup(menuPos);

                if (item != null)
                {
                    // The choice is matched by caption, so these case strings must stay equal to
                    // the captions given to the two MenuCommands above.
                    switch (item.Text.ToString())
                    {
                        case ("הדבק"):
                            PasteCandidate();
                            break;
                        case ("מחק"):
                            DeleteCandidate(hitInfo.RowHandle);
                            break;
                    }
                }
            }
			
		}

		/// <summary>
		/// Used by the context menu and by Ctrl+V; turns clipboard text into a comma-separated ID
		/// string for InsertIDsToTempList.
		/// </summary>
		private void PasteCandidate()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				//Get text from the Clipboard
				System.Windows.Forms.IDataObject d = System.Windows.Forms.Clipboard.GetDataObject();
				
				if (d.GetDataPresent(System.Windows.Forms.DataFormats.Text))
				{
					string s = (string)d.GetData(System.Windows.Forms.DataFormats.Text);

					//Replace new lines with a comma. In accounting table ids are separated by tabs instead of commas
					s = s.Replace("\r\n", ",");
					// "111\t222\r\n333\r\n" becomes "111,222,333," here and "111,222,333" after
					// the trim; only "\r\n" pairs are replaced, so a lone "\n" stays in the text.
					s = s.Replace("\t", ",");
					
					// remove last comma if exists
					s = s.TrimEnd(',');

					// The TrimEnd above strips every trailing comma, not just one: "1,,," becomes
					// "1".
					InsertIDsToTempList(s);
				}
			}
			catch
			{
				// Shown when reading the clipboard fails; failures inside InsertIDsToTempList are
				// reported there.
				HebMessageBox.Show(this, "החניכים שניסית להוסיף לא התווספו. יש לשמור על התבנית של תעודות זהות מופרדות בפסיקים.", MessageBoxIcon.Error);
			}
			finally
			{
				// Restores the cursor whether or not the paste worked.
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Removes one row of the temporary list by handle; any exception from the deletion, such
		/// as for a handle that is not a data row, is caught and dropped.
		/// </summary>
		private void DeleteCandidate(int RowHandle)
		{
			try
			{
				gridView1.DeleteRow(RowHandle);
			}
			catch
			{}
		}

		/// <summary>
		/// Delete removes the focused row and Ctrl+V pastes, mirroring the two context-menu
		/// commands.
		/// </summary>
		private void gridControl1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
				DeleteCandidate(gridView1.FocusedRowHandle);

			if(e.KeyCode == Keys.V && e.Control == true)
				PasteCandidate();
		}
		#endregion

		#region grid events functions
		/// <summary>
		/// Wired to Click, DoubleClick, MouseClick, MouseDoubleClick and KeyUp, so one click runs
		/// it more than once; it only copies values, so each repeat gives the same result.
		/// </summary>
		private void grdEvents_Click(object sender, System.EventArgs e)
		{
			// Acts only with exactly one selected event; otherwise txtPayment and its Tag are left
			// as they were.
			if(gvEvents.SelectedRowsCount == 1)
			{
				int nSelectedRow				= gvEvents.GetSelectedRows()[0];
			
				string strPrice					= gvEvents.GetRowCellValue(nSelectedRow, gvEvents.Columns["Price"]).ToString();

				// Text and Tag get the same string, so OKButton_Click sees the amount as unchanged
				// until the user edits it or a status change rewrites it.
				this.txtPayment.Text			= strPrice;
				this.txtPayment.Tag				= strPrice;
			}
		}

		private void grdEvents_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Forwards so mouse clicks reuse the price copying in grdEvents_Click.
			grdEvents_Click(this, new EventArgs());
		}

		/// <summary>
		/// Any key released in the events grid re-reads the selected event's price.
		/// </summary>
		private void grdEvents_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			grdEvents_Click(this, new EventArgs());
		}
		#endregion
		
		/// <summary>
		/// Checks inputs in a fixed order and stops at the first problem, focusing the control to
		/// fix; only when all pass does it build the note and send the whole temporary list to the
		/// data layer.
		/// </summary>
		private void OKButton_Click(object sender, System.EventArgs e)
		{
			// Relies on the view returning its bound data as a DataView; .Table is the tmpIDs
			// table built on load.
			DataTable dt					= ((DataView)gridView1.DataSource).Table;

			if(dt.Rows.Count < 1)
			{
				HebMessageBox.Show("יש להוסיף חניכים לשם שינוי מצב ההרשמה.", MessageBoxIcon.Warning);
				this.gridControl1.Focus();
				return;
			}
			else if(this.gvEvents.SelectedRowsCount != 1 || this.txtPayment.Text == "")
			{
				// Needs one selected event and a payment text, which grdEvents_Click fills from
				// the event's price.
				HebMessageBox.Show("יש לבחור אירוע אליו רושמים את החניכים.", MessageBoxIcon.Warning);
				this.grdEvents.Focus();
				return;
			}
			else if(this.txtPayment.Text != this.txtPayment.Tag.ToString() && this.txtComments.Text == "" && !IsBrothers.Checked && !IsSubsidizing.Checked && !IsMadatz.Checked && !IsNotPayAnnual.Checked)
			{
				// A payment that differs from the Tag baseline needs a comment or one of
				// IsBrothers, IsSubsidizing, IsMadatz or IsNotPayAnnual; IsSwimming does not
				// count. A price of 200 edited to 150 with all of these empty stops here.
				HebMessageBox.Show("הסכום לתשלום אינו זהה לסכום האירוע יש להוסיף הערת הסבר.", MessageBoxIcon.Warning);
				this.txtComments.Focus();
				return;
			}
			else if(this.cbState.SelectedItem == null)
			{
				// The status combo is bound to the lookup view, so this also stops when that view
				// had no rows to select.
				HebMessageBox.Show("יש לבחור את מצב ההרשמה החדש.", MessageBoxIcon.Warning);
				this.cbState.Focus();
				return;
			}
			else if(this.cbPaymentType.SelectedItem == null)
			{
				HebMessageBox.Show("יש לבחור את סוג התשלום.", MessageBoxIcon.Warning);
				this.cbPaymentType.Focus();
				return;
			}
			else if(this.IsBrothers.Checked && this.txtBrother.Text == "")
			{
				// IsBrothers and IsSubsidizing each need their detail text, which goes into the
				// note.
				HebMessageBox.Show("יש למלא את פרטי האח במפעל האחר.", MessageBoxIcon.Warning);
				this.txtBrother.Focus();
				return;
			}
			else if(this.IsSubsidizing.Checked && this.txtSubsidizingSource.Text == "")
			{
				HebMessageBox.Show("יש למלא את פרטי מקור הסבסוד.", MessageBoxIcon.Warning);
				this.txtSubsidizingSource.Focus();
				return;
			}

			// The earlier checks ensure exactly one selected row here.
			int nSelectedRow				= gvEvents.GetSelectedRows()[0];

			// The event name is kept for refreshing the event page in the finally block.
			int nEventID					= Convert.ToInt32(gvEvents.GetRowCellValue(nSelectedRow, gvEvents.Columns["EventID"]));
			string strEventName				= Convert.ToString(gvEvents.GetRowCellValue(nSelectedRow, gvEvents.Columns["EventName"]));;

			// The note lists checked flags in a fixed order, each ending with "; ", then the
			// trimmed comments; IsMadatz plus IsBrothers with "X" and comment "y" give the
			// IsMadatz text, then the brothers text with " - X", then "y".
			StringBuilder sb = new StringBuilder();
			
			if(IsNotPayAnnual.Checked)
				sb.Append("לא שילם דמי חבר; ");
			if(IsMadatz.Checked)
				sb.Append("מד\"צ; ");
			if(IsSwimming.Checked)
				sb.Append("לא יודע לשחות; ");
			if(IsBrothers.Checked)
				sb.Append("הנחת אחים - " + txtBrother.Text.Trim() + "; ");
            if(IsSubsidizing.Checked)
				sb.Append("סבסוד - " + txtSubsidizingSource.Text.Trim() + "; ");


			sb.Append(txtComments.Text.Trim());
			int RegistrationId;
           

			try
			{
				this.Cursor						= Cursors.WaitCursor;
				RegistrationId					= -1;
				// SelectedIndex + 1 is sent as the payment type id and the status id, so combo
				// order must match those ids: the third payment item sends 3. A non-numeric
				// payment makes Convert.ToDecimal throw, which the catch reports like a data-layer
				// error.
				DataLayerResult dlr				= DataLayerSingleton.Instance().InsertPeopleToEvent(ref RegistrationId, dt, 
																		nEventID, Convert.ToDecimal(txtPayment.Text), 
																		Convert.ToInt32(cbPaymentType.SelectedIndex) + 1, Convert.ToInt32(cbState.SelectedIndex) + 1, 
																		this.dtUpdate.Value, sb.ToString(), cbIsProblem.Checked);
				

				// Only success sets DialogResult to OK and closes; on failure the dialog stays
				// open with its inputs for another try.
				if(dlr.ResultType == DataLayerResultType.Success)
				{                    
					this.Cursor						= Cursors.Default;
					// The count is of rows in the temporary list sent, not a count returned by the
					// data layer.
					HebMessageBox.Show(dt.Rows.Count.ToString() + " חניכים עודכנו באירוע.", MessageBoxIcon.Asterisk);

					DialogResult					= DialogResult.OK;
					Close();
				}
				else
				{
					this.Cursor						= Cursors.Default;
					HebMessageBox.Show("אירעה שגיאה בעדכון החניכים.", MessageBoxIcon.Error);
				}
			}
			catch(Exception)
			{
				this.Cursor						= Cursors.Default;
				HebMessageBox.Show("אירעה שגיאה בעדכון החניכים.", MessageBoxIcon.Error);
			}
			finally
			{
				// Runs after the insert succeeds or fails: if DBObjectsObserver holds the event,
				// its people are reloaded and the page keyed by "E" plus the event name is
				// refreshed.
				Event myEvent					= (Event)DBObjectsObserver.Instance().GetDBObject(typeof(Event), nEventID);
				
				if(myEvent != null)
				{
					myEvent.ReloadPeople();
					
					//Refresh the event display if it is open
					Program.MainFormInstance.RefreshPage("E" + strEventName);
				}

				// Restores the cursor whatever happened above.
				this.Cursor						= Cursors.Default;
			}
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			// Matches btnCancel's designer DialogResult; the form's CancelButton also routes
			// Escape here.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Recalculates the payment as the fine of the chosen status and sets the problem flag and
		/// comments from the payment type.
		/// </summary>
		private void cbState_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!m_IsFullLoaded)
				return;

			// A cancel status with other than exactly one listed person only warns; the
			// recalculation below still runs.
			if(Convert.ToBoolean(((DataRowView)this.cbState.SelectedItem)["IsCancelStatus"]) && ((DataTable)this.gridControl1.DataSource).Rows.Count != 1)
				HebMessageBox.Show("יש לבטל הרשמה באירוע לחניך בודד בלבד! יש לוודא שצורת התשלום נכונה אצל כל החניכים.", MessageBoxIcon.Warning);

			decimal dPayment				= 0;
			decimal dEventRealPrice			= 0;
			decimal dFinePayment			= 0;
			
			// Without exactly one selected event there is no price, so the payment fields stay as
			// they are.
			if(gvEvents.SelectedRowsCount != 1)
				return;

			int nSelectedRow				= gvEvents.GetSelectedRows()[0];

			dEventRealPrice					= Convert.ToDecimal(gvEvents.GetRowCellValue(nSelectedRow, gvEvents.Columns["Price"]));
			// The fine is the price times the status's CancelFinePercent over 100: a price of 200
			// and 25 percent give 50, which goes to txtPayment, leaving 150 as dPayment; 0 percent
			// gives 0 and the full price. The Tag still holds the price, so OKButton_Click treats
			// the new amount as changed.
			dFinePayment					= dEventRealPrice * Convert.ToDecimal(((DataRowView)this.cbState.SelectedItem)["CancelFinePercent"]) * 1 / 100;
			
			this.txtPayment.Text			= Convert.ToString(dFinePayment);
			dPayment						= dEventRealPrice - dFinePayment;

			// The first three items of the payment combo get a refund note and the problem flag
			// when dPayment is above zero, both cleared otherwise; the last three clear the flag.
			// Any other value, including no selection, leaves both untouched.
			switch(Convert.ToString(this.cbPaymentType.SelectedItem))
			{
				case "מזומן":
				case "כרטיס אשראי":
				case "צ'ק":
					if(dPayment > 0)
					{
						this.cbIsProblem.Checked		= true;
						// With the numbers above the note carries 150, the price less the fine.
						this.txtComments.Text			= "יש להחזיר לחניך " + Convert.ToString(dEventRealPrice - dFinePayment) + " ש\"ח.";
					}
					else
					{
						this.cbIsProblem.Checked		= false;
						this.txtComments.Text			= "";
					}
					break;
				case "חשבונית לקיבוץ":
				case "חשבונית למועצה/מוסד":
				case "משקי הקיבוצים":
					this.cbIsProblem.Checked		= false;
					// A single space is not empty, so it satisfies the comment check in
					// OKButton_Click for a changed amount.
					this.txtComments.Text			= " ";
					break;
			}
		}
	}
}
