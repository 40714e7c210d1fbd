/*
 * Starts the Windows Forms message loop with the main USBUpdateTool window.
 */
using System;
using System.Windows.Forms;

namespace UpdateTool
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new USBUpdateTool());
        }
    }
}
