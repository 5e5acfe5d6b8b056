"""stubs/srm-server/mail.py - the stand-in's mail: a vendor's notification recipients and alert levels,
the SMTP setup, and real mail sent through the SMTP server of that setup ("host" or "host:port",
with its user and password when the setup has them): a test message, and a vendor's license
expiration notice listing its master keys' licensing data (HASPAdmin)."""
import smtplib
from email.message import EmailMessage

from srm import Dataset, data, fail, find, integer, message
from admin import require_admin
from products import vendor

ALERTS = ['ActivationsAlert', 'DaysAlert', 'SeatsAlert']
RECIPIENT_COLS = ['AccountID', 'FullName', 'UserName', 'Description', 'Email']


def send(recipients, subject, body, attachment=None):
    """Mails the text, and a (file name, CSV text) attachment, to the recipients through the stored
    SMTP setup."""
    setup = data['smtp']
    mail = EmailMessage()
    mail['From'], mail['To'], mail['Subject'] = setup['Sender'], ', '.join(recipients), subject
    mail.set_content(body)
    if attachment:
        mail.add_attachment(attachment[1], subtype='csv', filename=attachment[0])
    try:
        with smtplib.SMTP(setup['ServerName'], timeout=20) as smtp:
            if setup.get('User'):
                smtp.login(setup['User'], setup['Password'])
            smtp.send_message(mail)
    except (OSError, smtplib.SMTPException):
        fail('FDB_SERVER_EMAIL_UNABLE_RELAY')


def mail_info(v):
    return data['mailinfo'].setdefault(str(v['VendorID']), {'Recipients': [], 'Outside': [], 'ActivationsAlert': 0,
                                                           'DaysAlert': 0, 'SeatsAlert': 0})


def user(account_id):
    return find(data['users'], 'AccountID', account_id)


def recipients_of(info):
    return [u for u in data['users'] if u['AccountID'] in info['Recipients']]


def mail_info_data(info):
    response = {k: info[k] for k in ALERTS}
    response['RecipientsDS'] = Dataset(RECIPIENT_COLS, recipients_of(info))
    response['OutsideRecipientsDS'] = Dataset(['Name', 'Email'], info['Outside'])
    return response


@message('HASPAdmin', 'HASPAdminGetMailInfoList')
def get_mail_info(request, session):
    return mail_info_data(mail_info(vendor(request)))


@message('HASPAdmin', 'HASPAdminUpdateMailInfo')
def update_mail_info(request, session):
    """A recipients dataset replaces that list; its Empty* flag clears it; neither leaves it."""
    require_admin(session)
    info = mail_info(vendor(request))
    if request.get('RecipientsDS') or request.get('EmptyRecipientsDS') == '1':
        info['Recipients'] = [user(integer(r, 'AccountID'))['AccountID'] for r in request.get('RecipientsDS') or []]
    if request.get('OutsideRecipientsDS') or request.get('EmptyOutsideRecipientsDS') == '1':
        info['Outside'] = [{'Name': r['Name'], 'Email': r['Email']} for r in request.get('OutsideRecipientsDS') or []]
    info.update({k: integer(request, k, 0) for k in ALERTS})
    return mail_info_data(info)


def smtp_setup():
    setup = data['smtp']
    response = {'ServerName': setup['ServerName'], 'Sender': setup['Sender']}
    if setup.get('User'):
        response['AuthenticationDS'] = Dataset(['User', 'Password'], [setup])
    return response


@message('HASPAdmin', 'HASPAdminGetSMTPSetup')
def get_smtp_setup(request, session):
    return smtp_setup()


@message('HASPAdmin', 'HASPAdminUpdateSMTPSetup')
def update_smtp_setup(request, session):
    """The setup is replaced: without an AuthenticationDS the server is used without logging in."""
    require_admin(session)
    auth = (request.get('AuthenticationDS') or [{}])[0]
    data['smtp'] = {'ServerName': request['ServerName'], 'Sender': request.get('Sender') or '',
                    'User': auth.get('User'), 'Password': auth.get('Password')}
    return smtp_setup()


@message('HASPAdmin', 'HASPAdminTestSMTPServer')
def test_smtp_server(request, session):
    send([request['Recipient']], 'SMTP server test', 'This message tests the mail setup of the licensing server.')


@message('HASPAdmin', 'HASPAdminNotifyLicenseExpiration')
def notify_license_expiration(request, session):
    """testVendorIdentifier names the vendor; the notice goes to its recipients and outside recipients."""
    v = next((v for v in data['vendors'] if str(v['VendorIdentifier']) == request.get('testVendorIdentifier')), None)
    if v is None:
        fail('FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB')
    info = mail_info(v)
    recipients = [u['Email'] for u in recipients_of(info)] + [o['Email'] for o in info['Outside']]
    if not recipients:
        fail('FDB_SERVER_NO_RECEPIENTS_DEFINED')
    lines = ['Master key %(HaspID)s: %(Days)s, %(ActivationsLeft)s activations and %(SeatsLeft)s of %(SeatsLimit)s '
             'seats left.' % dict(m, Days=m['DaysUnlimited'] or '%s days' % m['DaysLeft'])
             for m in data['masters'] if m['VendorID'] == v['VendorID']]
    lines.append('Alert levels: %(DaysAlert)s days, %(ActivationsAlert)s activations, %(SeatsAlert)s seats.' % info)
    send(recipients, 'License expiration notice: %s' % v['Name'], '\n'.join(lines))
