"""stubs/srm-server/srm.py - the core of the licensing-server stand-in (see server.py).

The real licensing server cannot be had; this stand-in answers the messages that HaspSrmDB sends
through stubs/prileren's invoker, over the wire format written at the top of
stubs/prileren/prileren.c. It keeps its data in memory (loaded from seed.json) and computes each
answer from that data and the request.

Handlers are registered per (service, message) with @message; they get the request as a dict
(strings; datasets as lists of row dicts) and the caller's session, and return the response dict
(strings, ints, nested dicts, or Dataset values). fail(name) answers a server error whose Status
is the number of FactoryDB's FdbReturnCode member of that name.
"""
import http.server
import os
import re
import secrets
import threading

HERE = os.path.dirname(os.path.abspath(__file__))
FDB_CODES = os.path.join(HERE, '..', '..', 'Aladdin.VendorCenter.FactoryDB', 'src', 'FdbReturnCode.cs')

CODES = {name: int(number) for name, number in
         re.findall(r'^\s*(\w+)\s*=\s*(\d+)', open(FDB_CODES, encoding='utf-8').read(), re.M)}

HANDLERS = {}
LOCK = threading.RLock()
data = {}
sessions = {}


class ServerError(Exception):
    def __init__(self, name, response=None):
        super().__init__(name)
        self.status = CODES[name]
        self.response = response or {}


def fail(name, response=None):
    raise ServerError(name, response)


class Dataset:
    """Rows of a dataset in column order; cells are sent as text (None stays a null cell)."""

    def __init__(self, cols, rows):
        self.cols = list(cols)
        self.rows = [[row.get(c) if isinstance(row, dict) else row[i] for i, c in enumerate(self.cols)] for row in rows]


def message(service, name):
    def register(handler):
        HANDLERS[(service, name)] = handler
        return handler
    return register


def find(items, key, value, error='FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB'):
    """The item whose key has the value; fail(error) when there is none."""
    found = next((i for i in items if i[key] == value), None)
    if found is None:
        fail(error)
    return found


def integer(request, key, default=None):
    """A request value as an int; default when it is missing or not a number."""
    try:
        return int(request.get(key))
    except (TypeError, ValueError):
        return default


def next_id(kind):
    data.setdefault('next', {})
    data['next'][kind] = data['next'].get(kind, 1000) + 1
    return data['next'][kind]


# ---------------------------------------------------------------- wire format

def _text(tag, raw):
    return b'%s%d:%s' % (tag, len(raw), raw)


def encode(value):
    if value is None:
        return b'n'
    if isinstance(value, (bytes, bytearray)):
        return _text(b'b', bytes(value))
    if isinstance(value, dict):
        out = [b'h%d:' % len(value)]
        for key, item in value.items():
            out.append(_text(b's', str(key).encode()))
            out.append(encode(item))
        return b''.join(out)
    if isinstance(value, Dataset):
        out = [b'd%d,%d:' % (len(value.cols), len(value.rows))]
        out += [_text(b's', c.encode()) for c in value.cols]
        out += [encode(None if cell is None else str(cell)) for row in value.rows for cell in row]
        return b''.join(out)
    if isinstance(value, bool):
        value = int(value)
    return _text(b's', str(value).encode())


def decode(raw):
    """Decodes one value; hashes become dicts, datasets lists of row dicts."""
    pos = 0

    def number(stop):
        nonlocal pos
        end = raw.index(stop, pos)
        n = int(raw[pos:end])
        pos = end + 1
        return n

    def value():
        nonlocal pos
        tag = raw[pos:pos + 1]
        pos += 1
        if tag == b'n':
            return None
        if tag in (b's', b'b'):
            n = number(b':')
            chunk = raw[pos:pos + n]
            pos += n
            return chunk.decode() if tag == b's' else chunk
        if tag == b'h':
            result = {}
            for _ in range(number(b':')):
                key = value()
                result[key] = value()
            return result
        if tag == b'd':
            ncols, nrows = number(b','), number(b':')
            cols = [value() for _ in range(ncols)]
            return [dict(zip(cols, [value() for _ in cols])) for _ in range(nrows)]
        raise ValueError('bad tag %r' % tag)

    return value()


# ---------------------------------------------------------------- HTTP

class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.0'

    def log_message(self, fmt, *args):
        if os.environ.get('SRM_VERBOSE'):
            super().log_message(fmt, *args)

    def answer(self, code, body=b''):
        self.send_response(code)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        raw = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        try:
            request = decode(raw)
        except (ValueError, IndexError, UnicodeDecodeError):
            return self.answer(400)
        path = self.path.strip('/').split('/')
        with LOCK:
            if path == ['Login']:
                return self.login(request)
            session = sessions.get(self.headers.get('SessionIdentifier'))
            if session is None:
                return self.answer(401)
            if path == ['Logout']:
                del sessions[self.headers['SessionIdentifier']]
                return self.answer(200, encode({'Status': '0'}))
            handler = HANDLERS.get(tuple(path)) if len(path) == 2 else None
            try:
                if handler is None:
                    fail('FDB_SERVER_WRONG_INPUT_PARAMETER')
                response = dict(handler(request, session) or {})
                response['Status'] = '0'
            except ServerError as error:
                response = dict(error.response, Status=str(error.status))
            except (KeyError, TypeError, ValueError):
                response = {'Status': str(CODES['FDB_SERVER_WRONG_INPUT_PARAMETER'])}
        self.answer(200, encode(response))

    def login(self, request):
        sid = request.get('SessionIdentifier')
        if sid is not None:
            if sid not in sessions:
                return self.answer(200, encode({'Status': str(CODES['FDB_SERVER_SESSION_TIME_RUN_OUT'])}))
            return self.answer(200, encode({'Status': '0', 'SessionIdentifier': sid}))
        user = next((u for u in data['users'] if u['UserName'] == request.get('UserName')), None)
        if user is None or user['Password'] != request.get('Password'):
            return self.answer(200, encode({'Status': str(CODES['FDB_SERVER_WRONG_USERNAME_OR_PASSWORD'])}))
        if user.get('Locked'):
            return self.answer(403)
        sid = secrets.token_hex(16)
        sessions[sid] = {'user': user}
        self.answer(200, encode({'Status': '0', 'SessionIdentifier': sid}))
