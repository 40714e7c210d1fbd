/*
 * Tests the main window's connect path and firmware update against a device process on a
 * pseudo-terminal port. ConnectionTests checks what connecting and disconnecting show.
 * FirmwareTests flashes local files through the _bw worker and reads the outcome from labels and
 * the status bar. Each test builds its own window and device process inside using blocks, so the
 * port is closed and the process stopped before the next test starts.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UpdateTool;
using UpdateTool.Communication;
using Xunit;

namespace UpdateTool.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void Connect_shows_the_device_and_disconnect_resets_it()
        {
            // The arguments set the versions the device reports, so the labels can be checked
            // against known values.
            using (new DeviceStandIn("--firmware", "2.01", "--bootloader", "1.07"))
            using (var window = new USBUpdateTool())
            {
                var ports = Ui.Get<ComboBox>(window, "_comboBoxComPorts");
                Assert.Contains(DeviceStandIn.Port, ports.Items.Cast<string>());
                ports.SelectedItem = DeviceStandIn.Port;

                // The same button toggles: this click connects and the next click on it
                // disconnects.
                Ui.Click(window, "_buttonConnectComPort");
                Assert.Equal(DeviceStandIn.Port + " successfully connected !", Ui.Status(window));
                Assert.Equal("2.01", Ui.Get<Label>(window, "_labelCurrentFirmwareVersion").Text);
                Assert.Equal("1.07", Ui.Get<Label>(window, "_labelCurrentBlVersion").Text);
                Assert.NotNull(Ui.Get<Panel>(window, "_panelDeviceTypeImg").BackgroundImage);
                // Reads the window's private _ftpSetting to check which server folder the
                // connected device was matched to.
                Assert.Equal("TPG36x", Ui.Get<FtpSetting>(window, "_ftpSetting").FolderDescription);

                Ui.Click(window, "_buttonConnectComPort");
                Assert.Equal(DeviceStandIn.Port + " successfully disconnected !", Ui.Status(window));
                Assert.Equal("not available", Ui.Get<Label>(window, "_labelCurrentFirmwareVersion").Text);
                // After disconnecting, the device image is cleared and the version label goes back
                // to its placeholder text.
                Assert.Null(Ui.Get<Panel>(window, "_panelDeviceTypeImg").BackgroundImage);
            }
        }

        [Fact]
        public void A_Belrevio_DSub3_device_gets_the_EGC3001_server_folder()
        {
            // The brand and device id arguments change the identity the device reports, and that
            // identity selects a different server folder.
            using (new DeviceStandIn("--brand", "5", "--device-id", "7"))
            using (var window = Ui.ConnectedWindow())
            {
                Assert.Equal("EGC3001", Ui.Get<FtpSetting>(window, "_ftpSetting").FolderDescription);
            }
        }

        [Fact]
        public void Connect_with_no_device_answering_shows_the_port_invalid()
        {
            // Silent runs a process that never answers, so the connect finds the port but gets no
            // reply.
            using (DeviceStandIn.Silent())
            using (var window = Ui.ConnectedWindow())
            {
                Assert.Equal("ERROR: " + DeviceStandIn.Port + " is invalid !", Ui.Status(window));
                Assert.Equal("Connect", Ui.Get<Button>(window, "_buttonConnectComPort").Text);
            }
        }

        [Fact]
        public void Connect_with_no_port_selected_asks_for_one()
        {
            using (var window = new USBUpdateTool())
            {
                // Clears the selection, so the click runs with no port chosen.
                Ui.Get<ComboBox>(window, "_comboBoxComPorts").SelectedIndex = -1;
                Ui.Click(window, "_buttonConnectComPort");

                Assert.Equal("ERROR: Please select a COM port first !", Ui.Status(window));
            }
        }

        [Fact]
        public void A_version_reply_without_fields_is_an_unexpected_response()
        {
            using (new DeviceStandIn("--nak-enq"))
            {
                // Calls FirmwareDownloadControl directly, with no window; the device answers ENQ
                // with a NAK and a line end only, which holds no comma-separated fields.
                var error = Assert.Throws<CommunicationException>(() => FirmwareDownloadControl.Instance.ConnectComPort(DeviceStandIn.Port));
                // The message writes CR and LF as escape text, hence the doubled backslashes in
                // the expected string.
                Assert.StartsWith("Unexpected response: '\u0015\\r\\n'", error.Message);
            }
        }
    }

    public class FirmwareTests
    {
        /// <summary>
        /// Sets the file path, starts the update and pumps messages until _bw finishes, so the
        /// asserts see the final state.
        /// </summary>
        private static void UpdateFromFile(USBUpdateTool window, string file)
        {
            Ui.Get<TextBox>(window, "_textBoxLoadFromFile").Text = file;
            Ui.Click(window, "_buttonFwUpdate");
            Ui.WaitFor(window, "_bw");
        }

        [Fact]
        public void Local_file_is_flashed_and_the_new_version_is_read_back()
        {
            using (new DeviceStandIn())
            using (var window = Ui.ConnectedWindow())
            {
                int progress = 0;
                // Keeps the highest percentage reported, because the handler runs on every
                // ProgressChanged and only the peak is checked.
                Ui.Get<System.ComponentModel.BackgroundWorker>(window, "_bw").ProgressChanged += (s, e) => progress = System.Math.Max(progress, e.ProgressPercentage);

                UpdateFromFile(window, DeviceStandIn.SampleImage);

                // The new version label comes from the loaded file; the current version label
                // below is read from the device after the flash.
                Assert.Equal("1.25", Ui.Get<Label>(window, "_labelNewFirmwareVersion").Text);
                Assert.Equal("Firmware successfully updated !", Ui.Status(window));
                Assert.True(progress >= 100);
                Assert.Equal("1.25", Ui.Get<Label>(window, "_labelCurrentFirmwareVersion").Text);
            }
        }

        [Fact]
        public void Release_notes_fetched_during_a_flash_leave_the_buttons_locked()
        {
            using (new DeviceStandIn())
            using (var window = Ui.ConnectedWindow())
            {
                Ui.Get<TextBox>(window, "_textBoxLoadFromFile").Text = DeviceStandIn.SampleImage;
                Ui.Click(window, "_buttonFwUpdate");
                // Selecting tab 3 starts the release notes fetch on _bwFtpConnection while _bw is
                // still flashing.
                Ui.Get<TabControl>(window, "_tabControl").SelectedIndex = 3;
                Ui.WaitFor(window, "_bwFtpConnection");
                // Both values are taken after the fetch has ended but before the flash ends, so
                // they show whether the fetch's completion left the controls locked.
                bool flashing = Ui.Get<System.ComponentModel.BackgroundWorker>(window, "_bw").IsBusy;
                bool connectEnabled = Ui.Get<Button>(window, "_buttonConnectComPort").Enabled;
                Ui.WaitFor(window, "_bw");

                Assert.True(flashing);
                Assert.False(connectEnabled);
                Assert.Equal("Firmware successfully updated !", Ui.Status(window));
            }
        }

        [Fact]
        public void A_checksum_the_device_refuses_fails_the_update()
        {
            using (new DeviceStandIn("--nak-checksum"))
            using (var window = Ui.ConnectedWindow())
            {
                // The device refuses the checksum, and the worker ends with the general failure
                // status.
                UpdateFromFile(window, DeviceStandIn.SampleImage);

                Assert.Equal("ERROR: Update failed !", Ui.Status(window));
            }
        }

        [Fact]
        public void A_file_with_other_record_types_is_not_loaded()
        {
            // Written to the temp folder under a versioned .s19 name like the sample image's, but
            // holding records of types the loader does not accept.
            string file = Path.Combine(Path.GetTempPath(), "UpdateTool_S1_V2.00.s19");
            File.WriteAllText(file, "S1130000285F245F2212226A000424290008237C2A\r\nS9030000FC\r\n");
            using (new DeviceStandIn())
            using (var window = Ui.ConnectedWindow())
            {
                UpdateFromFile(window, file);

                // The rejected file leaves no new firmware loaded, so the update button reports
                // that none is selected.
                Assert.Equal("not loaded", Ui.Get<Label>(window, "_labelNewFirmwareVersion").Text);
                Assert.Equal("ERROR: Please select the new firmware first !", Ui.Status(window));

                // The release notes fetch also fills the server list, which disk mode does not use.
                Ui.Get<TabControl>(window, "_tabControl").SelectedIndex = 3;
                Ui.WaitFor(window, "_bwFtpConnection");
                // An empty path now checks that the filled server list is not used in place of a
                // local file.
                UpdateFromFile(window, "");
                Assert.Equal("ERROR: Please select the new firmware first !", Ui.Status(window));
            }
        }
    }
}
