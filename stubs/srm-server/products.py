"""stubs/srm-server/products.py - the stand-in's product messages: product lists and a product's
data with its features and memory (HASPOrder, HASPDefine)."""
from srm import Dataset, data, fail, find, integer, message

PRODUCT_COLS = ['ProductID', 'Name', 'Description', 'StatusID', 'Test', 'AutoCreated', 'LockType', 'ExternalData',
                'ProductScope', 'ProductScopeName', 'ProductType', 'CloneProtection', 'ChannelNames', 'ForceIntroduce']
PROVISIONAL = 4


def vendor(request):
    return find(data['vendors'], 'VendorID', integer(request, 'VendorID'))


def product(product_id):
    return find(data['products'], 'ProductID', product_id)


def channels_of(p):
    """The distribution channels (channels.py) that carry the product; such a channel is used (2)
    unless it is obsolete (3)."""
    return [dict(c, StatusID=3 if c['Obsolete'] else 2) for c in data.get('channels', []) if p['ProductID'] in c['Products']]


def row(p):
    """The scope is named after the vendor's first product in it, its base."""
    scope = next(b for b in data['products'] if b['VendorID'] == p['VendorID'] and b['ProductScope'] == p['ProductScope'])
    return dict(p, ProductScopeName=scope['Name'], ChannelNames=','.join(c['ChannelName'] for c in channels_of(p)))


def feature(feature_id):
    return next(f for f in data['features'] if f['FeatureID'] == feature_id)


def product_features(p):
    """The product's features: the vendor's feature with the product's license terms."""
    return [dict(feature(pf['FeatureID']), **pf) for pf in p['Features']]


@message('HASPOrder', 'HASPOrderGetProductsList')
def products_list(request, session):
    """Hide* = "1" leaves out normal (non-provisional), initial (provisional), empty (featureless)
    or automatically created products; ExternalData keeps those with that reference."""
    v = vendor(request)
    flags = {k: request.get(k) == '1' for k in ('HideNormal', 'HideInitial', 'HideEmpty', 'HideAuto')}
    rows = [row(p) for p in data['products'] if p['VendorID'] == v['VendorID']
            and not (flags['HideNormal'] and p['ProductType'] != PROVISIONAL)
            and not (flags['HideInitial'] and p['ProductType'] == PROVISIONAL)
            and not (flags['HideEmpty'] and not p['Features'])
            and not (flags['HideAuto'] and p.get('AutoCreated'))
            and request.get('ExternalData') in (None, p['ExternalData'])]
    return {'ProductsDS': Dataset(PRODUCT_COLS, rows)}


@message('HASPDefine', 'HASPDefineGetProductsList')
def define_products_list(request, session):
    """Status is a comma-separated list of status IDs; "0" or none means every status."""
    v = vendor(request)
    statuses = {int(s) for s in (request.get('Status') or '0').split(',')} - {0}
    rows = [row(p) for p in data['products'] if p['VendorID'] == v['VendorID']
            and (not statuses or p['StatusID'] in statuses)
            and not (request.get('HideAuto') == '1' and p.get('AutoCreated'))]
    return {'ProductsDS': Dataset(PRODUCT_COLS, rows)}


@message('HASPDefine', 'HASPDefineGetProductData')
def product_data(request, session):
    """By ProductID, or by ProductName within a vendor (VendorID) and base product (ProductScope)."""
    if 'ProductID' in request:
        p = product(integer(request, 'ProductID'))
    else:
        p = next((p for p in data['products'] if p['Name'] == request.get('ProductName')
                  and p['VendorID'] == integer(request, 'VendorID')
                  and p['ProductScope'] == integer(request, 'ProductScope')), None)
        if p is None:
            fail('FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
    response = {k: v for k, v in row(p).items() if k in PRODUCT_COLS}
    if request.get('ReturnSubData') == '1':
        response['FeaturesDS'] = Dataset(['FeatureID', 'FeatureIdentifier', 'Name', 'Description', 'IsExcludable',
                                          'LicenseData'], product_features(p))
        memories = p.get('Memories', [])
        response['MemoriesDS'] = Dataset(['MemoryName', 'MemoryID', 'MemoryFileName', 'MemoryType'], memories)
        response['MemorySegmentsDS'] = Dataset(
            ['MemoryID', 'MemorySegmentID', 'MemorySize', 'MemoryOffset', 'DisplayColor', 'MemoryName', 'SegmentName',
             'SegmentDescription', 'MemoryData', 'FreeParam'],
            [dict(s, MemoryID=m['MemoryID'], MemoryName=m['MemoryName']) for m in memories for s in m['Segments']])
        response['ChannelsDS'] = Dataset(['ChannelID', 'ChannelName', 'Description', 'CreationDate', 'StatusID',
                                          'AutoProduct'], channels_of(p))
    return response
