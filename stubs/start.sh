#!/bin/sh
# Starts the program under Xvfb with its stand-ins: the serial device (stubs/device.py behind a
# socat pseudo-terminal at /dev/ttyUSB0) and the FTP server (stubs/ftp_server.py, 127.0.0.1:2121).
# Arguments go to the device stand-in, e.g.: stubs/start.sh --brand 1 --device-id 10 --firmware 2.01
# The display is $DISPLAY when set, else a new Xvfb on :99 (take screenshots with DISPLAY=:99).
cd "$(dirname "$0")/.." || exit 1
dotnet build src/UpdateTool.csproj -nologo -v q || exit 1
gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl || exit 1
PORT=${PORT:-/dev/ttyUSB0}
DEVICE_CMD="/usr/bin/python3 stubs/device.py${*:+ $*}"
socat PTY,link="$PORT",raw,echo=0 EXEC:"$DEVICE_CMD" &
DEVICE=$!
/usr/bin/python3 stubs/ftp_server.py &
FTP=$!
if [ -z "$DISPLAY" ]; then
  Xvfb :99 -screen 0 1280x1024x24 &
  XVFB=$!
  export DISPLAY=:99
fi
sleep 1
LD_PRELOAD="$PWD/stubs/ptyserial.so" mono src/bin/Debug/net48/UpdateTool.exe
kill $DEVICE $FTP $XVFB 2>/dev/null
