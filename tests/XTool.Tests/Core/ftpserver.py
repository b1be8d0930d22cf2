"""FTP peer of the FTP watcher tests: pyftpdlib (Debian python3-pyftpdlib) on 127.0.0.1 with one user.
FtpWebRequest asks SIZE without TYPE I, which pyftpdlib refuses in ASCII mode: here SIZE is answered
in binary terms whatever the type. Usage: /usr/bin/python3 ftpserver.py PORT ROOT USER PASSWORD"""
import logging
import sys

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class Handler(FTPHandler):
    def ftp_SIZE(self, path):
        kept, self._current_type = self._current_type, "i"
        try:
            return super().ftp_SIZE(path)
        finally:
            self._current_type = kept


port, root, user, password = sys.argv[1:5]
logging.basicConfig(level=logging.WARNING)
Handler.authorizer = DummyAuthorizer()
Handler.authorizer.add_user(user, password, root, perm="elradfmwMT")
FTPServer(("127.0.0.1", int(port)), Handler).serve_forever()
