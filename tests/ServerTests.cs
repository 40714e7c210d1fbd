/*
 * Tests loading firmware from the FTP server. Selecting the server option runs _bwFtpConnection,
 * which lists the images and the release notes, and an image picked from that list is then flashed
 * through _bw. Two tests replace the window's _ftpSetting, one with a wrong password and one with
 * a port where nothing listens, and check that the status bar shows the server error.
 */
using System.Linq;
using System.Windows.Forms;
using UpdateTool;
using Xunit;

namespace UpdateTool.Tests
{
    /// <summary>Needs the FTP stand-in (stubs/ftp_server.py) listening on 127.0.0.1:2121.</summary>
    public class ServerTests
    {
        [Fact]
        public void Server_images_and_release_notes_are_listed_and_an_image_is_flashed()
        {
            using (new DeviceStandIn())
            using (var window = Ui.ConnectedWindow())
            {
                // Checking the radio button starts the server fetch; the wait lets the list fill
                // before it is read.
                Ui.Get<RadioButton>(window, "_radioButtonLoadFromServer").Checked = true;
                Ui.WaitFor(window, "_bwFtpConnection");

                var list = Ui.Get<ListBox>(window, "_listBoxLoadFromServer");
                Assert.Equal(new object[] { "TPG36x_V1.25.s19", "TPG36x_V1.30.s19" }, list.Items.Cast<object>().ToArray());
                Assert.Contains("V1.30: Druckeinheit µbar ergänzt.", Ui.Get<TextBox>(window, "_textBoxReleaseNotes").Text);

                list.SelectedItem = "TPG36x_V1.30.s19";
                Ui.Click(window, "_buttonFwUpdate");
                Ui.WaitFor(window, "_bw");

                Assert.Equal("Firmware successfully updated !", Ui.Status(window));
                // The current version now matches the version of the image chosen from the list.
                Assert.Equal("1.30", Ui.Get<Label>(window, "_labelCurrentFirmwareVersion").Text);
            }
        }

        [Fact]
        public void A_refused_image_download_shows_a_server_error_and_flashes_nothing()
        {
            using (new DeviceStandIn())
            using (var window = Ui.ConnectedWindow())
            {
                Ui.Get<RadioButton>(window, "_radioButtonLoadFromServer").Checked = true;
                Ui.WaitFor(window, "_bwFtpConnection");
                // Swapped in after the listing has finished, with a wrong password, so the refusal
                // hits only the image download.
                Ui.Set(window, "_ftpSetting", new FtpSetting
                {
                    Path = "ftp://localhost:2121/Firmware", User = "update", Password = "wrong", FolderDescription = "TPG36x"
                });
                Ui.Click(window, "_buttonFwUpdate");
                Ui.WaitFor(window, "_bw");

                Assert.Equal("ERROR: Server communication error !", Ui.Status(window));
                // The version stays at the device's starting value, so nothing was flashed.
                Assert.Equal("1.20", Ui.Get<Label>(window, "_labelCurrentFirmwareVersion").Text);
            }
        }

        [Fact]
        public void A_server_that_does_not_answer_gives_a_server_error()
        {
            using (new DeviceStandIn())
            using (var window = Ui.ConnectedWindow())
            {
                // Set before the radio button is checked, so the listing itself goes to the port
                // with no server.
                Ui.Set(window, "_ftpSetting", new FtpSetting
                {
                    Path = "ftp://localhost:2199/Firmware", User = "update", Password = "update", FolderDescription = "TPG36x"
                });
                Ui.Get<RadioButton>(window, "_radioButtonLoadFromServer").Checked = true;
                Ui.WaitFor(window, "_bwFtpConnection");

                Assert.Equal("ERROR: Server communication error !", Ui.Status(window));
            }
        }
    }
}
