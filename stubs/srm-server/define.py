"""stubs/srm-server/define.py - the stand-in's definition messages: a vendor's features (list, insert,
update, delete, obsolete, identifier check) and products (insert and update with their features,
memories and segments, delete, obsolete, product scopes) (HASPDefine).

Statuses follow FactoryDB's StatusType: 1 ready, 2 used, 3 obsolete; a feature is used while a
product holds it. A product scope is a number of the vendor that its base product takes; a
modification or cancellation product joins the scope of its base. Dataset rows carry an Action:
Add and Update put an item in place, Delete takes it out."""
import copy

from srm import Dataset, data, fail, find, integer, message, next_id
from channels import channel
from products import product_data, vendor

READY, USED, OBSOLETE = 1, 2, 3
MODIFICATION, CANCELATION = 2, 3
FEATURE_COLS = ['FeatureID', 'Name', 'Description', 'FeatureIdentifier', 'FeatureVersion', 'StatusID', 'Test',
                'AutoCreated']


def defined(kind, request):
    """The feature or product (kind) the request's FeatureID or ProductID names."""
    return find(data[kind.lower() + 's'], kind + 'ID', integer(request, kind + 'ID'), 'FDB_SERVER_NO_DATA_FOUND')


def embedded(f):
    return any(pf['FeatureID'] == f['FeatureID'] for p in data['products'] for pf in p['Features'])


def in_orders(p):
    return any(op['ProductID'] == p['ProductID'] for o in data['orders'] for op in o['Products'])


def feature_row(f):
    return dict({'FeatureVersion': 1, 'Test': 0, 'AutoCreated': 0}, **f,
                StatusID=OBSOLETE if f.get('Obsolete') else USED if embedded(f) else READY)


def next_free(used, number):
    """The number itself when free, else the next free one above it."""
    while number in used:
        number += 1
    return number


def set_feature(f, request):
    """Identifier and name are unique within the vendor; a feature in a product keeps its identifier."""
    others = [o for o in data['features'] if o['VendorID'] == f['VendorID'] and o is not f]
    identifier = integer(request, 'FeatureIdentifier')
    if any(o['FeatureIdentifier'] == identifier for o in others):
        fail('FDB_SERVER_FEATURE_IDENTIFIER_IS_NOT_UNIQUE')
    if any(o['Name'] == request.get('Name') for o in others):
        fail('FDB_SERVER_FEATURE_NAME_IS_NOT_UNIQUE')
    if f.get('FeatureIdentifier', identifier) != identifier and embedded(f):
        fail('FDB_SERVER_FEATURE_EMBEDDED_IN_PRODUCT_CANT_UPDATE')
    f.update(FeatureIdentifier=identifier, Name=request.get('Name'), Description=request.get('Description') or '',
             FeatureVersion=integer(request, 'FeatureVersion', 1), Test=integer(request, 'Test', 0))


@message('HASPDefine', 'HASPDefineGetFeaturesList')
def features_list(request, session):
    """Status is a comma-separated list of status IDs; "0" or none means every status. HideAuto
    leaves out automatically created features."""
    v = vendor(request)
    statuses = {int(s) for s in (request.get('Status') or '0').split(',')} - {0}
    rows = [feature_row(f) for f in data['features'] if f['VendorID'] == v['VendorID']]
    return {'FeaturesDS': Dataset(FEATURE_COLS, [r for r in rows if (not statuses or r['StatusID'] in statuses)
                                                 and not (request.get('HideAuto') == '1' and r['AutoCreated'])])}


@message('HASPDefine', 'HASPDefineInsertFeature')
def insert_feature(request, session):
    f = {'FeatureID': next_id('feature'), 'VendorID': vendor(request)['VendorID']}
    set_feature(f, request)
    data['features'].append(f)
    return {'FeatureID': f['FeatureID']}


@message('HASPDefine', 'HASPDefineUpdateFeature')
def update_feature(request, session):
    set_feature(defined('Feature', request), request)


@message('HASPDefine', 'HASPDefineDeleteFeature')
def delete_feature(request, session):
    f = defined('Feature', request)
    if embedded(f):
        fail('FDB_SERVER_FEATURE_EMBEDDED_IN_PRODUCT_CANT_DELETE')
    data['features'].remove(f)


@message('HASPDefine', 'HASPDefineObsoleteFeature')
def obsolete_feature(request, session):
    defined('Feature', request)['Obsolete'] = True


@message('HASPDefine', 'HASPDefineUnobsoleteFeature')
def unobsolete_feature(request, session):
    defined('Feature', request).pop('Obsolete', None)


@message('HASPDefine', 'HASPDefineValidateFeatureIdentifier')
def validate_feature_identifier(request, session):
    v = vendor(request)
    used = {f['FeatureIdentifier'] for f in data['features'] if f['VendorID'] == v['VendorID']}
    identifier = integer(request, 'FeatureIdentifier')
    return {'Available': int(identifier not in used), 'NextAvailable': next_free(used, identifier)}


def scopes(vendor_id, other_than=None, bases=False):
    """The scopes the vendor's products take (only its base products' with bases)."""
    return {p['ProductScope'] for p in data['products'] if p['VendorID'] == vendor_id and p['ProductID'] != other_than
            and not (bases and p['ProductType'] in (MODIFICATION, CANCELATION))}


@message('HASPDefine', 'HASPDefineValidateProductScope')
def validate_product_scope(request, session):
    """Scope 0 asks for the first free scope."""
    used = scopes(vendor(request)['VendorID'])
    scope = integer(request, 'ProductScope')
    return {'Available': int(scope not in used), 'NextAvailable': next_free(used, max(scope, 1))}


def apply_features(p, rows):
    for r in rows or []:
        feature_id = integer(r, 'FeatureID')
        p['Features'] = [pf for pf in p['Features'] if pf['FeatureID'] != feature_id]
        if r.get('Action') == 'Delete':
            continue
        f = next((f for f in data['features'] if f['FeatureID'] == feature_id and f['VendorID'] == p['VendorID']), None)
        if f is None:
            fail('FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
        if f.get('Obsolete'):
            fail('FDB_SERVER_CANNOT_ADD_OBSOLETE_FEATURE_TO_PRODUCT')
        p['Features'].append({'FeatureID': feature_id, 'IsExcludable': r.get('IsExcludable') or '0',
                              'LicenseData': r.get('LicenseData') or ''})


def apply_memories(p, rows, segment_rows):
    """Memories by MemoryID, new ones by their action; a segment belongs to the memory of its
    MemoryID, or else of its MemoryName."""
    for r in rows or []:
        memory = next((m for m in p['Memories'] if m['MemoryID'] == integer(r, 'MemoryID')), None)
        if r.get('Action') == 'Delete':
            if memory:
                p['Memories'].remove(memory)
            continue
        if memory is None:
            memory = {'MemoryID': next_id('memory'), 'Segments': []}
            p['Memories'].append(memory)
        memory.update(MemoryName=r.get('MemoryName') or '', MemoryFileName=integer(r, 'MemoryFileName', -1),
                      MemoryType=integer(r, 'MemoryType'))
    for r in segment_rows or []:
        segment_id = integer(r, 'MemorySegmentID')
        for m in p['Memories']:
            m['Segments'] = [s for s in m['Segments'] if s['MemorySegmentID'] != segment_id]
        if r.get('Action') == 'Delete':
            continue
        memory = next((m for m in p['Memories'] if m['MemoryID'] == integer(r, 'MemoryID')), None) or next(
            (m for m in p['Memories'] if m['MemoryName'] == (r.get('MemoryName') or '')), None)
        if memory is None:
            fail('FDB_SERVER_MEMORY_SEGMENT_RELATED_TO_INVALID_MEMORY')
        memory['Segments'].append({
            'MemorySegmentID': segment_id if r.get('Action') == 'Update' else next_id('memory segment'),
            'SegmentName': r.get('SegmentName') or '', 'SegmentDescription': r.get('SegmentDescription') or '',
            'MemoryOffset': integer(r, 'MemoryOffset'), 'MemorySize': integer(r, 'MemorySize'),
            'DisplayColor': integer(r, 'DisplayColor', 0), 'MemoryData': r.get('MemoryData') or '',
            'FreeParam': integer(r, 'FreeParam', 0)})


def define_product(p, request):
    """Sets the product's fields and applies its feature, memory and segment rows. A base product
    takes the scope it names if that is free, or the first free one; a modification or
    cancellation names its base's scope. Names are unique within a scope."""
    for key in ('LockType', 'ProductType', 'CloneProtection', 'Test'):
        p[key] = integer(request, key, p.get(key, 0))
    for key in ('Name', 'Description', 'ExternalData'):
        p[key] = request.get(key) or ''
    bases = scopes(p['VendorID'], p['ProductID'], True)
    scope = integer(request, 'ProductScope', p.get('ProductScope'))
    if p['ProductType'] in (MODIFICATION, CANCELATION):
        if scope not in bases:
            fail('FDB_SERVER_INVALID_PRODUCT_SCOPE_ID')
    elif scope is None:
        scope = next_free(scopes(p['VendorID']), 1)
    elif scope in bases:
        fail('FDB_SERVER_SCOPE_IS_NOT_UNIQUE')
    p['ProductScope'] = scope
    if any(o['Name'] == p['Name'] and o['ProductScope'] == scope and o['ProductID'] != p['ProductID']
           for o in data['products'] if o['VendorID'] == p['VendorID']):
        fail('FDB_SERVER_PARAMETER_IS_NOT_UNIQUE')
    apply_features(p, request.get('FeaturesDS'))
    apply_memories(p, request.get('MemoriesDS'), request.get('MemorySegmentsDS'))


def apply_channels(p, rows, new=False):
    """ChannelsDS rows put the product into a distribution channel of its vendor, or with Action
    Delete take it out; a new product also goes into the channels that add new products."""
    changes = [(channel(integer(r, 'ChannelID')), r.get('Action', 'Add')) for r in rows or []]
    if new:
        changes += [(c, 'Add') for c in data['channels']
                    if c['VendorID'] == p['VendorID'] and c['AutoProduct'] == 1 and not c['Obsolete']]
    if any(c['VendorID'] != p['VendorID'] for c, action in changes):
        fail('FDB_SERVER_CANNOT_ADD_PRODUCT_TO_DC')
    for c, action in changes:
        c['Products'] = [i for i in c['Products'] if i != p['ProductID']] + [p['ProductID']] * (action != 'Delete')


def remove_products(found):
    ids = {p['ProductID'] for p in found}
    data['products'][:] = [p for p in data['products'] if p['ProductID'] not in ids]
    for c in data['channels']:
        c['Products'] = [i for i in c['Products'] if i not in ids]


@message('HASPDefine', 'HASPDefineInsertProduct')
def insert_product(request, session):
    p = {'ProductID': next_id('product'), 'VendorID': vendor(request)['VendorID'], 'StatusID': READY,
         'AutoCreated': 0, 'ForceIntroduce': 0, 'Features': [], 'Memories': []}
    define_product(p, request)
    apply_channels(p, request.get('ChannelsDS'), True)
    data['products'].append(p)
    return product_data({'ProductID': p['ProductID'], 'ReturnSubData': request.get('ReturnSubData')}, session)


@message('HASPDefine', 'HASPDefineUpdateProduct')
def update_product(request, session):
    p = defined('Product', request)
    changed = copy.deepcopy(p)
    define_product(changed, request)
    apply_channels(changed, request.get('ChannelsDS'))
    p.update(changed)
    return product_data({'ProductID': p['ProductID'], 'ReturnSubData': request.get('ReturnSubData')}, session)


@message('HASPDefine', 'HASPDefineDeleteProduct')
def delete_product(request, session):
    p = defined('Product', request)
    if in_orders(p):
        fail('FDB_SERVER_PRODUCT_EMBEDDED_IN_ORDER_CANT_DELETE')
    remove_products([p])


@message('HASPDefine', 'HASPDefineDeleteProductScope')
def delete_product_scope(request, session):
    """Deletes every product of the vendor's scope."""
    v, scope = vendor(request), integer(request, 'ProductScope')
    found = [p for p in data['products'] if p['VendorID'] == v['VendorID'] and p['ProductScope'] == scope]
    if not found:
        fail('FDB_SERVER_NO_DATA_FOUND')
    if any(in_orders(p) for p in found):
        fail('FDB_SERVER_PRODUCT_SCOPE_IN_USE')
    remove_products(found)


@message('HASPDefine', 'HASPDefineObsoleteProduct')
def obsolete_product(request, session):
    defined('Product', request)['StatusID'] = OBSOLETE


@message('HASPDefine', 'HASPDefineUnobsoleteProduct')
def unobsolete_product(request, session):
    p = defined('Product', request)
    p['StatusID'] = USED if in_orders(p) else READY
