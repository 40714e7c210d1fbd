/*
 * Clicks the developer window's command buttons in a fixed order and checks the reply text each
 * one leaves in the result box, then checks that with no port connected the error text is shown
 * instead.
 */
using System.Windows.Forms;
using UpdateTool.Extension;
using Xunit;

namespace UpdateTool.Tests
{
    public class DeveloperWindowTests
    {
        /// <summary>
        /// Returns the result box text as it stands right after the click.
        /// </summary>
        private static string Send(DeveloperExtension window, string button)
        {
            Ui.Click(window, button);
            return Ui.Get<RichTextBox>(window, "_richTextBoxCtrlResult").Text;
        }

        [Fact]
        public void Each_command_shows_the_device_reply()
        {
            string image = DeviceStandIn.SampleImage;
            using (new DeviceStandIn())
            using (var window = new DeveloperExtension())
            {
                Ui.Get<ComboBox>(window, "_comboBoxComPorts").SelectedItem = DeviceStandIn.Port;
                Ui.Click(window, "_buttonConnectComPort");

                // Replies depend on the commands sent before them: ENQ answers differently once
                // BLI has been sent.
                Assert.Equal("\u0006\r\n", Send(window, "_buttonBlvCommand"));
                Assert.Equal("APP,1.02,1.20,4,1,40001234\r\n", Send(window, "_buttonEnqCommand"));
                Assert.Equal("\u0006\r\n", Send(window, "_buttonBliCommand"));
                Assert.Equal("RDY\r\n", Send(window, "_buttonEnqCommand"));
                Assert.Equal("\u0006\r\n", Send(window, "_buttonBleCommand"));
                Ui.Get<TextBox>(window, "_textBoxFilePath").Text = image;
                // BLD shows the line StartBldCrLfCommand builds from the file path, not text from
                // the device.
                Assert.Equal(image + " downloaded, every block acknowledged", Send(window, "_buttonBldCommand"));
                Assert.Equal("\u0006\r\n", Send(window, "_buttonEnxCommand"));
            }
        }

        [Fact]
        public void A_command_with_no_device_shows_an_error_text()
        {
            using (var window = new DeveloperExtension())
            {
                // With no port open, the write throws and SendCommand returns the exception's
                // message.
                Assert.StartsWith("COM Port write data: BLV", Send(window, "_buttonBlvCommand"));
            }
        }
    }
}
