"""stubs/srm-server/productkeys.py - the stand-in's product keys: generating and listing a
product-key order's keys, a product key's data and the keys it activated, more activations,
enabling and disabling it, and activating with it (HASPOrder, HASPSupport, HASPClient).

A finalized product-key order (type 2) gets KeyCount product keys, each allowing the order's
MaxActivations; the order's status becomes 8, product keys generated. Activating with an enabled
product key that has activations left puts the order on the key its C2V names, as producing
does (production.py), and uses one activation."""
import uuid

from srm import Dataset, ServerError, data, fail, integer, message
from orders import FINALIZED, KEY_COLS, PK_GENERATED, key_rows, order
from production import key_of_c2v, produce

PRODUCT_KEY_ORDER = 2


def product_keys():
    return data.setdefault('productkeys', {})


def product_key(request, missing='FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB'):
    found = product_keys().get((request.get('ProductKey') or '').strip())
    if found is None:
        fail(missing)
    return found


def of_order(request):
    """The order's product key named in the request; an unknown order or key fails."""
    o = order(integer(request, 'OrderID'))
    pk = product_key(request, 'FDB_SERVER_PARAMETER_DONT_EXIST')
    if pk['OrderID'] != o['OrderID']:
        fail('FDB_SERVER_PARAMETER_DONT_EXIST')
    return pk


@message('HASPOrder', 'HASPOrderGenerateProductKeys')
def generate(request, session):
    o = order(integer(request, 'OrderID'))
    if o['OrderType'] != PRODUCT_KEY_ORDER:
        fail('FDB_SERVER_WRONG_INPUT_PARAMETER')
    if o['StatusID'] == PK_GENERATED:
        fail('FDB_SERVER_PRODUCTKEYS_IS_EQUAL_TO_KEYCOUNT_CANNOT_INSERT_PRODUCTKEYS')
    if o['StatusID'] != FINALIZED:
        fail('FDB_SERVER_CANT_CREATE_PRODUCT_KEYS_ORDER_NOT_FINALIZED')
    for _ in range(o['KeyCount']):
        name = str(uuid.uuid4())
        product_keys()[name] = {'ProductKey': name, 'OrderID': o['OrderID'], 'MaxActivations': o['MaxActivations'],
                                'Activations': 0, 'Locked': 0, 'Keys': []}
    o['StatusID'] = PK_GENERATED


@message('HASPOrder', 'HASPOrderGetProductKeysList')
def order_product_keys(request, session):
    o = order(integer(request, 'OrderID'))
    return {'ProductKeysDS': Dataset(['ProductKey'], [pk for pk in product_keys().values()
                                                      if pk['OrderID'] == o['OrderID']])}


@message('HASPSupport', 'HASPSupportGetProductKeyKeysList')
def activated_keys(request, session):
    pk = product_key(request)
    return {'KeysDS': Dataset(KEY_COLS, key_rows(order(pk['OrderID']), pk['Keys']) if pk['Keys'] else [])}


@message('HASPSupport', 'HASPSupportGetProductKeyData')
def product_key_data(request, session):
    pk = product_key(request)
    response = {'Locked': pk['Locked'], 'OrderID': pk['OrderID'], 'MaxActivations': pk['MaxActivations'],
                'ActivationsLeft': pk['MaxActivations'] - pk['Activations']}
    customer = order(pk['OrderID']).get('CustomerID')
    if customer is not None:
        response['CustomerID'] = customer
    return response


@message('HASPSupport', 'HASPSupportIncreaseProductKeyActivations')
def increase(request, session):
    product_key(request)['MaxActivations'] += 1


@message('HASPOrder', 'HASPOrderEnableProductKeys')
def enable(request, session):
    of_order(request)['Locked'] = 0


@message('HASPOrder', 'HASPOrderDisableProductKeys')
def disable(request, session):
    of_order(request)['Locked'] = 1


@message('HASPClient', 'HASPClientActivate')
def activate(request, session):
    """Produces the product key's order on the C2V's key."""
    pk = product_key(request, 'FDB_SERVER_PRODUCTKEY_LOCKED_OR_NO_EXIST')
    if pk['Locked']:
        fail('FDB_SERVER_PRODUCTKEY_LOCKED_OR_NO_EXIST')
    if pk['Activations'] >= pk['MaxActivations']:
        fail('FDB_SERVER_ACTIVATION_EXPIRED_FOR_PRODUCT_KEY')
    o = order(pk['OrderID'])
    if o['StatusID'] != PK_GENERATED:
        fail('FDB_SERVER_CAN_NOT_PRODUCE_NON_FINALIZED_ORDER')
    key = key_of_c2v(request.get('C2V'))
    try:
        answer = produce(o, key)
    except ServerError as error:
        if error.response.get('PendingOrdersDS'):
            fail('FDB_SERVER_FAILED_TO_USE_C2V_NOT_UP_TO_DATE', error.response)
        raise
    pk['Activations'] += 1
    if key['KeyIdentifier'] not in pk['Keys']:
        pk['Keys'].append(key['KeyIdentifier'])
    return answer
