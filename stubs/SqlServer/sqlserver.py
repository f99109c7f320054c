#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server (for tests; System.Data.SqlClient is the client).

Speaks the part of TDS 7.4 (MS-TDS) that SqlClient uses without encryption: pre-login (answers
"encryption not supported"), login, SQL batches, RPC calls of sp_executesql with parameters.
The T-SQL forms that the library sends are translated (TOP n, [names], N'..', '+' next to text,
dbo., IF [NOT] EXISTS .. ELSE .., sysobjects/OBJECT_ID/OBJECTPROPERTY,
master.dbo.sysdatabases, CREATE/DROP DATABASE, USE, SERVERPROPERTY, (MAX), IDENTITY) and
the storage and query work is handed to SQLite (Python's sqlite3): one in-memory database shared by
all connections, filled by the callers' own CREATE TABLE and INSERT statements.

Start: python3 stubs/SqlServer/sqlserver.py --port N   (N = 0 picks a free port; the port is printed)
"""
import argparse, datetime, re, socketserver, sqlite3, struct, sys, threading, uuid

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # SQL_Latin1_General_CP1_CI_AS
VERSION = (13, 0, 4001)
PROPS = {'productversion': '13.0.4001.0', 'productlevel': 'RTM', 'edition': 'SQLite ' + sqlite3.sqlite_version,
         'servername': 'localhost', 'machinename': 'localhost'}
STARTS = {'SELECT', 'INSERT', 'UPDATE', 'DELETE', 'DROP', 'CREATE', 'ALTER', 'USE', 'BEGIN', 'EXEC', 'EXECUTE',
          'PRINT', 'SET', 'RETURN', 'DECLARE', 'IF', 'TRUNCATE'}

db = sqlite3.connect(':memory:', isolation_level=None, check_same_thread=False)
lock = threading.Lock()


def catalog_type(name):
    r = db.execute("SELECT type FROM main.sqlite_master WHERE lower(name) = ?", (name,)).fetchone()
    return r and r[0]


def object_id(name):
    name = (name or '').split('.')[-1].strip('[]"').lower()
    return name if catalog_type(name) else None


db.execute("ATTACH ':memory:' AS master")
db.execute("CREATE TABLE master.sysdatabases (name TEXT)")
db.execute("INSERT INTO master.sysdatabases VALUES ('master')")
db.execute("CREATE TEMP VIEW sysobjects AS SELECT lower(name) AS id, name, CASE type WHEN 'table' THEN 'U' "
           "ELSE 'V' END AS xtype FROM main.sqlite_master WHERE type IN ('table', 'view')")
db.create_function('OBJECT_ID', 1, object_id)
db.create_function('OBJECTPROPERTY', 2, lambda i, p: int(p.lower() == 'isusertable' and catalog_type(i) == 'table'))
db.create_function('SERVERPROPERTY', 1, lambda p: PROPS.get((p or '').lower()))


class SqlError(Exception):
    def __init__(self, msg, number=50000):
        super().__init__(msg)
        self.number = number


# ---- T-SQL text -> tokens -> SQLite text ----
TOKEN = re.compile(r"""(?P<ws>\s+|--[^\n]*|/\*.*?\*/)|(?P<str>[Nn]?'(?:[^']|'')*')|(?P<qid>\[(?:[^\]]|\]\])*\]|"(?:[^"]|"")*")
 |(?P<var>@@?\w+)|(?P<word>[A-Za-z_#][\w$#]*)|(?P<num>\d+(?:\.\d*)?(?:[eE][-+]?\d+)?|\.\d+)
 |(?P<op><>|!=|<=|>=|\|\||.)""", re.S | re.X)


def tokenize(sql):
    return [(m.lastgroup, m.group()) for m in TOKEN.finditer(sql) if m.lastgroup != 'ws']


def unquote(tok):
    k, v = tok
    if k == 'qid':
        return v[1:-1].replace(']]', ']') if v[0] == '[' else v[1:-1].replace('""', '"')
    return v


def nest(tok):
    """+1 where a nested part opens ('(', BEGIN, CASE), -1 where it closes (')', END)."""
    u = tok[1].upper() if tok[0] == 'word' else tok[1]
    return (u in ('(', 'BEGIN', 'CASE')) - (u in (')', 'END'))


def split(toks, sep=';'):
    parts, cur, depth = [], [], 0
    for t in toks:
        depth += nest(t)
        if depth == 0 and t[1] == sep:
            parts.append(cur); cur = []
        else:
            cur.append(t)
    return [p for p in parts + [cur] if p]


def translate(toks):
    out, limits, depth, i = [], {}, 0, 0
    while i < len(toks):
        k, v = toks[i]
        u, nxt = v.upper(), (toks[i + 1][1].upper() if i + 1 < len(toks) else '')
        if u == 'TOP' and out and out[-1].upper() in ('SELECT', 'DISTINCT'):
            n, i = (toks[i + 2][1], i + 4) if nxt == '(' else (toks[i + 1][1], i + 2)
            limits[depth] = n
            continue
        if v == '(' and nxt == 'MAX' and i + 2 < len(toks) and toks[i + 2][1] == ')':
            i += 3
            continue
        if u == 'IDENTITY':
            if out and out[-1].upper() == 'INT':
                out[-1] = 'INTEGER'
            i += 1
            if nxt == '(':
                while toks[i][1] != ')':
                    i += 1
                i += 1
            continue
        if nxt == '.' and ((k == 'word' and u == 'DBO') or (k == 'qid' and unquote(toks[i]).lower() == 'dbo')):
            i += 2
            continue
        if v == '(':
            depth += 1
        elif v == ')':
            if depth in limits:
                out.append('LIMIT ' + limits.pop(depth))
            depth -= 1
        if k == 'qid':
            v = '"' + unquote(toks[i]).replace('"', '""') + '"'
        elif k == 'str' and v[0] in 'Nn':
            v = v[1:]
        elif v == '+' and (toks[i - 1][0] == 'str' or (i + 1 < len(toks) and toks[i + 1][0] == 'str')):
            v = '||'
        out.append(v)
        i += 1
    if 0 in limits:
        out.append('LIMIT ' + limits.pop(0))
    return ' '.join(out)


def query(sql, params):
    try:
        cur = db.execute(sql, params)
        if cur.description is None:
            return None, cur.rowcount
        return [d[0] for d in cur.description], cur.fetchall()
    except (sqlite3.Error, sqlite3.Warning) as e:
        raise SqlError(str(e))


def run(toks, params, results):
    """Runs one statement; appends (columns, rows) for a result set or (None, rowcount)."""
    if not toks:
        return
    words = [t[1].upper() for t in toks[:2]]
    if words[0] == 'USE':
        if query("SELECT 1 FROM master.sysdatabases WHERE lower(name) = lower(?)", [unquote(toks[1])])[1] == []:
            raise SqlError("Database '%s' does not exist." % unquote(toks[1]), 911)
        return
    if words[0] == 'BEGIN' and toks[-1][1].upper() == 'END':
        for st in split(toks[1:-1]):
            run(st, params, results)
        return
    if words in (['CREATE', 'DATABASE'], ['DROP', 'DATABASE']):
        name = unquote(toks[2])
        found = query("SELECT 1 FROM master.sysdatabases WHERE lower(name) = lower(?)", [name])[1]
        if words[0] == 'CREATE' and found:
            raise SqlError("Database '%s' already exists." % name, 1801)
        if words[0] == 'DROP' and not found:
            raise SqlError("Cannot drop the database '%s', because it does not exist." % name, 3701)
        query("INSERT INTO master.sysdatabases VALUES (?)" if words[0] == 'CREATE'
              else "DELETE FROM master.sysdatabases WHERE lower(name) = lower(?)", [name])
        return
    if words[0] == 'IF':
        j, depth = 1, 0
        while j < len(toks) and not (depth == 0 and toks[j][0] == 'word' and toks[j][1].upper() in STARTS):
            depth += nest(toks[j])
            j += 1
        e, depth = j, 0
        while e < len(toks) and not (depth == 0 and toks[e][1].upper() == 'ELSE'):
            depth += nest(toks[e])
            e += 1
        cond = query('SELECT CASE WHEN ' + translate(toks[1:j]) + ' THEN 1 ELSE 0 END', params)[1][0][0]
        return run(toks[j:e] if cond else toks[e + 1:], params, results)
    results.append(query(translate(toks), params))


def execute(sql, params):
    results = []
    for st in split(tokenize(sql)):
        run(st, params, results)
    return results


# ---- TDS encoding ----
def bvarchar(s):
    return bytes([len(s)]) + s.encode('utf-16-le')


def done(token, status, count=None, select=False):
    return struct.pack('<BHHQ', token, status | (0x10 if count is not None and count >= 0 else 0),
                       0xC1 if select else 0xC3, max(count or 0, 0))


def error(msg, number):
    body = struct.pack('<iBBH', number, 1, 16, len(msg)) + msg.encode('utf-16-le') + bvarchar('sqlserver-stand-in') \
        + bvarchar('') + struct.pack('<i', 1)
    return b'\xAA' + struct.pack('<H', len(body)) + body


def column_kind(vals):
    vs = [v for v in vals if v is not None]
    if vs and all(isinstance(v, int) for v in vs):
        return 'int8' if any(not -2 ** 31 <= v < 2 ** 31 for v in vs) else 'int4'
    if vs and all(isinstance(v, (int, float)) for v in vs):
        return 'float'
    if vs and all(isinstance(v, bytes) for v in vs):
        return 'binmax' if any(len(v) > 8000 for v in vs) else 'bin'
    return 'nvarcharmax' if any(len(str(v)) > 4000 for v in vs) else 'nvarchar'


def encode_value(kind, v):
    if kind in ('int4', 'int8', 'float'):
        if v is None:
            return b'\x00'
        return bytes([4 if kind == 'int4' else 8]) + struct.pack({'int4': '<i', 'int8': '<q', 'float': '<d'}[kind], v)
    data = None if v is None else (v if kind.startswith('bin') else str(v).encode('utf-16-le'))
    if kind.endswith('max'):
        if data is None:
            return b'\xff' * 8
        return struct.pack('<Q', len(data)) + (struct.pack('<I', len(data)) + data if data else b'') + b'\0\0\0\0'
    return b'\xff\xff' if data is None else struct.pack('<H', len(data)) + data


def result_set(cols, rows):
    kinds = [column_kind([r[c] for r in rows]) for c in range(len(cols))]
    out = bytearray(b'\x81' + struct.pack('<H', len(cols)))
    for name, kind in zip(cols, kinds):
        out += struct.pack('<IH', 0, 1)
        out += {'int4': b'\x26\x04', 'int8': b'\x26\x08', 'float': b'\x6D\x08', 'bin': b'\xA5\x40\x1F',
                'binmax': b'\xA5\xff\xff', 'nvarchar': b'\xE7\x40\x1F' + COLLATION,
                'nvarcharmax': b'\xE7\xff\xff' + COLLATION}[kind]
        out += bvarchar(name)
    for r in rows:
        out += b'\xD1' + b''.join(encode_value(k, v) for k, v in zip(kinds, r))
    return bytes(out)


def respond(sql, params, rpc):
    """Token stream for a batch (rpc False) or an sp_executesql call (rpc True)."""
    out, more = bytearray(), 0x01
    with lock:
        try:
            results, err = execute(sql, params), None
        except SqlError as e:
            results, err = [], e
    tok = 0xFF if rpc else 0xFD
    for i, (cols, rows) in enumerate(results):
        last = i == len(results) - 1 and err is None and not rpc
        if cols is None:
            out += done(tok, 0 if last else more, rows)
        else:
            out += result_set(cols, rows) + done(tok, 0 if last else more, len(rows), True)
    if err is not None:
        out += error(str(err), err.number) + done(tok, 0x02 | (more if rpc else 0))
    if rpc:
        out += b'\x79' + struct.pack('<i', 0 if err is None else -6) + done(0xFE, 0x02 if err else 0)
    elif not results and err is None:
        out += done(0xFD, 0)
    return bytes(out)


# ---- TDS decoding ----
def parse_value(t, d, p):
    """Reads one parameter (TYPE_INFO and value) of type t at d[p:]; returns (value, new p)."""
    fixed = {0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x7F: 8, 0x3B: 4, 0x3E: 8, 0x3D: 8, 0x3A: 4, 0x3C: 8, 0x7A: 4}
    scale = 0
    if t == 0x1F:
        return None, p
    if t in fixed:
        ln = fixed[t]
    elif t in (0x26, 0x68, 0x6D, 0x6E, 0x6F, 0x24, 0x6A, 0x6C, 0x28, 0x29, 0x2A, 0x2B):
        if t in (0x6A, 0x6C):
            scale, p = d[p + 2], p + 3
        elif t in (0x29, 0x2A, 0x2B):
            scale, p = d[p], p + 1
        elif t != 0x28:
            p += 1
        ln, p = d[p], p + 1
        if ln == 0:
            return None, p
    elif t in (0xA7, 0xAF, 0xE7, 0xEF, 0xA5, 0xAD):
        maxlen, p = struct.unpack_from('<H', d, p)[0], p + 2
        if t not in (0xA5, 0xAD):
            p += 5
        if maxlen == 0xFFFF:
            total, p = struct.unpack_from('<Q', d, p)[0], p + 8
            if total == 0xFFFFFFFFFFFFFFFF:
                return None, p
            raw = b''
            while True:
                n, p = struct.unpack_from('<I', d, p)[0], p + 4
                if n == 0:
                    break
                raw, p = raw + d[p:p + n], p + n
        else:
            ln, p = struct.unpack_from('<H', d, p)[0], p + 2
            if ln == 0xFFFF:
                return None, p
            raw, p = d[p:p + ln], p + ln
        if t in (0xE7, 0xEF):
            return raw.decode('utf-16-le'), p
        return (raw.decode('cp1252', 'replace') if t in (0xA7, 0xAF) else bytes(raw)), p
    else:
        raise SqlError('Parameter type 0x%02X is not supported by the stand-in' % t)
    raw, p = bytes(d[p:p + ln]), p + ln
    if t in (0x30, 0x32, 0x68) or (t == 0x26 and ln == 1):
        return raw[0], p
    if t in (0x34, 0x38, 0x7F, 0x26):
        return int.from_bytes(raw, 'little', signed=True), p
    if t in (0x3B, 0x3E, 0x6D):
        return struct.unpack('<f' if ln == 4 else '<d', raw)[0], p
    if t in (0x3C, 0x7A, 0x6E):
        return (struct.unpack('<i', raw)[0] if ln == 4 else (struct.unpack('<i', raw[:4])[0] << 32)
                | struct.unpack('<I', raw[4:])[0]) / 10000.0, p
    if t in (0x3D, 0x3A, 0x6F):
        days, frac = struct.unpack('<iI', raw) if ln == 8 else struct.unpack('<HH', raw)
        dt = datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, seconds=frac / 300.0 if ln == 8 else frac * 60)
        return dt.isoformat(' ', 'milliseconds'), p
    if t == 0x24:
        return str(uuid.UUID(bytes_le=raw)).upper(), p
    if t in (0x6A, 0x6C):
        n = int.from_bytes(raw[1:], 'little') * (1 if raw[0] else -1)
        return (n / 10 ** scale) if scale else n, p
    date = datetime.date(1, 1, 1) + datetime.timedelta(days=int.from_bytes(raw[-3:] if t == 0x28 else
                                                                         raw[-5:-2] if t == 0x2B else raw[-3:], 'little'))
    if t == 0x28:
        return date.isoformat(), p
    tb = raw[:ln - 3] if t == 0x2A else raw[:ln - 5] if t == 0x2B else raw
    ticks = int.from_bytes(tb, 'little') / 10 ** scale
    tm = (datetime.datetime.min + datetime.timedelta(seconds=ticks)).time()
    if t == 0x29:
        return tm.isoformat(), p
    return datetime.datetime.combine(date, tm).isoformat(' '), p


def parse_rpc(d):
    p = struct.unpack_from('<I', d, 0)[0]
    n, p = struct.unpack_from('<H', d, p)[0], p + 2
    if n == 0xFFFF:
        proc, p = struct.unpack_from('<H', d, p)[0], p + 2
        name = 'sp_executesql' if proc == 10 else 'proc %d' % proc
    else:
        name, p = d[p:p + 2 * n].decode('utf-16-le'), p + 2 * n
    p += 2
    params = []
    while p < len(d) and d[p] not in (0x80, 0xFF):
        n, p = d[p], p + 1
        pname, p = d[p:p + 2 * n].decode('utf-16-le'), p + 2 * n + 1
        value, p = parse_value(d[p], d, p + 1)
        params.append((pname, value))
    if name.lower().split('.')[-1] != 'sp_executesql':
        raise SqlError("Could not find stored procedure '%s'." % name, 2812)
    return params[0][1], {k.lstrip('@'): v for k, v in params[2:]}


class Handler(socketserver.BaseRequestHandler):
    def read_message(self):
        data, typ = bytearray(), None
        while True:
            head = self.recv(8)
            if head is None:
                return None, None
            typ, status, length = head[0], head[1], struct.unpack('>H', head[2:4])[0]
            data += self.recv(length - 8) or b''
            if status & 1:
                return typ, bytes(data)

    def recv(self, n):
        buf = b''
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                return None
            buf += chunk
        return buf

    def send(self, data, size=4096):
        chunks = [data[i:i + size - 8] for i in range(0, len(data), size - 8)] or [b'']
        for i, c in enumerate(chunks):
            last = i == len(chunks) - 1
            self.request.sendall(struct.pack('>BBHHBB', 4, 1 if last else 0, len(c) + 8, 0, (i + 1) % 256, 0) + c)

    def handle(self):
        while True:
            typ, d = self.read_message()
            if typ is None:
                return
            if typ == 0x12:  # pre-login: version, encryption not supported, instance ok, no MARS
                opts = [(0, struct.pack('>BBH', VERSION[0], VERSION[1], VERSION[2]) + b'\0\0'), (1, b'\x02'),
                        (2, b'\x00'), (4, b'\x00')]
                head, body, off = b'', b'', 5 * len(opts) + 1
                for o, v in opts:
                    head += struct.pack('>BHH', o, off + len(body), len(v))
                    body += v
                self.send(head + b'\xFF' + body)
            elif typ == 0x10:  # login7
                ib, cch = struct.unpack_from('<HH', d, 68)
                database = d[ib:ib + 2 * cch].decode('utf-16-le') or 'master'
                name = 'Microsoft SQL Server'
                ack = b'\x01' + bytes([0x74, 0, 0, 4]) + bvarchar(name) + bytes(
                    [VERSION[0], VERSION[1], VERSION[2] >> 8, VERSION[2] & 0xFF])
                env_db = b'\x01' + bvarchar(database) + bvarchar('master')
                env_coll = b'\x07\x05' + COLLATION + b'\x00'
                self.send(b'\xAD' + struct.pack('<H', len(ack)) + ack + b'\xE3' + struct.pack('<H', len(env_db))
                          + env_db + b'\xE3' + struct.pack('<H', len(env_coll)) + env_coll + done(0xFD, 0))
            elif typ == 0x01:  # SQL batch
                sql = d[struct.unpack_from('<I', d, 0)[0]:].decode('utf-16-le')
                self.send(respond(sql, {}, False))
            elif typ == 0x03:  # RPC
                try:
                    sql, params = parse_rpc(d)
                    self.send(respond(sql, params, True))
                except SqlError as e:
                    self.send(error(str(e), e.number) + done(0xFE, 0x02))
            else:
                self.send(error('Request type 0x%02X is not supported by the stand-in' % typ, 50000) + done(0xFD, 2))


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


if __name__ == '__main__':
    ap = argparse.ArgumentParser(description='SQL Server stand-in (TDS over SQLite)')
    ap.add_argument('--port', type=int, default=1433)
    server = Server(('127.0.0.1', ap.parse_args().port), Handler)
    print(server.server_address[1], flush=True)
    server.serve_forever()
