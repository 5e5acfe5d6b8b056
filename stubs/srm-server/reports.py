"""stubs/srm-server/reports.py - the stand-in's reports (HASPAdmin): the reports on offer with their
parameters, inputs and table and chart columns (sent with the static data), running a report,
exporting it as CSV, and scheduled reports (insert, update, list, data, delete, and run now: mailed
through the SMTP setup of mail.py).

seed.json's "reports" defines them: each parameter's ID and the name it is sent and answered under,
and per report type its inputs and columns by parameter ID. A report's rows are computed from the
orders, keys, customers, products, product keys, channels and master keys for its inputs: StartDate
and EndDate (dates YYYY-MM-DD, both included), VendorID, KeyIdentifier, CustomerID, ChannelID. An
order is in a channel that carries one of its products. A chart groups the rows by its
first column and adds up (or counts) the others; UsableKeyTypesDS and ActivitiesDS spread into one
column per key type or activity."""
import base64
import csv
import io
from collections import Counter
from datetime import date

from srm import Dataset, data, fail, find, integer, message, next_id
from channels import channel
from mail import send
from orders import customer_name, now, order, terms
from production import order_features
from productkeys import product_keys
from products import product, row

CSV = 4
TOTALS = {17, 20, 32, 39, 42, 50, 51, 53, 54, 55}
SPREAD = {44: ('UsableKeyTypes', 'Hardware', 'NumberBurned'), 47: ('Activities', 'ActivityName', 'NumberOfActivities')}
SCHEDULED_COLS = ['ScheduledReportID', 'ReportID', 'Scheduling', 'Type', 'Active', 'LastRun', 'Timezone']


def name(parameter):
    return data['reports']['Parameters'][str(parameter)]


def definition(type_id):
    return find(data['reports']['Types'], 'ReportTypeID', type_id)


def metadata():
    """The report datasets of HASPAdminGetStaticData."""
    reports, cols = data['reports'], ['ReportTypeID', 'ReportParameterID']

    def parameters(kind, position):
        return Dataset(cols + [position], [[t['ReportTypeID'], p, i + 1] for t in reports['Types']
                                        for i, p in enumerate(t.get(kind, []))])
    return {'UsableKeyTypesDS': Dataset(reports['UsableKeyTypes'], []),
            'ActivitiesDS': Dataset(reports['Activities'], []),
            'ReportParameterTypesDS': Dataset(['ReportParameterID', 'ReportParameterName'],
                                              reports['Parameters'].items()),
            'ReportTypesDS': Dataset(['ReportTypeID', 'Name', 'CategoryTypeID'], reports['Types']),
            'ReportParameterInputTypesDS': parameters('Inputs', 'ReportInParameterOrder'),
            'ReportParameterOutputTableTypesDS': parameters('Table', 'ReportOutParameterOrder'),
            'ReportParameterOutputPieTypesDS': parameters('Pie', 'ReportOutParameterOrder'),
            'ReportParameterOutputGraphTypesDS': parameters('Graph', 'ReportOutParameterOrder')}


# ---------------------------------------------------------------- the rows of each report

def day(stamp):
    return (stamp or '')[:10]


def within(request):
    """Whether a date is in the report's dates; an end before the start is refused."""
    start, end = day(request.get('StartDate')), day(request.get('EndDate'))
    if start and end and end < start:
        fail('FDB_SERVER_WRONG_INPUT_PARAMETER')
    return lambda stamp: bool(stamp) and start <= day(stamp) and (not end or day(stamp) <= end)


def of_vendor(request):
    vendor = integer(request, 'VendorID')
    return lambda item: vendor is None or item['VendorID'] == vendor


def hardware(key):
    return next(t['Hardware'] for t in data['static']['KeyTypes'] if t['KeyTypeID'] == key['KeyType'])


def burns(request):
    """(key, order, date) of each production on a key of the vendor in the dates."""
    mine, dated = of_vendor(request), within(request)
    return [(k, order(h['OrderID']), day(h['Date'])) for k in data['keys'].values() if mine(k)
            for h in k['History'] if dated(h['Date'])]


def distribution(values, label, number):
    return [{label: value, number: count} for value, count in sorted(Counter(values).items())]


def per_date(pairs, when, label, number, percent):
    """Counts of (date, label) pairs, each with its share of its date's count."""
    of_date = Counter(d for d, _ in pairs)
    return [{when: d, label: value, number: count, percent: round(100 * count / of_date[d])}
            for (d, value), count in sorted(Counter(pairs).items())]


def activations(request):
    mine, dated = of_vendor(request), within(request)
    return [{'ProductKey': pk['ProductKey'], 'KeyIdentifier': ident, 'ActivationDate': day(h['Date']),
             'OrderID': o['OrderID'], 'CustomerName': customer_name(o)}
            for pk in product_keys().values() for o in [order(pk['OrderID'])] if mine(o) for ident in pk['Keys']
            for h in data['keys'][ident]['History'] if h['OrderID'] == o['OrderID'] and dated(h['Date'])]


def expiring(expired):
    """Features of the vendor's keys whose license has an expiration date: past, or from today on in
    the dates."""
    def rows(request):
        mine, dated, today = of_vendor(request), within(request), date.today()
        found = []
        for k in filter(mine, data['keys'].values()):
            for f in k['Features']:
                expiry = dict(terms(f['LicenseData'])).get('Date')
                if expiry and (expiry < str(today) if expired else expiry >= str(today) and dated(expiry)):
                    days = (date.fromisoformat(expiry) - today).days
                    found.append({'KeyIdentifier': k['KeyIdentifier'], 'FeatureID': f['FeatureIdentifier'],
                                  'FeatureName': f['Name'], 'ExpirationDate': expiry, 'DaysSinceExpiration': -days,
                                  'DaysUntilExpiration': days})
        return found
    return rows


def key_types_burnt(request):
    return per_date([(d, hardware(k)) for k, o, d in burns(request)], 'CreationDate', 'Hardware', 'NumberBurned',
                    'PercentOfBurntKeyTypesByDate')


def keys_burnt(request):
    return [{'KeyIdentifier': k['KeyIdentifier'], 'Hardware': hardware(k), 'CreationDate': d, 'OrderID': o['OrderID'],
             'CustomerName': customer_name(o)} for k, o, d in burns(request)]


def keys_per_customer(request):
    mine = of_vendor(request)
    pairs = {(customer_name(o), k) for o in data['orders'] if mine(o) and o.get('CustomerID') for k in o['Keys']}
    return distribution([c for c, k in pairs], 'CustomerName', 'NumberOfKeys')


def orders_per_product(request):
    mine, dated = of_vendor(request), within(request)
    pairs = [(day(o['CreationDate']), product(p['ProductID'])['Name']) for o in data['orders']
             if mine(o) and dated(o['CreationDate']) for p in o['Products']]
    return [{'CreationDate': d, 'ProductName': p, 'NumberOfOrders': n} for (d, p), n in sorted(Counter(pairs).items())]


def license_types(request):
    return distribution([dict(terms(f['LicenseData'])).get('Type') for k, o, d in burns(request)
                         for f in order_features(o)], 'LicenseType', 'NumberOfLicenses')


def display(kind, key, value):
    return next(t['DisplayName'] for t in data['static'][kind] if t[key] == value)


def order_types(request):
    return distribution([display('OrderTypes', 'OrderType', o['OrderType']) for o in data['orders']
                         if o.get('CustomerID') == integer(request, 'CustomerID')], 'OrderType', 'NumberOfOrders')


def product_type(p):
    return data['reports']['ProductTypes'][str(p['ProductType'])]


def product_types(request):
    return distribution([product_type(p) for p in filter(of_vendor(request), data['products'])], 'ProductType',
                        'NumberOfProducts')


def orders_of_key(request):
    key = data['keys'].get((request.get('KeyIdentifier') or '').strip())
    return [{'OrderID': o['OrderID'], 'OrderRef': o['OrderExternalData'],
             'OrderType': display('OrderTypes', 'OrderType', o['OrderType']),
             'OrderStatus': display('OrderStatuses', 'StatusID', o['StatusID']), 'CustomerName': customer_name(o),
             'CreationDate': day(h['Date'])} for h in (key['History'] if key else []) for o in [order(h['OrderID'])]]


def master_licenses(request):
    """The licensing data of the vendor's master keys: days left, or perpetual."""
    def period(days, unlimited):
        return unlimited or '%s days' % days
    return [{'HASPID': m['HaspID'], 'ActivationsLeft': m['ActivationsLeft'],
             'TimePeriod': period(m['DaysLeft'], m['DaysUnlimited']), 'NumberOfSeats': m['SeatsLimit'],
             'SeatsLeft': m['SeatsLeft'], 'Reports': period(m['ReportDays'], m['ReportPerpeutal']),
             'ProvisionalLicense': period(m['ProvisionalDays'], m['ProvisionalPerpeutal'])}
            for m in filter(of_vendor(request), data['masters'])]


def activities(request):
    """Orders saved (created), finalized and produced (last) on each date."""
    mine, dated = of_vendor(request), within(request)
    pairs = [(day(o.get(field)), activity) for o in filter(mine, data['orders'])
             for field, activity in zip(('CreationDate', 'FinalizeDate', 'ProductionDate'),
                                        data['reports']['Activities']) if dated(o.get(field))]
    return per_date(pairs, 'ActivityDate', 'ActivityName', 'NumberOfActivities', 'PercentOfActivityTypesByDate')


def seats(request):
    """A product key's seats are the activations it allows."""
    mine = of_vendor(request)
    return [{'ProductKey': pk['ProductKey'], 'OrderID': o['OrderID'], 'CustomerName': customer_name(o),
             'NumberOfSeats': pk['MaxActivations'], 'SeatsConsumed': pk['Activations'],
             'SeatsLeft': pk['MaxActivations'] - pk['Activations'],
             'PercentOfSeatConsumption':
                 round(100 * pk['Activations'] / pk['MaxActivations']) if pk['MaxActivations'] else 0}
            for pk in product_keys().values() for o in [order(pk['OrderID'])] if mine(o)]


def channel_orders(request):
    c, dated = channel(integer(request, 'ChannelID')), within(request)
    rows = []
    for o in data['orders']:
        carried = [product(p['ProductID'])['Name'] for p in o['Products'] if p['ProductID'] in c['Products']]
        if carried and dated(o['CreationDate']):
            rows.append({'OrderID': o['OrderID'], 'OrderRef': o['OrderExternalData'],
                         'CustomerName': customer_name(o), 'CreationDate': day(o['CreationDate']),
                         'ProductName': ', '.join(carried)})
    return rows


def channel_products(request):
    return [{'ProductName': p['Name'], 'ProductDescription': p['Description'], 'ProductType': product_type(p),
             'ProductStatus': display('StatusTypes', 'StatusTypeID', p['StatusID']),
             'ChannelsNames': row(p)['ChannelNames']}
            for p in map(product, channel(integer(request, 'ChannelID'))['Products'])]


def products_per_channel(request):
    return [{'ChannelName': c['ChannelName'], 'NumberOfProducts': len(c['Products'])}
            for c in filter(of_vendor(request), data['channels'])]


REPORTS = {1: ('ActivationInfoByDate', activations), 2: ('KeysWithExpiredLicenses', expiring(True)),
           3: ('KeysWithLicenseAboutToExpire', expiring(False)), 4: ('AmountOfKeyTypesBurntByDate', key_types_burnt),
           5: ('KeysBurntByDate', keys_burnt), 6: ('KeyDistribPerCustomer', keys_per_customer),
           7: ('OrdersPerProductByDate', orders_per_product), 8: ('LicenseTypeDistribByDate', license_types),
           9: ('OrderTypeDistribCustomer', order_types), 10: ('ProductTypeDistrib', product_types),
           11: ('OrdersInfoHaspID', orders_of_key), 12: ('LicenseInformationPerMasterKey', master_licenses),
           13: ('OrdersActivitiesPerDate', activities), 14: ('SeatsDistributionPerKey', seats),
           15: ('OrdersByChannel', channel_orders), 16: ('AssignedProductsPerChannel', channel_products),
           17: ('ProductDistribPerChannel', products_per_channel)}


# ---------------------------------------------------------------- running and exporting

def chart(rows, columns):
    x = name(columns[0])
    if columns[1] in SPREAD:
        names, label, number = SPREAD[columns[1]]
        ys = data['reports'][names]
        value = lambda row, y: row[number] if row[label] == y else 0
    else:
        ys = [name(p) for p in columns[1:]]
        value = lambda row, y: row.get(y, 1)
    groups = {}
    for row in rows:
        group = groups.setdefault(row[x], dict({y: 0 for y in ys}, **{x: row[x]}))
        for y in ys:
            group[y] += value(row, y)
    return Dataset([x] + ys, groups.values())


def table(type_id, request):
    """The report's definition, table columns and rows, sorted by OrderBy."""
    report, rows = definition(type_id), REPORTS[type_id][1](request)
    if request.get('OrderBy'):
        rows.sort(key=lambda row: (row.get(request['OrderBy']) is None, row.get(request['OrderBy'])),
                  reverse=request.get('IsDesc') == '1')
    return report, [name(p) for p in report['Table']], rows


def export(type_id, request):
    """The report's table as a file of the FileFormat: CSV."""
    report, columns, rows = table(type_id, request)
    if integer(request, 'FileFormat') != CSV:
        fail('FDB_SERVER_REPORT_NOT_SUPPORTED_FORMAT')
    text = io.StringIO()
    writer = csv.writer(text, lineterminator='\r\n')
    writer.writerow(columns)
    writer.writerows([row.get(c) for c in columns] for row in rows)
    return text.getvalue()


def run(type_id, request):
    """The report's table (a page of it with PageSize), its totals and its chart, or with FileFormat
    its export."""
    if 'FileFormat' in request:
        return {'File': base64.b64encode(export(type_id, request).encode()).decode()}
    report, columns, rows = table(type_id, request)
    start, size = integer(request, 'StartRow', 1), integer(request, 'PageSize')
    response = {'TotalRows': len(rows),
                'ReportOutputDS': Dataset(columns, rows[start - 1:start - 1 + size] if size else rows),
                'Summery': {str(p): sum(row[name(p)] for row in rows) for p in report['Table'] if p in TOTALS}}
    for kind in ('Pie', 'Graph'):
        if kind in report:
            response['ReportOutputChartDS'] = chart(rows, report[kind])
    return response


for report_type, (report_name, _) in REPORTS.items():
    message('HASPAdmin', 'HASPAdminGet' + report_name)(lambda request, session, t=report_type: run(t, request))


@message('HASPAdmin', 'HASPAdminGetReportsList')
def reports_list(request, session):
    return {'ReportTypesDS': Dataset(['ReportTypeID', 'CategoryTypeID'], data['reports']['Types'])}


# ---------------------------------------------------------------- scheduled reports

def scheduled_reports():
    return data.setdefault('scheduled', [])


def scheduled(scheduled_id):
    return find(scheduled_reports(), 'ScheduledReportID', scheduled_id)


def save_scheduled(s, request):
    """Sets the sent fields; a scheduled report belongs to its VendorID, else to the user's first vendor."""
    definition(integer(request, 'ReportID', s.get('ReportID')))
    for key in ('ReportID', 'Type', 'Timezone', 'Active'):
        if key in request:
            s[key] = integer(request, key)
    if 'Scheduling' in request:
        s['Scheduling'] = request['Scheduling'] or ''
    if 'ReportParamsDS' in request:
        ids = {n: int(i) for i, n in data['reports']['Parameters'].items()}
        s['Params'] = {ids[r['Name']]: r['Value'] for r in request['ReportParamsDS']}
        s['VendorID'] = integer(s['Params'], ids['VendorID'], s['VendorID'])
    if 'RecipientsDS' in request or 'EmptyRecipientsDS' in request:
        s['Recipients'] = [integer(r, 'AccountID') for r in request.get('RecipientsDS') or []]
    if 'OutsideRecipientsDS' in request or 'EmptyOutsideRecipientsDS' in request:
        s['Outside'] = [{'Name': r['Name'], 'Email': r['Email']} for r in request.get('OutsideRecipientsDS') or []]
    return {'ScheduledReportID': s['ScheduledReportID'], 'Active': s['Active']}


@message('HASPAdmin', 'HASPAdminInsertScheduledReport')
def insert_scheduled(request, session):
    s = {'ScheduledReportID': next_id('scheduled report'), 'LastRun': '', 'Params': {}, 'Recipients': [], 'Outside': [],
         'VendorID': next(iter(session['user']['Vendors']), None)}
    response = save_scheduled(s, request)
    scheduled_reports().append(s)
    return response


@message('HASPAdmin', 'HASPAdminUpdateScheduledReport')
def update_scheduled(request, session):
    return save_scheduled(scheduled(integer(request, 'ScheduledReportID')), request)


@message('HASPAdmin', 'HASPAdminGetScheduledReportsList')
def scheduled_list(request, session):
    return {'ScheduledDS': Dataset(SCHEDULED_COLS, [s for s in scheduled_reports()
                                                    if s['VendorID'] == integer(request, 'VendorID')])}


@message('HASPAdmin', 'HASPAdminGetScheduledData')
def scheduled_data(request, session):
    s = scheduled(integer(request, 'ScheduledReportID'))
    return dict({k: s[k] for k in SCHEDULED_COLS}, ReportParamsDS=Dataset(['ID', 'Value'], s['Params'].items()),
                RecipientsDS=Dataset(['AccountID'], [[a] for a in s['Recipients']]),
                OutsideRecipientsDS=Dataset(['Name', 'Email'], s['Outside']))


@message('HASPAdmin', 'HASPAdminDeleteScheduledReport')
def delete_scheduled(request, session):
    scheduled_reports().remove(scheduled(integer(request, 'ScheduledReportID')))


@message('HASPAdmin', 'HASPAdminRunScheduledTask')
def run_now(request, session):
    """Runs the scheduled report over the dates since its last run (all dates before its first) and
    mails its export to its recipients."""
    s = scheduled(integer(request, 'TaskID'))
    inputs = dict({name(i): v for i, v in s['Params'].items()}, StartDate=day(s['LastRun']), EndDate=str(date.today()))
    report = definition(s['ReportID'])['Name']
    recipients = [u['Email'] for u in data['users'] if u['AccountID'] in s['Recipients']]
    recipients += [o['Email'] for o in s['Outside']]
    if not recipients:
        fail('FDB_SERVER_NO_RECEPIENTS_DEFINED')
    send(recipients, 'Scheduled report %s: %s' % (s['ScheduledReportID'], report),
         'The report "%s" from %s to %s is attached.' % (report, inputs['StartDate'] or 'the start', inputs['EndDate']),
         (report + '.csv', export(s['ReportID'], inputs)))
    s['LastRun'] = now()
