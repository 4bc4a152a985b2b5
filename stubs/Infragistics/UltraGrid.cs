// Stand-in for the Infragistics WinForms controls: UltraGrid is a DataGridView whose Text is
// shown as a caption above it, raising InitializeLayout once its data is bound.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public enum AllowAddNew { Default, No }
    public enum AutoFitStyle { None, ExtendLastColumn }
    public enum CellClickAction { Default, RowSelect }
    public enum HeaderClickAction { Default, SortMulti }
    public enum PerformAutoSizeType { None, VisibleRows }
    public enum ScrollStyle { Default, Immediate }
    public enum SelectType { Default, None, Extended }
    public enum TabNavigation { NextCell, NextControl }
    public enum ViewStyleBand { Vertical, OutlookGroupBy }

    public class AddNewBox
    {
        public Appearance Appearance { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public Appearance ButtonAppearance { get; set; }
        public Color ButtonConnectorColor { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
    }

    public class GroupByBox
    {
        public Appearance Appearance { get; set; }
        public UIElementBorderStyle ButtonBorderStyle { get; set; }
    }

    /// <summary>
    /// In this stub every Override setting is only kept. Editing, adding, deleting and row
    /// selection come from the fixed settings in the UltraGrid constructor; the real grid applies
    /// these overrides.
    /// </summary>
    public class UltraGridOverride
    {
        public AllowAddNew AllowAddNew { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public DefaultableBoolean AllowGroupBy { get; set; }
        public DefaultableBoolean AllowUpdate { get; set; }
        public UIElementBorderStyle BorderStyleCell { get; set; }
        public UIElementBorderStyle BorderStyleHeader { get; set; }
        public UIElementBorderStyle BorderStyleRow { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public Appearance CardAreaAppearance { get; set; }
        public Appearance CellAppearance { get; set; }
        public Appearance CellButtonAppearance { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public Appearance FilterCellAppearance { get; set; }
        public Appearance FilterClearButtonAppearance { get; set; }
        public Appearance FilterRowPromptAppearance { get; set; }
        public Appearance HeaderAppearance { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
        public HeaderStyle HeaderStyle { get; set; }
        public Appearance RowAppearance { get; set; }
        public Appearance RowSelectorAppearance { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public Appearance SelectedCellAppearance { get; set; }
        public Appearance SelectedRowAppearance { get; set; }
        public SelectType SelectTypeCell { get; set; }
        public SelectType SelectTypeCol { get; set; }
        public SelectType SelectTypeGroupByRow { get; set; }
        public SelectType SelectTypeRow { get; set; }
    }

    public class UltraGridColumn
    {
        private readonly DataGridViewColumn m_column;

        public UltraGridColumn(DataGridViewColumn column)
        {
            m_column = column;
        }

        /// <summary>
        /// This stub ignores type and always sizes the column to its displayed cells. The real
        /// column chooses which rows to measure from the PerformAutoSizeType it is given.
        /// </summary>
        public void PerformAutoResize(PerformAutoSizeType type)
        {
            m_column.DataGridView.AutoResizeColumn(m_column.Index, DataGridViewAutoSizeColumnMode.DisplayedCells);
        }
    }

    public class UltraGridBand
    {
        public List<UltraGridColumn> Columns { get; set; }
    }

    public class UltraGridLayout
    {
        public AddNewBox AddNewBox { get; } = new AddNewBox();
        public Appearance Appearance { get; set; }
        public AutoFitStyle AutoFitStyle { get; set; }
        public Appearance CaptionAppearance { get; set; }
        public Image FixedHeaderOffImage { get; set; }
        public Image FixedHeaderOnImage { get; set; }
        public Image FixedRowOffImage { get; set; }
        public Image FixedRowOnImage { get; set; }
        public GroupByBox GroupByBox { get; } = new GroupByBox();
        public UltraGridOverride Override { get; } = new UltraGridOverride();
        public UltraWinScrollBar.ScrollBarLook ScrollBarLook { get; set; }
        public ScrollStyle ScrollStyle { get; set; }
        public TabNavigation TabNavigation { get; set; }
        public ViewStyleBand ViewStyleBand { get; set; }
        public List<UltraGridBand> Bands { get; } = new List<UltraGridBand>();
    }

    public class UltraGridRow
    {
        private readonly DataGridViewRow m_row;

        public UltraGridRow(DataGridViewRow row)
        {
            m_row = row;
        }

        public bool Hidden
        {
            get { return !m_row.Visible; }
            set
            {
                // The bound row under the current cell can't be hidden.
                m_row.DataGridView.CurrentCell = null;
                m_row.Visible = !value;
            }
        }
    }

    public class Selected
    {
        private readonly DataGridView m_grid;

        public Selected(DataGridView grid)
        {
            m_grid = grid;
        }

        public IEnumerable<UltraGridRow> Rows
        {
            get { return m_grid.SelectedRows.Cast<DataGridViewRow>().Select(r => new UltraGridRow(r)).ToList(); }
        }
    }

    public class InitializeLayoutEventArgs : EventArgs
    {
        public UltraGridLayout Layout { get; set; }
    }

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

    public class UltraGrid : DataGridView
    {
        private readonly Label m_caption = new Label() { Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.MiddleCenter };

        public UltraGrid()
        {
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Selected = new Selected(this);
        }

        public UltraGridLayout DisplayLayout { get; } = new UltraGridLayout();
        public Selected Selected { get; private set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public event InitializeLayoutEventHandler InitializeLayout;

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; m_caption.Text = value; }
        }

        /// <summary>
        /// The caption sits above the grid in the grid's parent, in the caption appearance.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent == null)
                return;
            Appearance caption = DisplayLayout.CaptionAppearance;
            if (caption != null)
            {
                m_caption.BackColor = caption.BackColor;
                m_caption.ForeColor = caption.ForeColor;
                m_caption.TextAlign = caption.TextAlign;
            }
            Parent.Controls.Add(m_caption);
        }

        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            base.OnDataBindingComplete(e);
            // This stub builds a single band that holds every column. The real grid keeps a band
            // for each level of a hierarchical data source.
            DisplayLayout.Bands.Clear();
            DisplayLayout.Bands.Add(new UltraGridBand() { Columns = Columns.Cast<DataGridViewColumn>().Select(c => new UltraGridColumn(c)).ToList() });
            if (InitializeLayout != null)
                InitializeLayout(this, new InitializeLayoutEventArgs() { Layout = DisplayLayout });
        }
    }
}
