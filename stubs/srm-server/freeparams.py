"""stubs/srm-server/freeparams.py - the stand-in's free parameters and free memory of an order: the
license terms and memory segments that a product leaves to be filled per order (HASPOrder).

A product feature's "FreeParams" names the terms filled per order (MaxActivations, Days, Date,
Seats); "FullFreeParams" leaves its whole license to the order. What the order has filled is its
license data (orders.py)."""
from srm import Dataset, integer, message
from orders import free_segments, order, terms
from products import feature, product, row


@message('HASPOrder', 'HASPOrderGetFreeParameters')
def free_parameters(request, session):
    o = order(integer(request, 'OrderID'))
    rows = []
    for op in o['Products']:
        p = row(product(op['ProductID']))
        for pf in p['Features']:
            f = feature(pf['FeatureID'])
            filled = next((e['LicenseData'] for e in o['LicenseData'] if e['ProductID'] == p['ProductID']
                           and e['FeatureIdentifier'] == f['FeatureIdentifier']), None)
            base = {'ProductID': p['ProductID'], 'ProductLockType': p['LockType'],
                    'FeatureIdentifier': f['FeatureIdentifier'], 'FeatureName': f['Name'],
                    'ProductScope': p['ProductScope'], 'ProductScopeName': p['ProductScopeName']}
            if pf.get('FullFreeParams'):
                for name, value in terms(filled) or [('Type', '')]:
                    rows.append(dict(base, ParameterName=name, ParameterValue=value, IsFullFreeParams=1))
            for name in pf.get('FreeParams', []):
                rows.append(dict(base, ParameterName=name, ParameterValue=dict(terms(filled)).get(name, ''),
                                 IsFullFreeParams=0))
    return {'FreeParamsDS': Dataset(['ProductID', 'ProductLockType', 'FeatureIdentifier', 'FeatureName', 'ParameterName',
                                     'ParameterValue', 'ProductScope', 'ProductScopeName', 'IsFullFreeParams'], rows)}


@message('HASPOrder', 'HASPOrderGetOrderFreeMemory')
def free_memory(request, session):
    """One row per sub-segment the order filled; a free segment it has not filled comes with no
    OrderMemorySegmentID."""
    o = order(integer(request, 'OrderID'))
    rows = []
    for memory, seg in free_segments(o):
        base = {'MemorySegmentID': seg['MemorySegmentID'], 'MemoryType': memory['MemoryType'],
                'SegmentName': seg['SegmentName'], 'SegmentDescription': seg['SegmentDescription'],
                'ProductMemoryOffset': seg['MemoryOffset'], 'ProductMemorySize': seg['MemorySize'],
                'ProductMemoryData': seg['MemoryData']}
        filled = [m for m in o['MemorySegments'] if m['MemorySegmentID'] == seg['MemorySegmentID']]
        rows += [dict(base, **m) for m in filled] or [dict(base, MemoryOffset=seg['MemoryOffset'],
                                                            MemorySize=seg['MemorySize'], MemoryData='')]
    return {'MemorySegmentsDS': Dataset(['MemorySegmentID', 'MemoryType', 'MemoryOffset', 'MemorySize', 'SegmentName',
                                         'SegmentDescription', 'MemoryData', 'ProductMemoryOffset', 'ProductMemorySize',
                                         'OrderMemorySegmentID', 'ProductMemoryData'], rows)}
