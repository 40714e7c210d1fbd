/*
 * Test helpers: the device stand-in (stubs/device.py) behind a socat pseudo-terminal for one test,
 * and reflection access to the windows' private controls and handlers, so a test clicks and reads
 * the window as a user would. The runner is started with stubs/ptyserial.so preloaded (tests/run).
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using UpdateTool;
using UpdateTool.Communication;

namespace UpdateTool.Tests
{
    internal sealed class DeviceStandIn : IDisposable
    {
        public const string Port = "/dev/ttyUSB7";
        public static readonly string Root = FindRoot();
        public static readonly string SampleImage = Path.Combine(Root, "stubs/ftp/Firmware/TPG36x/V1.25/TPG36x_V1.25.s19");
        private readonly Process _socat;

        public DeviceStandIn(params string[] args)
            : this(("/usr/bin/python3 stubs/device.py " + string.Join(" ", args)).Trim())
        {
        }

        private DeviceStandIn(string command)
        {
            File.Delete(Port);  // a link left by a killed socat may point to a pty that is gone
            _socat = Process.Start(new ProcessStartInfo("socat",
                string.Format("PTY,link={0},raw,echo=0 \"EXEC:{1}\"", Port, command))
            {
                UseShellExecute = false,
                WorkingDirectory = Root
            });
            for (int i = 0; i < 100 && !File.Exists(Port); i++)
                Thread.Sleep(50);
        }

        /// <summary>A port with nothing answering on it.</summary>
        public static DeviceStandIn Silent()
        {
            return new DeviceStandIn("sleep 60");
        }

        public void Dispose()
        {
            ComCommunication.Instance.ClosePort();
            _socat.Kill();
            _socat.WaitForExit();
            for (int i = 0; i < 100 && File.Exists(Port); i++)
                Thread.Sleep(50);
            // A window of an earlier test must not get the next test's device events.
            foreach (var name in new[] { "CurrentFwVersionChanged", "CurrentStateChanged", "UpdateStateChanged" })
                typeof(FirmwareDownloadControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(FirmwareDownloadControl.Instance, null);
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }

    internal static class Ui
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public static T Get<T>(object window, string field)
        {
            return (T)window.GetType().GetField(field, Private).GetValue(window);
        }

        public static void Set(object window, string field, object value)
        {
            window.GetType().GetField(field, Private).SetValue(window, value);
        }

        /// <summary>Raises the button's Click event, as a user's click does.</summary>
        public static void Click(object window, string button)
        {
            typeof(Button).GetMethod("OnClick", Private).Invoke(Get<Button>(window, button), new object[] { EventArgs.Empty });
        }

        /// <summary>Waits, pumping messages, until the window's worker has finished.</summary>
        public static void WaitFor(object window, string worker)
        {
            var bw = Get<BackgroundWorker>(window, worker);
            var end = DateTime.Now.AddSeconds(60);
            while (bw.IsBusy && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static string Status(USBUpdateTool window)
        {
            return Get<ToolStripStatusLabel>(window, "_toolStripStatusLabel").Text;
        }

        public static USBUpdateTool ConnectedWindow()
        {
            // As .NET does under a debugger: a control of a shown window touched from a worker thread throws.
            Control.CheckForIllegalCrossThreadCalls = true;
            var window = new USBUpdateTool();
            window.Show();
            Get<ComboBox>(window, "_comboBoxComPorts").SelectedItem = DeviceStandIn.Port;
            Click(window, "_buttonConnectComPort");
            return window;
        }
    }
}
