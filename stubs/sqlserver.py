#!/usr/bin/env python3
"""Stand-in for SQL Server, which this machine lacks: a small TDS 7.4 server, standard library only.

Catalog X is the SQLite file <data folder>/X.mdf; sqlite3 runs the T-SQL after a few rewrites.
SERVERPROPERTY, xp_msver, sysfiles and DBCC SHOWFILESTATS are answered from the options and
from the real file. Any integrated login is accepted; sign-in is not rebuilt. With --instance it
listens on another port and answers SQL Browser requests for that instance on UDP 1434.
"""
import argparse, math, os, re, socket, socketserver, sqlite3, struct, threading

EDITIONS = {"Personal": 1, "Standard": 2, "Enterprise": 3, "Express": 4}
NVARCHAR, INT, BIGINT = b"\xe7\x40\x1f\x09\x04\xd0\x00\x34", b"\x26\x04", b"\x26\x08"
REWRITES = [
    (r"EXEC\s*\(\s*'DBCC\s+(\w+)'\s*\)", r"SELECT * FROM dbcc_\1"),
    (r"EXEC\s+(xp_\w+)\s+'([^']*)'", r"SELECT * FROM \1 WHERE Name = '\2'"),
    (r"CREATE\s+TABLE\s+#", "CREATE TEMP TABLE "),
    (r"#(\w)", r"\1"),
    (r"CONVERT\s*\(\s*(\w+)\s*,\s*([^()]+?)\s*\)", r"CAST(\2 AS \1)"),
]


def b_varchar(text):
    return bytes([len(text)]) + text.encode("utf-16-le")


def us_varchar(text):
    return struct.pack("<H", len(text)) + text.encode("utf-16-le")


def token(kind, body):
    return bytes([kind]) + struct.pack("<H", len(body)) + body


def done(status=0, count=None):
    return b"\xfd" + struct.pack("<HHQ", status | (0x10 if count is not None else 0), 0, count or 0)


def error(number, message, state=1, severity=16):
    body = struct.pack("<IBB", number, state, severity) + us_varchar(message)
    return token(0xAA, body + b_varchar(OPTIONS.server) + b_varchar("") + struct.pack("<I", 1))


def version_bytes():
    major, minor, build = (int(x) for x in OPTIONS.product_version.split(".")[:3])
    return bytes([major, minor]) + struct.pack(">H", build)


def server_property(name):
    return {"ProductVersion": OPTIONS.product_version, "Edition": OPTIONS.edition + " Edition",
            "EngineEdition": EDITIONS[OPTIONS.edition]}.get(name)


def open_catalog(catalog):
    """The catalog's SQLite file, with the system tables that the T-SQL rewrites select from."""
    path = os.path.abspath(os.path.join(OPTIONS.data, catalog + ".mdf")) if catalog else ":memory:"
    db = sqlite3.connect(path, isolation_level=None, check_same_thread=False)
    db.create_function("SERVERPROPERTY", 1, server_property)
    db.execute('CREATE TEMP TABLE xp_msver ("Index" int, Name nvarchar, Internal_Value int, Character_Value nvarchar)')
    db.executemany("INSERT INTO xp_msver VALUES (?, ?, NULL, ?)",
                   [(1, "ProductName", OPTIONS.product_name), (2, "ProductVersion", OPTIONS.product_version),
                    (8, "FileVersion", OPTIONS.file_version)])
    if catalog:
        length = os.path.getsize(path)
        page_size, = db.execute("PRAGMA page_size").fetchone()
        page_count, = db.execute("PRAGMA page_count").fetchone()
        free_count, = db.execute("PRAGMA freelist_count").fetchone()
        used_extents = math.ceil((page_count - free_count) * page_size / 65536)
        log = os.path.splitext(path)[0] + "_log.ldf"
        db.execute("CREATE TEMP TABLE sysfiles (fileid int, groupid int, size int, status int, name nvarchar, filename nvarchar)")
        db.executemany("INSERT INTO sysfiles VALUES (?, ?, ?, ?, ?, ?)",
                       [(1, 1, math.ceil(length / 8192), 0x2, catalog, path),
                        (2, 0, math.ceil(os.path.getsize(log) / 8192) if os.path.exists(log) else 0, 0x42, catalog + "_log", log)])
        db.execute("CREATE TEMP TABLE dbcc_showfilestats (Fileid int, FileGroup int, TotalExtents int, UsedExtents int, Name nvarchar, FileName nvarchar)")
        db.execute("INSERT INTO dbcc_showfilestats VALUES (1, 1, ?, ?, ?, ?)",
                   (math.ceil(length / 65536), used_extents, catalog, path))
    return db


def statements(sql):
    """Splits a batch at the semicolons that end a statement."""
    part = ""
    for piece in sql.split(";"):
        part += piece + ";"
        if sqlite3.complete_statement(part):
            if part.strip(" \r\n\t;"):
                yield part
            part = ""
    if part.strip(" \r\n\t;"):
        yield part


def result_set(cursor):
    rows = cursor.fetchall()
    kinds = []
    for i, column in enumerate(cursor.description):
        values = [row[i] for row in rows if row[i] is not None]
        if re.search(r"\bAS\s+BIGINT\b", column[0], re.I) or any(isinstance(v, int) and abs(v) >= 2**31 for v in values):
            kinds.append(BIGINT)
        elif values and all(isinstance(v, int) for v in values):
            kinds.append(INT)
        else:
            kinds.append(NVARCHAR)
    out = b"\x81" + struct.pack("<H", len(kinds))
    for column, kind in zip(cursor.description, kinds):
        out += struct.pack("<IH", 0, 1) + kind + b_varchar(column[0][:128])
    for row in rows:
        out += b"\xd1"
        for value, kind in zip(row, kinds):
            if value is None:
                out += b"\xff\xff" if kind == NVARCHAR else b"\x00"
            elif kind == NVARCHAR:
                text = str(value).encode("utf-16-le")
                out += struct.pack("<H", len(text)) + text
            else:
                out += b"\x04" + struct.pack("<i", value) if kind == INT else b"\x08" + struct.pack("<q", value)
    return out, len(rows)


class Connection(socketserver.BaseRequestHandler):
    def receive(self):
        """One message: the packets up to the one with status 'last'. None when the client is gone."""
        kind, data = None, b""
        while True:
            header = self.read(8)
            if header is None:
                return None, None
            kind, status, length = header[0], header[1], struct.unpack(">H", header[2:4])[0]
            data += self.read(length - 8) or b""
            if status & 0x01:
                return kind, data

    def read(self, size):
        data = b""
        while len(data) < size:
            chunk = self.request.recv(size - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, data):
        for start in range(0, max(len(data), 1), 4088):
            part = data[start:start + 4088]
            last = 1 if start + 4088 >= len(data) else 0
            self.request.sendall(struct.pack(">BBHHBB", 0x04, last, len(part) + 8, 0, 1, 0) + part)

    def handle(self):
        self.db = None
        while True:
            kind, data = self.receive()
            if kind is None:
                break
            if kind == 0x12:
                self.send(self.prelogin())
            elif kind == 0x10:
                self.send(self.login(data))
            elif kind == 0x01:
                self.send(self.batch(data[struct.unpack("<I", data[:4])[0]:].decode("utf-16-le")))
            elif kind == 0x06:
                self.send(done(0x20))
        if self.db:
            self.db.close()

    def prelogin(self):
        options = [(0x00, version_bytes() + b"\x00\x00"), (0x01, b"\x02"), (0x02, b"\x00"), (0x03, b""), (0x04, b"\x00")]
        offset, head, body = 5 * len(options) + 1, b"", b""
        for number, value in options:
            head += struct.pack(">BHH", number, offset + len(body), len(value))
            body += value
        return head + b"\xff" + body

    def login(self, data):
        offset, length = struct.unpack("<HH", data[68:72])
        catalog = data[offset:offset + 2 * length].decode("utf-16-le")
        if catalog and not os.path.exists(os.path.join(OPTIONS.data, catalog + ".mdf")):
            message = 'Cannot open database "%s" requested by the login. The login failed.' % catalog
            return error(4060, message, severity=11) + done(0x02)
        self.db = open_catalog(catalog)
        acknowledge = b"\x01\x74\x00\x00\x04" + b_varchar("Microsoft SQL Server") + version_bytes()
        return (token(0xE3, b"\x01" + b_varchar(catalog or "master") + b_varchar("master")) + token(0xAD, acknowledge)
                + token(0xE3, b"\x04" + b_varchar("4096") + b_varchar("4096")) + done())

    def batch(self, sql):
        for pattern, replacement in REWRITES:
            sql = re.sub(pattern, replacement, sql, flags=re.I)
        out = b""
        try:
            for statement in statements(sql):
                cursor = self.db.execute(statement)
                if cursor.description:
                    rows, count = result_set(cursor)
                    out += rows + done(0x01, count)
                else:
                    out += done(0x01, cursor.rowcount if cursor.rowcount >= 0 else None)
        except sqlite3.Error as exc:
            return out + error(50000, str(exc)) + done(0x02)
        return out + done()


def browser(port):
    """SQL Browser: answers a request for this instance (04, name, 00) with its TCP port."""
    udp = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    udp.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    udp.bind((OPTIONS.host, 1434))
    while True:
        request, peer = udp.recvfrom(1024)
        if request[:1] == b"\x04" and request[1:].rstrip(b"\x00").decode("ascii", "replace").upper() == OPTIONS.instance.upper():
            text = "ServerName;%s;InstanceName;%s;IsClustered;No;Version;%s;tcp;%d;;" % (
                OPTIONS.server, OPTIONS.instance, OPTIONS.product_version, port)
            udp.sendto(b"\x05" + struct.pack("<H", len(text)) + text.encode("ascii"), peer)


def main():
    global OPTIONS
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--data", default=".", help="folder of the catalogs' .mdf files")
    parser.add_argument("--edition", default="Express", choices=sorted(EDITIONS))
    parser.add_argument("--product-version", default="9.00.5000.00")
    parser.add_argument("--product-name", default="Microsoft SQL Server")
    parser.add_argument("--file-version", default="2005.090.5000.00")
    parser.add_argument("--instance", help="named instance: another port, answered on UDP 1434")
    parser.add_argument("--port", type=int, help="TCP port (default 1433; any free one for an instance)")
    parser.add_argument("--host", default="127.0.0.1")
    parser.add_argument("--server", default=socket.gethostname().upper())
    OPTIONS = parser.parse_args()
    port = OPTIONS.port if OPTIONS.port is not None else (0 if OPTIONS.instance else 1433)
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    server = socketserver.ThreadingTCPServer((OPTIONS.host, port), Connection)
    port = server.server_address[1]
    if OPTIONS.instance:
        threading.Thread(target=browser, args=(port,), daemon=True).start()
    print("listening on %s:%d" % (OPTIONS.host, port), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
