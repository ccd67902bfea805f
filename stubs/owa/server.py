#!/usr/bin/env python3
"""Stand-in for the hosted Exchange webmail server (OWA); not part of OPH.

HTTPS on 127.0.0.1, port given as the first argument (8443 by default). Each request needs Basic
authentication with a user:password line of the users file (the second argument, users.txt beside
this file by default): 200 when it matches, 401 otherwise. The self-signed certificate for
localhost is made with openssl on the first start and trusted for Mono with cert-sync --user at
each start.
"""
import base64
import http.server
import os
import ssl
import subprocess
import sys

HERE = os.path.dirname(os.path.abspath(__file__))
CERT = os.path.join(HERE, 'localhost.pem')
KEY = os.path.join(HERE, 'localhost.key')


def make_certificate():
    subprocess.run(['openssl', 'req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '3650',
                    '-subj', '/CN=localhost', '-addext', 'subjectAltName=DNS:localhost',
                    '-keyout', KEY, '-out', CERT], check=True, stderr=subprocess.DEVNULL)


def read_users(path):
    with open(path, encoding='utf-8') as users:
        return set(line.strip() for line in users if ':' in line)


class Handler(http.server.BaseHTTPRequestHandler):
    users = set()

    def do_GET(self):
        header = self.headers.get('Authorization', '')
        credential = ''
        if header.startswith('Basic '):
            try:
                credential = base64.b64decode(header[6:]).decode('utf-8')
            except ValueError:
                pass
        if credential in self.users:
            body, status = b'<html><body>Outlook Web Access</body></html>', 200
        else:
            body, status = b'<html><body>401 Unauthorized</body></html>', 401
        self.send_response(status)
        if status == 401:
            self.send_header('WWW-Authenticate', 'Basic realm="owa"')
        self.send_header('Content-Type', 'text/html')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8443
    Handler.users = read_users(sys.argv[2] if len(sys.argv) > 2 else os.path.join(HERE, 'users.txt'))
    if not os.path.exists(CERT):
        make_certificate()
    # Trusted for the user that starts it (the tests have a home folder of their own).
    subprocess.run(['cert-sync', '--quiet', '--user', CERT], check=True, stdout=subprocess.DEVNULL)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(CERT, KEY)
    server = http.server.ThreadingHTTPServer(('127.0.0.1', port), Handler)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    print('webmail stand-in on https://localhost:%d/owa/' % port, flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
