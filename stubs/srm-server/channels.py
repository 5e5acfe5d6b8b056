"""stubs/srm-server/channels.py - the stand-in's distribution channels: the switch that enables them,
and a vendor's channels with the products they carry (HASPAdmin). A channel's status follows
FactoryDB's StatusType: 1 ready, 2 used (it has products or users), 3 obsolete. While the switch is
off, no channel can be added or changed."""
from srm import Dataset, data, fail, find, integer, message, next_id
from admin import require_admin
from orders import apply_rows, now
from products import product, vendor

CHANNEL_COLS = ['ChannelID', 'ChannelName', 'Description', 'CreationDate', 'VendorID', 'StatusID', 'AutoProduct',
                'NumberOfProducts', 'NumberOfUsers']
READY, USED, OBSOLETE = 1, 2, 3


def channel(channel_id):
    return find(data['channels'], 'ChannelID', channel_id, 'FDB_SERVER_DC_NOT_DEFINED')


def channel_row(c):
    users = len([u for u in data['users'] if u.get('ChannelID') == c['ChannelID']])
    status = OBSOLETE if c['Obsolete'] else USED if c['Products'] or users else READY
    return dict(c, StatusID=status, NumberOfProducts=len(c['Products']), NumberOfUsers=users)


def change(c, request, session):
    """Sets the channel's name, description, automatic products and products (ProductsDS rows: Add or
    Delete; on insert, rows without an Action are added)."""
    require_admin(session)
    if not data['dcability']:
        fail('FDB_SERVER_DC_DISABLED')
    if any(o['ChannelName'] == request.get('ChannelName') and o['VendorID'] == c['VendorID'] and o is not c
           for o in data['channels']):
        fail('FDB_SERVER_DC_NAME_ALREADY_DEFINED')
    rows = request.get('ProductsDS') or []
    if any(r.get('Action') != 'Delete' and product(integer(r, 'ProductID'))['VendorID'] != c['VendorID'] for r in rows):
        fail('FDB_SERVER_CANNOT_ADD_PRODUCT_TO_DC')
    c.update(ChannelName=request.get('ChannelName') or '', Description=request.get('Description') or '',
             AutoProduct=integer(request, 'AutoProduct', 0))
    apply_rows([dict(r, Action=r.get('Action', 'Add')) for r in rows], c['Products'],
               lambda i, r: i == integer(r, 'ProductID'), lambda r: integer(r, 'ProductID'))
    row = channel_row(c)
    return {k: row[k] for k in ('ChannelID', 'StatusID', 'CreationDate')}


@message('HASPAdmin', 'HASPAdminGetDCAbility')
def get_dc_ability(request, session):
    return {'Switch': data['dcability']}


@message('HASPAdmin', 'HASPAdminSetDCAbility')
def set_dc_ability(request, session):
    require_admin(session)
    data['dcability'] = int(request.get('Switch') == '1')


@message('HASPAdmin', 'HASPAdminInsertDistributionChannel')
def insert_channel(request, session):
    c = {'ChannelID': 0, 'VendorID': vendor(request)['VendorID'], 'CreationDate': now(), 'Obsolete': 0, 'Products': []}
    response = change(c, request, session)
    c['ChannelID'] = response['ChannelID'] = next_id('channel')
    data['channels'].append(c)
    return response


@message('HASPAdmin', 'HASPAdminUpdateDistributionChannel')
def update_channel(request, session):
    c = channel(integer(request, 'ChannelID'))
    if c['Obsolete']:
        fail('FDB_SERVER_DC_OBSOLETE')
    return change(c, request, session)


@message('HASPAdmin', 'HASPAdminGetDistributionChannelsList')
def channels_list(request, session):
    """Status is a comma-separated list of status IDs; VendorsDS keeps the channels of those vendors."""
    statuses = {int(s) for s in request['Status'].split(',')} if request.get('Status') else None
    vendors = {integer(r, 'VendorID') for r in request['VendorsDS']} if request.get('VendorsDS') else None
    rows = [channel_row(c) for c in data['channels'] if vendors is None or c['VendorID'] in vendors]
    return {'ChannelsDS': Dataset(CHANNEL_COLS, [r for r in rows if statuses is None or r['StatusID'] in statuses])}


@message('HASPAdmin', 'HASPAdminGetDistributionChannelData')
def channel_data(request, session):
    c = channel(integer(request, 'ChannelID'))
    response = {'ChannelDataDS': Dataset(CHANNEL_COLS, [channel_row(c)])}
    if request.get('ReturnSubData') == '1':
        response['ProductsDS'] = Dataset(['ProductID', 'ProductName'],
                                         [(p, product(p)['Name']) for p in c['Products']])
    return response


@message('HASPAdmin', 'HASPAdminObsoleteDistributionChannel')
def obsolete_channel(request, session):
    require_admin(session)
    channel(integer(request, 'ChannelID'))['Obsolete'] = 1


@message('HASPAdmin', 'HASPAdminUnobsoleteDistributionChannel')
def unobsolete_channel(request, session):
    require_admin(session)
    channel(integer(request, 'ChannelID'))['Obsolete'] = 0
