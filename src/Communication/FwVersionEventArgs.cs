/*
 * Carries the comma-separated fields of a version reply by position: mode, bootloader version,
 * firmware version, brand, device id and an optional serial number.
 */
using System;

namespace UpdateTool.Communication
{
    public class FwVersionEventArgs : EventArgs
    {
        public FwVersionEventArgs(string[] version)
        {
            Mode = version[0];
            BootloaderVersion = version[1];
            FirmwareVersion = version[2];
            // SerialNr is set only when at least six fields exist, and stays null otherwise.
            if (version.Length > 5)
            {
                SerialNr = version[5];
            }
            // Enum.Parse accepts either a member name or a number, so "3" maps to Brand value 3.
            // With four fields or fewer, fixed default values are used instead.
            if (version.Length > 4)
            {
                Brand = (Brand)Enum.Parse(typeof(Brand), version[3]);
                DeviceId = (DeviceId)Enum.Parse(typeof(DeviceId), version[4]);
            }
            else
            {
                Brand = Brand.Nortadex;
                DeviceId = DeviceId.Amphenol1;
            }
        }

        public string Mode { get; private set; }
        public string BootloaderVersion { get; private set; }
        public string FirmwareVersion { get; private set; }
        public Brand Brand { get; private set; }
        public DeviceId DeviceId { get; private set; }
        public string SerialNr { get; private set; }
    }
}
