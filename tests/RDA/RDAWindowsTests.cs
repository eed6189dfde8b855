using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Siemens.Welrator.Hmi.RDA.RDACore;
using Siemens.Welrator.Hmi.RDA.RDAWindows;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Controls;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Enums;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Forms;
using Xunit;

namespace Tests.RDA
{
    // One class, so that the forms of these tests are not made on parallel threads.
    public class RDAWindowsTests
    {
        private static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        [Fact]
        public void GridPicksTheButtonsByChannelStateAndVpnAndShowsTheFocusedRowInTheDetails()
        {
            using (var form = new MainForm())
            {
                Field<GridControl>(form, "gridControl").DataSource = new List<DeviceItem>
                {
                    new DeviceItem { DeviceName = "connected", ProjectName = "P1", VpnOpChannelState = true, DeviceState = State.Actived, VpnState = true, VNCState = true, PassthroughState = true },
                    new DeviceItem { DeviceName = "idle", ProjectName = "P2", CustomerName = "C2", DeviceCode = "D2", DeviceStateString = "Activated", VPNStateString = "Disconnected", VpnOpChannelState = true, DeviceState = State.Actived },
                    new DeviceItem { DeviceName = "expired", VpnOpChannelState = true, DeviceState = State.Expired, VpnState = true },
                    new DeviceItem { DeviceName = "no channel", DeviceState = State.Actived, VpnState = true },
                };
                GridView view = Field<GridView>(form, "mainView");
                RepositoryItem Editor(int row, string fieldName)
                {
                    GridColumn column = view.Columns.Single(c => c.FieldName == fieldName);
                    var e = new CustomRowCellEditEventArgs(row, column, column.ColumnEdit);
                    typeof(MainForm).GetMethod("MainView_CustomRowCellEdit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { view, e });
                    return e.RepositoryItem;
                }

                Assert.Same(Field<RepositoryItem>(form, "ActionDisconnect"), Editor(0, "Action"));
                Assert.Same(Field<RepositoryItem>(form, "repositoryItemAction"), Editor(1, "Action"));
                Assert.Same(Field<RepositoryItem>(form, "ActionDisabled"), Editor(2, "Action"));
                Assert.Same(Field<RepositoryItem>(form, "ActionDisabled"), Editor(3, "Action"));
                Assert.Same(Field<RepositoryItem>(form, "repositoryItemVNC"), Editor(0, "VNCState"));
                Assert.Same(Field<RepositoryItem>(form, "repositoryItemVNCDisable"), Editor(1, "VNCState"));
                Assert.Same(Field<RepositoryItem>(form, "repositoryItemPassthrough"), Editor(0, "PassthroughState"));
                Assert.Same(Field<RepositoryItem>(form, "repositoryItemPassthroughDisable"), Editor(1, "PassthroughState"));
                Assert.Same(Field<RepositoryItem>(form, "repositoryItemDetails"), Editor(3, "Details"));

                view.FocusedRowHandle = 1;
                Assert.Equal(new[] { "idle", "P2", "C2", "D2", "Activated", "Disconnected" },
                    new[] { "txtDeviceName", "txtProject", "txtCustomer", "txtDeviceCode", "txtDeviceState", "txtVpnState" }.Select(n => Field<TextEdit>(form, n).Text));
            }
        }

        [Fact]
        public void DeviceDialogCreatesAndUpdatesTheDevice()
        {
            var device = new LocalDevice();
            using (var form = new DeviceOperateForm(DeviceOperateType.Create, device))
            {
                form.Show();
                Field<TextEdit>(form, "txt_IP").Text = "192.168.0.30";
                Field<TextEdit>(form, "txt_StationName").Text = "panel-1";
                form.applyButton.PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal(new[] { "192.168.0.30", "panel-1", "255.255.255.0", "0.0.0.0" },
                new[] { device.IPAddress, device.StationName, device.SubnetMask, device.Gateway });
            Assert.True(device.VNCState);
            Assert.True(Guid.TryParse(device.DeviceID, out _));

            string id = device.DeviceID;
            using (var form = new DeviceOperateForm(DeviceOperateType.Update, device))
            {
                form.Show();
                Assert.Equal("192.168.0.30", Field<TextEdit>(form, "txt_IP").Text);
                Field<TextEdit>(form, "txt_IP").Text = "192.168.0.31";
                Field<TextEdit>(form, "txt_Gateway").Text = "";
                form.applyButton.PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal("192.168.0.31", device.IPAddress);
            Assert.Equal("", device.Gateway);
            Assert.Equal(id, device.DeviceID);
        }

        [Theory]
        [InlineData("txt_IP", "")]
        [InlineData("txt_IP", "192.168.0.300")]
        [InlineData("txt_IP", "192.168.1")]
        [InlineData("txt_IP", "fe80::1")]
        [InlineData("txt_SubnetMask", "255.255.255.x")]
        [InlineData("txt_SubnetMask", "255.255.255")]
        [InlineData("txt_Gateway", "10.0.0.256")]
        [InlineData("txt_Gateway", "10.0.1")]
        public void DeviceDialogRefusesAnEmptyOrInvalidAddress(string box, string text)
        {
            var device = new LocalDevice { DeviceID = "d1", IPAddress = "192.168.0.30", SubnetMask = "255.255.0.0" };
            using (var form = new DeviceOperateForm(DeviceOperateType.Update, device))
            {
                form.Show();
                Field<TextEdit>(form, box).Text = text;
                form.applyButton.PerformClick();
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.True(form.Visible);
            }
            // A refused Apply leaves the whole device as it was.
            Assert.Equal(new[] { "192.168.0.30", "255.255.0.0", null }, new[] { device.IPAddress, device.SubnetMask, device.Gateway });
            Assert.False(device.VNCState);
        }

        [Fact]
        public void AboutShowsTheVersionsAndTheCopyrightYears()
        {
            using (var form = new AboutForm())
            {
                form.Show();
                Assert.Equal("1.0.0", Field<LabelControl>(form, "lblVersionText").Text);
                Assert.Equal("1.0.0.0", Field<LabelControl>(form, "lblFileVersionText").Text);
                Assert.Equal("Copyright © 2023-2026, Siemens AG. All rights reserved.", Field<LabelControl>(form, "lblCopyRight").Text);
            }
        }

        [Fact]
        public void PopupShowsAndItsCloseButtonHidesIt()
        {
            using (var form = new MainForm())
            {
                form.Show();
                PopupControl popup = Field<PopupControl>(form, "popupControl");
                Assert.False(popup.Visible);
                popup.ShowPopup(PopupType.Success, "The device was added.");
                Assert.True(popup.Visible);
                Assert.Equal("The device was added.", Field<LabelControl>(popup, "titleLabel").Text);

                LabelControl closeLabel = Field<LabelControl>(popup, "closeLabel");
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(closeLabel, new object[] { EventArgs.Empty });
                Assert.False(popup.Visible);
            }
        }
    }
}
