"""stubs/srm-server/keys.py - the stand-in's key messages: the keys of an update order, the key
types an order can go on, locating a key from its C2V, a key's fingerprint, its data, its history
and the orders produced on it, and its pending updates acknowledged, cancelled or removed
(HASPOrder, HASPProduction, HASPSupport, HASPClient). The keys are production.py's.

A client is a key as HASPSupportGetKeyData finds it; its ClientID is the key's KeyID."""
from srm import Dataset, data, fail, find, integer, message
from orders import KEY_COLS, ORDER_COLS, editable, key_rows, known_order, order, order_row
from production import SL_KEY_TYPE, key_info, key_of_c2v, parse_c2v
from products import product


def known_key(ident, name='FDB_SERVER_KEY_NOT_FOUND'):
    key = data['keys'].get((ident or '').strip())
    if key is None:
        fail(name)
    return key


def order_for_keys(request):
    return editable(known_order(request)['OrderID'])


@message('HASPOrder', 'HASPOrderAddKeyToOrder')
def add_keys(request, session):
    """An update order takes keys the server knows, of its own vendor."""
    o = order_for_keys(request)
    for r in request.get('KeysDS') or []:
        key = known_key(r.get('KeyIdentifier'), 'FDB_SERVER_PARAMETER_DONT_EXIST')
        if key['VendorID'] != o['VendorID']:
            fail('FDB_SERVER_KEY_NOT_AUTHORIZED_FOR_THIS_ORDER')
        if key['KeyIdentifier'] in o['Keys']:
            fail('FDB_SERVER_KEY_IS_ALLREADY_ASSOCIATED_WITH_ORDER')
        o['Keys'].append(key['KeyIdentifier'])


@message('HASPOrder', 'HASPOrderRemoveKeyFromOrder')
def remove_keys(request, session):
    o = order_for_keys(request)
    for r in request.get('KeysDS') or []:
        if (r.get('KeyIdentifier') or '').strip() not in o['Keys']:
            fail('FDB_SERVER_PARAMETER_DONT_EXIST')
        o['Keys'].remove(r['KeyIdentifier'].strip())


@message('HASPProduction', 'HASPProductionGetAvailableKeys')
def available_keys(request, session):
    """The key types every product of the order can go on: HASP HL types for HL-only products,
    HASP SL for SL-only ones."""
    lock_types = {product(op['ProductID'])['LockType'] for op in order(integer(request, 'OrderID'))['Products']}
    rows = [t for t in data['static']['KeyTypes']
            if not (1 in lock_types and t['KeyTypeID'] == SL_KEY_TYPE)
            and not (2 in lock_types and t['KeyTypeID'] != SL_KEY_TYPE)]
    return {'AvailableKeysDS': Dataset(['KeyTypeID', 'Hardware'], rows)}


@message('HASPSupport', 'HASPSupportGetKeyByC2V')
def key_by_c2v(request, session):
    """Only a key the server knows, of the batch VendorID, is found."""
    key = known_key(parse_c2v(request.get('C2V'))[0])
    if key['VendorID'] != integer(request, 'VendorID'):
        fail('FDB_SERVER_KEY_NOT_FOUND')
    return {k: key[k] for k in ('KeyID', 'BatchCode', 'Color', 'KeyType', 'KeyIdentifier')}


def fingerprint(key):
    if key['KeyType'] != SL_KEY_TYPE:
        fail('FDB_CANNOT_EXTRACT_FINGERPRINT_FROM_HL_KEY')
    rows = [{'DeviceTypeID': device, 'HashedValue': value} for device, value in key.get('Fingerprint', {}).items()]
    return {'DeviceTypesDS': Dataset(['DeviceTypeID', 'HashedValue'], rows)}


@message('HASPSupport', 'HASPSupportExtractFingerPrintByC2V')
def fingerprint_by_c2v(request, session):
    return fingerprint(key_of_c2v(request.get('C2V')))


@message('HASPSupport', 'HASPSupportExtractFingerPrintByKeyID')
def fingerprint_by_key(request, session):
    return fingerprint(known_key(request.get('KeyIdentifier')))


@message('HASPProduction', 'HASPProductionGetKeyInfo')
def key_history(request, session):
    """The key as it is, or with OrderID as that order's production left it."""
    key = known_key(request.get('KeyIdentifier'), 'FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
    info = key_info(key)
    if 'OrderID' in request:
        produced = [h for h in key['History'] if h['OrderID'] == integer(request, 'OrderID')]
        if not produced:
            fail('FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
        info = key_info(dict(key, Features=produced[-1]['Features']))
    return info


def produced(key):
    """The orders produced on the key, in the order of their first production."""
    orders = []
    for h in key['History']:
        if h['OrderID'] not in orders:
            orders.append(h['OrderID'])
    return [order(i) for i in orders]


@message('HASPOrder', 'HASPOrderGetKeyOrdersList')
def key_orders(request, session):
    """The orders produced on the key, and how the key was last formatted."""
    key = known_key(request.get('KeyIdentifier'), 'FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
    return {'FormatType': key['FormatType'], 'FormatDate': key['FormatDate'],
            'OrdersDS': Dataset(ORDER_COLS, [order_row(o) for o in produced(key)])}


@message('HASPSupport', 'HASPSupportGetKeyData')
def key_data(request, session):
    """The key with the last order produced on it."""
    key = known_key(request.get('KeyIdentifier'), 'FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
    rows = [key_rows(o, [key['KeyIdentifier']])[0] for o in produced(key)] or [key]
    return {k: rows[-1][k] for k in ('KeyID', 'BatchCode', 'Color', 'KeyType', 'KeyIdentifier', 'OrderID',
                                      'OrderDescription') if rows[-1].get(k) is not None}


@message('HASPSupport', 'HASPSupportGetClientKeysList')
def client_keys(request, session):
    """The client's key once per order produced on it."""
    key = find(data['keys'].values(), 'KeyID', integer(request, 'ClientID'))
    return {'KeysDS': Dataset(KEY_COLS, [key_rows(o, [key['KeyIdentifier']])[0] for o in produced(key)])}


@message('HASPClient', 'HASPClientUpdateAcknowledge')
def acknowledge(request, session):
    """The key of the C2V reports that it applied the order's update."""
    o = order(integer(request, 'OrderID'))
    key = key_of_c2v(request.get('C2V'), create=False)
    updates = [u for u in key['Updates'] if u['OrderID'] == o['OrderID']]
    if not updates:
        fail('FDB_SERVER_KEY_AND_ORDER_MISMATCH')
    for u in updates:
        u['Pending'] = False


@message('HASPProduction', 'HASPProductionCancelKeyUpdate')
def cancel_update(request, session):
    """The order's pending update of the key is withdrawn."""
    o = order(integer(request, 'OrderID'))
    key = known_key(request.get('KeyIdentifier'))
    pending = [u for u in key['Updates'] if u['Pending'] and u['OrderID'] == o['OrderID']]
    if not pending:
        fail('FDB_SERVER_KEY_AND_ORDER_MISMATCH')
    key['Updates'] = [u for u in key['Updates'] if u not in pending]


@message('HASPProduction', 'HASPProductionRemovePendingOrders')
def remove_pending(request, session):
    key = key_of_c2v(request.get('C2V'), create=False)
    key['Updates'] = [u for u in key['Updates'] if not u['Pending']]
