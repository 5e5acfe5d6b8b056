"""stubs/srm-server/orders.py - the stand-in's order messages: order lists, an order's data, insert,
update (its products, excluded features, license data and free memory), delete, finalize,
unfinalize, obsolete and restore, and the features an order may leave out (HASPOrder).

Order statuses follow FactoryDB's OrderStatusType: 1 new, 2 finalized, 3 supplied, 4 complete,
5 obsolete, 8 product keys generated. Only a new order can be changed; a finalized one is
unfinalized first, an obsolete one restored (as new)."""
import time

from srm import Dataset, data, fail, find, integer, message, next_id
from products import PROVISIONAL, feature, product, row, vendor

NEW, FINALIZED, OBSOLETE, PK_GENERATED = 1, 2, 5, 8
SL_KEY_TYPE = 4
ORDER_FIELDS = {'Description': str, 'OrderExternalData': str, 'KeyCount': int, 'MaxActivations': int,
                'OrderType': int, 'Priority': int, 'Acknowledge': int, 'AutoDelivery': int, 'CustomerID': int}
ORDER_COLS = ['VendorID', 'OrderID', 'KeyCount', 'CustomerID', 'StatusID', 'MaxActivations', 'OrderType', 'Priority',
              'Acknowledge', 'AutoDelivery', 'OrderExternalData', 'Description', 'CreationDate', 'ProductionDate', 'Name']
KEY_COLS = ['KeyID', 'BatchCode', 'Color', 'KeyType', 'KeyIdentifier', 'OrderID', 'OrderDescription', 'CustomerID',
            'CustomerName', 'CreationDate', 'ProductionComment']


def now():
    return time.strftime('%Y-%m-%d %H:%M:%S')


def order(order_id):
    return find(data['orders'], 'OrderID', order_id)


def known_order(request):
    """The request's order; an unknown one answers that there is no data."""
    return find(data['orders'], 'OrderID', integer(request, 'OrderID'), 'FDB_SERVER_NO_DATA_FOUND')


def statuses(request):
    """The comma-separated status IDs of Status; "0" or none gives no IDs."""
    return {int(s) for s in (request.get('Status') or '0').split(',')} - {0}


def page(request, rows, id_col):
    """One page of a list: the rows where SearchString occurs in one of SearchFields, sorted by the
    column OrderBy (IsDesc "1" reverses), RowsNumber of them from StartRow (1-based) or from the
    start of the page that holds the row whose id_col the request names. Answers the page, the
    rows found as RowsNumber and the first row as StartRow."""
    search, fields = request.get('SearchString'), (request.get('SearchFields') or '').split(',')
    rows = [r for r in rows if not search or any(search in str(r.get(f.strip()) or '') for f in fields)]
    column = request.get('OrderBy')
    rows.sort(key=lambda r: (r.get(column) is None, r.get(column) if r.get(column) is not None else 0))
    if request.get('IsDesc') in ('1', 'True'):
        rows.reverse()
    size = integer(request, 'RowsNumber', 0) or max(len(rows), 1)
    start = max(integer(request, 'StartRow', 1), 1)
    ids = [r[id_col] for r in rows]
    if integer(request, id_col) in ids:
        start = ids.index(integer(request, id_col)) // size * size + 1
    return rows[start - 1:start - 1 + size], {'RowsNumber': len(rows), 'StartRow': start}


def fits(key, products):
    """A HASP SL key takes no HASP HL-only product, a HASP HL key no HASP SL-only one."""
    return not any(p['LockType'] == (1 if key['KeyType'] == SL_KEY_TYPE else 2) for p in products)


def customer_name(o):
    c = next((c for c in data.get('customers', []) if c['CustomerID'] == o.get('CustomerID')), None)
    return c['Name'] if c else None


def order_row(o):
    return dict(o, Name=customer_name(o))


def order_data(o):
    """The order's fields and its products, excluded features and license data."""
    response = {k: v for k, v in o.items() if k in ORDER_COLS and v is not None}
    response['ProductsDS'] = Dataset(['ProductID', 'Sequence'], o['Products'])
    response['ExcludedFeaturesDS'] = Dataset(['ProductID', 'FeatureIdentifier'], o['ExcludedFeatures'])
    response['LicenseDataDS'] = Dataset(['ProductID', 'FeatureIdentifier', 'LicenseData'], o['LicenseData'])
    return response


def key_rows(o, idents=None):
    """Rows of the order's keys, or of the given keys with the order's data."""
    return [dict(data['keys'][k], OrderID=o['OrderID'], OrderDescription=o['Description'],
                 CustomerID=o.get('CustomerID'), CustomerName=customer_name(o)) for k in (idents or o['Keys'])]


def apply_rows(rows, items, match, make):
    """Applies dataset rows whose Action is Add, Update or Delete to a list of items."""
    for r in rows or []:
        items[:] = [i for i in items if not match(i, r)]
        if r.get('Action') in ('Add', 'Update'):
            items.append(make(r))


def terms(license_data):
    """"Name=>Value" terms of a license script, in order."""
    return [tuple(t.split('=>', 1)) for t in (license_data or '').split(',') if '=>' in t]


def apply_license_data(rows, items):
    """Delete drops a feature's license data; Add and Update merge their terms into it."""
    for r in rows or []:
        key = (integer(r, 'ProductID'), integer(r, 'FeatureIdentifier'))
        entry = next((i for i in items if (i['ProductID'], i['FeatureIdentifier']) == key), None)
        if r.get('Action') == 'Delete':
            if entry:
                items.remove(entry)
            continue
        if entry is None:
            entry = {'ProductID': key[0], 'FeatureIdentifier': key[1], 'LicenseData': ''}
            items.append(entry)
        merged = dict(terms(entry['LicenseData']))
        merged.update(terms(r.get('LicenseData')))
        entry['LicenseData'] = ','.join('%s=>%s' % t for t in merged.items())


def free_segments(o):
    """The free memory segments of the order's products, each with its memory."""
    return [(m, seg) for op in o['Products'] for m in product(op['ProductID']).get('Memories', [])
            for seg in m['Segments'] if seg['FreeParam'] == 1]


def free_segment(o, segment_id):
    found = [(m, seg) for m, seg in free_segments(o) if seg['MemorySegmentID'] == segment_id]
    if not found:
        fail('FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
    return found[0]


def apply_memory(rows, o):
    """Delete drops a sub-segment by OrderMemorySegmentID; Add puts data into a free segment."""
    for r in rows or []:
        if r.get('Action') == 'Delete':
            o['MemorySegments'][:] = [m for m in o['MemorySegments']
                                      if m['OrderMemorySegmentID'] != integer(r, 'OrderMemorySegmentID')]
        elif r.get('Action') == 'Add':
            memory, seg = free_segment(o, integer(r, 'MemorySegmentID'))
            offset, size = integer(r, 'MemoryOffset'), integer(r, 'MemorySize')
            if offset < seg['MemoryOffset'] or size <= 0 or offset + size > seg['MemoryOffset'] + seg['MemorySize']:
                fail('FDB_SERVER_ORDER_MEMORY_SEGMENT_EXCEEDED_BOUNDARIES')
            o['MemorySegments'].append({'OrderMemorySegmentID': next_id('segment'),
                                        'MemorySegmentID': seg['MemorySegmentID'], 'MemoryOffset': offset,
                                        'MemorySize': size, 'MemoryData': r.get('MemoryData')})


def update_order(o, request):
    for key, kind in ORDER_FIELDS.items():
        if key in request:
            o[key] = kind(request[key]) if request[key] is not None else None
    if o['OrderType'] not in (1, 2, 3, 4):
        fail('FDB_SERVER_WRONG_INPUT_PARAMETER')
    if o.get('CustomerID') is not None and customer_name(o) is None:
        fail('FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
    for r in request.get('ProductsDS') or []:
        if r.get('Action') != 'Delete' and product(integer(r, 'ProductID'))['VendorID'] != o['VendorID']:
            fail('FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
    same_product = lambda i, r: i['ProductID'] == integer(r, 'ProductID')
    same_feature = lambda i, r: same_product(i, r) and i['FeatureIdentifier'] == integer(r, 'FeatureIdentifier')
    apply_rows(request.get('ProductsDS'), o['Products'], same_product,
               lambda r: {'ProductID': integer(r, 'ProductID'), 'Sequence': integer(r, 'Sequence')})
    apply_rows(request.get('ExcludedFeaturesDS'), o['ExcludedFeatures'], same_feature,
               lambda r: {'ProductID': integer(r, 'ProductID'), 'FeatureIdentifier': integer(r, 'FeatureIdentifier')})
    apply_license_data(request.get('LicenseDataDS'), o['LicenseData'])
    apply_memory(request.get('MemorySegmentsDS'), o)
    kept = {p['ProductID'] for p in o['Products']}
    o['ExcludedFeatures'][:] = [e for e in o['ExcludedFeatures'] if e['ProductID'] in kept]
    o['LicenseData'][:] = [e for e in o['LicenseData'] if e['ProductID'] in kept]
    free = {seg['MemorySegmentID'] for m, seg in free_segments(o)}
    o['MemorySegments'][:] = [m for m in o['MemorySegments'] if m['MemorySegmentID'] in free]


def editable(order_id):
    o = order(order_id)
    if o['StatusID'] != NEW:
        fail('FDB_SERVER_ORDER_IS_NOT_INITIAL')
    return o


@message('HASPOrder', 'HASPOrderGetOrdersList')
def orders_list(request, session):
    """Status: comma-separated status IDs, "0" for all. HideInitial leaves out provisional orders,
    HideNormal the others, HideEmpty those without products; ExternalData keeps one reference.
    The paging keys pick a page (see page)."""
    v = vendor(request)
    wanted = statuses(request)
    rows = [order_row(o) for o in data['orders'] if o['VendorID'] == v['VendorID']
            and (not wanted or o['StatusID'] in wanted)
            and not (request.get('HideInitial') == '1' and o['OrderType'] == PROVISIONAL)
            and not (request.get('HideNormal') == '1' and o['OrderType'] != PROVISIONAL)
            and not (request.get('HideEmpty') == '1' and not o['Products'])
            and request.get('ExternalData') in (None, o['OrderExternalData'])]
    rows, paging = page(request, rows, 'OrderID')
    return dict(paging, OrdersDS=Dataset(ORDER_COLS, rows))


@message('HASPOrder', 'HASPOrderGetOrderData')
def get_order_data(request, session):
    return order_data(order(integer(request, 'OrderID')))


@message('HASPOrder', 'HASPOrderInsertOrder')
def insert_order(request, session):
    o = {'OrderID': next_id('order'), 'VendorID': vendor(request)['VendorID'], 'StatusID': NEW, 'CreationDate': now(),
         'ProductionDate': '', 'Description': '', 'OrderExternalData': '', 'KeyCount': 0, 'MaxActivations': 0,
         'OrderType': 0, 'Priority': 0, 'Acknowledge': 0, 'AutoDelivery': 0, 'CustomerID': None, 'Products': [],
         'ExcludedFeatures': [], 'LicenseData': [], 'MemorySegments': [], 'Keys': []}
    update_order(o, request)
    data['orders'].append(o)
    return order_data(o)


@message('HASPOrder', 'HASPOrderUpdateOrder')
def update(request, session):
    o = editable(integer(request, 'OrderID'))
    changed = dict(o, Products=list(o['Products']), ExcludedFeatures=list(o['ExcludedFeatures']),
                   LicenseData=[dict(e) for e in o['LicenseData']], MemorySegments=list(o['MemorySegments']))
    update_order(changed, request)
    o.update(changed)
    return order_data(o)


@message('HASPOrder', 'HASPOrderDeleteOrder')
def delete(request, session):
    for r in request.get('OrdersDS') or []:
        o = order(integer(r, 'OrderID'))
        if o['StatusID'] != NEW:
            fail('FDB_SERVER_ORDER_ALLREADY_DISTRIBUTED_CANT_DELETE')
        data['orders'].remove(o)


@message('HASPOrder', 'HASPOrderFinalizeOrder')
def finalize(request, session):
    o = order(integer(request, 'OrderID'))
    if o['StatusID'] != NEW:
        fail('FDB_SERVER_COULD_NOT_FINALIZE_ORDER_ALREADY_FINALIZED')
    if not o['Products']:
        fail('FDB_SERVER_COULD_NOT_FINALIZE_ORDER_NO_PRODUCTS')
    products = [product(p['ProductID']) for p in o['Products']]
    if o['OrderType'] == 1 and any(p['LockType'] == 2 for p in products):
        fail('FDB_SERVER_FINALIZE_ORDER_FAILED_COLLISION_BETWEEN_ORDER_AND_PRODUCTS_LOCK_TYPES')
    excluded = {(e['ProductID'], e['FeatureIdentifier']) for e in o['ExcludedFeatures']}
    if all((p['ProductID'], feature(f['FeatureID'])['FeatureIdentifier']) in excluded
           for p in products for f in p['Features']):
        fail('FDB_SERVER_COULD_NOT_FINALIZE_ALL_FEATURES_ARE_EXCLUDED')
    if o['OrderType'] == 3 and not o['Keys']:
        fail('FDB_SERVER_COULD_NOT_FINALIZE_ORDER_NO_KEYS')
    unfit = [k for k in o['Keys'] if not fits(data['keys'][k], products)]
    if unfit:
        fail('FDB_SERVER_KEYS_NOT_MATCHING_ORDER', {'NonValidKeysDS': Dataset(['KeyIdentifier'], [[k] for k in unfit])})
    o['StatusID'], o['FinalizeDate'] = FINALIZED, now()


@message('HASPOrder', 'HASPOrderUnfinalizeOrder')
def unfinalize(request, session):
    o = order(integer(request, 'OrderID'))
    if o['StatusID'] == NEW:
        fail('FDB_SERVER_ORDER_AT_INITIAL_STATE')
    if o['StatusID'] not in (FINALIZED, PK_GENERATED):
        fail('FDB_SERVER_CAN_NOT_UNFINALIZE_ORDER')
    o['StatusID'] = NEW


@message('HASPOrder', 'HASPOrderObsoleteOrder')
def obsolete(request, session):
    o = known_order(request)
    if o['StatusID'] == OBSOLETE:
        fail('FDB_SERVER_WRONG_INPUT_PARAMETER')
    o['StatusID'] = OBSOLETE


@message('HASPOrder', 'HASPOrderUnobsoleteOrder')
def unobsolete(request, session):
    o = known_order(request)
    if o['StatusID'] != OBSOLETE:
        fail('FDB_SERVER_WRONG_INPUT_PARAMETER')
    o['StatusID'] = NEW


@message('HASPOrder', 'HASPOrderGetOrderKeysList')
def order_keys(request, session):
    return {'KeysDS': Dataset(KEY_COLS, key_rows(order(integer(request, 'OrderID'))))}


@message('HASPOrder', 'HASPOrderGetOrderExcludableFeatures')
def excludable_features(request, session):
    o = order(integer(request, 'OrderID'))
    excluded = {(e['ProductID'], e['FeatureIdentifier']) for e in o['ExcludedFeatures']}
    rows = []
    for op in o['Products']:
        p = product(op['ProductID'])
        for pf in p['Features']:
            f = feature(pf['FeatureID'])
            if pf['IsExcludable'] == '1':
                rows.append({'ProductID': p['ProductID'], 'ProductScopeName': row(p)['ProductScopeName'],
                             'FeatureIdentifier': f['FeatureIdentifier'], 'FeatureName': f['Name'],
                             'IsExcluded': int((p['ProductID'], f['FeatureIdentifier']) in excluded),
                             'LicenseData': pf['LicenseData']})
    return {'ExcludeFeaturesDS': Dataset(['ProductID', 'ProductScopeName', 'FeatureIdentifier', 'FeatureName',
                                          'IsExcluded', 'LicenseData'], rows)}
