"""stubs/srm-server/vendors.py - the stand-in's vendor administration: insert and update a vendor, and
the vendor files made from a vendor's stored data (HASPAdmin). A full HVC file (type 1) is named after
the vendor's batch code and holds its vendor code."""
from srm import data, fail, integer, message, next_id
from admin import require_admin
from products import vendor

FILE_TYPES = {1: ('%s.hvc', 'VendorCode')}


def set_fields(v, request, numbers):
    if any(o['Name'] == request.get('Name') and o is not v for o in data['vendors']):
        fail('FDB_SERVER_PARAMETER_IS_NOT_UNIQUE')
    v.update(Name=request.get('Name') or '', Description=request.get('Description') or '')
    v.update({k: integer(request, k, 0) for k in numbers})


@message('HASPAdmin', 'HASPAdminInsertVendor')
def insert_vendor(request, session):
    require_admin(session)
    v = {'VendorID': next_id('vendor'), 'BatchCode': request.get('BatchCode') or '',
         'VendorCode': request.get('VendorCode') or ''}
    set_fields(v, request, ['FPThreshold', 'MaxReactivation', 'VendorIdentifier'])
    data['vendors'].append(v)
    return {'VendorID': v['VendorID']}


@message('HASPAdmin', 'HASPAdminUpdateVendor')
def update_vendor(request, session):
    require_admin(session)
    set_fields(vendor(request), request, ['FPThreshold', 'MaxReactivation'])


@message('HASPAdmin', 'HASPAdminGetFile')
def vendor_file(request, session):
    v = vendor(request)
    if integer(request, 'Type') not in FILE_TYPES:
        fail('FDB_SERVER_FILE_ID_NOT_RECOGNIZED')
    name, field = FILE_TYPES[integer(request, 'Type')]
    return {'Name': name % v['BatchCode'], 'Data': v[field].encode('latin-1')}
