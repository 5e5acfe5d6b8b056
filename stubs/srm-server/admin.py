"""stubs/srm-server/admin.py - the stand-in's login-time and user-administration messages: version,
session, current user, users (list, data, insert, update, delete, passwords), vendors and the static
domain lists with the report definitions of reports.py (HASPLogin, HASPAdmin, HASPSupport, HASPOrder)."""
from srm import Dataset, data, fail, find, integer, message, next_id

ADMIN_ROLE = 1
FORMAT_TYPE_COLS = ['FormatTypeID', 'Name', 'Description', 'DisplayName']
KEY_TYPE_COLS = ['KeyTypeID', 'Hardware', 'KeyHardwareTypeID', 'MaxDirEntries', 'HasNet', 'NetCount']
DEVICE_TYPE_COLS = ['DeviceTypeID', 'Name', 'DisplayName']

VENDOR_COLS = ['VendorID', 'Name', 'Description', 'BatchCode', 'VendorCode', 'VendorIdentifier', 'MaxReactivation',
               'FPThreshold']


def roles_of(user):
    return [dict(r, RoleName=r['Name'], RoleDescription=r['Description'])
            for r in data['roles'] if r['RoleID'] in user['Roles']]


def vendors_of(user):
    return [v for v in data['vendors'] if v['VendorID'] in user['Vendors']]


def require_admin(session):
    if ADMIN_ROLE not in session['user']['Roles']:
        fail('FDB_SERVER_INSUFFICIENT_PRIVILEGES')


@message('HASPLogin', 'Version')
def version(request, session):
    return dict(data['version'])


@message('HASPAdmin', 'HASPAdminGetCurrentUserData')
def current_user(request, session):
    user = session['user']
    response = {k: user.get(k, '') for k in ('AccountID', 'UserName', 'FullName', 'Description')}
    response['Locked'] = int(bool(user.get('Locked')))
    if request.get('ReturnSubData') == '1':
        response['RolesDS'] = Dataset(['RoleID', 'RoleName', 'RoleDescription'], roles_of(user))
        response['VendorsDS'] = Dataset(VENDOR_COLS, vendors_of(user))
    return response


@message('HASPAdmin', 'HASPAdminGetUsersList')
def users_list(request, session):
    require_admin(session)
    vendor = integer(request, 'VendorID')
    users = [u for u in data['users']
             if not (request.get('HideLocked') == '1' and u.get('Locked')) and (vendor is None or vendor in u['Vendors'])]
    rows = [dict(u, Locked=int(bool(u.get('Locked')))) for u in users]
    return {'UsersDS': Dataset(['AccountID', 'UserName', 'FullName', 'Description', 'Email', 'Locked'], rows)}


def account(request):
    return find(data['users'], 'AccountID', integer(request, 'AccountID'))


@message('HASPAdmin', 'HASPAdminGetUserData')
def user_data(request, session):
    require_admin(session)
    return user_answer(account(request), request)


def user_answer(user, request):
    response = {'AccountID': user['AccountID'], 'HasChannel': int('ChannelID' in user)}
    if 'ChannelID' in user:
        response['ChannelID'] = user['ChannelID']
    if request.get('ReturnSubData') == '1':
        response['VendorsDS'] = Dataset(['VendorID'], vendors_of(user))
        response['RolesDS'] = Dataset(['RoleID', 'RoleName', 'RoleDescription'], roles_of(user))
    return response


@message('HASPAdmin', 'HASPAdminGetVendorsList')
def vendors_list(request, session):
    require_admin(session)
    return {'VendorsDS': Dataset(VENDOR_COLS, data['vendors'])}


@message('HASPAdmin', 'HASPAdminGetStaticData')
def static_data(request, session):
    from reports import metadata  # here: reports.py imports channels.py, which imports this module
    named = ['Name', 'Description', 'DisplayName']
    lists = data['static']
    return {
        'IsUpgraded': 0,
        **metadata(),
        'RolesDS': Dataset(['RoleID'] + named, data['roles']),
        'StatusTypesDS': Dataset(['StatusTypeID'] + named, lists['StatusTypes']),
        'LockTypesDS': Dataset(['LockType'] + named, lists['LockTypes']),
        'FeatureVersionDS': Dataset(['FeatureVersionID'] + named, lists['FeatureVersions']),
        'OrderStatusesDS': Dataset(['StatusID'] + named, lists['OrderStatuses']),
        'OrderTypesDS': Dataset(['OrderType'] + named, lists['OrderTypes']),
        'MemoryTypesDS': Dataset(['PMemoryTypeID', 'Description', 'DisplayName'], lists['MemoryTypes']),
        'ActivityTypesDS': Dataset(['ActivityTypeID'] + named, lists['ActivityTypes']),
        'KeyTypesDS': Dataset(KEY_TYPE_COLS, lists['KeyTypes']),
        'FormatTypesDS': Dataset(FORMAT_TYPE_COLS, lists['FormatTypes']),
        'DeviceTypesDS': Dataset(DEVICE_TYPE_COLS, lists['DeviceTypes']),
    }


@message('HASPSupport', 'HASPSupportGetKeyTypes')
def key_types(request, session):
    return {'GetKeyTypesDS': Dataset(KEY_TYPE_COLS, data['static']['KeyTypes'])}


@message('HASPSupport', 'HASPSupportGetDeviceTypes')
def device_types(request, session):
    return {'GetDeviceTypesDS': Dataset(DEVICE_TYPE_COLS, data['static']['DeviceTypes'])}


@message('HASPOrder', 'HASPOrderGetFormatTypes')
def format_types(request, session):
    return {'FormatTypesDS': Dataset(FORMAT_TYPE_COLS, data['static']['FormatTypes'])}


@message('HASPAdmin', 'HASPAdminValidateSession')
def validate_session(request, session):
    """The core has found the caller's session; an unknown one never reaches here."""


def save_user(user, request):
    """Sets the sent fields; RolesDS and VendorsDS rows add or delete one role or vendor each."""
    if any(u['UserName'] == request.get('UserName') and u is not user for u in data['users']):
        fail('FDB_SERVER_PARAMETER_IS_NOT_UNIQUE')
    for key in ('UserName', 'Password', 'FullName', 'Description', 'Email'):
        if key in request:
            user[key] = request[key] or ''
    user['Locked'] = request.get('Locked') == '1'
    user.pop('ChannelID', None)
    if request.get('HasChannel') == '1':
        user['ChannelID'] = integer(request, 'ChannelID')
    for ds, key, col in (('RolesDS', 'Roles', 'RoleID'), ('VendorsDS', 'Vendors', 'VendorID')):
        for row in request.get(ds) or []:
            ident = int(row[col])
            if ident in user[key]:
                user[key].remove(ident)
            if row['Action'] == 'Add':
                user[key].append(ident)
    return user_answer(user, request)


@message('HASPAdmin', 'HASPAdminInsertUser')
def insert_user(request, session):
    require_admin(session)
    user = {'AccountID': next_id('user'), 'UserName': request['UserName'], 'Password': request['Password'],
            'Roles': [], 'Vendors': []}
    response = save_user(user, request)
    data['users'].append(user)
    return response


@message('HASPAdmin', 'HASPAdminUpdateUser')
def update_user(request, session):
    require_admin(session)
    return save_user(account(request), request)


@message('HASPAdmin', 'HASPAdminDeleteUser')
def delete_user(request, session):
    require_admin(session)
    data['users'].remove(account(request))


@message('HASPAdmin', 'HASPAdminChangePassword')
def change_password(request, session):
    user = account(request)
    if user['Password'] != request.get('OldPassword'):
        fail('FDB_SERVER_WRONG_USERNAME_OR_PASSWORD')
    user['Password'] = request['NewPassword']


@message('HASPAdmin', 'HASPAdminResetPassword')
def reset_password(request, session):
    require_admin(session)
    account(request)['Password'] = request['NewPassword']
