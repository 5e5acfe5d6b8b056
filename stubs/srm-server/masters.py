"""stubs/srm-server/masters.py - the stand-in's master keys: each vendor's master keys with the
licensing data they hold, a master's C2V, and a master V2C applied to it (HASPClient).

C2V and V2C are as in production.py: a master's C2V reports its UpdateCounter and licensing data in
"Name=Value" lines; a master V2C's lines set licensing data, and its UpdateCounter must be above
the master's."""
import base64
import xml.etree.ElementTree as ET

from srm import Dataset, data, fail, find, integer, message
from production import fields

LICENSE = ['ActivationDays', 'ActivationsLeft', 'DaysLeft', 'DaysUnlimited', 'SeatsDays', 'SeatsLeft', 'SeatsLimit',
           'ReportDays', 'ReportPerpeutal', 'ProvisionalDays', 'ProvisionalPerpeutal']


def master(hasp_id, error):
    return find(data['masters'], 'HaspID', hasp_id, error)


def vendor_of(m):
    return next(v for v in data['vendors'] if v['VendorID'] == m['VendorID'])


@message('HASPClient', 'HASPClientGetLicenseExpirationData')
def license_expiration_data(request, session):
    rows = [dict(m, VendorIdentifier=vendor_of(m)['VendorIdentifier'], BatchCode=vendor_of(m)['BatchCode'],
                 VendorDesctiption=vendor_of(m)['Description']) for m in data['masters']]
    return {'VendorsDS': Dataset(['VendorID', 'IP', 'HaspID', 'VendorIdentifier', 'BatchCode', 'VendorDesctiption',
                                  'CreationDate'] + LICENSE, rows)}


@message('HASPClient', 'HASPClientGetMasterC2VByHASPID')
def master_c2v(request, session):
    m = master(request.get('HaspID'), 'FDB_SERVER_CANNOT_GET_C2V_REMOTE_MASTER')
    payload = '\n'.join('%s=%s' % (k, m[k]) for k in ['UpdateCounter'] + LICENSE)
    return {'MasterC2V': '<?xml version="1.0" encoding="UTF-8"?><hasp_info><haspscope><hasp id="%s"><vendor id="%s"/>'
                         '</hasp></haspscope><c2v>%s</c2v></hasp_info>'
                         % (m['HaspID'], vendor_of(m)['VendorIdentifier'], base64.b64encode(payload.encode()).decode())}


@message('HASPClient', 'HASPClientApplyMasterV2C')
def apply_master_v2c(request, session):
    try:
        root = ET.fromstring(request.get('V2C') or '')
        hasp_id = root.find('haspscope/vendor/hasp').get('id')
        update = fields(base64.b64decode(root.findtext('v2c') or '', validate=True).decode())
    except (ET.ParseError, AttributeError, ValueError):
        fail('FDB_SERVER_WRONG_DATA_FORMAT')
    m = master(hasp_id, 'FDB_SERVER_CANNOT_APPLY_A_NON_MASTER_V2C')
    if integer(update, 'UpdateCounter', 0) <= m['UpdateCounter']:
        fail('FDB_SERVER_MASTER_UPDATE_ALREADY_INSTALLED')
    m.update({k: integer(update, k, update[k]) for k in LICENSE if k in update}, UpdateCounter=int(update['UpdateCounter']))
