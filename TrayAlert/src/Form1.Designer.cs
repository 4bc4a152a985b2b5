namespace TrayAlert
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NotifyIcon niTrayIcon;
        private System.Windows.Forms.ContextMenuStrip cmTrayIcon;
        private System.Windows.Forms.ToolStripMenuItem displayAlertsToolStripMenuItem;
        private System.Windows.Forms.Timer tmCheckForAlert;
        private System.Windows.Forms.Panel panel1;
        private Infragistics.Win.Misc.UltraButton bnClose;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugAlerts;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private Infragistics.Win.Misc.UltraLabel ulViewingLabel;
        private Infragistics.Win.Misc.UltraButton bnNext;
        private Infragistics.Win.Misc.UltraButton bnPrevious;
        private Infragistics.Win.Misc.UltraButton bnHideSelected;
        private System.Windows.Forms.Timer tmBuildExcludeListAndExitCheck;
        private System.Windows.Forms.Timer tmUpdateLockedPIDList;
        private Infragistics.Win.Misc.UltraDesktopAlert udaProcessLocked;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook2 = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            this.niTrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmTrayIcon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.displayAlertsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tmCheckForAlert = new System.Windows.Forms.Timer(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.bnHideSelected = new Infragistics.Win.Misc.UltraButton();
            this.bnNext = new Infragistics.Win.Misc.UltraButton();
            this.bnPrevious = new Infragistics.Win.Misc.UltraButton();
            this.ulViewingLabel = new Infragistics.Win.Misc.UltraLabel();
            this.bnClose = new Infragistics.Win.Misc.UltraButton();
            this.ugAlerts = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.tmBuildExcludeListAndExitCheck = new System.Windows.Forms.Timer(this.components);
            this.tmUpdateLockedPIDList = new System.Windows.Forms.Timer(this.components);
            this.udaProcessLocked = new Infragistics.Win.Misc.UltraDesktopAlert(this.components);
            this.cmTrayIcon.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugAlerts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udaProcessLocked)).BeginInit();
            this.SuspendLayout();
            // 
            // niTrayIcon
            // 
            this.niTrayIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.niTrayIcon.BalloonTipText = "File Access Alerts";
            this.niTrayIcon.ContextMenuStrip = this.cmTrayIcon;
            this.niTrayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("niTrayIcon.Icon")));
            this.niTrayIcon.Text = "FileSure Alerts";
            this.niTrayIcon.DoubleClick += new System.EventHandler(this.niTrayIcon_DoubleClick);
            // 
            // cmTrayIcon
            // 
            this.cmTrayIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.displayAlertsToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.cmTrayIcon.Name = "cmTrayIcon";
            this.cmTrayIcon.Size = new System.Drawing.Size(140, 48);
            // 
            // displayAlertsToolStripMenuItem
            // 
            this.displayAlertsToolStripMenuItem.Name = "displayAlertsToolStripMenuItem";
            this.displayAlertsToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.displayAlertsToolStripMenuItem.Text = "Display Alerts";
            this.displayAlertsToolStripMenuItem.Click += new System.EventHandler(this.displayAlertsToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Visible = false;
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // tmCheckForAlert
            // 
            this.tmCheckForAlert.Enabled = true;
            this.tmCheckForAlert.Interval = 10000;
            this.tmCheckForAlert.Tick += new System.EventHandler(this.tmCheckForAlert_Tick);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            this.panel1.Controls.Add(this.bnHideSelected);
            this.panel1.Controls.Add(this.bnNext);
            this.panel1.Controls.Add(this.bnPrevious);
            this.panel1.Controls.Add(this.ulViewingLabel);
            this.panel1.Controls.Add(this.bnClose);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 384);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(782, 38);
            this.panel1.TabIndex = 1;
            // 
            // bnHideSelected
            // 
            this.bnHideSelected.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnHideSelected.Location = new System.Drawing.Point(12, 8);
            this.bnHideSelected.Name = "bnHideSelected";
            this.bnHideSelected.Size = new System.Drawing.Size(99, 23);
            this.bnHideSelected.TabIndex = 4;
            this.bnHideSelected.Text = "Hide Selected";
            this.bnHideSelected.Visible = false;
            this.bnHideSelected.Click += new System.EventHandler(this.bnHideSelected_Click);
            // 
            // bnNext
            // 
            this.bnNext.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnNext.Location = new System.Drawing.Point(457, 9);
            this.bnNext.Name = "bnNext";
            this.bnNext.Size = new System.Drawing.Size(72, 23);
            this.bnNext.TabIndex = 3;
            this.bnNext.Text = "Next";
            this.bnNext.Click += new System.EventHandler(this.bnNext_Click);
            // 
            // bnPrevious
            // 
            this.bnPrevious.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnPrevious.Location = new System.Drawing.Point(245, 9);
            this.bnPrevious.Name = "bnPrevious";
            this.bnPrevious.Size = new System.Drawing.Size(72, 23);
            this.bnPrevious.TabIndex = 2;
            this.bnPrevious.Text = "Previous";
            this.bnPrevious.Click += new System.EventHandler(this.bnPrevious_Click);
            // 
            // ulViewingLabel
            // 
            appearance1.TextHAlignAsString = "Center";
            appearance1.TextVAlignAsString = "Middle";
            this.ulViewingLabel.Appearance = appearance1;
            this.ulViewingLabel.Location = new System.Drawing.Point(324, 9);
            this.ulViewingLabel.Name = "ulViewingLabel";
            this.ulViewingLabel.Size = new System.Drawing.Size(127, 23);
            this.ulViewingLabel.TabIndex = 1;
            this.ulViewingLabel.Text = "Viewing x of x";
            // 
            // bnClose
            // 
            this.bnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnClose.Location = new System.Drawing.Point(699, 9);
            this.bnClose.Name = "bnClose";
            this.bnClose.Size = new System.Drawing.Size(72, 23);
            this.bnClose.TabIndex = 0;
            this.bnClose.Text = "Close";
            this.bnClose.Click += new System.EventHandler(this.bnClose_Click);
            // 
            // ugAlerts
            // 
            appearance2.BackColor = System.Drawing.Color.White;
            appearance2.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            this.ugAlerts.DisplayLayout.AddNewBox.Appearance = appearance2;
            this.ugAlerts.DisplayLayout.AddNewBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            appearance15.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance15.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance15.ImageBackground")));
            appearance15.ImageBackgroundAlpha = Infragistics.Win.Alpha.Opaque;
            appearance15.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
            appearance15.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.ugAlerts.DisplayLayout.AddNewBox.ButtonAppearance = appearance15;
            this.ugAlerts.DisplayLayout.AddNewBox.ButtonConnectorColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            this.ugAlerts.DisplayLayout.AddNewBox.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Flat;
            appearance3.BackColor = System.Drawing.Color.White;
            this.ugAlerts.DisplayLayout.Appearance = appearance3;
            this.ugAlerts.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            appearance16.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance16.FontData.Name = "Trebuchet MS";
            appearance16.FontData.SizeInPoints = 9F;
            appearance16.ForeColor = System.Drawing.Color.White;
            appearance16.TextHAlignAsString = "Right";
            this.ugAlerts.DisplayLayout.CaptionAppearance = appearance16;
            this.ugAlerts.DisplayLayout.FixedHeaderOffImage = ((System.Drawing.Image)(resources.GetObject("ugAlerts.DisplayLayout.FixedHeaderOffImage")));
            this.ugAlerts.DisplayLayout.FixedHeaderOnImage = ((System.Drawing.Image)(resources.GetObject("ugAlerts.DisplayLayout.FixedHeaderOnImage")));
            this.ugAlerts.DisplayLayout.FixedRowOffImage = ((System.Drawing.Image)(resources.GetObject("ugAlerts.DisplayLayout.FixedRowOffImage")));
            this.ugAlerts.DisplayLayout.FixedRowOnImage = ((System.Drawing.Image)(resources.GetObject("ugAlerts.DisplayLayout.FixedRowOnImage")));
            appearance4.FontData.BoldAsString = "True";
            appearance4.FontData.Name = "Trebuchet MS";
            appearance4.FontData.SizeInPoints = 10F;
            appearance4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(127)))), ((int)(((byte)(177)))));
            appearance4.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance16.ImageBackground")));
            appearance4.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 3);
            appearance4.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.ugAlerts.DisplayLayout.GroupByBox.Appearance = appearance4;
            this.ugAlerts.DisplayLayout.GroupByBox.ButtonBorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ugAlerts.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugAlerts.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugAlerts.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.True;
            this.ugAlerts.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ugAlerts.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
            this.ugAlerts.DisplayLayout.Override.BorderStyleHeader = Infragistics.Win.UIElementBorderStyle.None;
            this.ugAlerts.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
            this.ugAlerts.DisplayLayout.Override.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Flat;
            appearance5.BackColor = System.Drawing.Color.Transparent;
            this.ugAlerts.DisplayLayout.Override.CardAreaAppearance = appearance5;
            appearance6.BorderColor = System.Drawing.Color.Transparent;
            appearance6.FontData.Name = "Verdana";
            this.ugAlerts.DisplayLayout.Override.CellAppearance = appearance6;
            appearance7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance7.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance3.ImageBackground")));
            appearance7.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
            appearance7.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.ugAlerts.DisplayLayout.Override.CellButtonAppearance = appearance7;
            this.ugAlerts.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            appearance8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(248)))), ((int)(((byte)(251)))));
            this.ugAlerts.DisplayLayout.Override.FilterCellAppearance = appearance8;
            appearance9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance9.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance5.ImageBackground")));
            appearance9.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
            this.ugAlerts.DisplayLayout.Override.FilterClearButtonAppearance = appearance9;
            appearance10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(251)))), ((int)(((byte)(251)))));
            appearance10.BackColorAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            this.ugAlerts.DisplayLayout.Override.FilterRowPromptAppearance = appearance10;
            appearance11.BackGradientStyle = Infragistics.Win.GradientStyle.None;
            appearance11.FontData.BoldAsString = "True";
            appearance11.FontData.Name = "Trebuchet MS";
            appearance11.FontData.SizeInPoints = 10F;
            appearance11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            appearance11.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance7.ImageBackground")));
            appearance11.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.PartiallyStretched;
            appearance11.TextHAlignAsString = "Left";
            appearance11.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            this.ugAlerts.DisplayLayout.Override.HeaderAppearance = appearance11;
            this.ugAlerts.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugAlerts.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance12.BorderColor = System.Drawing.Color.Transparent;
            this.ugAlerts.DisplayLayout.Override.RowAppearance = appearance12;
            appearance13.BackColor = System.Drawing.Color.White;
            this.ugAlerts.DisplayLayout.Override.RowSelectorAppearance = appearance13;
            this.ugAlerts.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance14.BorderColor = System.Drawing.Color.Transparent;
            appearance14.ForeColor = System.Drawing.Color.Black;
            this.ugAlerts.DisplayLayout.Override.SelectedCellAppearance = appearance14;
            appearance17.BorderColor = System.Drawing.Color.Transparent;
            appearance17.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(27)))), ((int)(((byte)(85)))));
            appearance17.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance11.ImageBackground")));
            appearance17.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(1, 1, 1, 4);
            appearance17.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.ugAlerts.DisplayLayout.Override.SelectedRowAppearance = appearance17;
            this.ugAlerts.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugAlerts.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugAlerts.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugAlerts.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            appearance18.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 4, 2, 4);
            appearance18.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            scrollBarLook2.Appearance = appearance18;
            appearance19.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance18.ImageBackground")));
            appearance19.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(3, 2, 3, 2);
            scrollBarLook2.AppearanceHorizontal = appearance19;
            appearance20.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance19.ImageBackground")));
            appearance20.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 3, 2, 3);
            appearance20.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            scrollBarLook2.AppearanceVertical = appearance20;
            appearance21.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance20.ImageBackground")));
            appearance21.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 1);
            scrollBarLook2.TrackAppearanceHorizontal = appearance21;
            appearance22.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance21.ImageBackground")));
            appearance22.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 0, 1, 0);
            appearance22.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            scrollBarLook2.TrackAppearanceVertical = appearance22;
            this.ugAlerts.DisplayLayout.ScrollBarLook = scrollBarLook2;
            this.ugAlerts.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugAlerts.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.ugAlerts.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.ugAlerts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugAlerts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ugAlerts.Location = new System.Drawing.Point(0, 0);
            this.ugAlerts.Name = "ugAlerts";
            this.ugAlerts.Size = new System.Drawing.Size(782, 384);
            this.ugAlerts.TabIndex = 2;
            this.ugAlerts.Text = "Grid Caption Area";
            this.ugAlerts.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.ugAlerts.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugAlerts_InitializeLayout);
            // 
            // tmBuildExcludeListAndExitCheck
            // 
            this.tmBuildExcludeListAndExitCheck.Enabled = true;
            this.tmBuildExcludeListAndExitCheck.Interval = 30000;
            this.tmBuildExcludeListAndExitCheck.Tick += new System.EventHandler(this.tmBuildExcludeListAndExitCheck_Tick);
            // 
            // tmUpdateLockedPIDList
            // 
            this.tmUpdateLockedPIDList.Enabled = true;
            this.tmUpdateLockedPIDList.Interval = 1000;
            this.tmUpdateLockedPIDList.Tick += new System.EventHandler(this.tmUpdateLockedPIDList_Tick);
            // 
            // udaProcessLocked
            // 
            this.udaProcessLocked.MultipleWindowDisplayStyle = Infragistics.Win.Misc.MultipleWindowDisplayStyle.Stacked;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnClose;
            this.ClientSize = new System.Drawing.Size(782, 422);
            this.ControlBox = false;
            this.Controls.Add(this.ugAlerts);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(790, 200);
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FileSure Alerts";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.cmTrayIcon.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugAlerts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udaProcessLocked)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
