#!/usr/bin/env python3
"""stubs/srm-server/server.py - a small working stand-in of the licensing server.

The real licensing server cannot be had. This one listens on 127.0.0.1, holds its data in memory,
loaded at start from seed.json beside it, and answers the messages that HaspSrmDB sends through
stubs/prileren's invoker (wire format: stubs/prileren/prileren.c). An unknown user or a wrong
password fails the login; an unknown message answers a server error.

Usage: server.py [--port PORT] [--seed FILE] [--pid-file FILE]
"""
import argparse
import http.server
import json
import os
import sys

import srm
import admin  # noqa: F401 - each handler module registers its messages
import products  # noqa: F401
import orders  # noqa: F401
import customers  # noqa: F401
import freeparams  # noqa: F401
import production  # noqa: F401
import productkeys  # noqa: F401
import keys  # noqa: F401
import define  # noqa: F401
import rnd  # noqa: F401
import vendors  # noqa: F401
import mail  # noqa: F401
import channels  # noqa: F401
import masters  # noqa: F401
import reports  # noqa: F401

parser = argparse.ArgumentParser()
parser.add_argument('--port', type=int, default=int(os.environ.get('SRM_PORT', 8765)))
parser.add_argument('--seed', default=os.path.join(srm.HERE, 'seed.json'))
parser.add_argument('--pid-file')
args = parser.parse_args()

with open(args.seed, encoding='utf-8') as seed:
    srm.data.update(json.load(seed))

server = http.server.ThreadingHTTPServer(('127.0.0.1', args.port), srm.Handler)
if args.pid_file:
    with open(args.pid_file, 'w') as pid:
        pid.write(str(os.getpid()))
print('srm-server listening on 127.0.0.1:%d' % args.port, file=sys.stderr, flush=True)
server.serve_forever()
