/*
 * Holds a customer's contact details, status and vendor id plus two in-memory lists: its items and
 * a queue of pending item actions. AddCustomerItem adds items without duplicates, while
 * AddCustomerItemAction and SetDeleteActions fill the queue; a new action for an item that already
 * has a queued Delete cancels that Delete instead of being stored. DeleteCustomerActions empties
 * only the queue, while DeleteCustomerObjects empties both lists and turns edit mode off.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class Customer : BaseClass, ICustomer
    {
        private bool _editMode = false;

        /// <summary>
        /// Created once and never replaced (readonly), so the reference that CustomerItemActions
        /// hands out stays valid across clears.
        /// </summary>
        private readonly List<ActionObject> _customerItemActions = new List<ActionObject>();
        private readonly List<ICustomerItem> _customerItems = new List<ICustomerItem>();
        private string _address = string.Empty;
        private string _contact = string.Empty;
        private string _creationDate = string.Empty;
        private string _eMail = string.Empty;
        private string _fax = string.Empty;
        private string _phone = string.Empty;
        private string _reference = string.Empty;
        private CustomerStatusType _status = CustomerStatusType.NORMAL;

        private int _vendorID = -1;
        private string _zipCode = string.Empty;

        #region ICustomer Members

        public bool EditMode
        {
            get
            {
                return this._editMode;
            }
            set
            {
                this._editMode = value;
            }
        }

        public List<ActionObject> CustomerItemActions
        {
            get
            {
                return this._customerItemActions;
            }
        }

        public int VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }

        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        public string Fax
        {
            get { return _fax; }
            set { _fax = value; }
        }

        public string eMail
        {
            get { return _eMail; }
            set { _eMail = value; }
        }

        public string CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        public List<ICustomerItem> CustomerItems
        {
            get { return _customerItems; }
        }

        public string Reference
        {
            get { return _reference; }
            set { _reference = value; }
        }

        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public string ZipCode
        {
            get { return _zipCode; }
            set { _zipCode = value; }
        }

        public string Contact
        {
            get { return _contact; }
            set { _contact = value; }
        }

        public CustomerStatusType Status
        {
            get { return _status; }
            set { _status = value; }
        }

        #endregion

        /// <summary>
        /// Returns FDB_CUSTOMER_ALLREADY_EXIST when List.Contains finds an equal item, judged by
        /// the item's Equals, and HASPSRMDB_OK after appending; a repeated add leaves the list
        /// unchanged.
        /// </summary>
        public FdbReturnCode AddCustomerItem(CustomerItem inCustomerItem)
        {
            var returnValue = FdbReturnCode.FDB_CUSTOMER_ALLREADY_EXIST;

            var exists = this._customerItems.Contains(inCustomerItem);

            if (!exists)
            {
                this._customerItems.Add(inCustomerItem);
                returnValue = FdbReturnCode.HASPSRMDB_OK;
            }

            return returnValue;
        }

        public void AddCustomerItemAction(ActionObject inActionObject)
        {
            bool addToList = true;

            // Only the first queued Delete for the same item ID is looked for, and the incoming
            // action's own type is not checked, so any action for that ID, even a second Delete,
            // removes the queued Delete and is itself dropped.
            foreach (ActionObject actionObj in this._customerItemActions)
            {
                if ((actionObj.customerItem.ID == inActionObject.customerItem.ID) && (actionObj.Action == "Delete"))
                {
                    addToList = false;
                    // Removing while enumerating works here only because the break leaves the loop
                    // before the enumerator advances again.
                    this._customerItemActions.Remove(actionObj);
                    break;
                }
            }

            if (addToList)
            {
                this._customerItemActions.Add(inActionObject);
            }
        }

        public void DeleteCustomerObjects()
        {
            this._customerItems.Clear();
            this._customerItemActions.Clear();
            this._editMode = false;
        }

        public void DeleteCustomerActions()
        {
            this._customerItemActions.Clear();
        }

        public FdbReturnCode SetDeleteActions()
        {            
            var returnValue = FdbReturnCode.HASPSRMDB_OK;

            // Each element is cast to CustomerItem, so the list must hold only that type or null;
            // null entries are skipped.
            foreach (CustomerItem item in this._customerItems)
            {
                if (item != null)
                {                   
                    // Appends directly rather than through AddCustomerItemAction and does not
                    // clear the queue first, so calling this twice queues two Delete actions per
                    // item.
                    this._customerItemActions.Add(new ActionObject(item, "Delete"));

                    returnValue = FdbReturnCode.HASPSRMDB_OK;                    
                }
            }
            return returnValue;
       }
    }
}
