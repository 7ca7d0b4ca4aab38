# Stands in for the game's servers and the ad server: serves www/<host>/<path> on 127.0.0.1 (use it as http_proxy).
import os, signal, sys, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
WWW = os.path.join(HERE, 'www')
RECEIVED = os.environ.get('SERVER_RECEIVED') or os.path.join(HERE, 'received')


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def target(self):
        u = urlsplit(self.path)
        host = u.hostname if u.netloc else urlsplit('//' + (self.headers.get('Host') or '')).hostname
        path = unquote(u.path or '/')
        if path.endswith('/'):
            path += 'index.html'
        f = os.path.normpath(os.path.join(WWW, (host or '').lower(), path.lstrip('/')))
        return path, f if f.startswith(WWW + os.sep) else None

    def body(self):
        if self.headers.get('Transfer-Encoding', '').lower() == 'chunked':
            data = b''
            while True:
                n = int(self.rfile.readline().split(b';')[0], 16)
                data += self.rfile.read(n) if n else b''
                self.rfile.readline()
                if not n:
                    return data
        return self.rfile.read(int(self.headers.get('Content-Length') or 0))

    def answer(self, code, data, ctype='application/octet-stream'):
        self.send_response(code)
        self.send_header('Content-Type', ctype)
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        if self.command != 'HEAD':
            self.wfile.write(data)

    def serve(self, f):
        if f and os.path.isfile(f):
            types = {'.json': 'application/json', '.png': 'image/png', '.html': 'text/html', '.txt': 'text/plain', '.csv': 'text/plain'}
            with open(f, 'rb') as fh:
                self.answer(200, fh.read(), types.get(os.path.splitext(f)[1], 'application/octet-stream'))
        else:
            self.answer(404, b'not found', 'text/plain')

    def do_GET(self):
        self.serve(self.target()[1])

    do_HEAD = do_GET

    def do_POST(self):
        path, f = self.target()
        data = self.body()
        if path.endswith('/api/v4/sessions'):
            os.makedirs(RECEIVED, exist_ok=True)
            name = 'session-%d-%d.json' % (time.time() * 1000, self.server.count)
            self.server.count += 1
            with open(os.path.join(RECEIVED, name), 'wb') as fh:
                fh.write(data)
            self.answer(200, b'{"success":true}', 'application/json')
        else:
            self.serve(f and f + '.json')

    def log_message(self, fmt, *args):
        sys.stderr.write('%s %s\n' % (self.log_date_time_string(), fmt % args))


def main():
    args = sys.argv[1:]
    port = args[args.index('--port') + 1] if '--port' in args else args[0] if args else os.environ.get('SERVER_PORT', 8765)
    server = ThreadingHTTPServer(('127.0.0.1', int(port)), Handler)
    server.daemon_threads = True
    server.count = 0
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    sys.stderr.write('server stand-in on 127.0.0.1:%s, files from %s\n' % (port, WWW))
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        server.server_close()


if __name__ == '__main__':
    main()
