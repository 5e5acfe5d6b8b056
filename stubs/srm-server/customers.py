"""stubs/srm-server/customers.py - the stand-in's customer messages: list, search, data, insert,
update (with the customer's named items), obsolete and restore, delete, the keys of a customer's
orders, and removing a customer from an order (HASPOrder). Customer statuses follow FactoryDB's
CustomerStatusType: 1 normal, 2 obsolete."""
from srm import Dataset, data, fail, find, integer, message, next_id
from products import vendor
from orders import KEY_COLS, apply_rows, editable, key_rows, now, page, statuses

NORMAL, OBSOLETE = 1, 2
CUSTOMER_COLS = ['CustomerID', 'Name', 'StatusID', 'Description', 'Phone', 'Fax', 'Email', 'ExternalData', 'Address',
                 'ZipCode', 'Contact', 'CreationDate', 'VendorID']
TEXT = ['Name', 'Description', 'Phone', 'Fax', 'Email', 'ExternalData', 'Address', 'ZipCode', 'Contact']
SEARCH = TEXT + ['CreationDate']


def customer(customer_id):
    return find(data['customers'], 'CustomerID', customer_id)


def customer_data(c):
    return {'StatusID': c['StatusID'], 'CustomerDS': Dataset(CUSTOMER_COLS, [c]),
            'CustomerDataDS': Dataset(['ItemID', 'ItemName', 'ItemValue'], c['Items'])}


def set_fields(c, request):
    """The text fields, and the items of CustomerDataDS: Delete drops the item of that ItemName, Add
    and Update put it with its ItemValue."""
    for key in TEXT:
        c[key] = request.get(key) or ''
    apply_rows(request.get('CustomerDataDS'), c['Items'], lambda i, r: i['ItemName'] == r.get('ItemName'),
               lambda r: {'ItemID': next_id('item'), 'ItemName': r.get('ItemName'), 'ItemValue': r.get('ItemValue')})


@message('HASPOrder', 'HASPOrderGetCustomersList')
def customers_list(request, session):
    """Status: comma-separated status IDs, none for all; the paging keys pick a page (orders.page)."""
    v = vendor(request)
    wanted = statuses(request)
    rows, paging = page(request, [c for c in data['customers'] if c['VendorID'] == v['VendorID']
                                  and (not wanted or c['StatusID'] in wanted)], 'CustomerID')
    return dict(paging, CustomersDS=Dataset(CUSTOMER_COLS, rows)) if paging['RowsNumber'] else {}


@message('HASPOrder', 'HASPOrderFindCustomer')
def find_customer(request, session):
    """Each field sent must occur in the customer's, case aside."""
    v = vendor(request)
    given = {f: request[f].lower() for f in SEARCH if request.get(f)}
    rows = [c for c in data['customers'] if c['VendorID'] == v['VendorID']
            and all(text in (c[f] or '').lower() for f, text in given.items())]
    return {'CustomersDS': Dataset(CUSTOMER_COLS, rows)}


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


@message('HASPOrder', 'HASPOrderDeleteCustomer')
def delete_customer(request, session):
    c = customer(integer(request, 'CustomerID'))
    if any(o.get('CustomerID') == c['CustomerID'] for o in data['orders']):
        fail('FDB_SERVER_CUSTOMER_ALLREADY_HAVE_ORDERS')
    data['customers'].remove(c)


@message('HASPOrder', 'HASPOrderGetCustomerKeysList')
def customer_keys(request, session):
    """The keys of the customer's orders."""
    c = customer(integer(request, 'CustomerID'))
    return {'KeysDS': Dataset(KEY_COLS, [r for o in data['orders'] if o.get('CustomerID') == c['CustomerID']
                                         for r in key_rows(o)])}


@message('HASPOrder', 'HASPOrderRemoveCustomerFromOrder')
def remove_customer(request, session):
    editable(integer(request, 'OrderID'))['CustomerID'] = None
