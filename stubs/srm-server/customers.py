"""stubs/srm-server/customers.py - the stand-in's customer messages: list, data, insert, update,
obsolete and restore, and removing a customer from an order (HASPOrder). Customer statuses follow
FactoryDB's CustomerStatusType: 1 normal, 2 obsolete."""
from srm import Dataset, data, fail, integer, message, next_id
from products import vendor
from orders import editable, now

NORMAL, OBSOLETE = 1, 2
CUSTOMER_COLS = ['CustomerID', 'Name', 'StatusID', 'Description', 'Phone', 'Fax', 'Email', 'ExternalData', 'Address',
                 'ZipCode', 'Contact', 'CreationDate', 'VendorID']
TEXT = ['Name', 'Description', 'Phone', 'Fax', 'Email', 'ExternalData', 'Address', 'ZipCode', 'Contact']


def customer(customer_id):
    found = next((c for c in data['customers'] if c['CustomerID'] == customer_id), None)
    if found is None:
        fail('FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
    return found


def customer_data(c):
    return {'StatusID': c['StatusID'], 'CustomerDS': Dataset(CUSTOMER_COLS, [c]),
            'CustomerDataDS': Dataset(['ItemID', 'ItemName', 'ItemValue'], c['Items'])}


def set_fields(c, request):
    for key in TEXT:
        c[key] = request.get(key) or ''


@message('HASPOrder', 'HASPOrderGetCustomersList')
def customers_list(request, session):
    """SearchString, when sent, must occur in one of the SearchFields (comma-separated)."""
    v = vendor(request)
    search, fields = request.get('SearchString'), (request.get('SearchFields') or '').split(',')
    rows = [c for c in data['customers'] if c['VendorID'] == v['VendorID']
            and (not search or any(search in (c.get(f.strip()) or '') for f in fields))]
    return {'CustomersDS': Dataset(CUSTOMER_COLS, rows)} if rows else {}


@message('HASPOrder', 'HASPOrderGetCustomerData')
def get_customer_data(request, session):
    return customer_data(customer(integer(request, 'CustomerID')))


@message('HASPOrder', 'HASPOrderInsertCustomer')
def insert_customer(request, session):
    c = {'CustomerID': next_id('customer'), 'VendorID': vendor(request)['VendorID'], 'StatusID': NORMAL,
         'CreationDate': now(), 'Items': []}
    set_fields(c, request)
    data['customers'].append(c)
    return customer_data(c)


@message('HASPOrder', 'HASPOrderUpdateCustomer')
def update_customer(request, session):
    """A VendorID that is not positive keeps the customer's vendor."""
    c = customer(integer(request, 'CustomerID'))
    if integer(request, 'VendorID', 0) > 0:
        c['VendorID'] = vendor(request)['VendorID']
    set_fields(c, request)
    return customer_data(c)


@message('HASPOrder', 'HASPOrderObsoleteOrderCustomer')
def obsolete_customer(request, session):
    customer(integer(request, 'CustomerID'))['StatusID'] = OBSOLETE


@message('HASPOrder', 'HASPOrderUnobsoleteOrderCustomer')
def restore_customer(request, session):
    customer(integer(request, 'CustomerID'))['StatusID'] = NORMAL


@message('HASPOrder', 'HASPOrderRemoveCustomerFromOrder')
def remove_customer(request, session):
    editable(integer(request, 'OrderID'))['CustomerID'] = None
