"""stubs/srm-server/production.py - the stand-in's keys and license updates: V2C files produced
from an order for a key, a provisional order's initial update, format and terminate updates, a
V2C made executable, and key check-in from a C2V (HASPProduction, HASPRnD).

An update stays pending until the key reports it applied. An order that needs confirmation
(Acknowledge) is refused for a key with pending updates, unless they are removed.

A C2V is <hasp_info><haspscope><hasp id="KEY"><vendor id="VENDOR IDENTIFIER"/></hasp></haspscope>
<c2v>BASE64</c2v></hasp_info>; the decoded <c2v> may hold "Name=Value" lines the key reports:
UpdateCounter (the updates applied to it, which acknowledges them), KeyType, CloneDetected and, for
the machine a HASP SL key is on, Fingerprint<DeviceTypeID> (a number per device).
A V2C is <hasp_info><haspscope><vendor id="..."><hasp id="..."/></vendor></haspscope>
<v2c>BASE64</v2c></hasp_info>; its decoded <v2c> lists the update in "Name=Value" lines, among them
Feature<identifier> and the key's memory after it, Memory<type> (base64)."""
import base64
import binascii
import xml.etree.ElementTree as ET

from srm import Dataset, data, fail, integer, message, next_id
from orders import FINALIZED, ORDER_COLS, PK_GENERATED, SL_KEY_TYPE, fits, now, order, order_row, statuses, terms
from products import PROVISIONAL, feature, product, row, vendor

SUPPLIED, COMPLETE = 3, 4
FEATURE_COLS = ['FeatureID', 'FeatureIdentifier', 'Name', 'Description', 'LicenseData', 'ProductScope',
                'ProductScopeName', 'CloneProtection', 'CloneDetected']


def fields(text):
    return dict(line.split('=', 1) for line in text.splitlines() if '=' in line)


def parse_c2v(c2v):
    """(key identifier, vendor, the key's own fields) of a C2V; text after its last ">" is not part of it."""
    try:
        root = ET.fromstring((c2v or '')[:(c2v or '').rfind('>') + 1])
        hasp = root.find('haspscope/hasp')
        ident = hasp.get('id')
        vendor_id = hasp.find('vendor').get('id') if hasp.find('vendor') is not None else hasp.findtext('vendor_id')
        payload = base64.b64decode(root.findtext('c2v') or '').decode('utf-8', 'replace')
        int(ident)
    except (ET.ParseError, AttributeError, TypeError, ValueError, binascii.Error):
        fail('FDB_SERVER_WRONG_DATA_FORMAT')
    vendor = next((v for v in data['vendors'] if str(v['VendorIdentifier']) == (vendor_id or '').strip()), None)
    if vendor is None:
        fail('FDB_SERVER_FAILED_LOCATING_VENDOR_IDENTIFIER_IN_C2V')
    return ident.strip(), vendor, fields(payload)


def new_key(ident, vendor, key_type=1):
    key = {'KeyID': next_id('key'), 'KeyIdentifier': ident, 'VendorID': vendor['VendorID'], 'KeyType': key_type,
           'BatchCode': vendor['BatchCode'], 'Color': 'Blue', 'CreationDate': now(), 'Features': [],
           'Memory': {1: '', 2: ''}, 'UpdateCounter': 0, 'Applied': 0, 'Updates': [], 'History': [],
           'FormatType': 1, 'FormatDate': '', 'CloneDetected': 0, 'Disabled': 0}
    data['keys'][ident] = key
    return key


def key_of_c2v(c2v, force=False, create=True):
    """The key a C2V names, registered on first sight; what the key reports is taken in. A key
    that reports more updates than were made for it is refused unless forced."""
    ident, vendor, reported = parse_c2v(c2v)
    key = data['keys'].get(ident)
    if key is None:
        if not create:
            fail('FDB_SERVER_FAILED_EXTRACT_C2V_UNKNOWN_KEY')
        key = new_key(ident, vendor, integer(reported, 'KeyType', 1))
    if key['VendorID'] != vendor['VendorID']:
        fail('FDB_SERVER_VENDOR_IDENTIFIER_IN_C2V_AND_KEY_MISTMACH')
    applied = integer(reported, 'UpdateCounter')
    if applied is not None:
        if applied > key['UpdateCounter'] and not force:
            fail('FDB_SERVER_INCONSISTENT_COUNTERS')
        key['UpdateCounter'] = max(key['UpdateCounter'], applied)
        key['Applied'] = applied
        for update in key['Updates']:
            update['Pending'] = update['Pending'] and update['Counter'] > applied
    if 'CloneDetected' in reported:
        key['CloneDetected'] = integer(reported, 'CloneDetected', 0)
    fingerprint = {name[len('Fingerprint'):]: value for name, value in reported.items() if name.startswith('Fingerprint')}
    if fingerprint:
        key['Fingerprint'] = fingerprint
    return key


def vendor_of(key):
    return next(v for v in data['vendors'] if v['VendorID'] == key['VendorID'])


def v2c(key, lines):
    """A V2C for the key: its update counter goes up by one and the payload lists the update."""
    key['UpdateCounter'] += 1
    payload = '\n'.join(['UpdateCounter=%d' % key['UpdateCounter']] + lines)
    return ('<?xml version="1.0" encoding="UTF-8"?><hasp_info><haspscope><vendor id="%s"><hasp id="%s"/></vendor>'
            '</haspscope><v2c>%s</v2c></hasp_info>'
            % (vendor_of(key)['VendorIdentifier'], key['KeyIdentifier'], base64.b64encode(payload.encode()).decode()))


def order_features(o):
    """The features an order brings: its products' features it does not leave out, with the
    product's license terms merged with those the order filled."""
    excluded = {(e['ProductID'], e['FeatureIdentifier']) for e in o['ExcludedFeatures']}
    result = []
    for op in o['Products']:
        p = row(product(op['ProductID']))
        for pf in p['Features']:
            f = feature(pf['FeatureID'])
            if (p['ProductID'], f['FeatureIdentifier']) in excluded:
                continue
            license_terms = dict(terms(pf['LicenseData']))
            license_terms.update(terms(next((e['LicenseData'] for e in o['LicenseData'] if e['ProductID'] == p['ProductID']
                                             and e['FeatureIdentifier'] == f['FeatureIdentifier']), None)))
            result.append({'FeatureID': f['FeatureID'], 'FeatureIdentifier': f['FeatureIdentifier'], 'Name': f['Name'],
                           'Description': f['Description'], 'ProductScope': p['ProductScope'],
                           'ProductScopeName': p['ProductScopeName'], 'CloneProtection': p['CloneProtection'],
                           'LicenseData': ','.join('%s=>%s' % t for t in license_terms.items())})
    return result


def write_memory(key, o):
    """The order's products' memory, and what the order filled in free segments, go onto the key;
    answers the memory types written."""
    written = set()
    for op in o['Products']:
        for memory in product(op['ProductID']).get('Memories', []):
            content = bytearray(base64.b64decode(key['Memory'][memory['MemoryType']]))
            pieces = [(s['MemoryOffset'], s['MemoryData']) for s in memory['Segments']]
            pieces += [(s['MemoryOffset'], s['MemoryData']) for s in o['MemorySegments']
                       if any(s['MemorySegmentID'] == seg['MemorySegmentID'] for seg in memory['Segments'])]
            for offset, text in pieces:
                raw = base64.b64decode(text or '')
                content[len(content):] = bytes(max(0, offset + len(raw) - len(content)))
                content[offset:offset + len(raw)] = raw
            key['Memory'][memory['MemoryType']] = base64.b64encode(bytes(content)).decode()
            written.add(memory['MemoryType'])
    return sorted(written)


def pending_rows(key):
    return [{'OrderID': o['OrderID'], 'Description': o['Description'], 'OrderExternalData': o['OrderExternalData']}
            for o in (order(u['OrderID']) for u in key['Updates'] if u['Pending'])]


def produce(o, key, clean=False, remove_pending=False, publisher_data=None):
    """Puts a finalized order (or a product-key order's, once its keys are made) on a key and
    answers its V2C."""
    if o['StatusID'] not in (FINALIZED, SUPPLIED, PK_GENERATED):
        fail('FDB_SERVER_CAN_NOT_PRODUCE_NON_FINALIZED_ORDER')
    if key['VendorID'] != o['VendorID']:
        fail('FDB_SERVER_VENDOR_MISSMATCH_IN_ORDER_AND_C2V')
    if not fits(key, [product(op['ProductID']) for op in o['Products']]):
        fail('FDB_SERVER_KEY_TYPE_NOT_SUIT_PRODUCT_LOCK_TYPE')
    if remove_pending:
        key['Updates'] = [u for u in key['Updates'] if not u['Pending']]
    elif pending_rows(key) and o['Acknowledge'] == 1:
        fail('FDB_SERVER_UNACKNOWLEDGED_ORDERS_EXIST_AND_MUST_BE_BURNED_FIRST',
             {'PendingOrdersDS': Dataset(['OrderID', 'Description', 'OrderExternalData'], pending_rows(key))})
    features = order_features(o)
    if clean:
        key['Features'] = []
    brought = {f['FeatureIdentifier'] for f in features}
    key['Features'] = [f for f in key['Features'] if f['FeatureIdentifier'] not in brought] + features
    lines = ['OrderID=%d' % o['OrderID'], 'Clean=%d' % int(clean)]
    lines += ['Feature%d=%s' % (f['FeatureIdentifier'], f['LicenseData']) for f in features]
    lines += ['Memory%d=%s' % (t, key['Memory'][t]) for t in write_memory(key, o)]
    if publisher_data is not None:
        lines.append('PublisherData=%s' % publisher_data)
    answer = v2c(key, lines)
    key['Updates'].append({'Counter': key['UpdateCounter'], 'OrderID': o['OrderID'], 'Pending': True})
    key['History'].append({'OrderID': o['OrderID'], 'Date': now(), 'Features': list(key['Features'])})
    if key['KeyIdentifier'] not in o['Keys']:
        o['Keys'].append(key['KeyIdentifier'])
    o['ProductionDate'] = now()
    if o['StatusID'] != PK_GENERATED:
        o['StatusID'] = COMPLETE if len(o['Keys']) >= o['KeyCount'] else SUPPLIED
    return {'V2C': answer}


def key_info(key):
    updates = [(order(u['OrderID']), u['Pending']) for u in key['Updates']]
    return {'BatchCode': key['BatchCode'], 'Color': key['Color'], 'KeyID': key['KeyID'],
            'KeyIdentifier': key['KeyIdentifier'], 'KeyType': key['KeyType'], 'CreationDate': key['CreationDate'],
            'ClassicMemory': '', 'UpdateCounter': key['UpdateCounter'], 'VendorCounter': key['Applied'],
            'AladdinCounter': 0, 'State': int(not key['Disabled']), 'Acknowledged': int(not pending_rows(key)),
            'SecureMemoryRW': key['Memory'][1], 'SecureMemoryRO': key['Memory'][2],
            'KeyCloneDetected': key['CloneDetected'],
            'FeaturesDS': Dataset(FEATURE_COLS, [dict(f, CloneDetected=2 if key['CloneDetected'] else 0)
                                                for f in sorted(key['Features'], key=lambda f: f['FeatureIdentifier'])]),
            'AcknowledgedOrdersDS': Dataset(['OrderID', 'OrderName', 'OrderDescription'],
                                            [{'OrderID': o['OrderID'], 'OrderName': o['OrderExternalData'],
                                              'OrderDescription': o['Description']} for o, pending in updates if not pending]),
            'PendingOrdersDS': Dataset(['OrderID', 'Description', 'OrderExternalData'], pending_rows(key))}


@message('HASPProduction', 'HASPProductionCreateKeyUpdate')
def create_key_update(request, session):
    """The key comes from the C2V or, for a key burnt by its ID, from KeyIdentifier."""
    o = order(integer(request, 'OrderID'))
    if request.get('C2V'):
        key = key_of_c2v(request['C2V'])
    else:
        ident = request.get('KeyIdentifier')
        vendor = next(v for v in data['vendors'] if v['VendorID'] == o['VendorID'])
        key = data['keys'].get(ident) or new_key(ident, vendor)
    return produce(o, key, request.get('CleanKey') == '1', request.get('RemovePOrders') == '1',
                   request.get('PublisherData'))


@message('HASPRnD', 'HASPRnDGenerateInitialUpdate')
def initial_update(request, session):
    """A provisional order goes onto a new HASP SL key."""
    o = order(integer(request, 'OrderID'))
    if o["OrderType"] != PROVISIONAL:
        fail('FDB_SERVER_WRONG_INPUT_PARAMETER')
    vendor = next(v for v in data['vendors'] if v['VendorID'] == o['VendorID'])
    return produce(o, new_key(str(next_id('provisional key') + 900000000), vendor, SL_KEY_TYPE))


@message('HASPProduction', 'HASPProductionCleanKeyFeatures')
def clean_key(request, session):
    key = key_of_c2v(request.get('C2V'), create=request.get('AllowUnknown') == '1')
    key['Features'] = []
    key['FormatType'], key['FormatDate'] = 2, now()
    return {'V2C': v2c(key, ['Format=1'])}


@message('HASPProduction', 'HASPProductionTerminateKey')
def terminate_key(request, session):
    """Only a cloned HASP SL key is terminated; afterwards its C2V is refused."""
    key = key_of_c2v(request.get('C2V'))
    if key['KeyType'] != SL_KEY_TYPE:
        fail('FDB_SERVER_CANNOT_TERMINATE_HL_KEY')
    if not key['CloneDetected']:
        fail('FDB_SERVER_KEY_NOT_CLONE_DETECTED')
    key['Features'], key['Disabled'] = [], 1
    return {'V2C': v2c(key, ['Terminate=1'])}


@message('HASPProduction', 'HASPProductionUpdateKeyInfo')
def update_key_info(request, session):
    key = key_of_c2v(request.get('C2V'), force=request.get('NeedForceIntroduce') == '1')
    if key['Disabled']:
        fail('FDB_SERVER_ACTION_ON_DISABLED_C2V', key_info(key))
    return key_info(key)


@message('HASPProduction', 'HASPProductionGetExeByV2C')
def exe_by_v2c(request, session):
    """A small shell program that carries the V2C and applies it."""
    try:
        root = ET.fromstring(request.get('V2C') or '')
        vendor, key = root.find('haspscope/vendor'), root.find('haspscope/vendor/hasp')
        program = ('#!/bin/sh\n# Applies a license update to HASP key %s of vendor %s.\n'
                   'hasp_update apply <<"V2C"\n%s\nV2C\n' % (key.get('id'), vendor.get('id'), request['V2C']))
    except (ET.ParseError, AttributeError):
        fail('FDB_SERVER_CANNOT_CREATE_EXE_FROM_V2C')
    return {'EXE': base64.b64encode(program.encode()).decode()}


@message('HASPProduction', 'HASPProductionGetOrdersQueue')
def orders_queue(request, session):
    """The vendor's orders waiting for production (finalized or supplied), or those of the Status
    IDs sent, the highest Priority first."""
    v = vendor(request)
    wanted = statuses(request) or {FINALIZED, SUPPLIED}
    rows = [order_row(o) for o in data['orders'] if o['VendorID'] == v['VendorID'] and o['StatusID'] in wanted]
    return {'OrdersDS': Dataset(ORDER_COLS, sorted(rows, key=lambda o: -o['Priority']))}
