/*
 * Wraps server commands for customers, keys, order production, support lookups and RnD tasks as
 * methods of the partial HaspSrmDB class that report their outcome as an FdbReturnCode. Most
 * methods follow one path: check the arguments and keep FDB_INVALID_INPUT when they fail, fill a
 * PRILEREN.CCF Hash with string values, call InvokeCommand with a module name and a command name,
 * then read scalar values or walk a returned DataSet row by row with Rows, Eof and MoveNext.
 * Customer editing state lives on each Customer object through EditMode, so
 * HaspBeginUpdateCustomer and HaspEndUpdateCustomer must be called in pairs.
 * HaspGetVendorCustomers reads the shared _customers collection instead of the server. Several
 * methods remap server codes to more specific ones, and every method here that returns a V2C
 * except HASPProductionTerminateKey turns a reply without V2C into
 * FDB_SERVER_FAILED_TO_CREATE_V2C_FROM_CONTAINER.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PRILEREN.CCF;
using System.Data;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// This class is the only type that should be used by all SRM entities.
    /// </summary>
    public partial class HaspSrmDB
    {
        #region Common API

        #region Customers

        /// <summary>
        /// Filters the in-memory _customers collection by vendor without calling the server. An
        /// empty collection gives FDB_NO_CUSTOMERS, while a non-empty one gives HASPSRMDB_OK even
        /// when nothing matches: with three cached customers, two of them with VendorID 5, asking
        /// for vendor 5 returns OK with two entries and asking for vendor 7 returns OK with an
        /// empty list. A session timeout overrides both and leaves the list empty.
        /// </summary>
        public FdbReturnCode HaspGetVendorCustomers(int inVendorID, out List<ICustomer> outCustomers)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_NO_CUSTOMERS;

            // The list is created before any check, so the caller gets a non-null list on every
            // path, including a timeout.
            outCustomers = new List<ICustomer>();

            if (ErrorTranslator.SessionTimeOut)
            {
                retValue = FdbReturnCode.FDB_SERVER_SESSION_TIME_RUN_OUT;
            }

            // The timeout code is checked again here so that a timed-out session skips the scan
            // and keeps FDB_SERVER_SESSION_TIME_RUN_OUT instead of being overwritten with OK.
            if ((_customers.Count > 0) && (retValue != FdbReturnCode.FDB_SERVER_SESSION_TIME_RUN_OUT))
            {
                retValue = FdbReturnCode.HASPSRMDB_OK;

                foreach (Customer customer in _customers)
                {
                    if (customer.VendorID == inVendorID)
                    {
                        outCustomers.Add(customer);
                    }
                }
            }

            return retValue;
        }


        /// <summary>
        /// Asks the server for the vendor's customer list, narrowed by the reference when one is
        /// given. vendorID is sent without a range check. The result is the code of the last row
        /// extracted: with three rows where the third fails to extract, two customers are returned
        /// together with that row's failure code.
        /// </summary>
        public FdbReturnCode HaspGetCustomersByReference(int vendorID, string reference, out List<ICustomer> customers)
        {
            customers = new List<ICustomer>();
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            PRILEREN.CCF.Hash inputData = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash outputData = null;
            uint numOfCustomers = 0;
            Customer customer = null;

            // Without a reference, only VendorID is sent. SearchString and SearchFields are left
            // out entirely rather than sent empty.
            if (!string.IsNullOrEmpty(reference))
            {
                inputData.Add("SearchString", reference);
                inputData.Add("SearchFields", "ExternalData");
            }

            inputData.Add("VendorID", vendorID.ToString());

            // The reply hash is read only when the code is HASPSRMDB_OK. Any other server code is
            // returned as it is, with an empty list.
            retValue = InvokeCommand("HASPOrder", "HASPOrderGetCustomersList", inputData, out outputData);

            if (retValue == FdbReturnCode.HASPSRMDB_OK)
            {
                // If the reply has no CustomersDS, the code stays HASPSRMDB_OK and the list stays
                // empty.
                PRILEREN.CCF.DataSet customersDS = outputData.GetValueDataSet("CustomersDS");

                if (customersDS != null)
                {
                    numOfCustomers = customersDS.Rows();

                    // No customers is assumed until a row is extracted. This code survives when
                    // the set reports zero rows or when its cursor is already at the end.
                    retValue = FdbReturnCode.FDB_NO_CUSTOMERS;

                    if (numOfCustomers > 0)
                    {
                        // Both the row count and Eof guard the walk, so it stops early if the
                        // cursor reaches the end before Rows() iterations.
                        for (int customerCounter = 0; (customerCounter < numOfCustomers) && (customersDS.Eof() == 0); customerCounter++)
                        {
                            // ExtractCustomerFromDS reads the current row. MoveNext below runs
                            // whether or not extraction succeeded, so a bad row is skipped instead
                            // of being read again.
                            retValue = ExtractCustomerFromDS(out customer, ref customersDS);
                            if (retValue == FdbReturnCode.HASPSRMDB_OK)
                            {
                                customers.Add(customer);
                            }

                            customersDS.MoveNext();
                        }
                    }
                }
            }

            return retValue;
        }


        /// <summary>
        /// This function Get a customer. ICustomer is reference for a valid Customer.
        /// Ref is used to save  memory space- to use only one object instead two copies
        /// </summary>
        /// User by :
        /// <param name="refICustomer">iCustomer with user supplied data</param>
        /// User by EMS application: FormCustomer::UpdateCaption(...), FormFindCustomer::BeginFindReturnValue(...)
        /// <returns></returns>
        public FdbReturnCode HaspGetCustomerData(ref ICustomer refICustomer)
        {
            // Stays FDB_INVALID_INPUT for a null reference and for any ICustomer that is not the
            // concrete Customer type. Only a Customer is passed on to GetCustomerData, which
            // receives the same object by reference, so no second copy is made.
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;
            Customer currCustomer = null;

            //if memory was allocated- if yes.. set pass it as Customer
            if (refICustomer != null)
            {
                //if memory was allocated for someone that wasn't a Customer
                currCustomer = refICustomer as Customer;

                //if pointer not null
                if (currCustomer != null)
                {
                    //Get the customer
                    retValue = GetCustomerData(ref currCustomer);
                }
            }

            //return the value
            return retValue;
        }


        /// <summary>
        /// Mark customer as "in edit" for further updates 
        /// </summary>
        /// <param name="refICustomer"></param>
        /// <returns></returns>
        public FdbReturnCode HaspBeginUpdateCustomer(ref ICustomer refICustomer)
        {
            //default value
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;
            // EditMode serves as an in-process edit lock: a second begin on the same object
            // returns FDB_CUSTOMER_LOCKED_IN_EDIT. The flag is set only after SetDeleteActions
            // returns HASPSRMDB_OK, so a failure there leaves the customer unlocked and returns
            // SetDeleteActions' own code. Each successful call must be matched by
            // HaspEndUpdateCustomer, the only method in this class part that clears the flag.
            Customer currCustomer = null;

            //if pointer not null
            if (refICustomer != null)
            {
                //try to cast it's type
                currCustomer = refICustomer as Customer;

                //if type Customer
                if (currCustomer != null)
                {
                    //Asume temporary failure
                    retValue = FdbReturnCode.FDB_CUSTOMER_LOCKED_IN_EDIT;

                    //if not in edit- else this customer is already "Locked"
                    if (!currCustomer.EditMode)
                    {
                        //create the necessaries informative messages for deleting/updating
                        retValue = currCustomer.SetDeleteActions();

                        //if create caption succedded
                        if (retValue == FdbReturnCode.HASPSRMDB_OK)
                        {
                            //Mark the customer as "Edited" 
                            currCustomer.EditMode = true;
                        }
                    }
                }
            }

            //return value: this customer now in edit or not
            return retValue;
        }


        /// <summary>
        /// End a Customer editing
        /// </summary>
        /// <param name="refICustomer"></param>
        /// User by :
        /// <returns></returns>
        public FdbReturnCode HaspEndUpdateCustomer(ref ICustomer refICustomer)
        {
            //default value
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;
            // Counterpart of HaspBeginUpdateCustomer: it clears EditMode and calls
            // DeleteCustomerActions. Calling it on a customer that is not in edit returns
            // FDB_CUSTOMER_NOT_IN_EDIT_MODE and changes nothing, so a second end is reported
            // rather than silently accepted.
            Customer currCustomer = null;

            //if pointer not null
            if (refICustomer != null)
            {
                //try to cast it's type
                currCustomer = refICustomer as Customer;

                //if type Customer
                if (currCustomer != null)
                {
                    //Asume temporary failure
                    retValue = FdbReturnCode.FDB_CUSTOMER_NOT_IN_EDIT_MODE;

                    //if in edit
                    if (currCustomer.EditMode)
                    {
                        //Update the customer is end edit
                        currCustomer.EditMode = false;

                        //Reset "Delete/Normal" messages- "Now" and "Select"
                        currCustomer.DeleteCustomerActions();

                        //Success
                        retValue = FdbReturnCode.HASPSRMDB_OK;
                    }
                }
            }

            //return value: failed\succeeded
            return retValue;
        }


        /// <summary>
        /// This function will return a Customers list with search parameters
        /// </summary>
        /// <param name="inVendorID"></param>
        /// <param name="inName"></param>
        /// <param name="inDescription"></param>
        /// <param name="inPhone"></param>
        /// <param name="inFax"></param>
        /// <param name="inEmail"></param>
        /// <param name="outCustomers"></param>
        /// User by EMS application: FormCustomer::FindCustomer(...)
        /// <returns></returns>
        public FdbReturnCode HaspFindCustomer(int inVendorID, string inName, string inDescription, string inPhone, string inFax,
            string inEmail, string inCreationDate, string inReference, string inAddress, string inZipCode, string inContact,
            out List<ICustomer> outCustomers)
        {
            // A vendor ID of zero or less returns FDB_INVALID_INPUT without calling the server.
            // Every other criterion is sent only when it differs from string.Empty, so an empty
            // string means the field is not filtered on. The reference goes under the ExternalData
            // key, the same field HaspGetCustomersByReference searches.
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash currData = new Hash();
            Hash retData = null;

            uint numOfCustomers = 0;
            outCustomers = new List<ICustomer>();
            Customer tmpCustomer = null;

            if (inVendorID > 0)
            {
                currData.Add("VendorID", inVendorID.ToString());

                if (inName != string.Empty)
                {
                    currData.Add("Name", inName);
                }
                if (inDescription != string.Empty)
                {
                    currData.Add("Description", inDescription);
                }
                if (inPhone != string.Empty)
                {
                    currData.Add("Phone", inPhone);
                }
                if (inFax != string.Empty)
                {
                    currData.Add("Fax", inFax);
                }
                if (inEmail != string.Empty)
                {
                    currData.Add("Email", inEmail);
                }

                if (inCreationDate != string.Empty)
                {
                    currData.Add("CreationDate", inCreationDate);
                }

                if (inReference != string.Empty)
                {
                    currData.Add("ExternalData", inReference);
                }

                //new params
                if (inAddress != string.Empty)
                {
                    currData.Add("Address", inAddress);
                }

                if (inZipCode != string.Empty)
                {
                    currData.Add("ZipCode", inZipCode);
                }

                if (inContact != string.Empty)
                {
                    currData.Add("Contact", inContact);
                }

                // The server receives VendorID plus only the criteria added above. For example, a
                // name and a zip code with all else empty sends exactly three entries: VendorID,
                // Name and ZipCode.
                retValue = InvokeCommand("HASPOrder", "HASPOrderFindCustomer", currData, out retData);

                if (retValue == FdbReturnCode.HASPSRMDB_OK)
                {
                    PRILEREN.CCF.DataSet customersDS = retData.GetValueDataSet("CustomersDS");

                    if (customersDS != null)
                    {
                        numOfCustomers = customersDS.Rows();

                        // Unlike HaspGetCustomersByReference, a reply with no CustomersDS or with
                        // zero rows keeps HASPSRMDB_OK and returns an empty list. FDB_NO_CUSTOMERS
                        // is set only once rows exist.
                        if (numOfCustomers > 0)
                        {
                            // This code is the result only when the cursor is already at the end.
                            // Otherwise each row's extraction code replaces it, and the last row's
                            // code is returned.
                            retValue = FdbReturnCode.FDB_NO_CUSTOMERS;
                            for (int customerCounter = 0; (customerCounter < numOfCustomers) && (customersDS.Eof() == 0); customerCounter++)
                            {
                                retValue = ExtractCustomerFromDS(out tmpCustomer, ref customersDS);
                                if (retValue == FdbReturnCode.HASPSRMDB_OK)
                                {
                                    // Each customer found is given the requested vendor ID,
                                    // because the search was limited to that vendor.
                                    // HaspGetCustomersByReference does not set VendorID on its
                                    // results.
                                    tmpCustomer.VendorID = inVendorID;
                                    outCustomers.Add(tmpCustomer);
                                }

                                customersDS.MoveNext();
                            }
                        }
                    }
                }
            }

            return retValue;
        }

        #endregion

        #region Load methods

        /// <summary>
        /// Loads with a newly constructed PagingData that is never returned to the caller, with
        /// obsolete customers not hidden. Callers that need the paging state afterwards must use
        /// the ref overloads.
        /// </summary>
        public FdbReturnCode HaspLoadCustomers(int inVendorId)
        {
            PagingData paging = new PagingData();

            return LoadCustomers(ref paging, inVendorId, false);
        }


        /// <summary>
        /// This function load the customers:
        /// </summary>
        /// <param name="inVendorID"></param> - Get by the VendorLogin API- could be obtained by other functions
        /// User by EMS application: FormCustomer::LoadCustomers()         
        public FdbReturnCode HaspLoadCustomers(ref PagingData refPagingData, int inVendorID)
        {
            //Function load the Customers.
            return LoadCustomers(ref refPagingData, inVendorID, false);
        }


        /// <summary>
        /// This function load the customers:
        /// </summary>
        /// <param name="inVendorID"></param> - Get by the VendorLogin API- could be obtained by other functions
        public FdbReturnCode HaspLoadCustomers(ref PagingData refPagingData, int inVendorID, bool inHideObsolete)
        {
            //Function load the Customers.
            return LoadCustomers(ref refPagingData, inVendorID, inHideObsolete);
        }


        #endregion

        #region Production

        /// <summary>
        /// Sends an order's C2V to the HASPClient module. A positive order ID and a non-empty C2V
        /// are both required. The reply hash is not read, so only the return code carries the
        /// outcome.
        /// </summary>
        public FdbReturnCode HASPUpdateAcknowledge(int inOrderID, string inC2V)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inData = new Hash();
            Hash outData = null;

            if ((inOrderID > 0) && (inC2V != string.Empty))
            {
                inData.Add("OrderID", inOrderID.ToString());
                inData.Add("C2V", inC2V);

                retValue = InvokeCommand("HASPClient", "HASPClientUpdateAcknowledge", inData, out outData);
            }

            return retValue;
        }


        /// <summary>
        /// Every HASPProduceOrder overload ends in the nine-argument one. This one identifies the
        /// key by C2V only: -1 leaves out PublisherData, key identifier 0 leaves out KeyIdentifier,
        /// and pending orders are not dismissed.
        /// </summary>
        public FdbReturnCode HASPProduceOrder(int inOrderID, string inC2V, bool inCleanKey, out string outV2C)
        {
            // Needed for the out parameter of the full overload but thrown away here, so callers
            // of this overload cannot see which pending orders blocked production.
            List<IPendingOrder> pendingOrders;

            return HASPProduceOrder(inOrderID, -1, inC2V, 0, inCleanKey, false, out outV2C, out pendingOrders);
        }


        /// <summary>
        /// Identifies the key by its identifier alone. string.Empty for the C2V means no C2V entry
        /// is sent, so inKeyIdentifier must be positive or the call returns FDB_INVALID_INPUT.
        /// </summary>
        public FdbReturnCode HASPProduceOrder(int inOrderID, ulong inKeyIdentifier, bool inCleanKey, out string outV2C)
        {
            List<IPendingOrder> pendingOrders;

            return HASPProduceOrder(inOrderID, -1, string.Empty, inKeyIdentifier, inCleanKey, false, out outV2C, out pendingOrders);
        }

        /// <summary>
        /// Create and compare precedence vector information
        /// </summary>
        /// <param name="inOrderID"></param>
        /// <remarks>compare C2V with values from SRM: tables: Lic_KeyOrders, Lic_Clients</remarks>
        /// <returns></returns>
        public FdbReturnCode HASPProduceOrder(int inOrderID, ulong inKeyIdentifier, bool inCleanKey,
            string inProductionComment, out string outV2C)
        {
            // Same as the key-identifier overload, but it passes a production comment through. The
            // full overload sends the comment only when it is non-null and non-empty.
            List<IPendingOrder> pendingOrders;

            return HASPProduceOrder(inOrderID, -1, string.Empty, inKeyIdentifier, inCleanKey, false, inProductionComment, out outV2C, out pendingOrders);
        }


        /// <summary>
        /// Create and compare precedence vector information
        /// </summary>
        /// <param name="inOrderID"></param>
        /// <remarks>compare C2V with values from SRM: tables: Lic_KeyOrders, Lic_Clients</remarks>
        /// <returns></returns>
        public FdbReturnCode HASPProduceOrder(int inOrderID, int inPublisherData, string inC2V, ulong inKeyIdentifier,
            bool inCleanKey, out string outV2C)
        {
            // Leaves pending orders in place and passes no comment. An inPublisherData of -1 means
            // PublisherData is not sent.
            List<IPendingOrder> pendingOrders;

            return HASPProduceOrder(inOrderID, inPublisherData, inC2V, inKeyIdentifier, inCleanKey, false, out outV2C, out pendingOrders);
        }


        /// <summary>
        /// Create and compare precedence vector information
        /// </summary>
        /// <param name="inOrderID"></param>
        /// <remarks>compare C2V with values from SRM: tables: Lic_KeyOrders, Lic_Clients</remarks>
        /// <returns></returns>
        public FdbReturnCode HASPProduceOrder(int inOrderID, int inPublisherData, string inC2V, ulong inKeyIdentifier, 
            bool inCleanKey, bool inDismissPending, out string outV2C, out List<IPendingOrder> outPendingOrders)
        {
            // A null comment is accepted, because the full overload checks for null before
            // comparing with string.Empty.
            return HASPProduceOrder(inOrderID, inPublisherData, inC2V, inKeyIdentifier, inCleanKey, inDismissPending, null, out outV2C, out outPendingOrders);
        }


        /// <summary>
        /// Create and compare precedence vector information
        /// </summary>
        /// <param name="inOrderID"></param>
        /// <remarks>compare C2V with values from SRM: tables: Lic_KeyOrders, Lic_Clients</remarks>
        /// <returns></returns>
        public FdbReturnCode HASPProduceOrder(int inOrderID, int inPublisherData, string inC2V, ulong inKeyIdentifier,
            bool inCleanKey, bool inDismissPending, string inProductionComment, out string outV2C, out List<IPendingOrder> outPendingOrders)
        {
            // Returns FDB_INVALID_INPUT unless the order ID is positive and the key is identified
            // by a non-empty C2V, a positive key identifier, or both. Optional entries are added
            // only when they differ from their defaults: publisher data other than -1, clean key
            // or dismiss set to true, or a non-empty comment. For example, order 12 with key
            // identifier 900, no C2V and clean key true sends OrderID 12, KeyIdentifier 900 and
            // CleanKey 1, and nothing else.
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash input = new Hash();
            Hash outputHash = null;

            // Both outputs are set before any check, so every early exit leaves an empty V2C and
            // an empty pending-order list rather than null.
            outV2C = string.Empty;
            outPendingOrders = new List<IPendingOrder>();

            //parameters are valid
            if (inOrderID > 0)
            {
                if ((inC2V != string.Empty) || (inKeyIdentifier > 0))
                {
                    input.Add("OrderID", inOrderID.ToString());

                    //add the client to vendor
                    if (inC2V != string.Empty)
                    {
                        input.Add("C2V", inC2V);
                    }

                    //add the key identifier
                    if (inKeyIdentifier > 0)
                    {
                        // Sent as the decimal text of the ulong, since every value placed in the
                        // Hash is a string.
                        input.Add("KeyIdentifier", inKeyIdentifier.ToString());
                    }

                    //add the publisher data
                    if (inPublisherData != -1)
                    {
                        input.Add("PublisherData", inPublisherData.ToString());
                    }

                    //should clean key
                    if (inCleanKey)
                    {
                        input.Add("CleanKey", "1");
                    }

                    if (inDismissPending)
                    {
                        // The dismiss flag is sent under the key RemovePOrders, with the value 1
                        // only when it is requested.
                        input.Add("RemovePOrders", "1");
                    }

                    if ((inProductionComment != null) && (inProductionComment != string.Empty))
                    {
                        input.Add("ProductionComment", inProductionComment);
                    }

                    //invoke command: create key update
                    retValue = InvokeCommand("HASPProduction", "HASPProductionCreateKeyUpdate", input, out outputHash);

                    // On success the V2C string is the product. A reply whose V2C reads as null
                    // becomes FDB_SERVER_FAILED_TO_CREATE_V2C_FROM_CONTAINER, so that case is not
                    // reported as success. When unacknowledged orders block production, the
                    // reply's pending orders are extracted into outPendingOrders instead.
                    if (retValue == FdbReturnCode.HASPSRMDB_OK)
                    {
                        //save V2C
                        outV2C = PrilerenGetValueString("V2C", outputHash);
                        if (outV2C == null)
                        {
                            outV2C = string.Empty;
                            retValue = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_V2C_FROM_CONTAINER;
                        }
                    }
                    else if (retValue == FdbReturnCode.FDB_SERVER_UNACKNOWLEDGED_ORDERS_EXIST_AND_MUST_BE_BURNED_FIRST)
                    {
                        //get pending orders
                        ExtractPendingOrders(outputHash, out outPendingOrders);
                    }
                }
            }

            //There are some error codes that we wants to present in other way
            switch (retValue)
            {
                // The switch runs on every path, but only these four license-application codes
                // change. Each becomes FDB_ORDER_NOT_COMPATIBLE_WITH_KEY, so callers see one code
                // for all four, and every other code passes through unchanged.
                case FdbReturnCode.FDB_SERVER_FAILED_TO_ADD_LICENSE_TO_CONTAINER:
                case FdbReturnCode.FDB_SERVER_FAILED_TO_ADD_MEMORY_LICENSE_TO_CONTAINER:
                case FdbReturnCode.FDB_SERVER_FAILED_APPLY_ADD_LICENSE:
                case FdbReturnCode.FDB_SERVER_NON_SET_LICENSE_ON_CLEAN_KEY:
                    retValue = FdbReturnCode.FDB_ORDER_NOT_COMPATIBLE_WITH_KEY;
                    break;
            }

            return retValue;
        }


        /// <summary>
        /// UpdateKeyInfo
        /// </summary>
        /// <param name="inC2V"></param>
        /// <returns></returns>
        public FdbReturnCode HASPUpdateKeyInfo(string inC2V, bool inForceIntroduce, out IKeyInfo outKeyInfo)
        {
            // Sends the C2V together with NeedForceIntroduce, which is always present and holds
            // whatever TranslateBoolToInt gives for the flag. outKeyInfo stays null for an empty
            // C2V and for server codes other than the two handled below.
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash input = new Hash();
            Hash outputHash = null;

            outKeyInfo = null;

            //parameters are valid
            if (inC2V != string.Empty)
            {
                input.Add("C2V", inC2V);

                int force = TranslateBoolToInt(inForceIntroduce);
                input.Add("NeedForceIntroduce", force.ToString());

                //invoke command: update key info
                retValue = InvokeCommand("HASPProduction", "HASPProductionUpdateKeyInfo", input, out outputHash);

                // Key info is extracted both on success and on FDB_SERVER_ACTION_ON_DISABLED_C2V,
                // so a key whose C2V is disabled still yields its information.
                if ((retValue == FdbReturnCode.HASPSRMDB_OK) || (retValue == FdbReturnCode.FDB_SERVER_ACTION_ON_DISABLED_C2V))
                {
                    FdbReturnCode tempRetValue = ExtractKeyInfo(outputHash, out outKeyInfo, true);
                    // An extraction failure replaces the code only when the server reported
                    // success. A disabled-C2V result keeps its own code even if extraction also
                    // failed, so callers must check outKeyInfo themselves in that case.
                    if ((tempRetValue != FdbReturnCode.HASPSRMDB_OK) && (retValue == FdbReturnCode.HASPSRMDB_OK))
                    {
                        retValue = tempRetValue;
                    }
                }
            }

            return retValue;
        }


        /// <summary>
        /// Cancel a key update of an order
        /// </summary>
        /// <param name="inOrderID"></param>
        /// <param name="inKeyIdentifier"></param>
        /// <returns></returns>
        public FdbReturnCode HASPCancelKeyUpdate(int inOrderID, ulong inKeyIdentifier)
        {
            // The order ID and the key identifier must both be positive. The reply hash is not
            // read, so the server's return code alone tells whether the update was cancelled.
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash input = new Hash();
            Hash outputHash = null;

            //parameters are valid
            if ((inKeyIdentifier > 0) && (inOrderID > 0))
            {
                input.Add("OrderID", inOrderID.ToString());
                input.Add("KeyIdentifier", inKeyIdentifier.ToString());

                //invoke command: cancel key update
                retValue = InvokeCommand("HASPProduction", "HASPProductionCancelKeyUpdate", input, out outputHash);
            }

            return retValue;
        }

        #endregion

        #region Support

        /// <summary>
        /// Lists the keys of an order, case by case. No KeysDS or zero rows leaves FDB_SUCCESS with
        /// an empty list, which the check below turns into FDB_NO_KEYS_IN_ORDER. A cursor already
        /// at its end gives FDB_NO_KEYS. Otherwise every key that extracted is returned along with
        /// the last row's extraction code.
        /// </summary>
        public FdbReturnCode HASPGetOrderKeysList(int inOrderID, out List<IKey> outKeys)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;
            uint numOfKeys = 0;
            Key currKey = null;

            outKeys = new List<IKey>();

            if ((inOrderID > 0) && (outKeys != null))
            {
                inputData.Add("OrderID", inOrderID.ToString());

                retValue = InvokeCommand("HASPOrder", "HASPOrderGetOrderKeysList", inputData, out outputData);

                // This method and the key, support and RnD methods below test for FDB_SUCCESS,
                // while the customer and production methods above test for HASPSRMDB_OK.
                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    PRILEREN.CCF.DataSet keysDS = outputData.GetValueDataSet("KeysDS");

                    if (keysDS != null)
                    {
                        numOfKeys = keysDS.Rows();

                        if (numOfKeys > 0)
                        {
                            retValue = FdbReturnCode.FDB_NO_KEYS;
                            for (int keyCounter = 0; (keyCounter < numOfKeys) && (keysDS.Eof() == 0); keyCounter++)
                            {
                                retValue = ExtractKeyFromDS(out currKey, ref keysDS);
                                if (retValue == FdbReturnCode.FDB_SUCCESS)
                                {
                                    outKeys.Add(currKey);
                                }

                                keysDS.MoveNext();
                            }
                        }
                    }
                }
                
                // This check sits inside the order-ID test, so invalid input keeps
                // FDB_INVALID_INPUT rather than being reported as an order without keys.
                if ((retValue == FdbReturnCode.FDB_SUCCESS) && (outKeys.Count == 0))
                {
                    retValue = FdbReturnCode.FDB_NO_KEYS_IN_ORDER;
                }
            }

            return retValue;
        }


        /// <summary>
        /// Counts the list from HASPGetOrderKeysList rather than asking the server for a count.
        /// Only FDB_SUCCESS sets the number. An order without keys returns FDB_NO_KEYS_IN_ORDER
        /// with outNumberOfKeys 0, so callers that want a plain zero must treat that code as
        /// success.
        /// </summary>
        public FdbReturnCode HaspGetOrderProducedKeysNumber(int inOrderID, out int outNumberOfKeys)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;
            List<IKey> keys;

            outNumberOfKeys = 0;

            if (inOrderID > 0)
            {
                retValue = HASPGetOrderKeysList(inOrderID, out keys);

                if ((retValue == FdbReturnCode.FDB_SUCCESS) && (keys != null))
                {
                    outNumberOfKeys = keys.Count;
                }
            }

            return retValue;
        }


        /// <summary>
        /// Uses the same row walk as HASPGetOrderKeysList against the HASPSupport module, keyed by
        /// product key. An unknown product key (FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB) is reported
        /// as FDB_PRODUCT_KEY_DOES_NOT_EXIST. An empty result is not remapped, so no KeysDS or zero
        /// rows returns FDB_SUCCESS with an empty list.
        /// </summary>
        public FdbReturnCode HASPGetProductKeyKeysList(string inProductKey, out List<IKey> outKeys)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;
            uint numOfKeys = 0;
            Key currKey = null;

            outKeys = new List<IKey>();

            if ((!string.IsNullOrEmpty(inProductKey)) && (outKeys != null))
            {
                inputData.Add("ProductKey", inProductKey);

                retValue = InvokeCommand("HASPSupport", "HASPSupportGetProductKeyKeysList", inputData, out outputData);

                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    PRILEREN.CCF.DataSet keysDS = outputData.GetValueDataSet("KeysDS");

                    if (keysDS != null)
                    {
                        numOfKeys = keysDS.Rows();

                        if (numOfKeys > 0)
                        {
                            retValue = FdbReturnCode.FDB_NO_KEYS;
                            for (int keyCounter = 0; (keyCounter < numOfKeys) && (keysDS.Eof() == 0); keyCounter++)
                            {
                                retValue = ExtractKeyFromDS(out currKey, ref keysDS);
                                if (retValue == FdbReturnCode.FDB_SUCCESS)
                                {
                                    outKeys.Add(currKey);
                                }

                                keysDS.MoveNext();
                            }
                        }
                    }
                }
                
                if (retValue == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB)
                {
                    retValue = FdbReturnCode.FDB_PRODUCT_KEY_DOES_NOT_EXIST;
                }
            }

            return retValue;
        }


        /// <summary>
        /// Builds one Key from scalar values of the reply rather than from a DataSet. The
        /// identifier goes out as decimal text and comes back as a string that StringToULong
        /// converts. An unknown identifier becomes FDB_KEY_DONT_EXIST.
        /// </summary>
        public FdbReturnCode HASPGetKeyData(ulong inKeyIdentifier, out IKey outKey)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;
            Key tempKey = null;
            outKey = null;

            if (inKeyIdentifier > 0)
            {
                inputData.Add("KeyIdentifier", inKeyIdentifier.ToString());

                retValue = InvokeCommand("HASPSupport", "HASPSupportGetKeyData", inputData, out outputData);

                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    // The key is filled in a local variable and assigned to outKey only after
                    // every field has been read, so outKey stays null on any non-success code.
                    tempKey = new Key();
                    tempKey.ID = outputData.GetValueInt("KeyID");
                    tempKey.BatchCode = PrilerenGetValueString("BatchCode", outputData);
                    tempKey.Color = PrilerenGetValueString("Color", outputData);
                    tempKey.KeyType = outputData.GetValueInt("KeyType");

                    tempKey.KeyIdentifier = StringToULong(PrilerenGetValueString("KeyIdentifier", outputData));

                    tempKey.OrderID = outputData.GetValueInt("OrderID");
                    tempKey.OrderDescription = PrilerenGetValueString("OrderDescription", outputData);

                    outKey = tempKey;
                }

                if (retValue == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB)
                {
                    retValue = FdbReturnCode.FDB_KEY_DONT_EXIST;
                }
            }

            return retValue;
        }


        /// <summary>
        /// Looks up the key that a C2V belongs to for a vendor and returns it as a list with at
        /// most one entry. Only the C2V is checked, for null or empty, and vendorID is sent as
        /// given. Unlike HASPGetKeyData, OrderID and OrderDescription are not filled, and a
        /// not-found code is not remapped.
        /// </summary>
        public FdbReturnCode HASPGetC2VKeys(string inC2V, string vendorID, out List<IKey> outKeys)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;
            Key tempKey = null;

            outKeys = new List<IKey>();

            if (inC2V != string.Empty && inC2V != null)
            {
                inputData.Add("C2V", inC2V);
                inputData.Add("VendorID", vendorID);

                retValue = InvokeCommand("HASPSupport", "HASPSupportGetKeyByC2V", inputData, out outputData);

                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    tempKey = new Key();
                    tempKey.ID = outputData.GetValueInt("KeyID");
                    tempKey.BatchCode = PrilerenGetValueString("BatchCode", outputData);
                    tempKey.Color = PrilerenGetValueString("Color", outputData);
                    tempKey.KeyType = outputData.GetValueInt("KeyType");

                    tempKey.KeyIdentifier = StringToULong(PrilerenGetValueString("KeyIdentifier", outputData));


                    outKeys.Add(tempKey);
                }
            }

            return retValue;
        }

        #endregion

        #region Clients

        /// <summary>
        /// Lists a client's keys from the HASPSupport module with the same row walk as the other
        /// key lists. Server codes pass through unchanged, and no KeysDS or zero rows returns
        /// FDB_SUCCESS with an empty list.
        /// </summary>
        public FdbReturnCode HASPGetClientKeysList(int inClientID, out List<IKey> outKeys)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;
            uint numOfKeys = 0;
            Key currKey = null;

            outKeys = new List<IKey>();

            if ((inClientID > 0) && (outKeys != null))
            {
                inputData.Add("ClientID", inClientID.ToString());

                retValue = InvokeCommand("HASPSupport", "HASPSupportGetClientKeysList", inputData, out outputData);

                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    PRILEREN.CCF.DataSet keysDS = outputData.GetValueDataSet("KeysDS");

                    if (keysDS != null)
                    {
                        numOfKeys = keysDS.Rows();

                        if (numOfKeys > 0)
                        {
                            retValue = FdbReturnCode.FDB_NO_KEYS;
                            for (int keyCounter = 0; (keyCounter < numOfKeys) && (keysDS.Eof() == 0); keyCounter++)
                            {
                                retValue = ExtractKeyFromDS(out currKey, ref keysDS);
                                if (retValue == FdbReturnCode.FDB_SUCCESS)
                                {
                                    outKeys.Add(currKey);
                                }

                                keysDS.MoveNext();
                            }
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Lists a customer's keys from the HASPOrder module. Only
        /// FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB is remapped, to FDB_CUSTOMER_DOES_NOT_EXIST. When
        /// rows are present the result is the last row's extraction code, so two good rows followed
        /// by one bad row return two keys and that row's failure.
        /// </summary>
        public FdbReturnCode HASPGetCustomerKeysList(int inCustomerID, out List<IKey> outKeys)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;
            uint numOfKeys = 0;
            Key currKey = null;

            outKeys = new List<IKey>();

            if ((inCustomerID > 0) && (outKeys != null))
            {
                inputData.Add("CustomerID", inCustomerID.ToString());

                retValue = InvokeCommand("HASPOrder", "HASPOrderGetCustomerKeysList", inputData, out outputData);

                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    PRILEREN.CCF.DataSet keysDS = outputData.GetValueDataSet("KeysDS");

                    if (keysDS != null)
                    {
                        numOfKeys = keysDS.Rows();

                        if (numOfKeys > 0)
                        {
                            retValue = FdbReturnCode.FDB_NO_KEYS;
                            for (int keyCounter = 0; (keyCounter < numOfKeys) && (keysDS.Eof() == 0); keyCounter++)
                            {
                                retValue = ExtractKeyFromDS(out currKey, ref keysDS);
                                if (retValue == FdbReturnCode.FDB_SUCCESS)
                                {
                                    outKeys.Add(currKey);
                                }

                                keysDS.MoveNext();
                            }
                        }
                    }
                }
                
                if (retValue == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB)
                {
                    retValue = FdbReturnCode.FDB_CUSTOMER_DOES_NOT_EXIST;
                }
            }

            return retValue;
        }

        #endregion

        #region RnD

        /// <summary>
        /// Asks the server to generate the product keys of an order. Nothing is read back from the
        /// reply, and HASPGetProductKeys is the method here that fetches them.
        /// </summary>
        public FdbReturnCode HASPGenerateProductKeys(int inOrderID)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;

            if (inOrderID > 0)
            {
                inputData.Add("OrderID", inOrderID.ToString());

                retValue = InvokeCommand("HASPOrder", "HASPOrderGenerateProductKeys", inputData, out outputData);
            }

            return retValue;
        }


        /// <summary>
        /// Fetches an order's product keys and lets ExtractProductKeys produce the output
        /// StringBuilder, which replaces the empty one created here. On any failure the caller gets
        /// that empty builder.
        /// </summary>
        public FdbReturnCode HASPGetProductKeys(int inOrderID, out StringBuilder outProductKeysString)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;

            outProductKeysString = new StringBuilder();

            if (inOrderID > 0)
            {
                inputData.Add("OrderID", inOrderID.ToString());

                retValue = InvokeCommand("HASPOrder", "HASPOrderGetProductKeysList", inputData, out outputData);

                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    ExtractProductKeys(outputData, out outProductKeysString);
                }
            }

            return retValue;
        }


        /// <summary>
        /// Requests the initial V2C for an order from the HASPRnD module. A successful reply
        /// without V2C becomes FDB_SERVER_FAILED_TO_CREATE_V2C_FROM_CONTAINER with an empty V2C.
        /// </summary>
        public FdbReturnCode HASPGenerateInitialUpdate(int inOrderID, out string outV2C)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;

            outV2C = string.Empty;

            if (inOrderID > 0)
            {
                inputData.Add("OrderID", inOrderID.ToString());

                retValue = InvokeCommand("HASPRnD", "HASPRnDGenerateInitialUpdate", inputData, out outputData);

                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    //save V2C
                    outV2C = PrilerenGetValueString("V2C", outputData);
                    if (outV2C == null)
                    {
                        outV2C = string.Empty;
                        retValue = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_V2C_FROM_CONTAINER;
                    }
                }
            }

            return retValue;
        }


        /// <summary>
        /// Calls the full overload with inAllowUnknownKeys set to false.
        /// </summary>
        public FdbReturnCode HASPCleanKeyFeatures(string inC2V, out string outV2C)
        {
            return HASPCleanKeyFeatures(inC2V, out outV2C, false);
        }


        /// <summary>
        /// Requests a V2C that cleans the features of the key the C2V describes. AllowUnknown is
        /// always sent, as 1 when unknown keys are allowed and as 0 otherwise.
        /// </summary>
        public FdbReturnCode HASPCleanKeyFeatures(string inC2V, out string outV2C, bool inAllowUnknownKeys)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;

            int allowUnknowns = 0;

            outV2C = string.Empty;

            if (inAllowUnknownKeys)
            {
                allowUnknowns = 1;
            }

            if ((inC2V != null) && (inC2V != string.Empty))
            {
                inputData.Add("C2V", inC2V);
                inputData.Add("AllowUnknown", allowUnknowns.ToString());

                retValue = InvokeCommand("HASPProduction", "HASPProductionCleanKeyFeatures", inputData, out outputData);

                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    //save V2C
                    outV2C = PrilerenGetValueString("V2C", outputData);
                    if (outV2C == null)
                    {
                        outV2C = string.Empty;
                        retValue = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_V2C_FROM_CONTAINER;
                    }
                }
            }

            return retValue;
        }


        /// <summary>
        /// Requests a V2C that terminates the key the C2V describes. Unlike the other V2C methods,
        /// a reply without V2C keeps FDB_SUCCESS and only blanks the string, so callers must check
        /// outV2C for empty as well as the code.
        /// </summary>
        public FdbReturnCode HASPProductionTerminateKey(string inC2V, out string outV2C)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;

            outV2C = string.Empty;

            if ((inC2V != null) && (inC2V != string.Empty))
            {
                inputData.Add("C2V", inC2V);

                retValue = InvokeCommand("HASPProduction", "HASPProductionTerminateKey", inputData, out outputData);

                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    //save V2C
                    outV2C = PrilerenGetValueString("V2C", outputData);
                    if (outV2C == null)
                    {
                        outV2C = string.Empty;
                    }
                }
            }

            return retValue;
        }


        /// <summary>
        /// Reads the vendor's RnD activity rows straight from ActivitiesDS without a per-row
        /// extractor, so each row visited is added and the code is the server's. No dataset or zero
        /// rows gives FDB_SUCCESS with an empty list.
        /// </summary>
        public FdbReturnCode HASPGetActivityList(int inVendorID, out List<IRnDActivity> outActivities)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;
            uint numOfActivities = 0;
            RnDActivity tempActivity = null;

            outActivities = new List<IRnDActivity>();

            if (inVendorID > 0)
            {
                inputData.Add("VendorID", inVendorID.ToString());

                retValue = InvokeCommand("HASPRnD", "HASPRnDGetActivityList", inputData, out outputData);

                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    PRILEREN.CCF.DataSet activitiesDS = outputData.GetValueDataSet("ActivitiesDS");

                    if (activitiesDS != null)
                    {
                        numOfActivities = activitiesDS.Rows();

                        if (numOfActivities > 0)
                        {
                            for (int activityCounter = 0; (activityCounter < numOfActivities) && (activitiesDS.Eof() == 0); activityCounter++)
                            {
                                tempActivity = new RnDActivity();
                                tempActivity.ID = activitiesDS.GetValueInt("ActivityID");
                                tempActivity.ActivityTypeID = activitiesDS.GetValueInt("ActivityTypeID");
                                tempActivity.Description = PrilerenGetValueString("Description", activitiesDS);
                                tempActivity.VendorID = activitiesDS.GetValueInt("VendorID");
                                tempActivity.AccountID = activitiesDS.GetValueInt("AccountID");
                                tempActivity.CreationDate = PrilerenGetValueString("CreationDate", activitiesDS);

                                outActivities.Add(tempActivity);

                                activitiesDS.MoveNext();
                            }
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Records an activity of the given type for the vendor. Only the vendor ID is
        /// range-checked, and the activity type ID is sent as given.
        /// </summary>
        public FdbReturnCode HaspInsertActivity(int inVendorID, int inActivityTypeID)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;

            if (inVendorID > 0)
            {
                inputData.Add("VendorID", inVendorID.ToString());
                inputData.Add("ActivityTypeID", inActivityTypeID.ToString());

                retValue = InvokeCommand("HASPRnD", "HASPRnDInsertActivity", inputData, out outputData);
            }

            return retValue;
        }


        /// <summary>
        /// The vendor must be non-null with a BatchCode other than string.Empty for the call to go
        /// ahead, but only VendorID is sent. The V2C is then handled the same way as in
        /// HASPGenerateInitialUpdate.
        /// </summary>
        public FdbReturnCode HaspGenerateRUSUpdate(IVendor inIVendor, out string outV2C)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;

            outV2C = string.Empty;

            //validate input 
            if ((inIVendor != null) && (inIVendor.BatchCode != string.Empty))
            {
                //set up the input
                inputData.Add("VendorID", inIVendor.VendorID.ToString());

                //invoke
                retValue = InvokeCommand("HASPRnD", "HASPRnDGenerateRUSUpdate", inputData, out outputData);

                if (retValue == FdbReturnCode.FDB_SUCCESS)
                {
                    //save V2C
                    outV2C = PrilerenGetValueString("V2C", outputData);
                    if (outV2C == null)
                    {
                        outV2C = string.Empty;
                        retValue = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_V2C_FROM_CONTAINER;
                    }
                }
            }

            //return value
            return retValue;
        }

        /// <summary>
        /// Activates a product key against the key in the C2V. A null argument gives
        /// FDB_INVALID_INPUT, while an empty product key or an empty C2V gives FDB_EMPTY_C2V, so an
        /// empty product key is reported under the C2V code. When the server answers that the C2V
        /// is not up to date, the reply's pending orders are extracted into outPendingOrders.
        /// </summary>
        public FdbReturnCode HaspActivate(string inProductKey, string inC2v, out string outV2C, out List<IPendingOrder> outPendingOrders)
        {
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            Hash inputData = new Hash();
            Hash outputData = null;

            outV2C = string.Empty;
            outPendingOrders = new List<IPendingOrder>();

            if ((inProductKey != null) && (inC2v != null))
            {
                if ((inProductKey != string.Empty) && (inC2v != string.Empty))
                {
                    inputData.Add("ProductKey", inProductKey);
                    inputData.Add("C2V", inC2v);

                    retValue = InvokeCommand("HASPClient", "HASPClientActivate", inputData, out outputData);

                    if (retValue == FdbReturnCode.FDB_SUCCESS)
                    {
                        outV2C = PrilerenGetValueString("V2C", outputData);
                        if (outV2C == null)
                        {
                            outV2C = string.Empty;
                            retValue = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_V2C_FROM_CONTAINER;
                        }
                    }
                    else if (retValue == FdbReturnCode.FDB_SERVER_FAILED_TO_USE_C2V_NOT_UP_TO_DATE)
                    {
                        //get pending orders
                        ExtractPendingOrders(outputData, out outPendingOrders);
                    }
                }
                else
                {
                    retValue = FdbReturnCode.FDB_EMPTY_C2V;
                }
            }

            return retValue;
        }

        #endregion

        #endregion

        #region Dummy functions- to be integrated in Common Object Model

        /// <summary>
        /// Creates instance of IProduct derived type
        /// </summary>
        /// <param name="inProductID">Id of the wanted product</param>
        /// <returns></returns>
        public IProduct HaspGetNewProduct(int inProductID)
        {
            // The parameterless overload must return the concrete Product type, because the
            // as-cast result is assigned to without a null check.
            IProduct retProduct = HaspGetNewProduct();
            if (retProduct != null)
                (retProduct as Product).ID = inProductID;
            return retProduct;
        }

        /// <summary>
        /// Creates instance of IOrder derived type
        /// </summary>
        /// <param name="inOrderID">Id of the wanted order</param>
        /// <returns></returns>
        public IOrder HaspGetNewOrder(int inOrderID)
        {
            // Like HaspGetNewProduct(int): the parameterless overload must return an Order,
            // because the as-cast result is used directly.
            IOrder retOrder = HaspGetNewOrder();
            if (retOrder != null)
                (retOrder as Order).ID = inOrderID;
            return retOrder;
        }

        /// <summary>
        /// Get orders from SRM databse and return IOrders even if empty
        /// </summary>
        /// <param name="inVendorID">The vendor to get orders for</param>
        /// <param name="outOrders">The returned vendor orders</param>
        /// <returns></returns>
        public FdbReturnCode HaspGetOrders(int inVendorID, string inRef, out List<IOrder> outOrders)
        {
            // Resolves the vendor by ID, calls the ref-vendor HaspGetOrders overload on it, then
            // asks the vendor for its orders through GetOrders. A failing step returns its own
            // code with outOrders left as the empty list created here. A successful lookup that
            // yields a null vendor returns FDB_SUCCESS with that empty list.
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            outOrders = new List<IOrder>();
            IVendor inIVendor = null;

            if (inVendorID > 0)
            {
                retValue = GetIVendorById(inVendorID, out inIVendor);
                if ((retValue == FdbReturnCode.FDB_SUCCESS) && (inIVendor != null))
                {
                    retValue = HaspGetOrders(ref inIVendor);
                    if (retValue == FdbReturnCode.FDB_SUCCESS)
                    {
                        inIVendor.GetOrders(out outOrders);
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Get order details from SRM to already created IProducts
        /// </summary>
        /// <param name="inIOrder">The order to get the products for</param>
        /// <param name="inVendorID">The vendor to get products for</param>
        /// <param name="outOrderProducts">The given order's products with full details</param>
        /// <param name="inAllowImports">Allow dummy for this method's call</param>
        /// <returns></returns>
        public FdbReturnCode HaspGetOrderProducts(IOrder inIOrder, int inVendorID, out List<IProduct> outOrderProducts, bool inAllowImports)
        {
            // Requires a positive vendor ID and a non-null order. The vendor's products are
            // fetched first with HaspGetProducts, and then HaspGetOrderData runs on the order with
            // that vendor. The order's Products are handed out whatever HaspGetOrderData returned,
            // so check the code before relying on the list.
            FdbReturnCode retValue = FdbReturnCode.FDB_INVALID_INPUT;

            IVendor inIVendor = null;
            outOrderProducts = new List<IProduct>();

            if ((inVendorID > 0) && (inIOrder != null))
            {
                retValue = GetIVendorById(inVendorID, out inIVendor);

                if ((retValue == FdbReturnCode.FDB_SUCCESS) && (inIVendor != null))
                {
                    retValue = HaspGetProducts(ref inIVendor, inAllowImports);
                    if (retValue == FdbReturnCode.FDB_SUCCESS)
                    {
                        retValue = HaspGetOrderData(ref inIOrder, inIVendor);
                        outOrderProducts = inIOrder.Products;
                    }
                }
            }

            return retValue;
        }

        #endregion
    }
}
