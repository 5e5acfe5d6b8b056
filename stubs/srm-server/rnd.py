"""stubs/srm-server/rnd.py - the stand-in's R&D messages: a vendor's activity log and its RUS update,
a V2C of the vendor's own data in production.py's format, for no particular key (HASPRnD)."""
import base64

from srm import Dataset, data, fail, integer, message, next_id
from orders import now
from products import vendor


@message('HASPRnD', 'HASPRnDGetActivityList')
def activity_list(request, session):
    v = vendor(request)
    rows = [a for a in data.get('activities', []) if a['VendorID'] == v['VendorID']]
    return {'ActivitiesDS': Dataset(['ActivityID', 'ActivityTypeID', 'Description', 'VendorID', 'AccountID',
                                     'CreationDate'], rows)}


@message('HASPRnD', 'HASPRnDInsertActivity')
def insert_activity(request, session):
    """Logs an activity of a known type by the session's user; its description is the type's."""
    v = vendor(request)
    kind = next((t for t in data['static']['ActivityTypes'] if t['ActivityTypeID'] == integer(request, 'ActivityTypeID')),
                None)
    if kind is None:
        fail('FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
    data.setdefault('activities', []).append({
        'ActivityID': next_id('activity'), 'ActivityTypeID': kind['ActivityTypeID'], 'Description': kind['Description'],
        'VendorID': v['VendorID'], 'AccountID': session['user']['AccountID'], 'CreationDate': now()})


@message('HASPRnD', 'HASPRnDGenerateRUSUpdate')
def rus_update(request, session):
    v = vendor(request)
    payload = 'RUS=1\nBatchCode=%s\nVendorCode=%s' % (v['BatchCode'], v['VendorCode'])
    return {'V2C': '<?xml version="1.0" encoding="UTF-8"?><hasp_info><haspscope><vendor id="%s"/></haspscope>'
                   '<v2c>%s</v2c></hasp_info>' % (v['VendorIdentifier'], base64.b64encode(payload.encode()).decode())}
