/*
 * Handles the device grid's events on the main form and hides its popup control. When the focused
 * row changes, the device's fields are copied into the detail text boxes. CustomRowCellEdit picks
 * a button editor for each cell of the Action, Details, VNCState and PassthroughState columns from
 * that row's values. CellValueChanged applies similar rules to the column's ColumnEdit instead.
 */
using System.Windows.Forms.Design;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using Microsoft.Extensions.Configuration;

using Siemens.Welrator.Hmi.RDA.RDACore;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Controls;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Enums;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Helper;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Properties;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    /// <summary>
    /// 主窗体
    /// </summary>
    public partial class MainForm : BaseForm
    {


        #region popup

        /// <summary>
        /// 弹框控件的隐藏方法
        /// </summary>
        private void PopupControlHide()
        {
            // Only sets Visible to false, so the same popup control can be shown again later.
            this.popupControl.Visible = false;
        }

        #endregion popup

        #region 设备列表事件

        /// <summary>
        /// 焦点行变更，展示设备详情
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void MainView_FocusedRowChanged(object s, FocusedRowChangedEventArgs e)
        {
            // The `as` cast yields null when no row is focused or the row is not a DeviceItem; the
            // text boxes then keep their previous values.
            DeviceItem device = this.mainView.GetFocusedRow() as DeviceItem;
            if (device != null)
            {
                // The state boxes get the string forms of the VPN and device states.
                this.txtVpnState.Text = device.VPNStateString;
                this.txtProject.Text = device.ProjectName;
                this.txtDeviceCode.Text = device.DeviceCode;
                this.txtDeviceState.Text = device.DeviceStateString;
                this.txtCustomer.Text = device.CustomerName;
                this.txtDeviceName.Text = device.DeviceName;
            }
        }

        /// <summary>
        /// 根据行数据设置单元格的按钮
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void MainView_CustomRowCellEdit(object s, CustomRowCellEditEventArgs e)
        {
            // An editor assigned to e.RepositoryItem applies to this one cell, so rows in the same
            // column can show different buttons. Checks run in order: operation channel, then
            // device state, then VPN state, and the first one that matches decides.
            if (e.Column.FieldName == "Action")
            {
                GridView view = s as GridView;
                // Convert.ToBoolean turns a null cell value into false, so a row with no channel
                // state gets the disabled action button.
                if (!Convert.ToBoolean(view.GetRowCellValue(e.RowHandle, "VpnOpChannelState")))
                {
                    e.RepositoryItem = this.ActionDisabled;
                    return;
                }
                // Unactive, Expired or Frozen disables the action whatever the VPN state; for
                // example, an open channel with state Expired still gets ActionDisabled.
                if (view.GetRowCellValue(e.RowHandle, "DeviceState").Equals(State.Unactive)
                    || view.GetRowCellValue(e.RowHandle, "DeviceState").Equals(State.Expired)
                    || view.GetRowCellValue(e.RowHandle, "DeviceState").Equals(State.Frozen))
                {
                    e.RepositoryItem = this.ActionDisabled;
                    return;
                }
                bool vpnState = Convert.ToBoolean(view.GetRowCellValue(e.RowHandle, "VpnState"));
                // Example: open channel, a state not listed above, and VpnState true gives
                // ActionDisconnect; VpnState false gives repositoryItemAction.
                e.RepositoryItem = vpnState ? this.ActionDisconnect : this.repositoryItemAction;
                return;
            }
            if (e.Column.FieldName == "Details")
            {
                // Details always gets the same button, whatever the row data.
                e.RepositoryItem = this.repositoryItemDetails;
                return;
            }
            if (e.Column.FieldName == "VNCState")
            {
                // The cell value is unboxed to bool; true selects the VNC button, false its
                // disabled variant.
                if ((bool)(s as GridView)?.GetRowCellValue(e.RowHandle, "VNCState"))
                {
                    e.RepositoryItem = this.repositoryItemVNC;
                    return;
                }
                e.RepositoryItem = this.repositoryItemVNCDisable;
                return;
            }
            if (e.Column.FieldName == "PassthroughState")
            {
                // Same pattern as VNCState, using the passthrough buttons.
                if ((bool)(s as GridView).GetRowCellValue(e.RowHandle, "PassthroughState"))
                {
                    e.RepositoryItem = this.repositoryItemPassthrough;
                    return;
                }
                e.RepositoryItem = this.repositoryItemPassthroughDisable;
            }
        }

        /// <summary>
        /// 单元格值变更，更新列的按钮
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void MainView_CellValueChanged(object s, CellValueChangedEventArgs e)
        {
            // Setting e.Column.ColumnEdit changes the editor for the whole column, not only the
            // edited row. These rules do not consult DeviceState.
            if (e.Column.FieldName == "Action")
            {
                GridView view = s as GridView;
                if (!Convert.ToBoolean(view.GetRowCellValue(e.RowHandle, "VpnOpChannelState")))
                {
                    e.Column.ColumnEdit = this.ActionDisabled;
                    return;
                }
                // Example: open channel with VpnState false sets repositoryItemAction on the
                // column.
                bool vpnState = Convert.ToBoolean(view.GetRowCellValue(e.RowHandle, "VpnState"));
                e.Column.ColumnEdit = vpnState ? this.ActionDisconnect : this.repositoryItemAction;
                return;
            }
            if (e.Column.FieldName == "Details")
            {
                e.Column.ColumnEdit = this.repositoryItemDetails;
                return;
            }
            if (e.Column.FieldName == "VNCState")
            {
                // Unboxes the edited row's VNCState to choose the enabled or disabled VNC editor
                // for the column.
                if ((bool)(s as GridView).GetRowCellValue(e.RowHandle, "VNCState"))
                {
                    e.Column.ColumnEdit = this.repositoryItemVNC;
                    return;
                }
                e.Column.ColumnEdit = this.repositoryItemVNCDisable;
                return;
            }
            if (e.Column.FieldName == "PassthroughState")
            {
                // Unboxes the edited row's PassthroughState to choose the enabled or disabled
                // passthrough editor for the column.
                if ((bool)(s as GridView).GetRowCellValue(e.RowHandle, "PassthroughState"))
                {
                    e.Column.ColumnEdit = this.repositoryItemPassthrough;
                    return;
                }
                e.Column.ColumnEdit = this.repositoryItemPassthroughDisable;
            }
        }

        #endregion 设备列表事件
    }
}
