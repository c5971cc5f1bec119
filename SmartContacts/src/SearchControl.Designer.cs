namespace SmartContacts
{
    partial class SearchControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this.searchEdit = new DevExpress.XtraEditors.ButtonEdit();
            this.treeList = new CustomTreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemPopupContainerEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.newMailBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.contactInfoBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.callBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.favoriteBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.ignoreBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.editBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.deleteBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.sendMessageBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.SelectionPanelControl = new DevExpress.XtraEditors.PanelControl();
            this.groupEditButton = new PictureButton();
            this.groupTaskButton = new PictureButton();
            this.groupMeetingButton = new PictureButton();
            this.groupNewMailButton = new PictureButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.popupSelectedMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.EmailSelectedButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.MeetingSelectedButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.TaskSelectedButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.EditSelectedButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.barSelectedManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.searchPicture = new PictureButton();
            this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.searchEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPopupContainerEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SelectionPanelControl)).BeginInit();
            this.SelectionPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupEditButton.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupTaskButton.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupMeetingButton.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupNewMailButton.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupSelectedMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barSelectedManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchPicture.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
            this.SuspendLayout();
            // 
            // searchEdit
            // 
            this.searchEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.searchEdit.EditValue = "";
            this.searchEdit.Location = new System.Drawing.Point(11, 6);
            this.searchEdit.Name = "searchEdit";
            this.searchEdit.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.searchEdit.Properties.Appearance.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.searchEdit.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.searchEdit.Properties.Appearance.Options.UseBackColor = true;
            this.searchEdit.Properties.Appearance.Options.UseFont = true;
            this.searchEdit.Properties.Appearance.Options.UseForeColor = true;
            this.searchEdit.Properties.AutoHeight = false;
            this.searchEdit.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            serializableAppearanceObject1.Font = new System.Drawing.Font("Segoe UI Semibold", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            serializableAppearanceObject1.Options.UseFont = true;
            this.searchEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Right, "", -1, true, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.searchEdit.Size = new System.Drawing.Size(207, 25);
            this.searchEdit.TabIndex = 2;
            this.searchEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.searchEdit_ButtonClick);
            this.searchEdit.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.searchEdit_CustomDisplayText);
            this.searchEdit.TextChanged += new System.EventHandler(this.searchEdit_TextChanged);
            this.searchEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchEdit_KeyDown);
            this.searchEdit.Leave += new System.EventHandler(this.searchEdit_Leave);
            // 
            // treeList
            // 
            this.treeList.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(130)))), ((int)(((byte)(135)))));
            this.treeList.Appearance.FocusedCell.ForeColor = System.Drawing.Color.White;
            this.treeList.Appearance.FocusedCell.Options.UseBackColor = true;
            this.treeList.Appearance.FocusedCell.Options.UseForeColor = true;
            this.treeList.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(130)))), ((int)(((byte)(135)))));
            this.treeList.Appearance.FocusedRow.ForeColor = System.Drawing.Color.White;
            this.treeList.Appearance.FocusedRow.Options.UseBackColor = true;
            this.treeList.Appearance.FocusedRow.Options.UseForeColor = true;
            this.treeList.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(130)))), ((int)(((byte)(135)))));
            this.treeList.Appearance.SelectedRow.ForeColor = System.Drawing.Color.White;
            this.treeList.Appearance.SelectedRow.Options.UseBackColor = true;
            this.treeList.Appearance.SelectedRow.Options.UseForeColor = true;
            this.treeList.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1});
            this.treeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList.Location = new System.Drawing.Point(0, 0);
            this.treeList.LookAndFeel.SkinName = "Ixnenex_Blue1";
            this.treeList.Name = "treeList";
            this.treeList.OptionsBehavior.AllowExpandOnDblClick = false;
            this.treeList.OptionsBehavior.AutoNodeHeight = false;
            this.treeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeList.OptionsSelection.MultiSelect = true;
            this.treeList.OptionsView.ShowButtons = false;
            this.treeList.OptionsView.ShowColumns = false;
            this.treeList.OptionsView.ShowFocusedFrame = false;
            this.treeList.OptionsView.ShowHorzLines = false;
            this.treeList.OptionsView.ShowIndicator = false;
            this.treeList.OptionsView.ShowRoot = false;
            this.treeList.OptionsView.ShowVertLines = false;
            this.treeList.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.treeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPopupContainerEdit1});
            this.treeList.RowHeight = 50;
            this.treeList.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.Default;
            this.treeList.Size = new System.Drawing.Size(260, 377);
            this.treeList.TabIndex = 11;
            this.treeList.ToolTipController = this.toolTipController;
            this.treeList.TreeLevelWidth = 12;
            this.treeList.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.None;
            this.treeList.CalcNodeHeight += new DevExpress.XtraTreeList.CalcNodeHeightEventHandler(this.treeList_CalcNodeHeight);
            this.treeList.SelectionChanged += new System.EventHandler(this.treeList_SelectionChanged);
            this.treeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeList_CustomDrawNodeCell);
            this.treeList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeList_KeyDown);
            this.treeList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseClick);
            this.treeList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseDoubleClick);
            this.treeList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseDown);
            this.treeList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseMove);
            this.treeList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseUp);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "treeListColumn1";
            this.treeListColumn1.FieldName = "treeListColumn1";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowMove = false;
            this.treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn1.OptionsColumn.AllowSize = false;
            this.treeListColumn1.OptionsColumn.AllowSort = false;
            this.treeListColumn1.OptionsColumn.ReadOnly = true;
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            // 
            // repositoryItemPopupContainerEdit1
            // 
            this.repositoryItemPopupContainerEdit1.AutoHeight = false;
            this.repositoryItemPopupContainerEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemPopupContainerEdit1.Name = "repositoryItemPopupContainerEdit1";
            // 
            // toolTipController
            // 
            this.toolTipController.AllowHtmlText = true;
            this.toolTipController.Appearance.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.toolTipController.Appearance.Options.UseFont = true;
            this.toolTipController.AppearanceTitle.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolTipController.AppearanceTitle.Options.UseFont = true;
            this.toolTipController.InitialDelay = 1000;
            this.toolTipController.ReshowDelay = 500;
            this.toolTipController.ToolTipLocation = DevExpress.Utils.ToolTipLocation.BottomLeft;
            this.toolTipController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
            this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.newMailBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.contactInfoBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.callBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.favoriteBarButtonItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.ignoreBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.editBarButtonItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.deleteBarButtonItem)});
            this.popupMenu.Manager = this.barManager;
            this.popupMenu.MenuAppearance.AppearanceMenu.Disabled.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.popupMenu.MenuAppearance.AppearanceMenu.Disabled.Options.UseFont = true;
            this.popupMenu.MenuAppearance.AppearanceMenu.Hovered.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.popupMenu.MenuAppearance.AppearanceMenu.Hovered.Options.UseFont = true;
            this.popupMenu.MenuAppearance.AppearanceMenu.Normal.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.popupMenu.MenuAppearance.AppearanceMenu.Normal.Options.UseFont = true;
            this.popupMenu.MenuAppearance.AppearanceMenu.Pressed.Font = new System.Drawing.Font("Segoe UI", 15.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.popupMenu.MenuAppearance.AppearanceMenu.Pressed.Options.UseFont = true;
            this.popupMenu.MenuCaption = "Contact";
            this.popupMenu.Name = "popupMenu";
            this.popupMenu.CloseUp += new System.EventHandler(this.popupMenu_CloseUp);
            this.popupMenu.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenu_BeforePopup);
            // 
            // newMailBarButtonItem
            // 
            this.newMailBarButtonItem.Caption = "New E-mail";
            this.newMailBarButtonItem.Id = 0;
            this.newMailBarButtonItem.Name = "newMailBarButtonItem";
            this.newMailBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.newMailBarButtonItem_ItemClick);
            // 
            // contactInfoBarButtonItem
            // 
            this.contactInfoBarButtonItem.Caption = "Contact Info";
            this.contactInfoBarButtonItem.Id = 1;
            this.contactInfoBarButtonItem.Name = "contactInfoBarButtonItem";
            this.contactInfoBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.contactInfoBarButtonItem_ItemClick);
            // 
            // callBarButtonItem
            // 
            this.callBarButtonItem.Caption = "Call";
            this.callBarButtonItem.Id = 2;
            this.callBarButtonItem.Name = "callBarButtonItem";
            this.callBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.callBarButtonItem_ItemClick);
            // 
            // favoriteBarButtonItem
            // 
            this.favoriteBarButtonItem.Caption = "Add to Favorite";
            this.favoriteBarButtonItem.Id = 4;
            this.favoriteBarButtonItem.Name = "favoriteBarButtonItem";
            this.favoriteBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.favoriteBarButtonItem_ItemClick);
            // 
            // ignoreBarButtonItem
            // 
            this.ignoreBarButtonItem.Caption = "Ignore here";
            this.ignoreBarButtonItem.Id = 6;
            this.ignoreBarButtonItem.Name = "ignoreBarButtonItem";
            this.ignoreBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ignoreBarButtonItem_ItemClick);
            // 
            // editBarButtonItem
            // 
            this.editBarButtonItem.Caption = "Edit contact";
            this.editBarButtonItem.Id = 7;
            this.editBarButtonItem.Name = "editBarButtonItem";
            this.editBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.editBarButtonItem_ItemClick);
            // 
            // deleteBarButtonItem
            // 
            this.deleteBarButtonItem.Caption = "Delete contact";
            this.deleteBarButtonItem.Id = 12;
            this.deleteBarButtonItem.Name = "deleteBarButtonItem";
            this.deleteBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.deleteBarButtonItem_ItemClick);
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.newMailBarButtonItem,
            this.contactInfoBarButtonItem,
            this.callBarButtonItem,
            this.sendMessageBarButtonItem,
            this.favoriteBarButtonItem,
            this.ignoreBarButtonItem,
            this.editBarButtonItem,
            this.deleteBarButtonItem});
            this.barManager.MaxItemId = 13;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(260, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 464);
            this.barDockControlBottom.Size = new System.Drawing.Size(260, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 464);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(260, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 464);
            // 
            // sendMessageBarButtonItem
            // 
            this.sendMessageBarButtonItem.Caption = "Send message";
            this.sendMessageBarButtonItem.Id = 3;
            this.sendMessageBarButtonItem.Name = "sendMessageBarButtonItem";
            // 
            // SelectionPanelControl
            // 
            this.SelectionPanelControl.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(51)))), ((int)(((byte)(204)))));
            this.SelectionPanelControl.Appearance.Options.UseBackColor = true;
            this.SelectionPanelControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.SelectionPanelControl.Controls.Add(this.groupEditButton);
            this.SelectionPanelControl.Controls.Add(this.groupTaskButton);
            this.SelectionPanelControl.Controls.Add(this.groupMeetingButton);
            this.SelectionPanelControl.Controls.Add(this.groupNewMailButton);
            this.SelectionPanelControl.Controls.Add(this.labelControl1);
            this.SelectionPanelControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SelectionPanelControl.Location = new System.Drawing.Point(0, 414);
            this.SelectionPanelControl.Name = "SelectionPanelControl";
            this.SelectionPanelControl.Size = new System.Drawing.Size(260, 50);
            this.SelectionPanelControl.TabIndex = 12;
            this.SelectionPanelControl.Visible = false;
            // 
            // groupEditButton
            // 
            this.groupEditButton.EditValue = global::SmartContacts.Properties.Resources.grp_edit;
            this.groupEditButton.HoverImage = global::SmartContacts.Properties.Resources.grp_edit_h;
            this.groupEditButton.Location = new System.Drawing.Point(191, 16);
            this.groupEditButton.MenuManager = this.barManager;
            this.groupEditButton.Name = "groupEditButton";
            this.groupEditButton.NormalImage = global::SmartContacts.Properties.Resources.grp_edit;
            this.groupEditButton.Properties.AllowFocused = false;
            this.groupEditButton.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupEditButton.Properties.Appearance.Options.UseBackColor = true;
            this.groupEditButton.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupEditButton.Properties.ShowMenu = false;
            this.groupEditButton.SelectedImage = null;
            this.groupEditButton.Size = new System.Drawing.Size(17, 19);
            this.groupEditButton.TabIndex = 8;
            this.groupEditButton.ToolTip = "Edit";
            this.groupEditButton.Click += new System.EventHandler(this.editSelectedButton_Click);
            // 
            // groupTaskButton
            // 
            this.groupTaskButton.EditValue = global::SmartContacts.Properties.Resources.grp_task;
            this.groupTaskButton.HoverImage = global::SmartContacts.Properties.Resources.grp_task_h;
            this.groupTaskButton.Location = new System.Drawing.Point(165, 15);
            this.groupTaskButton.MenuManager = this.barManager;
            this.groupTaskButton.Name = "groupTaskButton";
            this.groupTaskButton.NormalImage = global::SmartContacts.Properties.Resources.grp_task;
            this.groupTaskButton.Properties.AllowFocused = false;
            this.groupTaskButton.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupTaskButton.Properties.Appearance.Options.UseBackColor = true;
            this.groupTaskButton.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupTaskButton.Properties.ShowMenu = false;
            this.groupTaskButton.SelectedImage = null;
            this.groupTaskButton.Size = new System.Drawing.Size(17, 19);
            this.groupTaskButton.TabIndex = 7;
            this.groupTaskButton.ToolTip = "Create task";
            this.groupTaskButton.Click += new System.EventHandler(this.taskSelectedButton_Click);
            // 
            // groupMeetingButton
            // 
            this.groupMeetingButton.EditValue = global::SmartContacts.Properties.Resources.grp_meeting;
            this.groupMeetingButton.HoverImage = global::SmartContacts.Properties.Resources.grp_meeting_h;
            this.groupMeetingButton.Location = new System.Drawing.Point(132, 15);
            this.groupMeetingButton.MenuManager = this.barManager;
            this.groupMeetingButton.Name = "groupMeetingButton";
            this.groupMeetingButton.NormalImage = global::SmartContacts.Properties.Resources.grp_meeting;
            this.groupMeetingButton.Properties.AllowFocused = false;
            this.groupMeetingButton.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupMeetingButton.Properties.Appearance.Options.UseBackColor = true;
            this.groupMeetingButton.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupMeetingButton.Properties.ShowMenu = false;
            this.groupMeetingButton.SelectedImage = null;
            this.groupMeetingButton.Size = new System.Drawing.Size(26, 19);
            this.groupMeetingButton.TabIndex = 6;
            this.groupMeetingButton.ToolTip = "Create meeting";
            this.groupMeetingButton.Click += new System.EventHandler(this.meetingSelectedButton_Click);
            // 
            // groupNewMailButton
            // 
            this.groupNewMailButton.EditValue = global::SmartContacts.Properties.Resources.grp_newmail;
            this.groupNewMailButton.HoverImage = global::SmartContacts.Properties.Resources.grp_newmail_h;
            this.groupNewMailButton.Location = new System.Drawing.Point(109, 15);
            this.groupNewMailButton.MenuManager = this.barManager;
            this.groupNewMailButton.Name = "groupNewMailButton";
            this.groupNewMailButton.NormalImage = global::SmartContacts.Properties.Resources.grp_newmail;
            this.groupNewMailButton.Properties.AllowFocused = false;
            this.groupNewMailButton.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupNewMailButton.Properties.Appearance.Options.UseBackColor = true;
            this.groupNewMailButton.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupNewMailButton.Properties.ShowMenu = false;
            this.groupNewMailButton.SelectedImage = null;
            this.groupNewMailButton.Size = new System.Drawing.Size(17, 19);
            this.groupNewMailButton.TabIndex = 5;
            this.groupNewMailButton.ToolTip = "Create e-mail";
            this.groupNewMailButton.Click += new System.EventHandler(this.emailSelectedButton_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.White;
            this.labelControl1.Location = new System.Drawing.Point(12, 14);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(89, 20);
            this.labelControl1.TabIndex = 4;
            this.labelControl1.Text = "Group action:";
            // 
            // popupSelectedMenu
            // 
            this.popupSelectedMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.EmailSelectedButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.MeetingSelectedButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.TaskSelectedButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.EditSelectedButtonItem, true)});
            this.popupSelectedMenu.Manager = this.barSelectedManager;
            this.popupSelectedMenu.MenuAppearance.AppearanceMenu.Disabled.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.popupSelectedMenu.MenuAppearance.AppearanceMenu.Disabled.Options.UseFont = true;
            this.popupSelectedMenu.MenuAppearance.AppearanceMenu.Hovered.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.popupSelectedMenu.MenuAppearance.AppearanceMenu.Hovered.Options.UseFont = true;
            this.popupSelectedMenu.MenuAppearance.AppearanceMenu.Normal.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.popupSelectedMenu.MenuAppearance.AppearanceMenu.Normal.Options.UseFont = true;
            this.popupSelectedMenu.MenuAppearance.AppearanceMenu.Pressed.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.popupSelectedMenu.MenuAppearance.AppearanceMenu.Pressed.Options.UseFont = true;
            this.popupSelectedMenu.MenuCaption = "Selected contacts";
            this.popupSelectedMenu.Name = "popupSelectedMenu";
            this.popupSelectedMenu.CloseUp += new System.EventHandler(this.popupSelectedMenu_CloseUp);
            this.popupSelectedMenu.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupSelectedMenu_BeforePopup);
            // 
            // EmailSelectedButtonItem
            // 
            this.EmailSelectedButtonItem.Caption = "Create e-mail";
            this.EmailSelectedButtonItem.Id = 2;
            this.EmailSelectedButtonItem.Name = "EmailSelectedButtonItem";
            this.EmailSelectedButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.EmailSelectedButtonItem_ItemClick);
            // 
            // MeetingSelectedButtonItem
            // 
            this.MeetingSelectedButtonItem.Caption = "Create meeting";
            this.MeetingSelectedButtonItem.Id = 3;
            this.MeetingSelectedButtonItem.Name = "MeetingSelectedButtonItem";
            this.MeetingSelectedButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MeetingSelectedButtonItem_ItemClick);
            // 
            // TaskSelectedButtonItem
            // 
            this.TaskSelectedButtonItem.Caption = "Create task";
            this.TaskSelectedButtonItem.Id = 4;
            this.TaskSelectedButtonItem.Name = "TaskSelectedButtonItem";
            this.TaskSelectedButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.TaskSelectedButtonItem_ItemClick);
            // 
            // EditSelectedButtonItem
            // 
            this.EditSelectedButtonItem.Caption = "Edit";
            this.EditSelectedButtonItem.Id = 5;
            this.EditSelectedButtonItem.Name = "EditSelectedButtonItem";
            this.EditSelectedButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.EditSelectedButtonItem_ItemClick);
            // 
            // barSelectedManager
            // 
            this.barSelectedManager.DockControls.Add(this.barDockControl1);
            this.barSelectedManager.DockControls.Add(this.barDockControl2);
            this.barSelectedManager.DockControls.Add(this.barDockControl3);
            this.barSelectedManager.DockControls.Add(this.barDockControl4);
            this.barSelectedManager.Form = this;
            this.barSelectedManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.EmailSelectedButtonItem,
            this.MeetingSelectedButtonItem,
            this.TaskSelectedButtonItem,
            this.EditSelectedButtonItem});
            this.barSelectedManager.MaxItemId = 6;
            // 
            // barDockControl1
            // 
            this.barDockControl1.CausesValidation = false;
            this.barDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControl1.Location = new System.Drawing.Point(0, 0);
            this.barDockControl1.Size = new System.Drawing.Size(260, 0);
            // 
            // barDockControl2
            // 
            this.barDockControl2.CausesValidation = false;
            this.barDockControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControl2.Location = new System.Drawing.Point(0, 464);
            this.barDockControl2.Size = new System.Drawing.Size(260, 0);
            // 
            // barDockControl3
            // 
            this.barDockControl3.CausesValidation = false;
            this.barDockControl3.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControl3.Location = new System.Drawing.Point(0, 0);
            this.barDockControl3.Size = new System.Drawing.Size(0, 464);
            // 
            // barDockControl4
            // 
            this.barDockControl4.CausesValidation = false;
            this.barDockControl4.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControl4.Location = new System.Drawing.Point(260, 0);
            this.barDockControl4.Size = new System.Drawing.Size(0, 464);
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.panelControl3);
            this.panelControl1.Controls.Add(this.panelControl2);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(260, 414);
            this.panelControl1.TabIndex = 21;
            // 
            // panelControl3
            // 
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl3.Controls.Add(this.treeList);
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl3.Location = new System.Drawing.Point(0, 37);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(260, 377);
            this.panelControl3.TabIndex = 13;
            // 
            // panelControl2
            // 
            this.panelControl2.Appearance.BackColor = System.Drawing.Color.LightGray;
            this.panelControl2.Appearance.Options.UseBackColor = true;
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.searchEdit);
            this.panelControl2.Controls.Add(this.searchPicture);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(260, 37);
            this.panelControl2.TabIndex = 4;
            // 
            // searchPicture
            // 
            this.searchPicture.Dock = System.Windows.Forms.DockStyle.Right;
            this.searchPicture.EditValue = global::SmartContacts.Properties.Resources.Search;
            this.searchPicture.HoverImage = null;
            this.searchPicture.Location = new System.Drawing.Point(219, 0);
            this.searchPicture.MenuManager = this.barManager;
            this.searchPicture.Name = "searchPicture";
            this.searchPicture.NormalImage = null;
            this.searchPicture.Properties.AllowFocused = false;
            this.searchPicture.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.searchPicture.Properties.Appearance.Options.UseBackColor = true;
            this.searchPicture.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.searchPicture.Properties.ShowMenu = false;
            this.searchPicture.SelectedImage = null;
            this.searchPicture.Size = new System.Drawing.Size(41, 37);
            this.searchPicture.TabIndex = 3;
            this.searchPicture.Click += new System.EventHandler(this.searchPicture_Click);
            // 
            // panelControl4
            // 
            this.panelControl4.Appearance.BackColor = System.Drawing.Color.LightGray;
            this.panelControl4.Appearance.Options.UseBackColor = true;
            this.panelControl4.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl4.Location = new System.Drawing.Point(0, 0);
            this.panelControl4.Name = "panelControl4";
            this.panelControl4.Size = new System.Drawing.Size(260, 24);
            this.panelControl4.TabIndex = 4;
            // 
            // SearchControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.SelectionPanelControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Controls.Add(this.barDockControl3);
            this.Controls.Add(this.barDockControl4);
            this.Controls.Add(this.barDockControl2);
            this.Controls.Add(this.barDockControl1);
            this.DoubleBuffered = true;
            this.Name = "SearchControl";
            this.Size = new System.Drawing.Size(260, 464);
            this.Load += new System.EventHandler(this.SearchControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.searchEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPopupContainerEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SelectionPanelControl)).EndInit();
            this.SelectionPanelControl.ResumeLayout(false);
            this.SelectionPanelControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupEditButton.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupTaskButton.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupMeetingButton.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupNewMailButton.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupSelectedMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barSelectedManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.searchPicture.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.ButtonEdit searchEdit;
        private CustomTreeList treeList;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraBars.BarButtonItem newMailBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem contactInfoBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem callBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem sendMessageBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem favoriteBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem ignoreBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem editBarButtonItem;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.PanelControl SelectionPanelControl;
        internal DevExpress.XtraBars.PopupMenu popupMenu;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.PopupMenu popupSelectedMenu;
        private DevExpress.XtraBars.BarManager barSelectedManager;
        private DevExpress.XtraBars.BarButtonItem EmailSelectedButtonItem;
        private DevExpress.XtraBars.BarButtonItem MeetingSelectedButtonItem;
        private DevExpress.XtraBars.BarButtonItem TaskSelectedButtonItem;
        private DevExpress.XtraBars.BarButtonItem EditSelectedButtonItem;
        private DevExpress.XtraBars.BarButtonItem deleteBarButtonItem;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit repositoryItemPopupContainerEdit1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private PictureButton searchPicture;
        private PictureButton groupEditButton;
        private PictureButton groupTaskButton;
        private PictureButton groupMeetingButton;
        private PictureButton groupNewMailButton;
        private DevExpress.XtraEditors.PanelControl panelControl4;
    }
}
