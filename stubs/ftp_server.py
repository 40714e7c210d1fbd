#!/usr/bin/python3
"""Stand-in for the firmware FTP server (a host these machines lack).

pyftpdlib does the FTP work; this only lists directories in the MS-DOS style that
FirmwareDownloadControl.GetDirectoryInformation reads (24 characters of date and time, "<DIR>" or
blanks, 10 more characters, then the name). It serves stubs/ftp read-only to the user
update/update on this machine only:
  /usr/bin/python3 stubs/ftp_server.py [--port 2121] [--root stubs/ftp]
"""
import argparse
import os
import time

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.filesystems import AbstractedFS
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class DosListingFS(AbstractedFS):
    def format_list(self, basedir, listing, ignore_err=True):
        for name in listing:
            path = os.path.join(basedir, name)
            try:
                st = self.stat(path)
            except OSError:
                if ignore_err:
                    continue
                raise
            stamp = time.strftime("%m-%d-%y  %I:%M%p", time.localtime(st.st_mtime)).ljust(24)
            if self.isdir(path):
                line = stamp + "<DIR>" + " " * 10 + name
            else:
                line = stamp + "%14d " % st.st_size + name
            yield (line + "\r\n").encode("utf8")


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=2121)
    parser.add_argument("--root", default=os.path.join(here, "ftp"))
    args = parser.parse_args()
    authorizer = DummyAuthorizer()
    authorizer.add_user("update", "update", args.root, perm="elr")
    handler = FTPHandler
    handler.authorizer = authorizer
    handler.abstracted_fs = DosListingFS
    handler.passive_ports = range(60000, 60100)
    FTPServer(("127.0.0.1", args.port), handler).serve_forever()


if __name__ == "__main__":
    main()
