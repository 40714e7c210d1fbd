/*
 * Checks parameter download and upload through the main window: the _bwParameterHandling worker
 * writes the device's lines to a CSV or sends a CSV's lines to the device, and the status bar
 * carries the outcome. Every test shares one temp CSV, and each test that reads it writes it
 * first.
 */
using System.IO;
using System.Windows.Forms;
using UpdateTool;
using Xunit;

namespace UpdateTool.Tests
{
    public class ParameterTests
    {
        private static readonly string Csv = Path.Combine(Path.GetTempPath(), "UpdateTool_parameters.csv");

        /// <summary>
        /// Both helpers fill the path box, click the button and pump messages until the parameter
        /// worker ends.
        /// </summary>
        private static void Download(USBUpdateTool window, string file)
        {
            Ui.Get<TextBox>(window, "_textBoxParamDownloadFile").Text = file;
            Ui.Click(window, "_buttonDownloadParameters");
            Ui.WaitFor(window, "_bwParameterHandling");
        }

        private static void Upload(USBUpdateTool window, string file)
        {
            Ui.Get<TextBox>(window, "_textBoxUploadParameterFile").Text = file;
            Ui.Click(window, "_buttonUploadParameters");
            Ui.WaitFor(window, "_bwParameterHandling");
        }

        [Fact]
        public void Download_writes_the_device_lines_and_an_upload_changes_them()
        {
            using (new DeviceStandIn())
            using (var window = Ui.ConnectedWindow())
            {
                Download(window, Csv);
                Assert.Equal("Parameter successfully downloaded from device !", Ui.Status(window));
                var lines = File.ReadAllLines(Csv);
                // The device starts with these five lines; ParameterHandlingControl writes each
                // one without its line end.
                Assert.Equal(new[] { "device;TPG361", "firmware;1.20", "unit;mbar", "setpoint1;1.0E-3", "setpoint2;5.0E-2" }, lines);

                lines[2] = "unit;Torr";
                File.WriteAllLines(Csv, lines);
                Upload(window, Csv);
                Assert.Equal("Parameter successfully uploaded to device !", Ui.Status(window));
                // The upload leaves the connection open, so the button still offers Disconnect.
                Assert.Equal("Disconnect", Ui.Get<Button>(window, "_buttonConnectComPort").Text);

                // Deleting the file first makes the second download create it anew, so the changed
                // unit can only come from the device.
                File.Delete(Csv);
                Download(window, Csv);
                Assert.Equal("unit;Torr", File.ReadAllLines(Csv)[2]);
            }
        }

        [Theory]
        [InlineData("device;VGC501", "ERROR: Parameter File incompatible with device type !")]
        [InlineData("firmware;9.99", "ERROR: Parameter File incompatible with firmware version !")]
        public void An_incompatible_file_is_refused(string line, string message)
        {
            // The first line names a device type or firmware version that the device does not
            // report, so the upload is refused.
            File.WriteAllLines(Csv, new[] { line, "unit;Torr" });
            using (new DeviceStandIn())
            using (var window = Ui.ConnectedWindow())
            {
                Upload(window, Csv);
                Assert.Equal(message, Ui.Status(window));

                Download(window, Csv);
                // A download after the refusal still reads mbar, so the refused upload did not
                // change the unit.
                Assert.Equal("unit;mbar", File.ReadAllLines(Csv)[2]);
            }
        }

        [Fact]
        public void An_empty_path_fails_both_ways()
        {
            using (new DeviceStandIn())
            using (var window = Ui.ConnectedWindow())
            {
                // ParameterHandlingControl opens the file before StartSequence in both directions,
                // so an empty path fails before the device is asked anything.
                Download(window, string.Empty);
                Assert.Equal("ERROR: Parameter download failed !", Ui.Status(window));
                Upload(window, string.Empty);
                Assert.Equal("ERROR: Parameter upload failed !", Ui.Status(window));
            }
        }
    }
}
