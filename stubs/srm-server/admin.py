"""stubs/srm-server/admin.py - the stand-in's login-time messages: version, current user, users,
vendors and the static domain lists (HASPLogin, HASPAdmin)."""
from srm import Dataset, data, fail, integer, message

ADMIN_ROLE = 1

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


@message('HASPAdmin', 'HASPAdminGetUserData')
def user_data(request, session):
    require_admin(session)
    user = next((u for u in data['users'] if u['AccountID'] == integer(request, 'AccountID')), None)
    if user is None:
        fail('FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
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
    named = ['Name', 'Description', 'DisplayName']
    lists = data['static']
    return {
        'IsUpgraded': 0,
        'RolesDS': Dataset(['RoleID'] + named, data['roles']),
        'StatusTypesDS': Dataset(['StatusTypeID'] + named, lists['StatusTypes']),
        'LockTypesDS': Dataset(['LockType'] + named, lists['LockTypes']),
        'FeatureVersionDS': Dataset(['FeatureVersionID'] + named, lists['FeatureVersions']),
        'OrderStatusesDS': Dataset(['StatusID'] + named, lists['OrderStatuses']),
        'OrderTypesDS': Dataset(['OrderType'] + named, lists['OrderTypes']),
        'MemoryTypesDS': Dataset(['PMemoryTypeID', 'Description', 'DisplayName'], lists['MemoryTypes']),
        'ActivityTypesDS': Dataset(['ActivityTypeID'] + named, lists['ActivityTypes']),
        'KeyTypesDS': Dataset(['KeyTypeID', 'Hardware', 'KeyHardwareTypeID', 'MaxDirEntries', 'HasNet', 'NetCount'],
                              lists['KeyTypes']),
        'FormatTypesDS': Dataset(['FormatTypeID'] + named, lists['FormatTypes']),
        'DeviceTypesDS': Dataset(['DeviceTypeID', 'Name', 'DisplayName'], lists['DeviceTypes']),
    }
