/*
 * Carries an update state and its message for FirmwareDownloadControl's state events.
 */
using System;

namespace UpdateTool
{
    public class StateEventArgs : EventArgs
    {
        public StateEventArgs(string state, string message)
        {
            State = state;
            Message = message;
        }

        public string State { get; private set; }
        public string Message { get; private set; }
    }
}
