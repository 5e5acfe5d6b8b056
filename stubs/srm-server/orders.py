"""stubs/srm-server/orders.py - the stand-in's order messages: order lists, an order's data, insert,
update (its products, excluded features, license data), delete, finalize, unfinalize, and the
features an order may leave out (HASPOrder).

Order statuses follow FactoryDB's OrderStatusType: 1 new, 2 finalized, 3 supplied, 4 complete,
8 product keys generated. Only a new order can be changed; a finalized one is unfinalized first."""
import time

from srm import Dataset, data, fail, integer, message, next_id
from products import PROVISIONAL, feature, product, row, vendor

NEW, FINALIZED, PK_GENERATED = 1, 2, 8
ORDER_FIELDS = {'Description': str, 'OrderExternalData': str, 'KeyCount': int, 'MaxActivations': int,
                'OrderType': int, 'Priority': int, 'Acknowledge': int, 'AutoDelivery': int, 'CustomerID': int}
ORDER_COLS = ['VendorID', 'OrderID', 'KeyCount', 'CustomerID', 'StatusID', 'MaxActivations', 'OrderType', 'Priority',
              'Acknowledge', 'AutoDelivery', 'OrderExternalData', 'Description', 'CreationDate', 'ProductionDate', 'Name']
KEY_COLS = ['KeyID', 'BatchCode', 'Color', 'KeyType', 'KeyIdentifier', 'OrderID', 'OrderDescription', 'CustomerID',
            'CustomerName', 'CreationDate', 'ProductionComment']


def now():
    return time.strftime('%Y-%m-%d %H:%M:%S')


def order(order_id):
    found = next((o for o in data['orders'] if o['OrderID'] == order_id), None)
    if found is None:
        fail('FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
    return found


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


def key_rows(o):
    return [dict(data['keys'][k], OrderID=o['OrderID'], OrderDescription=o['Description'],
                 CustomerID=o.get('CustomerID'), CustomerName=customer_name(o)) for k in o['Keys']]


def apply_rows(rows, items, match, make):
    """Applies dataset rows whose Action is Add, Update or Delete to a list of items."""
    for r in rows or []:
        items[:] = [i for i in items if not match(i, r)]
        if r.get('Action') in ('Add', 'Update'):
            items.append(make(r))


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
    apply_rows(request.get('LicenseDataDS'), o['LicenseData'], same_feature,
               lambda r: {'ProductID': integer(r, 'ProductID'), 'FeatureIdentifier': integer(r, 'FeatureIdentifier'),
                          'LicenseData': r.get('LicenseData')})
    kept = {p['ProductID'] for p in o['Products']}
    o['ExcludedFeatures'][:] = [e for e in o['ExcludedFeatures'] if e['ProductID'] in kept]
    o['LicenseData'][:] = [e for e in o['LicenseData'] if e['ProductID'] in kept]


def editable(order_id):
    o = order(order_id)
    if o['StatusID'] != NEW:
        fail('FDB_SERVER_ORDER_IS_NOT_INITIAL')
    return o


@message('HASPOrder', 'HASPOrderGetOrdersList')
def orders_list(request, session):
    """Status: comma-separated status IDs, "0" for all. HideInitial leaves out provisional orders,
    HideNormal the others, HideEmpty those without products; ExternalData keeps one reference."""
    v = vendor(request)
    statuses = {int(s) for s in (request.get('Status') or '0').split(',')} - {0}
    rows = [order_row(o) for o in data['orders'] if o['VendorID'] == v['VendorID']
            and (not statuses or o['StatusID'] in statuses)
            and not (request.get('HideInitial') == '1' and o['OrderType'] == PROVISIONAL)
            and not (request.get('HideNormal') == '1' and o['OrderType'] != PROVISIONAL)
            and not (request.get('HideEmpty') == '1' and not o['Products'])
            and request.get('ExternalData') in (None, o['OrderExternalData'])]
    if request.get('IsDesc') in ('1', 'True'):
        rows.reverse()
    return {'RowsNumber': len(rows), 'StartRow': 1, 'OrdersDS': Dataset(ORDER_COLS, rows)}


@message('HASPOrder', 'HASPOrderGetOrderData')
def get_order_data(request, session):
    return order_data(order(integer(request, 'OrderID')))


@message('HASPOrder', 'HASPOrderInsertOrder')
def insert_order(request, session):
    o = {'OrderID': next_id('order'), 'VendorID': vendor(request)['VendorID'], 'StatusID': NEW, 'CreationDate': now(),
         'ProductionDate': '', 'Description': '', 'OrderExternalData': '', 'KeyCount': 0, 'MaxActivations': 0,
         'OrderType': 0, 'Priority': 0, 'Acknowledge': 0, 'AutoDelivery': 0, 'CustomerID': None, 'Products': [],
         'ExcludedFeatures': [], 'LicenseData': [], 'Keys': []}
    update_order(o, request)
    data['orders'].append(o)
    return order_data(o)


@message('HASPOrder', 'HASPOrderUpdateOrder')
def update(request, session):
    o = editable(integer(request, 'OrderID'))
    changed = dict(o, Products=list(o['Products']), ExcludedFeatures=list(o['ExcludedFeatures']),
                   LicenseData=list(o['LicenseData']))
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
    o['StatusID'] = FINALIZED


@message('HASPOrder', 'HASPOrderUnfinalizeOrder')
def unfinalize(request, session):
    o = order(integer(request, 'OrderID'))
    if o['StatusID'] == NEW:
        fail('FDB_SERVER_ORDER_AT_INITIAL_STATE')
    if o['StatusID'] not in (FINALIZED, PK_GENERATED):
        fail('FDB_SERVER_CAN_NOT_UNFINALIZE_ORDER')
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
