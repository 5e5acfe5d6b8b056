using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web;
using System.Web.Services;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;

using Aladdin.VendorCenter.FactoryDB;
using Aladdin.HaspSrm.PrilerenLicenseScript;

namespace Aladdin.HaspBss
{
    /// <summary>
    /// The Sentinel HASP Business Studio Server API is designed to enable you to integrate
    /// the order and production functionality of Sentinel HASP Business Studio in your organizational
    /// management software (for example, ERP or CRM).
    /// </summary>
    [WebService(Namespace = "http://www.aladdin.com/webservices/hasp/WebHaspBss", Name = "HaspBss", Description = "The Sentinel HASP Business Studio Server API is designed to enable you to integrate the order and production functionality of Sentinel HASP Business Studio in your organizational management software (for example, ERP or CRM).")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class HaspBss : WebService
    {
        private const string APPLICATION_NAME = "BusinessStudioAPI";
        private const string HANDLE_CONTAINER = "Handle";
        private const int MAX_ACTIVATIONS = 10000;
        private const int MAX_KEYS = 1000;

        private HaspSrmDB _haspSrm;

        /// <summary>
        /// Initializes and logs in to the Sentinel HASP Business Studio Server API
        /// </summary>
        /// <param name="inUserName">The log in name that identifies the user name of the Sentinel HASP Business Studio Server API</param>
        /// <param name="inPassword">The log in password that identifies the password of the Sentinel HASP Business Studio Server API</param>
        /// <param name="inServer">The name of the machine on which the Sentinel HASP Business Studio Server is running</param>
        /// <param name="inPort">The port on which the Sentinel HASP Business Studio Server is running</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Initializes and logs in to the Sentinel HASP Business Studio Server API")]
        public HaspBssStatus Initialize(
            string inUserName,
            string inPassword,
            string inServer,
            string inPort)
        {
            // Check if the OS is 64-bit
            if (IsOS64Bit())
            {
                return HaspBssStatus.HASP_BA_CANNOT_RUN_ON_64BIT_OPERATING_SYSTEM;
            }
            HaspBssStatus retVal;
            if (!ValidateCredentials(inUserName) || !ValidateCredentials(inPassword))
            {
                retVal = HaspBssStatus.HASP_BA_INVALID_INPUT;
            }
            else if (!ValidateServer(inServer))
            {
                retVal = HaspBssStatus.HASP_BA_INVOKER_INET_ERROR_INVALID_SERVER_NAME;
            }
            else if (!ValidatePort(inPort))
            {
                retVal = HaspBssStatus.HASP_BA_INVOKER_INET_ERROR_INVALID_PORT;
            }
            else
            {
                string url = FormatUrl(inServer, inPort);

                HaspSrmDB haspSrm;
                retVal = Initialize(inUserName, inPassword, url, out haspSrm);
                if (retVal == HaspBssStatus.HASP_BA_INVOKER_LOGIN_FAILED)
                {
                    retVal = HaspBssStatus.HASP_BA_SERVER_WRONG_USERNAME_OR_PASSWORD;
                }
                else
                {
                    SetHandle(haspSrm);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Retrieves version information about the Sentinel HASP Business Studio Server, the Sentinel HASP
        /// Business Studio database, and the Business Studio Server API
        /// </summary>
        /// <param name="majorVersion">[Out] The major version number</param>
        /// <param name="minorVersion">[Out] The minor version number</param>
        /// <param name="buildVersion">[Out] The build version number</param>
        /// <param name="revisionVersion">[Out] The revision version number</param>
        /// <param name="serverVersion">[Out] The version of the Business Studio Server</param>
        /// <param name="serverDBVersion">[Out] The version of the Business Studio database</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves version information about the Sentinel HASP Business Studio Server, the Sentinel HASP Business Studio database, and the Business Studio Server API")]
        public HaspBssStatus GetVersion(out int majorVersion, out int minorVersion, out int buildVersion, out int revisionVersion, out string serverVersion, out string serverDBVersion)
        {
            majorVersion = 0;
            minorVersion = 0;
            buildVersion = 0;
            revisionVersion = 0;
            serverVersion = string.Empty;
            serverDBVersion = string.Empty;
            HaspBssStatus status = Initialize();
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                if (assembly != null && assembly.Location != null)
                {
                    FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(assembly.Location);
                    Version version = new Version(fileVersion.ProductVersion);
                    majorVersion = version.Major;
                    minorVersion = version.Minor;
                    buildVersion = version.Build;
                    revisionVersion = version.Revision;
                }
                status = GetServerVersion(out serverVersion, out serverDBVersion);
            }
            return status;
        }

        /// <summary>
        /// Retrieves an array of unprocessed orders
        /// </summary>
        /// <param name="inBatchID">[In] The ID that identifies the batch of orders to retrieve</param>
        /// <param name="inReference">[In] The reference that identifies the orders to retrieve</param>
        /// <param name="outOrders">[Out] The orders that are retrieved by the function call</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves an array of unprocessed orders")]
        public HaspBssStatus GetNewOrders(int inBatchID, string inReference, out Order[] outOrders)
        {
            return GetOrdersList(inBatchID, inReference, ObjectFilter.HIDE_PROVISIONAL, OrderStatusType.NEW, out outOrders);
        }

        /// <summary>
        /// Retrieves a list of all orders in the system
        /// </summary>
        /// <param name="inBatchID">[In] The ID that identifies the batch of orders to retrieve</param>
        /// <param name="inReference">[In] The reference that identifies the orders to retrieve</param>
        /// <param name="outOrders">[Out] The orders that are retrieved by the function call</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves a list of all orders in the system")]
        public HaspBssStatus GetAllOrders(int inBatchID, string inReference, out Order[] outOrders)
        {
            return GetOrdersList(inBatchID, inReference, ObjectFilter.HIDE_PROVISIONAL, OrderStatusType.NONE, out outOrders);
        }

        /// <summary>
        /// Retrieves an array of orders that are ready to be burned to a HASP HL key, or for Product Keys
        /// or a Vendor-to-Customer (V2C) file to be generated
        /// </summary>
        /// <param name="inBatchID">[In] The ID that identifies the batch of orders to retrieve</param>
        /// <param name="inReference">[In] The reference that identifies the orders to retrieve</param>
        /// <param name="outOrders">[Out] The orders that are retrieved by the function call</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves an array of orders that are ready to be burned to a HASP HL key, or for Product Keys or a Vendor-to-Customer (V2C) file to be generated")]
        public HaspBssStatus GetProductionOrders(int inBatchID, string inReference, out Order[] outOrders)
        {
            return GetOrdersList(inBatchID, inReference, ObjectFilter.HIDE_PROVISIONAL, OrderStatusType.FINALIZE, out outOrders);
        }

        /// <summary>
        /// Retrieve an array of Provisional orders
        /// </summary>
        /// <param name="inBatchID">[In] The ID that identifies the batch of orders to retrieve</param>
        /// <param name="inReference">[In] The reference that identifies the orders to retrieve</param>
        /// <param name="outOrders">[Out] The orders that are retrieved by the function call</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieve an array of Provisional orders")]
        public HaspBssStatus GetProvisionalOrders(int inBatchID, string inReference, out Order[] outOrders)
        {
            return GetOrdersList(inBatchID, inReference, ObjectFilter.HIDE_NORMAL, OrderStatusType.NONE, out outOrders);
        }

        /// <summary>
        /// Retrieves an array of batches
        /// </summary>
        /// <param name="outBatches">[Out] The batches that are retrieved by the function call</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves an array of batches")]
        public HaspBssStatus GetBatches(out Batch[] outBatches)
        {
            outBatches = new Batch[0];
            List<IVendor> fdbVendors;
            HaspBssStatus status = Initialize();
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                status = GetVendors(out fdbVendors);
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    outBatches = new Batch[fdbVendors.Count];
                    for (int i = 0; i < fdbVendors.Count; i++)
                    {
                        IVendor fdbVendor = fdbVendors[i];
                        Batch outBatch = new Batch(fdbVendor.VendorID, fdbVendor.Name, fdbVendor.BatchCode);
                        outBatches[i] = outBatch;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves an array of Products for a specific vendor
        /// </summary>
        /// <param name="inBatchID">[In] The ID that identifies the batch of Products to retrieve</param>
        /// <param name="inReference">[In] The reference that identifies the Products to retrieve</param>
        /// <param name="outProducts">[Out] The Products that are retrieved by the function call</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves an array of Products for a specific vendor")]
        public HaspBssStatus GetProducts(int inBatchID, string inReference, out Product[] outProducts)
        {
            return GetFilteredProducts(inBatchID, inReference, ObjectFilter.HIDE_PROVISIONAL | ObjectFilter.HIDE_EMPTY, out outProducts);
        }

        /// <summary>
        /// Retrieve an array of Provisional Products
        /// </summary>
        /// <param name="inBatchID">[In] The ID that identifies the batch of Products to retrieve</param>
        /// <param name="inReference">[In] The reference that identifies the Products to retrieve</param>
        /// <param name="outProducts">[Out] The Products that are retrieved by the function call</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieve an array of Provisional Products")]
        public HaspBssStatus GetProvisionalProducts(int inBatchID, string inReference, out Product[] outProducts)
        {
            return GetFilteredProducts(inBatchID, inReference, ObjectFilter.HIDE_NORMAL, out outProducts);
        }

        /// <summary>
        /// Retrieves an array of the Products embedded in an order
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order from which to retrieve the Products</param>
        /// <param name="inBatchID">[In] The ID that identifies the batch of Products to retrieve</param>
        /// <param name="outProducts">[Out] The Products that are retrieved by the function call</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves an array of the Products embedded in an order")]
        public HaspBssStatus GetOrderProducts(int inOrderID, int inBatchID, out Product[] outProducts)
        {
            outProducts = new Product[0];
            List<IProduct> fdbProducts;
            Product currProduct = new Product();
            HaspBssStatus status = Initialize();
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                List<IOrder> fdbOrders;
                status = GetOrders(inBatchID, ObjectFilter.NO_FILTER, null, OrderStatusType.NONE, out fdbOrders);
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST; // No order exists with specified ID
                    foreach (IOrder fdbOrder in fdbOrders)
                    {
                        if (fdbOrder.ID == inOrderID)
                        {
                            status = GetOrderProducts(fdbOrder, inBatchID, out fdbProducts);
                            if (HaspBssStatus.HASP_BA_OK != status)
                            {
                                break;
                            }
                            outProducts = new Product[fdbProducts.Count];
                            for (int i = 0; i < fdbProducts.Count; i++)
                            {
                                IProduct fdbProduct = fdbProducts[i];
                                TranslateFdbProduct(fdbProduct, ref currProduct);
                                outProducts[i] = currProduct;
                            }
                            break;
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Adds a list of Products to an order
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order to which to add the Product list</param>
        /// <param name="inBatchID">[In] The ID that identifies the batch of Products</param>
        /// <param name="inProducts">[In] The list of Products to add to the order</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Adds a list of Products to an order")]
        public HaspBssStatus AddProductsToOrder(int inOrderID, int inBatchID, Product[] inProducts)
        {
            HaspBssStatus status;
            if (inBatchID > 0)
            {
                if (inOrderID > 0)
                {
                    status = Initialize();
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        IOrder orderToCollectProduct;
                        status = GetOrderData(inOrderID, out orderToCollectProduct);
                        if (HaspBssStatus.HASP_BA_OK == status)
                        {
                            List<IProduct> oldIProductsInOrder;
                            status = GetOrderProducts(orderToCollectProduct, inBatchID, out oldIProductsInOrder);
                            if (HaspBssStatus.HASP_BA_OK == status)
                            {
                                List<IProduct> newIProductsInOrder = MergeOldAndNewProducts(oldIProductsInOrder, inProducts);
                                status = DeleteOldProducts(ref orderToCollectProduct, oldIProductsInOrder);
                                if (HaspBssStatus.HASP_BA_OK == status)
                                {
                                    int i = 0;
                                    foreach (IProduct iProduct in newIProductsInOrder)
                                    {
                                        if (HaspBssStatus.HASP_BA_OK != status)
                                        {
                                            break;
                                        }
                                        IProduct currIProduct = iProduct;
                                        status = ValidateProductAgainstOrder(currIProduct, orderToCollectProduct);
                                        if (HaspBssStatus.HASP_BA_OK != status)
                                        {
                                            break;
                                        }
                                        status = AddProductToOrder(ref currIProduct, ++i, ref orderToCollectProduct);
                                    }
                                    if (HaspBssStatus.HASP_BA_OK == status)
                                    {
                                        status = UpdateOrder(ref orderToCollectProduct, inBatchID);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    status = HaspBssStatus.HASP_BA_INVALID_INPUT;
                }
            }
            else
            {
                status = HaspBssStatus.HASP_BA_INVALID_BATCH_ID;
            }
            return status;
        }

        /// <summary>
        /// Creates a new order to which Products can be added
        /// </summary>
        /// <param name="inBatchID">[In] The ID that identifies the batch of orders created and inserted using this function</param>
        /// <param name="inOrder">[In/Out] The order that was inserted. After insertion, this will contain the order ID</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Creates a new order to which Products can be added")]
        public HaspBssStatus InsertOrder(int inBatchID, ref Order inOrder)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;

            if (inBatchID > 0)
            {
                status = ValidateNewOrder(inOrder);
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = Initialize();
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        IOrder fdbOrder = _haspSrm.HaspGetNewOrder();
                        if (fdbOrder != null)
                        {
                            TranslateBsaOrder(inOrder, fdbOrder);
                            if (fdbOrder.CustomerID != -1)
                            {
                                Customer existingCustomer;
                                status = GetCustomerData(fdbOrder.CustomerID, out existingCustomer);
                                if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                                {
                                    status = HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST;
                                }
                            }
                            if (HaspBssStatus.HASP_BA_OK == status)
                            {
                                status = InsertOrder(ref fdbOrder, inBatchID);
                                if (HaspBssStatus.HASP_BA_OK == status)
                                {
                                    TranslateFdbOrder(fdbOrder, ref inOrder);
                                }
                            }
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Deletes an order from the Business Studio Server. An order can only be deleted when
        /// the order status is On hold or Ready
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order to be deleted</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Deletes an order from the Business Studio Server. An order can only be deleted when the order status is On hold or Ready")]
        public HaspBssStatus DeleteOrder(int inOrderID)
        {
            HaspBssStatus status = Initialize();
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                status = DeleteOrderByOrderID(inOrderID);
            }
            return status;
        }

        /// <summary>
        /// Finalizes the order specification process so that the order is ready for burning to a HASP HL key,
        /// or for generating a Vendor-to-Customer (V2C) file or Product Key
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order that has been finalized</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Finalizes the order specification process so that the order is ready for burning to a HASP HL key, or for generating a Vendor-to-Customer (V2C) file or Product Key")]
        public HaspBssStatus FinalizeOrder(int inOrderID)
        {
            HaspBssStatus status = Initialize();
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                IOrder fdbOrder = _haspSrm.HaspGetNewOrder(inOrderID);

                if (fdbOrder != null)
                {
                    IOrder outOrder;
                    status = GetOrderData(inOrderID, out outOrder);
                    if (HaspBssStatus.HASP_BA_INVALID_INPUT == status)
                    {
                        status = HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB;
                    }
                    else if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        // if this is an update order
                        if (OrderType.UPDATE == (OrderType)outOrder.Type)
                        {
                            int keysNumber;
                            status = GetOrderKeysNumber(inOrderID, out keysNumber);
                            if (HaspBssStatus.HASP_BA_OK == status)
                            {
                                status = (outOrder.KeyCount == keysNumber) ?
                                    FinalizeOrder(ref fdbOrder) : HaspBssStatus.HASP_BA_KEYS_MISSING_IN_UPDATE_ORDER;
                            }
                        }
                        else
                        {
                            status = FinalizeOrder(ref fdbOrder);
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Reopens an order whose status is FINALIZED or PRODUCT_KEY_GENERATED for editing (the status
        /// of the order is changed to NEW).
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order to be unfinalized</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Reopen an order whose status is FINALIZED or PRODUCT_KEY_GENERATED for editing (the status of the order is changed to NEW)")]
        public HaspBssStatus UnfinalizeOrder(int inOrderID)
        {
            HaspBssStatus status = Initialize();
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                status = UnFinalizeOrderByOrderID(inOrderID);

                if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                {
                    status = HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST;
                }
            }
            return status;
        }

        /// <summary>
        /// Produces an order based on a HASP key identifier
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order to be produced</param>
        /// <param name="inHaspID">[In] The HASP key ID on which to produce the order</param>
        /// <param name="outV2C">[Out] The Vendor-to-Customer (V2C) file that is generated on production</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Produces an order based on a HASP key identifie")]
        public HaspBssStatus ProduceOrderByHaspID(int inOrderID, ulong inHaspID, out string outV2C)
        {
            HaspBssStatus haspBssStatus = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outV2C = string.Empty;
            if (inHaspID > 0)
            {
                haspBssStatus = Initialize();
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    IOrder fdbOrder;
                    haspBssStatus = GetOrderData(inOrderID, out fdbOrder);
                    // Get Order by ID.
                    if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                    {
                        if (OrderType.PRODUCT_KEYS == (OrderType)fdbOrder.Type) // Order type is Order.PRODUCT_KEYS.
                        {
                            haspBssStatus = HaspBssStatus.HASP_BA_CANNOT_CREATE_UPDATE_WITH_PRODUCT_KEYS_ORDER;
                        }
                    }
                }
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    haspBssStatus = ProduceOrder(inOrderID, inHaspID, out outV2C);
                }
            }
            return haspBssStatus;
        }

        /// <summary>
        /// Generate a V2C file for the Provisional Products in the order
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order to be produced</param>
        /// <param name="outV2C">[Out] The Vendor-to-Customer (V2C) file that is generated on production</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Generate a V2C file for the Provisional Products in the order")]
        public HaspBssStatus ProduceProvisionalOrder(int inOrderID, out string outV2C)
        {
            outV2C = string.Empty;
            HaspBssStatus haspBssStatus = Initialize();
            if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
            {
                IOrder fdbOrder;
                haspBssStatus = GetOrderData(inOrderID, out fdbOrder);
                // Get Order by ID.
                if ((HaspBssStatus.HASP_BA_OK == haspBssStatus) && 
                    (OrderType.PROVISIONAL != (OrderType)fdbOrder.Type))
                {
                    haspBssStatus = HaspBssStatus.HASP_BA_NOT_PROVISIONAL_ORDER;
                }
            }
            if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
            {
                haspBssStatus = GenerateProvisional(inOrderID, out outV2C);
            }
            return haspBssStatus;
        }

        /// <summary>
        /// Produces an order, based on a HASP key identifier, that will clean the HASP key and install a new
        /// order on it
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order to be produced</param>
        /// <param name="inHaspID">[In] The HASP key ID on which to produce the order</param>
        /// <param name="outV2C">[Out] The Vendor-to-Customer (V2C) file that is generated on production</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Produces an order, based on a HASP key identifier, that will clean the HASP key and install a new order on it")]
        public HaspBssStatus CleanAndProduceOrderByHaspID(int inOrderID, ulong inHaspID, out string outV2C)
        {
            HaspBssStatus haspBssStatus = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outV2C = string.Empty;
            if (inHaspID > 0)
            {
                haspBssStatus = Initialize();
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    IOrder fdbOrder;
                    haspBssStatus = GetOrderData(inOrderID, out fdbOrder);
                    // Get Order by ID.
                    if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                    {
                        if (OrderType.PRODUCT_KEYS == (OrderType)fdbOrder.Type) // Order type is Order.PRODUCT_KEYS.
                        {
                            haspBssStatus = HaspBssStatus.HASP_BA_CANNOT_CREATE_UPDATE_WITH_PRODUCT_KEYS_ORDER;
                        }
                    }
                }
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    haspBssStatus = CleanAndProduceOrder(inOrderID, inHaspID, out outV2C);
                }
            }
            return haspBssStatus;
        }

        /// <summary>
        /// Produces an order based on a Customer-to-Vendor (C2V) file
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order to be produced</param>
        /// <param name="inC2V">[In] The Customer-to-Vendor (C2V) file identifying the HASP key on which to produce the order</param>
        /// <param name="outV2C">[Out] The Vendor-to-Customer (V2C) file that is generated on production</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Produces an order based on a Customer-to-Vendor (C2V) file")]
        public HaspBssStatus ProduceOrderByC2V(int inOrderID, string inC2V, out string outV2C)
        {
            HaspBssStatus haspBssStatus = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outV2C = string.Empty;
            if (ValidateC2V(inC2V))
            {
                haspBssStatus = Initialize();
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    IOrder fdbOrder;
                    haspBssStatus = GetOrderData(inOrderID, out fdbOrder);
                    // Get Order by ID.
                    if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                    {
                        if (OrderType.PRODUCT_KEYS == (OrderType)fdbOrder.Type) // Order type is Order.PRODUCT_KEYS.
                        {
                            haspBssStatus = HaspBssStatus.HASP_BA_CANNOT_CREATE_UPDATE_WITH_PRODUCT_KEYS_ORDER;
                        }
                    }
                }
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    haspBssStatus = ProduceOrder(inOrderID, inC2V, out outV2C);
                }
            }
            return haspBssStatus;
        }

        /// <summary>
        /// Produces an order based on a Customer-to-Vendor (C2V) file and removes any pending orders
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order to be produced</param>
        /// <param name="inC2V">[In] The Customer-to-Vendor (C2V) file identifying the HASP key on which to produce the order</param>
        /// <param name="outV2C">[Out] The Vendor-to-Customer (V2C) file that is generated on production</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Produces an order based on a Customer-to-Vendor (C2V) file and removes any pending orders")]
        public HaspBssStatus ProduceOrderByC2VAndRemovePendingOrders(int inOrderID, string inC2V, out string outV2C)
        {
            HaspBssStatus haspBssStatus = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outV2C = string.Empty;
            if (ValidateC2V(inC2V))
            {
                haspBssStatus = Initialize();
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    IOrder fdbOrder;
                    haspBssStatus = GetOrderData(inOrderID, out fdbOrder);
                    // Get Order by ID.
                    if (HaspBssStatus.HASP_BA_OK == haspBssStatus && OrderType.PRODUCT_KEYS == (OrderType)fdbOrder.Type) // Order type is Order.PRODUCT_KEYS.
                    {
                        haspBssStatus = HaspBssStatus.HASP_BA_CANNOT_CREATE_UPDATE_WITH_PRODUCT_KEYS_ORDER;
                    }
                    else if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == haspBssStatus)
                    {
                        haspBssStatus = HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST;
                    }
                }
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    haspBssStatus = ProduceOrderAndRemovePendingOrders(inOrderID, inC2V, out outV2C);
                }
            }
            return haspBssStatus;
        }

        /// <summary>
        /// Retrieves an array of pending orders related to a specified Customer-to-Vendor (C2V)
        /// </summary>
        /// <param name="inC2V">[In] The Customer-to-Vendor (C2V) file from which to retrieve pending orders</param>
        /// <param name="outPendingOrders">[Out] The pending orders that are retrieved by the function call</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves an array of pending orders related to a specified Customer-to-Vendor (C2V)")]
        public HaspBssStatus GetPendingOrders(string inC2V, out PendingOrder[] outPendingOrders)
        {
            outPendingOrders = new PendingOrder[0];
            KeyInfo keyInfo;
            HaspBssStatus status = CheckInC2VGetKeyInfo(inC2V, out keyInfo);
            if (HaspBssStatus.HASP_BA_OK == status && keyInfo != null && keyInfo.PendingOrders != null)
            {
                outPendingOrders = keyInfo.PendingOrders;
            }
            return status;
        }

        /// <summary>
        /// Generates a list of Product Keys
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order for which product keys are generated</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Generates a list of Product Keys")]
        public HaspBssStatus GenerateProductKeys(int inOrderID)
        {
            HaspBssStatus haspBssStatus = HaspBssStatus.HASP_BA_INVALID_INPUT;
            if (inOrderID > 0)
            {
                haspBssStatus = Initialize();
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    IOrder fdbOrder;
                    haspBssStatus = GetOrderData(inOrderID, out fdbOrder);
                    // Get Order by ID.
                    if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                    {
                        if (OrderType.PRODUCT_KEYS != (OrderType)fdbOrder.Type) // Order type is not Order.PRODUCT_KEYS.
                        {
                            haspBssStatus = HaspBssStatus.HASP_BA_CANNOT_GENERATE_PRODUCT_KEYS_FOR_NON_PRODUCT_KEYS_ORDER;
                        }
                    }
                }
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    haspBssStatus = GenerateProductKeysByOrderID(inOrderID);
                }
            }
            return haspBssStatus;
        }

        /// <summary>
        /// Retrieves the Product Keys generated by the GenerateProductKeys function
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order from which to retrieve the Product Keys</param>
        /// <param name="outProductKeys">[Out] The Product Keys of the specified order</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves the Product Keys generated by the GenerateProductKeys function")]
        public HaspBssStatus GetProductKeys(int inOrderID, out string outProductKeys)
        {
            HaspBssStatus haspBssStatus = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outProductKeys = string.Empty;
            if (inOrderID > 0)
            {
                haspBssStatus = Initialize();
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    IOrder fdbOrder;
                    haspBssStatus = GetOrderData(inOrderID, out fdbOrder);
                    // Get Order by ID.
                    if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                    {
                        if (OrderType.PRODUCT_KEYS != (OrderType)fdbOrder.Type)
                        {
                            haspBssStatus = HaspBssStatus.HASP_BA_CANNOT_GET_PRODUCT_KEYS_FOR_NON_PRODUCT_KEYS_ORDER;
                        }
                    }
                }
                StringBuilder productKeysStr;
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    haspBssStatus = GetProductKeys(inOrderID, out productKeysStr) ;
                    outProductKeys = productKeysStr.ToString();
                }
            }
            return haspBssStatus;
        }

        /// <summary>
        /// A free parameter is one whose value can be specified when an order is finalized.
        /// Function retrieves the licensing parameters that were specified as 'Specify at order time'
        /// (for example, the number of executions), that are required so that an order can be finalized
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order from which to retrieve the free parameters</param>
        /// <param name="outFreeParameters">[Out] An array comprising the free parameters that are retrieved by the function call</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "A free parameter is one whose value can be specified when an order is finalized. Function retrieves the licensing parameters that were specified as 'Specify at order time' (for example, the number of executions), that are required so that an order can be finalized")]
        public HaspBssStatus GetOrderFreeParameters(int inOrderID, out FreeParameter[] outFreeParameters)
        {
            outFreeParameters = new FreeParameter[0];

            HaspBssStatus haspBssStatus = Initialize();

            if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
            {
                List<LicenseFreeParameter> fdbFreeParams;
                haspBssStatus = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetOrderFreeParameters(inOrderID, out fdbFreeParams));
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    List<LicenseFreeParameter> notFullFreeParams, fullFreeParam;
                    SeparateFreeParameters(fdbFreeParams, out notFullFreeParams, out fullFreeParam);
                    Dictionary<string, List<LicenseFreeParameter>> fullFreeParamByFeatureAndProduct = GetFullFreeParamsByFeaturesAndProducts(fullFreeParam);

                    outFreeParameters = new FreeParameter[notFullFreeParams.Count + fullFreeParamByFeatureAndProduct.Count];
                    List<string> serializedParamVector = new List<string>();
                    foreach (LicenseFreeParameter freeParam in fdbFreeParams)
                    {
                        string currSerializedFreeParam = String.Format("{0}+{1}", freeParam.ProductID, freeParam.FeatureID);
                        if (!freeParam.FullFreeParams)
                            currSerializedFreeParam += "+" + freeParam.ParamType;
                        if (!serializedParamVector.Contains(currSerializedFreeParam))
                            serializedParamVector.Add(currSerializedFreeParam);
                    }

                    for (int i = 0; i < notFullFreeParams.Count; i++)
                    {
                        LicenseFreeParameter fdbFreeParam = notFullFreeParams[i];
                        FreeParameter freeParam = new FreeParameter(fdbFreeParam.ProductID, fdbFreeParam.FeatureID, fdbFreeParam.FeatureName, fdbFreeParam.ParamType, fdbFreeParam.ParamValue,
                            fdbFreeParam.BaseProductID, fdbFreeParam.BaseProductName, fdbFreeParam.ProductLockType);
                        string currSerializedFreeParam = String.Format("{0}+{1}+{2}", freeParam.ProductID, freeParam.FeatureID,
                        FreeParameter.TranslateFreeParameterType(freeParam.Type));
                        int index = serializedParamVector.IndexOf(currSerializedFreeParam);
                        if (index >= 0 && index < outFreeParameters.Length)
                        {
                            outFreeParameters[index] = freeParam;
                        }
                    }

                    foreach (List<LicenseFreeParameter> freeParamList in fullFreeParamByFeatureAndProduct.Values)
                    {
                        FreeParameter freeParam = MergeFullFreeParams(freeParamList);
                        string currSerializedFreeParam = String.Format("{0}+{1}", freeParam.ProductID, freeParam.FeatureID);
                        int index = serializedParamVector.IndexOf(currSerializedFreeParam);
                        if (index >= 0 && index < outFreeParameters.Length)
                        {
                            outFreeParameters[index] = freeParam;
                        }
                    }
                }
            }
            return haspBssStatus;
        }

        /// <summary>
        /// Saves the array of free parameters that were generated using the GetOrderFreeParameters function
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order being finalized</param>
        /// <param name="inFreeParameters">[In] An array containing the free parameters that will be saved to the order</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Saves the array of free parameters that were generated using the GetOrderFreeParameters function")]
        public HaspBssStatus SetOrderFreeParameters(int inOrderID, FreeParameter[] inFreeParameters)
        {
            HaspBssStatus status;
            if (inOrderID > 0)
            {

                for (int i = 0; i < inFreeParameters.Length; i++)
                {
                    FreeParameter freeParam = inFreeParameters[i];
                    status = freeParam.ValidateAndPrepareParameter();

                    if (status != HaspBssStatus.HASP_BA_OK)
                    {
                        return status;
                    }

                    inFreeParameters[i] = freeParam;
                }

                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    IOrder iOrder;
                    status = GetOrderData(inOrderID, out iOrder);
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        foreach (FreeParameter freeParam in inFreeParameters)
                        {
                            if (HaspBssStatus.HASP_BA_OK != status)
                            {
                                break;
                            }

                            status = AddFreeParameterToOrder(freeParam.ProductID, freeParam.FeatureID, freeParam.Parameter, ref iOrder);
                        }
                        if (HaspBssStatus.HASP_BA_OK == status)
                        {
                            status = UpdateOrderFreeParams(ref iOrder);
                        }
                    }
                }
            }
            else
            {
                status = HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB;
            }
            return status;
        }

        /// <summary>
        /// A free memory segment is one whose value can be specified when a Product is being created.
        /// Function retrieves the free memory segments, including their sub-segments, that were
        /// defined as 'Specify at order time' during the Product creation process
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order being accessed</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "A free memory segment is one whose value can be specified when a Product is being created. Function retrieves the free memory segments, including their sub-segments, that were defined as 'Specify at order time' during the Product creation process")]
        public HaspBssStatus GetOrderFreeMemorySegments(int inOrderID, out FreeMemorySegment[] outFreeMemorySegments)
        {
            outFreeMemorySegments = new FreeMemorySegment[0];

            HaspBssStatus haspBssStatus = Initialize();

            if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
            {
                List<IMemorySegment> fdbMemorySegments;
                haspBssStatus = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetOrderFreeMemorySegments(inOrderID, out fdbMemorySegments));
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    List<int> productSegments = GetProductSegments(fdbMemorySegments);
                    outFreeMemorySegments = new FreeMemorySegment[productSegments.Count];
                    for (int i = 0; i < productSegments.Count; i++)
                    {
                        int segmentID = productSegments[i];
                        List<int> productFreeMemorySegments = GetSegmentsPerProduct(fdbMemorySegments, segmentID);
                        IMemorySegment iMemorySegment = fdbMemorySegments[productFreeMemorySegments[0]];
                        FreeMemorySegment memorySegment = new FreeMemorySegment(iMemorySegment.SegmentID,
                            (FreeMemoryType)iMemorySegment.MemorySegmetType,
                            iMemorySegment.ProductMemoryOffset, iMemorySegment.ProductMemorySize,
                            iMemorySegment.MemorySegmentName, iMemorySegment.MemorySegmentDescription);

                        List<FreeMemorySubSegment> subSegments = new List<FreeMemorySubSegment>();
                        for (int j = 0; j < productFreeMemorySegments.Count; j++)
                        {
                            IMemorySegment iSubSegment = fdbMemorySegments[productFreeMemorySegments[j]];
                            if (iSubSegment.OrderMemorySegmentID != int.MaxValue)
                            {
                                FreeMemorySubSegment subSegment = new FreeMemorySubSegment(iSubSegment.MemoryOffset,
                                    iSubSegment.MemorySize, iSubSegment.MemoryData);
                                subSegments.Add(subSegment);
                            }
                            else if (!IsMemoryDataEmpty(iMemorySegment.ProductMemoryData))
                            {
                                FreeMemorySubSegment subSegment = new FreeMemorySubSegment(iMemorySegment.ProductMemoryOffset,
                                    iMemorySegment.ProductMemorySize, iMemorySegment.ProductMemoryData);
                                subSegments.Add(subSegment);
                            }
                        }
                        memorySegment.InitializeSubSegments(subSegments);
                        outFreeMemorySegments[i] = memorySegment;
                    }
                }
            }
            return haspBssStatus;
        }

        /// <summary>
        /// Saves the array of free memory segments, together with the free memory sub-segments and the data
        /// stored within them, that were either retrieved using the GetOrderFreeMemorySegments function or
        /// created dynamically<param name="inOrderID">[In] The ID that identifies the order being finalized</param>
        /// <param name="inFreeMemorySegments">[In] An array containing the free memory segments that will be saved to the order</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Saves the array of free memory segments, together with the free memory sub-segments and the data stored within them, that were either retrieved using the GetOrderFreeMemorySegments function or created dynamically")]
        public HaspBssStatus SetOrderFreeMemorySegments(int inOrderID, FreeMemorySegment[] inFreeMemorySegments)
        {
            HaspBssStatus haspBssStatus;
            if (inOrderID > 0)
            {
                foreach (FreeMemorySegment freeMemorySegment in inFreeMemorySegments)
                {
                    haspBssStatus = freeMemorySegment.ValidateSubSegments();
                    if (haspBssStatus != HaspBssStatus.HASP_BA_OK)
                    {
                        return haspBssStatus;
                    }
                }

                haspBssStatus = Initialize();
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    IOrder outOrder;
                    haspBssStatus = GetOrderData(inOrderID, out outOrder);
                    if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                    {
                        List<IMemorySegment> segmentsToDelete = new List<IMemorySegment>();
                        List<IMemorySegment> segmentsToAdd = new List<IMemorySegment>();
                        Dictionary<int, List<int>> originalSubSegmentsIDsForOrder;
                        haspBssStatus = GetOriginalSubSegmentIDsForOrder(inOrderID, out originalSubSegmentsIDsForOrder);
                        if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                        {
                            foreach (FreeMemorySegment freeMemorySegment in inFreeMemorySegments)
                            {
                                List<int> originalSubSegmentIDs = new List<int>();
                                try
                                {
                                    originalSubSegmentIDs = originalSubSegmentsIDsForOrder[freeMemorySegment.ID];
                                }
                                catch (KeyNotFoundException)
                                {
                                }
                                foreach (int originalSubSegmentID in originalSubSegmentIDs)
                                {
                                    Aladdin.VendorCenter.FactoryDB.MemorySegment memorySegment = new Aladdin.VendorCenter.FactoryDB.MemorySegment();
                                    memorySegment.ID = freeMemorySegment.ID;
                                    memorySegment.OrderMemorySegmentID = originalSubSegmentID;
                                    memorySegment.MemoryData = string.Empty;
                                    memorySegment.MemorySize = 0;
                                    memorySegment.MemoryOffset = 0;
                                    segmentsToDelete.Add(memorySegment);
                                }

                                FreeMemorySubSegment[] subSegments = freeMemorySegment.SubSegments;
                                foreach (FreeMemorySubSegment subSegment in subSegments)
                                {
                                    Aladdin.VendorCenter.FactoryDB.MemorySegment memorySegment = new Aladdin.VendorCenter.FactoryDB.MemorySegment();
                                    memorySegment.ID = freeMemorySegment.ID;
                                    memorySegment.OrderMemorySegmentID = 0;
                                    memorySegment.MemoryData = subSegment.Data;
                                    memorySegment.MemorySize = subSegment.Size;
                                    memorySegment.MemoryOffset = subSegment.Offset;
                                    segmentsToAdd.Add(memorySegment);
                                }
                            }
                            haspBssStatus = UpdateOrderFreeMemories(ref outOrder, segmentsToDelete, segmentsToAdd);
                        }
                    }
                }
            }
            else
            {
                haspBssStatus = HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB;
            }
            return haspBssStatus;
        }

        /// <summary>
        /// Adds an array of HASP keys to an update Order
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order to which keys are being added</param>
        /// <param name="inKeys">[In] The ID of the Keys being added to the update order</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Adds an array of HASP keys to an update Order")]
        public HaspBssStatus AddKeysToOrder(int inOrderID, Key[] inKeys)
        {
            HaspBssStatus haspBssStatus = HaspBssStatus.HASP_BA_INVALID_INPUT;
            if (inOrderID > 0 && inKeys != null)
            {
                haspBssStatus = Initialize();
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    List<IKey> fdbKeys;
                    ConstructKeysList(inKeys, out fdbKeys);
                    haspBssStatus = AddKeysToOrder(inOrderID, fdbKeys);
                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_REQUIRED == haspBssStatus)
                    {
                        haspBssStatus = HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST;
                    }
                }
            }
            return haspBssStatus;
        }

        /// <summary>
        /// Searches for a HASP protection key, based on the input Customer to Vendor (C2V) file
        /// </summary>
        /// <param name="inC2v">[In] A C2V file in XML format</param>
        /// <param name="vendorID">[In] The ID that identifies the vendor of the C2V file</param>
        /// <param name="outKey">[Out] A Key object containing identification information about the protection key</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Searches for a HASP protection key, based on the input Customer to Vendor (C2V) file")]
        public HaspBssStatus LocateC2VKey(string inC2v, int vendorID, out Key outKey)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outKey = new Key();

            if (ValidateC2V(inC2v))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    List<IKey> fdbKeys;
                    status = GetC2VKeys(inC2v, vendorID.ToString(), out fdbKeys);
                    if (HaspBssStatus.HASP_BA_OK == status && fdbKeys.Count > 0)
                    {
                        string keyTypeName;
                        status = GetKeyTypeNameByKeyTypeID(fdbKeys[0].KeyType, out keyTypeName);
                        if (HaspBssStatus.HASP_BA_OK == status)
                        {
                            outKey = new Key(fdbKeys[0].KeyIdentifier, keyTypeName);
                        }
                    }                 
                    if ((HaspBssStatus.HASP_BA_OK == status) && (fdbKeys.Count == 0))
                    {
                        status = HaspBssStatus.HASP_BA_NO_KEYS;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Removes a list of HASP keys from an update order
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order from which keys are being removed</param>
        /// <param name="inKeys">[In] The ID of the Keys being removed from the order</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Removes a list of HASP keys from an update order")]
        public HaspBssStatus RemoveKeysFromOrder(int inOrderID, Key[] inKeys)
        {
            HaspBssStatus haspBssStatus = HaspBssStatus.HASP_BA_INVALID_INPUT;
            if (inOrderID > 0 && inKeys != null)
            {
                haspBssStatus = Initialize();
                if (HaspBssStatus.HASP_BA_OK == haspBssStatus)
                {
                    List<IKey> fdbKeys;
                    ConstructKeysList(inKeys, out fdbKeys);

                    haspBssStatus = RemoveKeysFromOrder(inOrderID, fdbKeys);
                }
            }
            return haspBssStatus;
        }

        /// <summary>
        /// Checks a Customer-to-Vendor (C2V) file into the Business Studio server
        /// </summary>
        /// <param name="inC2V">[In] A C2V file in XML format describing the characteristics and status of a HASP key</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Checks a Customer-to-Vendor (C2V) file into the Business Studio server")]
        public HaspBssStatus CheckInC2V(string inC2V)
        {
            KeyInfo outKeyInfo;
            return CheckInC2VGetKeyInfo(inC2V, out outKeyInfo);
        }

        /// <summary>
        /// Checks a Customer-to-Vendor (C2V) file into the Business Studio Server, and retrieves information
        /// about the HASP protection key to which the C2V relates. The collected data includes the Features
        /// stored on the key, pending orders for the key, and the memory that is stored on the key
        /// </summary>
        /// <param name="inC2V">[In] A C2V file in XML format describing the characteristics and status of a HASP key</param>
        /// <param name="outKeyInfo">[Out] A KeyInfo object containing the retrieved Key information</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Checks a Customer-to-Vendor (C2V) file into the Business Studio Server, and retrieves information about the HASP protection key to which the C2V relates. The collected data includes the Features stored on the key, pending orders for the key, and the memory that is stored on the key")]
        public HaspBssStatus CheckInC2VGetKeyInfo(string inC2V, out KeyInfo outKeyInfo)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outKeyInfo = new KeyInfo();

            if (ValidateC2V(inC2V))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = CheckInC2VAndGetKeyInfo(inC2V, false, out outKeyInfo);
                }
            }
            return status;
        }
        
        /// <summary>
        /// Checks a Customer-to-Vendor (C2V) file into the Business Studio Server, and synchronizes the Sentinel HASP
        /// Business Studio database using key information extracted from the C2V file. The collected data includes the
        /// Features stored on the key, pending orders for the key, and the memory that is stored on the key 
        /// </summary>
        /// <param name="inC2V">[In] A C2V file in XML format describing the characteristics and status of a HASP key</param>
        /// <param name="outKeyInfo">[Out] A KeyInfo object containing the retrieved Key information</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Checks a Customer-to-Vendor (C2V) file into the Business Studio Server, and synchronizes the Sentinel HASP Business Studio database using key information extracted from the C2V file. The collected data includes the Features stored on the key, pending orders for the key, and the memory that is stored on the key")]
        public HaspBssStatus SynchronizeDatabaseUsingKeyInfo(string inC2V, out KeyInfo outKeyInfo)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outKeyInfo = new KeyInfo();

            if (ValidateC2V(inC2V))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = CheckInC2VAndGetKeyInfo(inC2V, false, out outKeyInfo);

                    if (status == HaspBssStatus.HASP_BA_SERVER_INCONSISTENT_COUNTERS)
                    {
                        status = CheckInC2VAndGetKeyInfo(inC2V, true, out outKeyInfo);
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves an array of Sentinel HASP protection keys activated by entering a Product Key
        /// </summary>
        /// <param name="inProductKey">[In] The Product Key activating the protection keys</param>
        /// <param name="outKeys">[Out] An array of Key objects containing identification information about each protection key</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves an array of Sentinel HASP protection keys activated by entering a Product Key")]
        public HaspBssStatus GetKeysByProductKey(string inProductKey, out Key[] outKeys)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outKeys = new Key[0];

            if (!String.IsNullOrEmpty(inProductKey))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    List<IKey> fdbKeys;
                    status = GetKeysListByProductKey(inProductKey, out fdbKeys);
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        outKeys = new Key[fdbKeys.Count];
                        for (int i = 0; i < fdbKeys.Count && HaspBssStatus.HASP_BA_OK == status; i++)
                        {
                            string keyTypeName;
                            status = GetKeyTypeNameByKeyTypeID(fdbKeys[i].KeyType, out keyTypeName);
                            Key outKey = new Key(fdbKeys[i].KeyIdentifier, keyTypeName);
                            outKeys[i] = outKey;
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves the fingerprint of the hardware devices from a Customer-to-Vendor (C2V) file
        /// </summary>
        /// <param name="inC2V">[In] A C2V file in XML format describing the characteristics and status of a HASP key</param>
        /// <param name="outFingerprint">[Out] An array containing a list of devices and their matching serial numbers</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves the fingerprint of the hardware devices from a Customer-to-Vendor (C2V) file")]
        public HaspBssStatus GetFingerprintByC2V(string inC2V, out FingerprintDevice[] outFingerprint)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outFingerprint = new FingerprintDevice[0];
            if (ValidateC2V(inC2V))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    List<KeyValuePair<DeviceType, long>> fdbFingerprint;
                    status = GetFingerprintByC2V(inC2V, out fdbFingerprint);
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        outFingerprint = new FingerprintDevice[fdbFingerprint.Count];
                        for (int i = 0; i < fdbFingerprint.Count; i++)
                        {
                            KeyValuePair<DeviceType, long> fdbFP = fdbFingerprint[i];
                            FingerprintDevice fp = new FingerprintDevice(fdbFP.Key.Name, fdbFP.Value);
                            outFingerprint[i] = fp;
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves the fingerprint of the hardware devices from the Sentinel HASP database, according to HASP key ID
        /// </summary>
        /// <param name="inKeyID">[In] The HASP key ID</param>
        /// <param name="outFingerprint">[Out] An array containing a list of devices and their matching serial numbers</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves the fingerprint of the hardware devices from the Sentinel HASP database, according to HASP key ID")]
        public HaspBssStatus GetFingerprintByKeyID(string inKeyID, out FingerprintDevice[] outFingerprint)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outFingerprint = new FingerprintDevice[0];
            if (!String.IsNullOrEmpty(inKeyID))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    List<KeyValuePair<DeviceType, long>> fdbFingerprint;
                    status = GetFingerprintByKeyID(inKeyID, out fdbFingerprint);
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        outFingerprint = new FingerprintDevice[fdbFingerprint.Count];
                        for (int i = 0; i < fdbFingerprint.Count; i++)
                        {
                            KeyValuePair<DeviceType, long> fdbFP = fdbFingerprint[i];
                            FingerprintDevice fp = new FingerprintDevice(fdbFP.Key.Name, fdbFP.Value);
                            outFingerprint[i] = fp;
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Generates a Vendor-to-Customer (V2C) file which, when applied to the end-user machine on which cloning
        /// was detected, clears the license terms of Products that were locked to the HASP SL key and reinstalls
        /// the Provisional Product that was previously on the key
        /// </summary>
        /// <param name="inC2V">[In] A C2V file in XML format describing the characteristics and status of a HASP key</param>
        /// <param name="outV2C">[Out] A V2C file in XML format describing the characteristics and status of a HASP key</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Generates a Vendor-to-Customer (V2C) file which, when applied to the end-user machine on which cloning was detected, clears the license terms of Products that were locked to the HASP SL key and reinstalls the Provisional Product that was previously on the key")]
        public HaspBssStatus ClearClonedHaspSLKey(string inC2V, out string outV2C)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outV2C = string.Empty;

            if (ValidateC2V(inC2V))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = TerminateKey(inC2V, out outV2C);
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves the key history related to the key ID. The key history contains all the key information
        /// (memory and Features) that exists on the key, up to and including the production of an order
        /// </summary>
        /// <param name="inKeyID">[In] The HASP key ID whose history is required</param>
        /// <param name="inOrderID">[In] The ID of an order which was previously produced on the key. If, after this order was produced, any activation/maintenance took place, the key history returned by the function will not contain the changes made from the time when the order was produced until the current production</param>
        /// <param name="outKeyInfo">[Out] The KeyInfo object containing the retrieved key information. The members of this object are described in the Remarks section</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves the key history related to the key ID. The key history contains all the key information (memory and Features) that exists on the key, up to and including the production of an order")]
        public HaspBssStatus GetKeyHistoryByKeyID(UInt64 inKeyID, int inOrderID, out KeyInfo outKeyInfo)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_KEY_ID;
            outKeyInfo = new KeyInfo();
            if (inKeyID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = GetKeyHistory(inKeyID, inOrderID, out outKeyInfo);
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves the key history from a Customer-to-Vendor (C2V) file. The key history contains all the key
        /// information (memory and Features) that exists on the key, up to and including the production of an order
        /// </summary>
        /// <param name="inC2V">[In] A C2V file in XML format describing the characteristics and status of a HASP key</param>
        /// <param name="inOrderID">[In] The ID of an order which was previously produced on the key. If, after this order was produced, any activation/maintenance took place, the key history returned by the function will not contain the changes made from the time when the order was produced until the current production</param>
        /// <param name="outKeyInfo">[Out] The KeyInfo object containing the retrieved key information. The members of this object are described in the Remarks section</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves the key history from a Customer-to-Vendor (C2V) file. The key history contains all the key information (memory and Features) that exists on the key, up to and including the production of an order")]
        public HaspBssStatus GetKeyHistoryByC2V(string inC2V, int inOrderID, out KeyInfo outKeyInfo)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outKeyInfo = new KeyInfo();

            if (ValidateC2V(inC2V))
            {
                status = HaspBssStatus.HASP_BA_INVALID_KEY_ID;
                UInt64 keyId = GetKeyIDFromC2V(inC2V);
                if (keyId > 0)
                {
                    status = Initialize();
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        status = GetKeyHistory(keyId, inOrderID, out outKeyInfo);
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves an array of Sentinel HASP protection key orders according to the HASP key ID
        /// </summary>
        /// <param name="inKeyID">[In] The ID of the HASP key whose orders are retrieved</param>
        /// <param name="outKeyOrders">[Out] A KeyOrders object, containing the type of the key, its ID and an array of orders in the HASP database related to that key</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves an array of Sentinel HASP protection key orders according to the HASP key ID")]
        public HaspBssStatus GetKeyOrdersByKeyID(UInt64 inKeyID, out KeyOrders outKeyOrders)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_KEY_ID;
            outKeyOrders = new KeyOrders();
            if (inKeyID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = GetOrdersByKeyID(inKeyID, out outKeyOrders);

                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_KEY_DOES_NOT_EXIST;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves an array of Sentinel HASP protection key orders from a Customer-to-Vendor (C2V) file
        /// </summary>
        /// <param name="inC2V">[In] A C2V file in XML format describing the characteristics and status of a HASP key</param>
        /// <param name="outKeyOrders">[Out] A KeyOrders object, containing the type of the key, its ID and an array of orders in the HASP database related to that key</param>
        [WebMethod(EnableSession = true, Description = "Retrieves an array of Sentinel HASP protection key orders from a Customer-to-Vendor (C2V) file")]
        public HaspBssStatus GetKeyOrdersByC2V(string inC2V, out KeyOrders outKeyOrders)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outKeyOrders = new KeyOrders();

            if (ValidateC2V(inC2V))
            {
                status = HaspBssStatus.HASP_BA_INVALID_KEY_ID;
                UInt64 keyId = GetKeyIDFromC2V(inC2V);
                if (keyId > 0)
                {
                    status = Initialize();
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        status = GetOrdersByKeyID(keyId, out outKeyOrders);

                        if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                        {
                            status = HaspBssStatus.HASP_BA_KEY_DOES_NOT_EXIST;
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves an array of Sentinel HASP protection keys that all contain the same order, according to the
        /// order ID
        /// </summary>
        /// <param name="inOrderID">[In] The order ID</param>
        /// <param name="outKeys">[Out] An array of Key objects, containing identification information about each protection key produced with the order</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves an array of Sentinel HASP protection keys that all contain the same order, according to the order ID")]
        public HaspBssStatus GetKeysByOrderID(int inOrderID, out Key[] outKeys)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outKeys = new Key[0];

            if (inOrderID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    List<IKey> fdbKeys;
                    status = GetKeysListByOrderID(inOrderID, out fdbKeys);
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        outKeys = new Key[fdbKeys.Count];
                        for (int i = 0; i < fdbKeys.Count && HaspBssStatus.HASP_BA_OK == status; i++)
                        {
                            string keyTypeName;
                            status = GetKeyTypeNameByKeyTypeID(fdbKeys[i].KeyType, out keyTypeName);
                            Key outKey = new Key(fdbKeys[i].KeyIdentifier, keyTypeName);
                            outKeys[i] = outKey;
                        }
                    }
                    else if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves an array of available Sentinel HASP protection key types according to the specified order.
        /// For example, Max, NetTime, Time, and so on
        /// </summary>
        /// <param name="inOrderID">[In] The order ID</param>
        /// <param name="outKeyTypes">[Out] An array of key types included in the order</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves an array of available Sentinel HASP protection key types according to the specified order. For example, Max, NetTime, Time, and so on")]
        public HaspBssStatus GetAvailableKeyTypesByOrderID(int inOrderID, out string[] outKeyTypes)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outKeyTypes = new string[0];

            if (inOrderID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    List<KeyType> fdbKeyTypes;
                    status = GetOrderAvailableKeys(inOrderID, out fdbKeyTypes);
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        outKeyTypes = new string[fdbKeyTypes.Count];
                        for (int i = 0; i < fdbKeyTypes.Count; i++)
                        {
                            outKeyTypes[i] = fdbKeyTypes[i].Name;
                        }
                    }
                    else if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves Product properties according to the Product ID
        /// </summary>
        /// <param name="inProductID">[In] The Product ID</param>
        /// <param name="outProduct">[Out] The properties of the Product in the specified order</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves Product properties according to the Product ID")]
        public HaspBssStatus GetProductByID(int inProductID, out Product outProduct)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outProduct = new Product();
            if (inProductID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = GetProductData(inProductID, out outProduct);
                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_PRODUCT_DOES_NOT_EXIST;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves Product data according to a Product Name, Batch ID, and Base Product ID
        /// </summary>
        /// <param name="inProductName">[In] The name of the Product</param>
        /// <param name="inBatchID">[In] The ID that identifies the batch of Products</param>
        /// <param name="inBaseProductID">[In] The Product scope (that is, the ID of the Base Product of this Product)</param>
        /// <param name="outProduct">[Out] The Product whose data is being retrieved</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves Product data according to a Product Name, Batch ID, and Base Product ID")]
        public HaspBssStatus GetProductByName(string inProductName, int inBatchID, int inBaseProductID, out Product outProduct)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outProduct = new Product();

            if ((!String.IsNullOrEmpty(inProductName)) && (inBatchID > 0) && (inBaseProductID > 0))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = GetProductData(inProductName, inBatchID, inBaseProductID, out outProduct);
                }
            }
            return status;
        }

        /// <summary>
        /// Generates a Vendor-to-Customer (V2C) file that, when applied to a Sentinel HASP protection key,
        /// deletes all license data and memory on the key
        /// </summary>
        /// <param name="inC2V">[In] A C2V in XML format describing the characteristics and status of a HASP key</param>
        /// <param name="outV2C">[Out] A V2C file in XML format describing the characteristics and status of a HASP key</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Generates a Vendor-to-Customer (V2C) file that, when applied to a Sentinel HASP protection key, deletes all license data and memory on the key")]
        public HaspBssStatus GenerateFormatUpdateFile(string inC2V, out string outV2C)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outV2C = string.Empty;

            if (ValidateC2V(inC2V))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = FormatHaspKey(inC2V, out outV2C);
                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DIDNT_MATCH_MASK_OR_VALIDATION_SUBROUTINE == status)
                    {
                        status = HaspBssStatus.HASP_BA_INVALID_INPUT;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves array of customer information from the Sentinel HASP database
        /// </summary>
        /// <param name="inBatchID">[In] The value that will determine the subset of data retrieved in the returned array of customers</param>
        /// <param name="inReference">[In] Represents extra information entered in the Customer details dialog. This is a free text field that is supplied by the Business studio API and inserted into the organization management software database as is. It can be HTML code or a valid URL</param>
        /// <param name="outCustomers">[Out] The Customer array</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves array of customer information from the Sentinel HASP database")]
        public HaspBssStatus GetCustomers(int inBatchID, string inReference, out Customer[] outCustomers)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            Customer outCustomer = new Customer();
            outCustomers = new Customer[0];

            if (inBatchID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    List<ICustomer> fdbCustomers;
                    status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetCustomersByReference(inBatchID, inReference, out fdbCustomers));
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        outCustomers = new Customer[fdbCustomers.Count];
                        for (int i = 0; i < fdbCustomers.Count; i++)
                        {
                            ICustomer fdbCustomer = fdbCustomers[i];
                            TranslateFdbCustomer(fdbCustomer, ref outCustomer);
                            outCustomers[i] = outCustomer;
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves customer contact information, related to a specific customer ID
        /// </summary>
        /// <param name="inCustomerID">[In] The unique customer ID used to search customer data in the database</param>
        /// <param name="outCustomer">[Out] The retrieved Customer object</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves customer contact information, related to a specific customer ID")]
        public HaspBssStatus GetCustomerByID(int inCustomerID, out Customer outCustomer)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outCustomer = new Customer();

            if (inCustomerID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = GetCustomerData(inCustomerID, out outCustomer);

                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Inserts customer details in the Sentinel HASP database
        /// </summary>
        /// <param name="inBatchID">[In] The batch ID to which the customer details belong</param>
        /// <param name="inCustomer">[In/Out] The customer object with all relevant fields populated with data. After the function is called, the ID member of the customer is populated with a unique customer ID which is used to access customer information in the database</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Inserts customer details in the Sentinel HASP database")]
        public HaspBssStatus InsertCustomer(int inBatchID, ref Customer inCustomer)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;

            if (inBatchID > 0)
            {
                status = ValidateNewCustomer(inCustomer);
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = Initialize();
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        ICustomer fdbCustomer = _haspSrm.HaspGetNewCustomer();
                        if (fdbCustomer != null)
                        {
                            TranslateBsaCustomer(inCustomer, fdbCustomer);
                            status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspInsertCustomer(inBatchID, ref fdbCustomer));
                            if (HaspBssStatus.HASP_BA_OK == status)
                            {
                                TranslateFdbCustomer(fdbCustomer, ref inCustomer);
                            }
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Updates customer information
        /// </summary>
        /// <param name="inCustomer">[In/Out] The Customer object containing the information that needs to be updated</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Updates customer information")]
        public HaspBssStatus UpdateCustomer(ref Customer inCustomer)
        {
            HaspBssStatus status = ValidateNewCustomer(inCustomer);
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    ICustomer fdbCustomer = _haspSrm.HaspGetNewCustomer();
                    if (fdbCustomer != null)
                    {
                        TranslateBsaCustomer(inCustomer, fdbCustomer);
                        status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspUpdateCustomer(ref fdbCustomer));

                        if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                        {
                            status = HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST;
                        }
                        if (HaspBssStatus.HASP_BA_OK == status)
                        {
                            TranslateFdbCustomer(fdbCustomer, ref inCustomer);
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Inactivates a customer in the database
        /// </summary>
        /// <param name="inCustomerID">[In] The ID of the customer to make inactive</param>
        /// <param name="outCustomer">[Out] The Customer object updated with the information retrieved from the server</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Inactivates a customer in the database")]
        public HaspBssStatus ObsoleteCustomer(int inCustomerID, out Customer outCustomer)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outCustomer = new Customer();
            if (inCustomerID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspObsoleteCustomer(inCustomerID));
                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST;
                    }
                    else if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        status = GetCustomerData(inCustomerID, out outCustomer);
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Restores a customer who was previously specified as obsolete to the Sentinel HASP database
        /// </summary>
        /// <param name="inCustomerID">[In] The ID of the customer to make active</param>
        /// <param name="outCustomer">[Out] The Customer object updated with the information retrieved from the server</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Restores a customer who was previously specified as obsolete to the Sentinel HASP database")]
        public HaspBssStatus RestoreCustomer(int inCustomerID, out Customer outCustomer)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outCustomer = new Customer();
            if (inCustomerID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspUnobsoleteCustomer(inCustomerID));
                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST;
                    }
                    else if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        status = GetCustomerData(inCustomerID, out outCustomer);
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Adds customer details to an existing order
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order to which the customer details are added, or removed if a negative number is entered</param>
        /// <param name="inCustomerID">[In] The ID that associates a customer with an order</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Adds customer details to an existing order")]
        public HaspBssStatus AddCustomerToOrder(int inOrderID, int inCustomerID)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            if (inOrderID > 0 && inOrderID < int.MaxValue)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    IOrder fdbOrder;
                    status = GetOrderData(inOrderID, out fdbOrder);
                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST;
                    }
                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        if (inCustomerID > 0 && inCustomerID < int.MaxValue)
                        {
                            Customer outCustomer;
                            status = GetCustomerData(inCustomerID, out outCustomer);

                            if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                            {
                                status = HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST;
                            }
                            else if (HaspBssStatus.HASP_BA_OK == status)
                            {
                                fdbOrder.CustomerID = inCustomerID;
                                status = UpdateOrder(ref fdbOrder, fdbOrder.VendorID);
                            }
                        }
                        else if (0 != fdbOrder.CustomerID)
                        {
                            status = RemoveCustomerFromOrder(inOrderID);
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves customer contact information, related to a specific order
        /// </summary>
        /// <param name="inOrderID">[In] The unique order ID used to search customer data related to the order in the database</param>
        /// <param name="outCustomer">[Out] A Customer object containing the retrieved customer information</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves customer contact information, related to a specific order")]
        public HaspBssStatus GetCustomerByOrderID(int inOrderID, out Customer outCustomer)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outCustomer = new Customer();

            if (inOrderID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    IOrder fdbOrder;
                    status = GetOrderData(inOrderID, out fdbOrder);
                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST;
                    }

                    if (HaspBssStatus.HASP_BA_OK == status)
                    {
                        if (fdbOrder.CustomerID > 0 && fdbOrder.CustomerID < int.MaxValue)
                        {
                            status = GetCustomerData(fdbOrder.CustomerID, out outCustomer);

                            if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                            {
                                status = HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST;
                            }
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Converts the Vendor-to-Customer (V2C) file to an executable file, and sends it to the customer
        /// </summary>
        /// <param name="inV2C">[In] A C2V file in XML format describing the characteristics and status of a HASP key</param>
        /// <param name="outExe">[Out] The executable version of the V2C file</param>
        [WebMethod(EnableSession = true, Description = "Converts the Vendor-to-Customer (V2C) file to an executable file, and sends it to the customer")]
        public HaspBssStatus GetExecutableFromV2C(string inV2C, out byte[] outExe)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outExe = new byte[0];
            if (ValidateV2C(inV2C))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = ConvertV2CToExe(inV2C, out outExe);
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves Product data according to Product ID
        /// </summary>
        /// <param name="inProductID">[In] The ID number of the Product in the database</param>
        /// <param name="outProductData">[Out] The core Product data</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves Product data according to Product ID")]
        public HaspBssStatus GetProductDataByID(int inProductID, out ProductData outProductData)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outProductData = new ProductData();
            if (inProductID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = GetProductData(inProductID, out outProductData);

                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_PRODUCT_DOES_NOT_EXIST;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieves the list of Features that can be excluded, related to a specific order ID
        /// </summary>
        /// <param name="inOrderID">[In] The ID of the order including the products that contain the Features</param>
        /// <param name="outExcludeFeatures">[Out] A list of ExcludeFeature objects</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieves the list of Features that can be excluded, related to a specific order ID")]
        public HaspBssStatus GetOrderExcludableFeatures(int inOrderID, out ExcludeFeature[] outExcludeFeatures)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;

            outExcludeFeatures = new ExcludeFeature[0];

            if (inOrderID > 0)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = GetExcludableFeatures(inOrderID, out outExcludeFeatures);
                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Excludes a Feature from a Sentinel HASP protection key at order time
        /// </summary>
        /// <param name="inOrderID">[In] The ID that identifies the order which includes the product containing the Feature</param>
        /// <param name="inExcludeFeatures">[In] A list of ExcludeFeature objects</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Excludes a Feature from a Sentinel HASP protection key at order time")]
        public HaspBssStatus ExcludeFeaturesFromOrder(int inOrderID, ExcludeFeature[] inExcludeFeatures)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            
            if (inOrderID > 0 && inExcludeFeatures != null)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = SetExcludableFeatures(inOrderID, inExcludeFeatures);

                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB == status)
                    {
                        status = HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Retrieve information about a Product key
        /// </summary>
        /// <param name="inProductKey">[In] The Product key</param>
        /// <param name="outEnabled">[Out] Whether or not activation of the Product key is enabled</param>
        /// <param name="outMaxActivations">[Out] The maximum allowable total amount of copies a customer can produce by activating this Product</param>
        /// <param name="outActivationsLeft">[Out] The total amount of copies a customer can still produce by activating this Product</param>
        /// <param name="outOrderID">[Out] The order ID of the Product</param>
        /// <param name="outCustomerID">[Out] The ID that identifies the customer to whom the Product key belongs</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Retrieve information about a Product key")]
        public HaspBssStatus GetProductKeyProperties(string inProductKey, out bool outEnabled, out int outMaxActivations, out int outActivationsLeft, out int outOrderID, out int outCustomerID)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outEnabled = false;
            outMaxActivations = 0;
            outActivationsLeft = 0;
            outOrderID = 0;
            outCustomerID = 0;

            if (!string.IsNullOrEmpty(inProductKey))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = ErrorTranslator.TranslateFdbError(_haspSrm.GetProductKeyData(inProductKey, out outEnabled, out outCustomerID, out outOrderID, out outMaxActivations, out outActivationsLeft));
                }
            }
            return status;
        }

        /// <summary>
        /// Increase the total number of activations for the Product key by 1
        /// </summary>
        /// <param name="inProductKey">[In] The Product key</param>
        [WebMethod(EnableSession = true, Description = "Increase the total number of activations for the Product key by 1")]
        public HaspBssStatus IncreaseProductKeyActivations(string inProductKey)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;

            if (!String.IsNullOrEmpty(inProductKey))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = ErrorTranslator.TranslateFdbError(_haspSrm.IncreaseProductKeyActivations(inProductKey));
                }
            }
            return status;
        }

        /// <summary>
        /// Enable a Product key so that the Product can be activated
        /// </summary>
        /// <param name="inProductKey">[In] The Product key</param>
        /// <param name="inOrderID">[In] The order ID of the Product</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Enable a Product key so that the Product can be activated")]
        public HaspBssStatus EnableProductKey(string inProductKey, int inOrderID)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;

            if (!String.IsNullOrEmpty(inProductKey) && 0 < inOrderID)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = ErrorTranslator.TranslateFdbError(_haspSrm.EnableProductKey(inOrderID, inProductKey));
                }
            }
            return status;
        }

        /// <summary>
        /// Disable a Product key so that the Product cannot be activated
        /// </summary>
        /// <param name="inProductKey">[In] The Product key</param>
        /// <param name="inOrderID">[In] The order ID of the Product</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Disable a Product key so that the Product cannot be activated")]
        public HaspBssStatus DisableProductKey(string inProductKey, int inOrderID)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            if (!String.IsNullOrEmpty(inProductKey) && 0 < inOrderID)
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = ErrorTranslator.TranslateFdbError(_haspSrm.DisableProductKey(inOrderID, inProductKey));
                }
            }
            return status;
        }

        /// <summary>
        /// Generate a V2C file to send to a customer to manually activate a Product
        /// </summary>
        /// <param name="inProductKey">[In] A product key</param>
        /// <param name="inC2V">[In] A C2V file generated by the customer in the API using HaspGenerateHaspInfo</param>
        /// <param name="outV2C">[Out] A V2C file generated from the product and C2V file</param>
        /// <returns>HaspBssStatus</returns>
        [WebMethod(EnableSession = true, Description = "Generate a V2C file to send to a customer to manually activate a Product")]
        public HaspBssStatus Activate(string inProductKey, string inC2V, out string outV2C)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_INVALID_INPUT;
            outV2C = string.Empty;

            if (!String.IsNullOrEmpty(inProductKey) && ValidateC2V(inC2V))
            {
                status = Initialize();
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    List<IPendingOrder> fdbPendingOrders;
                    status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspActivate(inProductKey, inC2V, out outV2C, out fdbPendingOrders));

                    if (HaspBssStatus.HASP_BA_SERVER_PARAMETER_DIDNT_MATCH_MASK_OR_VALIDATION_SUBROUTINE == status)
                    {
                        status = HaspBssStatus.HASP_BA_INVALID_INPUT;
                    }
                }
            }
            return status;
        }

        private HaspBssStatus GetFilteredProducts(int inBatchID, string inReference, ObjectFilter filter, out Product[] outProducts)
        {
            outProducts = new Product[0];
            Product currProduct = new Product();
            List<IProduct> fdbProducts;
            HaspBssStatus status = Initialize();
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                status = GetProductsByFilter(inBatchID, filter, inReference, out fdbProducts);
                if ((HaspBssStatus.HASP_BA_OK == status) && (fdbProducts.Count > 0))
                {
                    fdbProducts = fdbProducts.FindAll(FindNotObsoleteProducts);
                    outProducts = new Product[fdbProducts.Count];
                    for (int i = 0; i < fdbProducts.Count; i++)
                    {
                        IProduct fdbProduct = fdbProducts[i];
                        TranslateFdbProduct(fdbProduct, ref currProduct);
                        outProducts[i] = currProduct;
                    }
                }
            }
            return status;
        }

        private HaspSrmDB GetHandle()
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
                return (HaspSrmDB)HttpContext.Current.Session[HANDLE_CONTAINER];
            return _haspSrm;
        }

        private void SetHandle(HaspSrmDB haspSrmDB)
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
                HttpContext.Current.Session[HANDLE_CONTAINER] = haspSrmDB;
            else
                _haspSrm = haspSrmDB;
        }

        private HaspBssStatus Initialize()
        {
            // Check if the OS is 64-bit
            if (IsOS64Bit())
            {
                return HaspBssStatus.HASP_BA_CANNOT_RUN_ON_64BIT_OPERATING_SYSTEM;
            }
            HaspBssStatus status = HaspBssStatus.HASP_BA_OK;
            _haspSrm = GetHandle();
            if (_haspSrm == null && HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                status = HaspBssStatus.HASP_BA_WEBSERVICE_LOGIN_DOESNT_EXIST;
            }
            else
            {
                if (_haspSrm == null)
                {
                    if (HttpContext.Current == null || HttpContext.Current.Session == null)
                    {
                        status = HaspBssStatus.HASP_BA_LOCAL_LOGIN_DOESNT_EXIST;
                        return status;
                    }
                }
                if (_haspSrm == null)
                {
                    status = HaspBssStatus.HASP_BA_INVALID_HANDLE;
                }
            }
            return status;
        }

        private static HaspBssStatus Initialize(string inUserName, string inPassword, string inUrl, out HaspSrmDB haspSrmDB)
        {
            haspSrmDB = new HaspSrmDB();
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(haspSrmDB.HaspInit(inUrl, inUserName, inPassword, APPLICATION_NAME));
            if (status != HaspBssStatus.HASP_BA_OK)
            {
                haspSrmDB = null;
            }
            return status;
        }

        private static HaspBssStatus ValidateNewOrder(Order inOrder)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_OK;
            if (inOrder.Type != OrderType.HASP_HL &&
                inOrder.Type != OrderType.PRODUCT_KEYS &&
                inOrder.Type != OrderType.UPDATE &&
                inOrder.Type != OrderType.PROVISIONAL)
            {
                return HaspBssStatus.HASP_BA_INVALID_INPUT;
            }
            if (inOrder.Type == OrderType.HASP_HL || inOrder.Type == OrderType.UPDATE)
            {
                if (inOrder.NumberOfKeys > MAX_KEYS || inOrder.NumberOfKeys < 1)
                {
                    status = HaspBssStatus.HASP_BA_INVALID_AMOUNT_OF_KEYS;
                    return status;
                }
            }
            if (inOrder.Type == OrderType.PRODUCT_KEYS)
            {
                if (inOrder.MaxActivations > MAX_ACTIVATIONS || inOrder.MaxActivations < 1)
                {
                    status = HaspBssStatus.HASP_BA_INVALID_MAX_ACTIVATIONS;
                }
            }
            return status;
        }

        private static HaspBssStatus ValidateNewCustomer(Customer customer)
        {
            if (customer != null)
            {
                if (!String.IsNullOrEmpty(customer.Name) || !String.IsNullOrEmpty(customer.Phone) || !String.IsNullOrEmpty(customer.Fax) || !String.IsNullOrEmpty(customer.EMail) ||
                    !String.IsNullOrEmpty(customer.Reference) || !String.IsNullOrEmpty(customer.Address) || !String.IsNullOrEmpty(customer.ZipCode) || !String.IsNullOrEmpty(customer.Contact))
                {
                    return HaspBssStatus.HASP_BA_OK;
                }
            }
            return HaspBssStatus.HASP_BA_INVALID_INPUT;    
        }

        private static HaspBssStatus ValidateProductAgainstOrder(IProduct product, IOrder order)
        {
            HaspBssStatus status = CheckCollisionBetweenOrderAndProductLockTypes(product, order);
            if (HaspBssStatus.HASP_BA_OK != status)
            {
                return status;
            }
            return CheckCollisionBetweenOrderAndProductTypes(product, order);
        }

        private static HaspBssStatus CheckCollisionBetweenOrderAndProductLockTypes(IProduct product, IOrder order)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_OK;
            if (ProductLockType.HASP_SL_ONLY == (ProductLockType)product.LockType && OrderType.HASP_HL == (OrderType)order.Type) // Order type is Order.HASP_HL.
            {
                status = HaspBssStatus.HASP_BA_COLLISION_BETWEEN_ORDER_AND_PRODUCTS_LOCK_TYPES;
            }
            return status;
        }

        private static HaspBssStatus CheckCollisionBetweenOrderAndProductTypes(IProduct product, IOrder order)
        {
            HaspBssStatus status = HaspBssStatus.HASP_BA_OK;

            if ((OrderType.PROVISIONAL == (OrderType)order.Type && ProductType.PROVISIONAL != (ProductType)product.Type)||
                (ProductType.PROVISIONAL == (ProductType)product.Type && OrderType.PROVISIONAL != (OrderType)order.Type))
            {
                status = HaspBssStatus.HASP_BA_COLLISION_BETWEEN_ORDER_AND_PRODUCTS_TYPES;
            }
            return status;
        }

        private HaspBssStatus GetOrdersList(int inBatchID, string inReference, ObjectFilter filter, OrderStatusType inOrderStatusType, out Order[] outOrders)
        {
            Order currOrder = new Order();
            outOrders = new Order[0];
            List<IOrder> fdbOrders;
            HaspBssStatus status = Initialize();
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                status = GetOrders(inBatchID, filter, inReference, inOrderStatusType, out fdbOrders);
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    outOrders = new Order[fdbOrders.Count];
                    for (int i = 0; i < fdbOrders.Count; i++)
                    {
                        IOrder fdbOrder = fdbOrders[i];
                        TranslateFdbOrder(fdbOrder, ref currOrder);
                        outOrders[i] = currOrder;
                    }
                }
            }
            return status;
        }

        private HaspBssStatus GetOriginalSubSegmentIDsForOrder(int inOrderID, out Dictionary<int, List<int>> originalSubSegmentsIDsForOrder)
        {
            originalSubSegmentsIDsForOrder = new Dictionary<int, List<int>>();

            List<IMemorySegment> fdbMemorySegments;
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetOrderFreeMemorySegments(inOrderID, out fdbMemorySegments));
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                List<int> productSegments = GetProductSegments(fdbMemorySegments);
                for (int i = 0; i < productSegments.Count; i++)
                {
                    int segmentID = productSegments[i];
                    List<int> productFreeMemorySegments = GetSegmentsPerProduct(fdbMemorySegments, segmentID);
                    IMemorySegment iMemorySegment = fdbMemorySegments[productFreeMemorySegments[0]];
                    
                    List<int> subSegmentIDs = new List<int>();
                    for (int j = 0; j < productFreeMemorySegments.Count; j++)
                    {
                        IMemorySegment iSubSegment = fdbMemorySegments[productFreeMemorySegments[j]];
                        if (int.MaxValue != iSubSegment.OrderMemorySegmentID)
                        {
                            try
                            {
                                subSegmentIDs.Add(iSubSegment.OrderMemorySegmentID);
                            }
                            catch (ArgumentException)
                            {  
                            }
                        }
                    }
                    originalSubSegmentsIDsForOrder.Add(iMemorySegment.SegmentID, subSegmentIDs);
                }
            }
            return status;
        }

        private static List<int> GetProductSegments(IEnumerable<IMemorySegment> memorySegments)
        {
            List<int> segmentIDs = new List<int>();
            foreach (Aladdin.VendorCenter.FactoryDB.MemorySegment currMemorySegment in memorySegments)
            {
                if (!segmentIDs.Contains(currMemorySegment.SegmentID))
                {
                    segmentIDs.Add(currMemorySegment.SegmentID);
                }
            }
            return segmentIDs;
        }

        private static List<int> GetSegmentsPerProduct(IList<IMemorySegment> memorySegments, int segmentID)
        {
            List<int> freeMemorySegments = new List<int>();
            for (int i = 0; i < memorySegments.Count; i++)
            {
                IMemorySegment currMemorySegment = memorySegments[i];
                if (currMemorySegment.SegmentID == segmentID)
                {
                    freeMemorySegments.Add(i);
                }
            }
            return freeMemorySegments;
        }

        private static string FormatUrl(string server, string port)
        {
            string formattedServer = server;
            if (String.Compare(server, 0, "https://", 0, 4, true) != 0)
            {
                formattedServer = String.Format("{0}{1}", "https://", server);
            }
            return string.Format("{0}:{1}{2}", formattedServer, port, "/HASPLogin");
        }

        private static bool ValidateServer(string inServer)
        {
            string serverName = inServer;
            if (string.IsNullOrEmpty(serverName))
            {
                return false;
            }
            int index = -1;
            try
            {
                index = inServer.IndexOf("//");
            }
            catch (System.ArgumentNullException)
            {
            }
            if (-1 != index)
            {
                try
                {
                    serverName = inServer.Substring(index + 2);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }
            if (serverName.Length > 52)
            {
                return false;
            }
            if (serverName.IndexOfAny(new char[] { '/', '\\', '[', ']', '"', ':', ';', '|', '<', '>', '+', '=', ',', '?', '*', ' ' }) != -1)
            {
                return false;
            }
            return true;
        }

        private static bool ValidateCredentials(string credentials)
        {
            if (string.IsNullOrEmpty(credentials) || credentials.Length > 32)
            {
                return false;
            }
            return true;
        }

        private static bool ValidatePort(string portStr)
        {
            int port;
            int.TryParse(portStr, out port);
            if (port < 1 || port > 65535)
            {
                return false;
            }
            return true;
        }

        private static bool ValidateC2V(string c2VStr)
        {
            if (string.IsNullOrEmpty(c2VStr))
            {
                return false;
            }
            bool retVal = false;
            string trimmedC2V = c2VStr.Substring(0, c2VStr.LastIndexOf(">") + 1);
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            try
            {
                xmlDocument.LoadXml(trimmedC2V);
                bool hasKeyID = false;
                bool hasVendorID = false;
                bool hasC2VData = false;
                XmlNode haspNode = xmlDocument.SelectSingleNode("/hasp_info/haspscope/hasp");
                if (haspNode != null)
                {
                    XmlAttribute attrID = haspNode.Attributes["id"];
                    if (attrID != null)
                    {
                        if ("" != attrID.InnerText)
                        {
                            hasKeyID = true;
                        }
                    }
                }
                XmlNode vendorNode = xmlDocument.SelectSingleNode("/hasp_info/haspscope/hasp/vendor");
                if (vendorNode != null)
                {
                    XmlAttribute attrID = vendorNode.Attributes["id"];
                    if (attrID != null)
                    {
                        if ("" != attrID.InnerText)
                        {
                            hasVendorID = true;
                        }
                    }
                }
                XmlNode vendorIDNode;
                if (!hasVendorID)
                {
                    vendorIDNode = xmlDocument.SelectSingleNode("/hasp_info/haspscope/hasp/vendor_id");
                    if (vendorIDNode != null)
                    {
                        if ("" != vendorIDNode.InnerText)
                        {
                            hasVendorID = true;
                        }
                    }
                }

                XmlNode c2VNode = xmlDocument.SelectSingleNode("/hasp_info/c2v");
                if (c2VNode != null)
                {
                    if ("" != c2VNode.InnerText)
                    {
                        hasC2VData = true;
                    }
                }
                if (hasKeyID && hasVendorID && hasC2VData)
                {
                    retVal = true;
                }          
            }
            catch (XmlException)
            {
                retVal = false;
            }
            return retVal;
        }

        private static bool ValidateV2C(string v2CStr)
        {
            if (string.IsNullOrEmpty(v2CStr))
            {
                return false;
            }
            bool retVal = false;
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            try
            {
                xmlDocument.LoadXml(v2CStr);
                bool hasVendorID = false;
                bool hasKeyID = false;
                bool hasV2CData = false;

                XmlNode vendorNode = xmlDocument.SelectSingleNode("/hasp_info/haspscope/vendor");
                if (vendorNode != null)
                {
                    XmlAttribute attrID = vendorNode.Attributes["id"];
                    if (attrID != null)
                    {
                        if ("" != attrID.InnerText)
                        {
                            hasVendorID = true;
                        }
                    }
                }
                
                XmlNode haspNode = xmlDocument.SelectSingleNode("/hasp_info/haspscope/vendor/hasp");
                if (haspNode != null)
                {
                    XmlAttribute id = haspNode.Attributes["id"];
                    if (id != null)
                    {
                        if ("" != id.InnerText)
                        {
                            hasKeyID = true;
                        }
                    }
                }

                XmlNode v2CNode = xmlDocument.SelectSingleNode("/hasp_info/v2c");
                if (v2CNode != null)
                {
                    if ("" != v2CNode.InnerText)
                    {
                        hasV2CData = true;
                    }
                }

                if (hasVendorID && hasKeyID && hasV2CData)
                {
                    retVal = true;
                }

            }
            catch (XmlException)
            {
                retVal = false;
            }
            return retVal;
        }

        private static void TranslateBsaProduct(Product inProduct, IProduct refIProduct)
        {
            refIProduct.Description = inProduct.Description;
            refIProduct.ExternalData = inProduct.Reference;
            refIProduct.Type = (VendorCenter.FactoryDB.ProductType)inProduct.Type;
            refIProduct.Name = inProduct.Name;
        }

        private static void TranslateBsaOrder(Order inOrder, IOrder refFdbOrder)
        {
            refFdbOrder.Description = inOrder.Description;
            refFdbOrder.OrderRef = inOrder.Reference;
            refFdbOrder.Type = (VendorCenter.FactoryDB.OrderType)inOrder.Type;
            refFdbOrder.KeyCount = inOrder.NumberOfKeys;
            refFdbOrder.MaxActivations = inOrder.MaxActivations;
            refFdbOrder.Acknowledge = inOrder.NeedConfirmation;
            refFdbOrder.Priority = 2;
            if (inOrder.CustomerID > 0 && inOrder.CustomerID < int.MaxValue)
            {
                refFdbOrder.CustomerID = inOrder.CustomerID;
            }
        }

        private static void TranslateFdbProduct(IProduct inIProduct, ref Product refProduct)
        {
            refProduct = new Product(inIProduct.ID, inIProduct.Name, inIProduct.Description, inIProduct.ExternalData,
            (ProductStatus)inIProduct.Status, (ProductLockType)inIProduct.LockType, (ProductType)inIProduct.Type, inIProduct.ProductScope, inIProduct.CloneProtection);
        }

        private static void TranslateFdbOrder(IOrder inFdbOrder, ref Order refOrder)
        {
            int customerID = 0;
            if (inFdbOrder.CustomerID > 0 && inFdbOrder.CustomerID < int.MaxValue)
            {
                customerID = inFdbOrder.CustomerID;
            }
            refOrder = new Order(inFdbOrder.ID, inFdbOrder.Description, inFdbOrder.OrderRef, (OrderType)inFdbOrder.Type,
            inFdbOrder.KeyCount, inFdbOrder.MaxActivations, inFdbOrder.CreationDate, inFdbOrder.ProductionDate,
            customerID, (OrderStatus)inFdbOrder.Status, inFdbOrder.Acknowledge);
        }

        private static void TranslateBsaCustomer(Customer customer, ICustomer fdbCustomer)
        {
            fdbCustomer.ID = customer.ID;
            fdbCustomer.Name = customer.Name;
            fdbCustomer.Phone = customer.Phone;
            fdbCustomer.Fax = customer.Fax;
            fdbCustomer.eMail = customer.EMail;
            fdbCustomer.Reference = customer.Reference;
            fdbCustomer.Address = customer.Address;
            fdbCustomer.ZipCode = customer.ZipCode;
            fdbCustomer.Contact = customer.Contact;
        }

        private static void TranslateFdbCustomer(ICustomer fdbCustomer, ref Customer customer)
        {
            customer = new Customer(fdbCustomer.ID, (CustomerStatus)fdbCustomer.Status, fdbCustomer.Name, fdbCustomer.Phone,
            fdbCustomer.Fax, fdbCustomer.eMail, fdbCustomer.Reference, fdbCustomer.Address, fdbCustomer.ZipCode,
            fdbCustomer.Contact);
        }

        private void ConstructKeysList(IEnumerable<Key> inKeys, out List<IKey> outKeys)
        {
            outKeys = new List<IKey>();
            foreach (Key key in inKeys)
            {
                if (key != null)
                {
                    if (key.HaspID != 0)
                    {
                        IKey fdbKey = _haspSrm.HaspGetNewKey();
                        fdbKey.KeyIdentifier = key.HaspID;
                        outKeys.Add(fdbKey);
                    }
                }
            }
        }

        private static bool IsOS64Bit()
        {
            bool retVal = false;
            int ptrSize = IntPtr.Size;
            if (8 == ptrSize)
            {
                retVal = true;
            }
            return retVal;
        }

        private static bool FindNotObsoleteProducts(IProduct product)
        {
            if (StatusType.OBSOLETE != product.Status)
            {
                return true;
            }
            return false;
        }

        private static bool ExtractPublisherData(string inC2V, out string outC2V, out int outPublisherData)
        {
            bool publisherDataFound = false;
            outC2V = null;
            outPublisherData = -1;
            if (!String.IsNullOrEmpty(inC2V))
            {
                string strC2V = inC2V.Trim();
                if (!strC2V.EndsWith(">"))
                {
                    string dataStr = strC2V.Substring(strC2V.LastIndexOf(">") + 1).Trim();
                    strC2V = strC2V.Substring(0, strC2V.LastIndexOf(">") + 1);
                    int publisherData;
                    if (int.TryParse(dataStr, out publisherData) && "" != strC2V)
                    {
                        outC2V = strC2V;
                        outPublisherData = publisherData;
                        publisherDataFound = true;
                    }
                }
            }
            return publisherDataFound;
        }

        private static bool IsMemoryDataEmpty(string inputStr)
        {
            bool emptyMemory = true;
            byte[] inputByteArray = new byte[0];
            try
            {
                inputByteArray = Convert.FromBase64String(inputStr);
            }
            catch (ArgumentNullException)
            {
            }
            catch (FormatException)
            {
            }
            
            foreach (byte c in inputByteArray)
            {
                if (c != 0)
                {
                    emptyMemory = false;
                    break;
                }
            }
            return emptyMemory;
        }

        private static ulong GetKeyIDFromC2V(string inC2V)
        {
            ulong outVal = 0;
            if (inC2V != null)
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                try
                {
                    xmlDocument.LoadXml(inC2V.Substring(0, inC2V.LastIndexOf(">") + 1));
                    try
                    {
                        XmlNode haspNode = xmlDocument.SelectSingleNode("/hasp_info/haspscope/hasp");
                        if (haspNode != null)
                        {
                            XmlAttribute attrHaspID = haspNode.Attributes["id"];
                            if (attrHaspID != null)
                            {
                                string strHaspID = attrHaspID.InnerText;
                                UInt64.TryParse(strHaspID, out outVal);
                            }
                        }
                    }
                    catch (System.Xml.XPath.XPathException)
                    {
                    }
                }
                catch (XmlException)
                {

                }
            }
            return outVal;
        }

        private List<IProduct> MergeOldAndNewProducts(IEnumerable<IProduct> oldProducts, Product[] newProductsArray)
        {
            List<IProduct> newProducts = new List<IProduct>();
            if ((newProductsArray != null) && (newProductsArray.Length > 0))
            {
                for (int i = 0; i < newProductsArray.Length; i++)
                {
                    if (newProductsArray[i] != null)
                    {
                        IProduct newIProduct = _haspSrm.HaspGetNewProduct(newProductsArray[i].ID);
                        TranslateBsaProduct(newProductsArray[i], newIProduct);
                        newProducts.Add(newIProduct);
                    }
                }
            }
            List<IProduct> allProductsInOrder = new List<IProduct>();
            if (oldProducts != null)
            {
                allProductsInOrder.AddRange(oldProducts);
            }

            foreach (IProduct newProduct in newProducts)
            {
                if (!Contains(oldProducts, newProduct))
                    allProductsInOrder.Add(newProduct);
            }
            return allProductsInOrder;
        }

        private static bool Contains(IEnumerable<IProduct> products, IProduct productToFind)
        {
            if (products != null && productToFind != null)
            {
                foreach (IProduct p in products)
                {
                    if (p.ID == productToFind.ID)
                        return true;
                }
            }
            return false;
        }

        private static MemorySegment[] GetMemorySegments(IEnumerable<IMemory> memories, string memoryTypeStr)
        {
            MemorySegment[] retVal = new MemorySegment[0];
            int memType = memoryTypeStr == "RW" ? 1 : 2;
            foreach (IMemory memory in memories)
            {
                if (memory.Type == memType)
                {
                    retVal = new MemorySegment[memory.MemorySegments.Count];
                    for (int j = 0; j < memory.MemorySegments.Count; j++)
                    {
                        IMemorySegment memSegment = memory.MemorySegments[j];
                        MemorySegment segment = new MemorySegment(memSegment.SegmentID, memSegment.MemorySegmentName,
                            memSegment.MemorySegmentDescription, memSegment.MemoryOffset, memSegment.MemorySize,
                            memSegment.MemoryData, memSegment.IsFreeMemory, memSegment.Color);
                        retVal[j] = segment;
                    }
                    break;
                }
            }
            return retVal;
        }

        private static LicenseProperties ParseLicenseString(string licenseStr)
        {
            LicenseProperties retVal = new LicenseProperties();
            if (!String.IsNullOrEmpty(licenseStr))
            {
                List<string> splittedLicense = new List<string>();
                splittedLicense.AddRange(licenseStr.Split(','));
                List<KeyValuePair<string, string>> pairsVector = new List<KeyValuePair<string, string>>();
                foreach (string splittedLS in splittedLicense)
                {
                    if (!String.IsNullOrEmpty(splittedLS))
                    {
                        List<string> splittedEq = new List<string>();
                        splittedEq.AddRange(splittedLS.Split(new char[] { '=', '>' }, StringSplitOptions.RemoveEmptyEntries));
                        if (splittedEq.Count == 2)
                        {
                            pairsVector.Add(new KeyValuePair<string, string>(splittedEq[0], splittedEq[1]));
                        }
                    }
                }
                retVal = new LicenseProperties();
                foreach (KeyValuePair<string, string> param in pairsVector)
                {
                    ParseLicenseProperties(retVal, param, pairsVector);
                }
            }
            return retVal;
        }

        private static FreeParameter MergeFullFreeParams(IList<LicenseFreeParameter> list)
        {
            LicenseFreeParameter firstParam = list[0];
            FreeParameter freeParam = new FreeParameter(firstParam.ProductID, firstParam.FeatureID,
                firstParam.FeatureName, "LICENSE_PROPERTIES", null, firstParam.BaseProductID, firstParam.BaseProductName, firstParam.ProductLockType);
            List<KeyValuePair<string, string>> licenseTerms = new List<KeyValuePair<string, string>>();
            foreach (LicenseFreeParameter fdbFreeParam in list)
            {
                licenseTerms.Add(new KeyValuePair<string, string>(fdbFreeParam.ParamType, fdbFreeParam.ParamValue));
            }
            LicenseProperties license = new LicenseProperties();
            foreach (KeyValuePair<string, string> term in licenseTerms)
            {
                ParseLicenseProperties(license, term, licenseTerms);
            }
            freeParam.License = license;
            FreeParameterStatus status = (LicenseType.NONE != freeParam.License.Type) ? FreeParameterStatus.FILLED : FreeParameterStatus.EMPTY;
            freeParam.SetStatus(status);
            return freeParam;
        }

        private static void ParseLicenseProperties(LicenseProperties license, KeyValuePair<string, string> param, IEnumerable<KeyValuePair<string, string>> terms)
        {
            switch (param.Key)
            {
                case "Type":
                    license.Type = TranslateStrToLicenseType(license.Type, param.Value);
                    break;
                case "MaxActivations":
                case "Date":
                case "Days":
                    license.Value = param.Value;
                    break;
                case "Ctype":
                    license.IsConcurrencyEnabled = TranslateStrToIsConcurrencyEnabled(license.IsConcurrencyEnabled, terms);
                    break;
                case "Count":
                    license.ConcurrencyType = TranslateStrToConcurrencyType(license.ConcurrencyType, param.Value, terms);
                    break;
                case "Seats":
                    license.ConcurrencyCount = TranslateStrToConcurrencyCount(license.IsConcurrencyEnabled, terms, param.Value);
                    break;
                case "Export":
                    switch (param.Value)
                    {
                        case "VirtualMachine":
                            license.IsAccessibilityVirtualMachine = true;
                            break;
                        case "Network":
                            license.IsAccessibilityNetwork = true;
                            break;
                        case "RemoteDesktop":
                            license.IsAccessibilityRemoteDesktop = true;
                            break;
                        case "Detachable":
                            license.IsDetachingAllowed = true;
                            break;
                    }
                    break;
            }
        }

        private static string TranslateStrToConcurrencyCount(bool originIsConcurrencyEnabled, IEnumerable<KeyValuePair<string, string>> terms, string originValue)
        {
            bool isConcurrencyEnabled = TranslateStrToIsConcurrencyEnabled(originIsConcurrencyEnabled, terms);
            if (isConcurrencyEnabled)
            {
                return originValue;
            }
            return String.Empty;
        }

        private static bool TranslateStrToIsConcurrencyEnabled(bool originIsConcurrencyEnabled, IEnumerable<KeyValuePair<string, string>> terms)
        {
            bool newIsConcurrencyEnabled = originIsConcurrencyEnabled;
            int count = TranslateStrToConcurrencyCount(FindValueInTerms("Seats", terms), int.MaxValue);
            bool isNetwork = FindKeyValueInTerms("Export", "Network", terms);
            if (isNetwork || (count != int.MaxValue))
            {
                newIsConcurrencyEnabled = true;
            }
            return newIsConcurrencyEnabled;
        }

        private static string FindValueInTerms(string key, IEnumerable<KeyValuePair<string, string>> terms)
        {
            foreach (KeyValuePair<string, string> term in terms)
            {
                if (term.Key == key)
                    return term.Value;
            }
            return null;
        }

        private static bool FindKeyValueInTerms(string key, string value, IEnumerable<KeyValuePair<string, string>> terms)
        {
            foreach (KeyValuePair<string, string> term in terms)
            {
                if (term.Key == key && term.Value == value)
                    return true;
            }
            return false;
        }

        private static ConcurrencyInstanceType TranslateStrToConcurrencyType(ConcurrencyInstanceType originConcurrencyType, string str, IEnumerable<KeyValuePair<string, string>> terms)
        {
            bool isConcurrencyEnabled = TranslateStrToIsConcurrencyEnabled(false, terms);
            if (!isConcurrencyEnabled)
            {
                return ConcurrencyInstanceType.NONE;
            }
            var concurrencyType = originConcurrencyType;
            switch (str)
            {
                case "Login":
                    concurrencyType = ConcurrencyInstanceType.LOGIN;
                    break;
                case "Process":
                    concurrencyType = ConcurrencyInstanceType.PROCESS;
                    break;
                case "Station":
                    concurrencyType = ConcurrencyInstanceType.STATION;
                    break;
            }
            return concurrencyType;
        }

        private static int TranslateStrToConcurrencyCount(string str, int unlimitedValue)
        {
            int count;
            switch (str)
            {
                case "Unlimited":
                case "unlimited":
                    count = unlimitedValue;
                    break;
                default:
                    count = ParseInt(str);
                    break;
            }
            return count;
        }

        private static int ParseInt(string str)
        {
            int value;
            int.TryParse(str, out value);
            return value;
        }

        private static LicenseType TranslateStrToLicenseType(LicenseType originLicenseType, string str)
        {
            LicenseType licenseType = originLicenseType;
            switch (str)
            {
                case "ClassicCounter":
                case "ClassicNet":
                case "SecureCounter":
                case "SecureLocalCounter":
                    licenseType = LicenseType.EXECUTIONS;
                    break;
                case "SecurePerpetual":
                case "SecureSimplePerpetual":
                    licenseType = LicenseType.PERPETUAL;
                    break;
                case "ClassicTimer":
                case "SecureTimer":
                    licenseType = LicenseType.DATE;
                    break;
                case "SecureTrial":
                    licenseType = LicenseType.DAYS;
                    break;
                case "FULL_FREE_PARAMS":
                    licenseType = LicenseType.FULL_FREE_PARAMS;
                    break;
            }
            return licenseType;
        }

        private static Dictionary<string, List<LicenseFreeParameter>> GetFullFreeParamsByFeaturesAndProducts(List<LicenseFreeParameter> fullFreeParams)
        {
            Dictionary<string, List<LicenseFreeParameter>> retDict = new Dictionary<string, List<LicenseFreeParameter>>();
            fullFreeParams.Sort(CompareLicenseFreeParameter);
            foreach (LicenseFreeParameter param in fullFreeParams)
            {
                string key = string.Format("{0}+{1}", param.FeatureID, param.ProductID);
                if (retDict.ContainsKey(key))
                {
                    List<LicenseFreeParameter> paramList;
                    if (retDict.TryGetValue(key, out paramList) && paramList != null)
                    {
                        paramList.Add(param);
                    }
                }
                else
                {
                    List<LicenseFreeParameter> paramList = new List<LicenseFreeParameter>();
                    paramList.Add(param);
                    retDict.Add(key, paramList);
                }
            }
            return retDict;
        }

        private static int CompareLicenseFreeParameter(LicenseFreeParameter x, LicenseFreeParameter y)
        {
            int featureSort = x.FeatureID - y.FeatureID;
            int productSort = x.ProductID - y.ProductID;
            if (featureSort != 0)
            {
                return featureSort;
            }
            else
            {
                return productSort;
            }
        }

        private static void SeparateFreeParameters(List<LicenseFreeParameter> input, out List<LicenseFreeParameter> notFullFreeParams, out List<LicenseFreeParameter> fullFreeParams)
        {
            notFullFreeParams = input.FindAll(FindNotFullFreeParams);
            fullFreeParams = input.FindAll(FindFullFreeParams);
        }

        private static bool FindNotFullFreeParams(LicenseFreeParameter freeParam)
        {
            return !freeParam.FullFreeParams;
        }

        private static bool FindFullFreeParams(LicenseFreeParameter freeParam)
        {
            return freeParam.FullFreeParams;
        }

        private HaspBssStatus GetVendors(out List<IVendor> outVendors)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetVendors(out outVendors));
        }

        private HaspBssStatus GetProductsByFilter(int inVendorID, ObjectFilter inFilter, string inRef, out List<IProduct> outProducts)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetProductsByFilter(inVendorID,
                inFilter, inRef, out outProducts, true));
        }

        private HaspBssStatus GetOrders(int inVendorID, ObjectFilter inFilter, string inRef, OrderStatusType inOrderStatusType, out List<IOrder> outOrders)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetOrdersByFilter(inVendorID, inFilter, inRef, inOrderStatusType, out outOrders));
        }

        private HaspBssStatus GetOrderProducts(IOrder inOrder, int inVendorID, out List<IProduct> outProducts)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetOrderProducts(inOrder, inVendorID, out outProducts, true));
        }

        private HaspBssStatus GetOrderData(int inOrderID, out IOrder outOrder)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetOrderData(inOrderID, out outOrder));
        }

        private HaspBssStatus GetCustomerData(int customerID, out Customer customer)
        {
            ICustomer fdbCustomer;
            customer = new Customer();
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.GetCustomerDataByID(customerID, out fdbCustomer));
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                TranslateFdbCustomer(fdbCustomer, ref customer);
            }
            return status;
        }

        private HaspBssStatus DeleteOldProducts(ref IOrder order, List<IProduct> productsToDelete)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.DeleteOldProducts(ref order, productsToDelete));
        }

        private HaspBssStatus AddProductToOrder(ref IProduct iProduct, int inSequence, ref IOrder iOrder)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspAddProductToOrder(ref iProduct, inSequence, ref iOrder));
        }

        private HaspBssStatus UpdateOrder(ref IOrder iOrder, int inVendorID)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspUpdateOrder(ref iOrder, inVendorID));
        }

        private HaspBssStatus UpdateOrderFreeParams(ref IOrder iOrder)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspUpdateOrderFreeParams(ref iOrder));
        }

        private HaspBssStatus UpdateOrderFreeMemories(ref IOrder iOrder, List<IMemorySegment> segmentsToDelete, List<IMemorySegment> segmentsToAdd)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspUpdateOrderFreeMemories(ref iOrder, segmentsToDelete, segmentsToAdd));
        }

        private HaspBssStatus AddFreeParameterToOrder(int inProductID, int inFeatureID, string inParameter, ref IOrder refIOrder)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspAddFreeParameterToOrder(inProductID, inFeatureID, inParameter, ref refIOrder));
        }

        private HaspBssStatus InsertOrder(ref IOrder iOrder, int inVendorID)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspInsertOrder(ref iOrder, inVendorID));
        }

        private HaspBssStatus FinalizeOrder(ref IOrder iOrder)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspFinalizeOrder(ref iOrder));
        }

        private HaspBssStatus GetOrderKeysNumber(int inOrderID, out int outKeysNumber)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetOrderProducedKeysNumber(inOrderID, out outKeysNumber));
        }

        private HaspBssStatus UnFinalizeOrderByOrderID(int inOrderID)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspUnFinalizeOrder(inOrderID));
        }

        private HaspBssStatus ProduceOrder(int inOrderID, ulong inKeyIdentifier, out string outV2C)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPProduceOrder(inOrderID, inKeyIdentifier, false, out outV2C));
        }

        private HaspBssStatus GenerateProvisional(int inOrderID, out string outV2C)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPGenerateInitialUpdate(inOrderID, out outV2C));
        }

        private HaspBssStatus CleanAndProduceOrder(int inOrderID, ulong inKeyIdentifier, out string outV2C)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPProduceOrder(inOrderID, inKeyIdentifier, true, out outV2C));
        }

        private HaspBssStatus ProduceOrder(int inOrderID, string inC2V, out string outV2C)
        {
            string strC2V;
            int publisherData;
            return ExtractPublisherData(inC2V, out strC2V, out publisherData) ?
                ErrorTranslator.TranslateFdbError(_haspSrm.HASPProduceOrder(inOrderID, publisherData, strC2V, 0, false, out outV2C)) :
                ErrorTranslator.TranslateFdbError(_haspSrm.HASPProduceOrder(inOrderID, inC2V, false, out outV2C));
        }

        private HaspBssStatus ProduceOrderAndRemovePendingOrders(int inOrderID, string inC2V, out string outV2C)
        {
            List<IPendingOrder> pendingOrders;
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPProduceOrder(inOrderID, -1, inC2V, 0, false, true, out outV2C, out pendingOrders));
        }

        private HaspBssStatus TerminateKey(string inC2V, out string outV2C)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPProductionTerminateKey(inC2V, out outV2C));
        }

        private HaspBssStatus RemoveCustomerFromOrder(int orderID)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspRemoveCustormerFromOrder(orderID));
        }

        private HaspBssStatus ConvertV2CToExe(string inV2C, out byte[] outExe)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPConvertV2CToExe(inV2C, out outExe));
        }

        private HaspBssStatus FormatHaspKey(string inC2V, out string outV2C)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPCleanKeyFeatures(inC2V, out outV2C, true));
        }

        private HaspBssStatus GenerateProductKeysByOrderID(int inOrderID)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPGenerateProductKeys(inOrderID));
        }

        private HaspBssStatus GetProductKeys(int inOrderID, out StringBuilder outProductKeys)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPGetProductKeys(inOrderID, out outProductKeys));
        }

        private HaspBssStatus AddKeysToOrder(int inOrderID, List<IKey> keys)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPAddKeysToOrder(inOrderID, keys));
        }

        private HaspBssStatus RemoveKeysFromOrder(int inOrderID, List<IKey> keys)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspRemoveKeyFromOrder(inOrderID, keys));
        }

        private HaspBssStatus GetC2VKeys(string inC2V, string vendorID, out List<IKey> outKeys)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPGetC2VKeys(inC2V, vendorID, out outKeys));
        }

        private HaspBssStatus GetKeysListByProductKey(string inProductKey, out List<IKey> outKeys)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPGetProductKeyKeysList(inProductKey, out outKeys));
        }

        private HaspBssStatus GetKeysListByOrderID(int inOrderID, out List<IKey> outKeys)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HASPGetOrderKeysList(inOrderID, out outKeys));
        }

        private HaspBssStatus GetOrderAvailableKeys(int inOrderID, out List<KeyType> outKeyTypes)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetOrderAvailableKeys(inOrderID, out outKeyTypes));
        }

        private HaspBssStatus GetFingerprintByC2V(string inC2V, out List<KeyValuePair<DeviceType, long>> outFingerprint)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetFingerprintByC2V(inC2V, out outFingerprint));
        }

        private HaspBssStatus GetFingerprintByKeyID(string inKeyID, out List<KeyValuePair<DeviceType, long>> outFingerprint)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetFingerprintByKeyID(inKeyID, out outFingerprint));
        }

        private HaspBssStatus GetServerVersion(out string outServerVersion, out string outServerDBVersion)
        {
            return ErrorTranslator.TranslateFdbError(_haspSrm.GetServerVersion(out outServerVersion, out outServerDBVersion));
        }

        private HaspBssStatus DeleteOrderByOrderID(int inOrderID)
        {
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspDeleteOrder(inOrderID));
            if (HaspBssStatus.HASP_BA_SERVER_ORDER_ALREADY_DISTRIBUTED_CANT_DELETE == status)
            {
                status = UnFinalizeOrderByOrderID(inOrderID);
                if (HaspBssStatus.HASP_BA_OK == status)
                {
                    status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspDeleteOrder(inOrderID));
                }
            }
            return status;
        }

        private HaspBssStatus GetKeyTypeNameByKeyTypeID(int keyTypeID, out string outKeyTypeName)
        {
            KeyType outKeyType;
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetKeyTypeByID(keyTypeID, out outKeyType));
            outKeyTypeName = outKeyType.Name;
            return status;
        }
        
        private HaspBssStatus CheckInC2VAndGetKeyInfo(string inC2V, bool forceIntroduce, out KeyInfo outKeyInfo)
        {
            IKeyInfo keyInfo;
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.HASPUpdateKeyInfo(inC2V, forceIntroduce, out keyInfo));
            if (HaspBssStatus.HASP_BA_OK == status || HaspBssStatus.HASP_BA_SERVER_ACTION_ON_DISABLED_C2V == status)
            {
                List<KeyFeature> keyFeatures = new List<KeyFeature>();
                foreach (IKeyFeature fdbKeyFeature in keyInfo.KeyFeatures)
                {
                    LicenseScript licenseScript = new LicenseScript(fdbKeyFeature.LicenseData, fdbKeyFeature.FeatureIdentifier);
                    string licenseDescription = licenseScript.GetLicenseDescription(true);
                    KeyFeature keyFeature = new KeyFeature(fdbKeyFeature.FeatureIdentifier,
                        fdbKeyFeature.FeatureName, licenseDescription, ParseLicenseString(fdbKeyFeature.LicenseData),
                        fdbKeyFeature.Scope, fdbKeyFeature.ScopeName, fdbKeyFeature.CloneProtection, fdbKeyFeature.CloneDetected);
                    keyFeatures.Add(keyFeature);
                }
                List<PendingOrder> pendingOrders = new List<PendingOrder>();
                foreach (IPendingOrder fdbPo in keyInfo.PendingOrders)
                {
                    PendingOrder po = new PendingOrder(fdbPo.ID, fdbPo.Description, fdbPo.ExternalData);
                    pendingOrders.Add(po);
                }
                outKeyInfo = new KeyInfo(keyInfo.KeyIdentifier, keyInfo.CloneDetected, keyInfo.Acknowledged,
                keyInfo.SecureMemoryRW, keyInfo.SecureMemoryRO, keyFeatures.ToArray(), pendingOrders.ToArray());
            }
            else
            {
                outKeyInfo = new KeyInfo();
            }
            return status;
        }

        private HaspBssStatus GetKeyHistory(UInt64 inKeyID, int inOrderID, out KeyInfo outKeyInfo)
        {
            IKeyInfo keyInfo;
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetKeyHistory(inKeyID, inOrderID, out keyInfo));
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                List<KeyFeature> keyFeatures = new List<KeyFeature>();
                foreach (IKeyFeature fdbKeyFeature in keyInfo.KeyFeatures)
                {
                    LicenseScript licenseScript = new LicenseScript(fdbKeyFeature.LicenseData, fdbKeyFeature.FeatureIdentifier);
                    string licenseDescription = licenseScript.GetLicenseDescription(true);
                    KeyFeature keyFeature = new KeyFeature(fdbKeyFeature.FeatureIdentifier,
                        fdbKeyFeature.FeatureName, licenseDescription, ParseLicenseString(fdbKeyFeature.LicenseData),
                        fdbKeyFeature.Scope, fdbKeyFeature.ScopeName, fdbKeyFeature.CloneProtection, fdbKeyFeature.CloneDetected);
                    keyFeatures.Add(keyFeature);
                }
                outKeyInfo = new KeyInfo(keyInfo.KeyIdentifier, keyInfo.CloneDetected, keyInfo.Acknowledged,
                   keyInfo.SecureMemoryRW, keyInfo.SecureMemoryRO, keyFeatures.ToArray(), null);
            }
            else
            {
                outKeyInfo = new KeyInfo();
            }
            return status;
        }

        private HaspBssStatus GetOrdersByKeyID(UInt64 inKeyID, out KeyOrders outKeyOrders)
        {
            outKeyOrders = new KeyOrders();
            List<IOrder> fdbOrders;
            FormatType formatType;
            string formatDate;
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetKeyOrdersList(inKeyID, out formatType, out formatDate, out fdbOrders));
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                Order[] orders = new Order[fdbOrders.Count];
                for (int i = 0; i < fdbOrders.Count; i++)
                {
                    Order currOrder = new Order();
                    IOrder fdbOrder = fdbOrders[i];
                    TranslateFdbOrder(fdbOrder, ref currOrder);
                    orders[i] = currOrder;
                }
                outKeyOrders = new KeyOrders(inKeyID, (KeyFormatType)formatType.KeyFormatType, formatDate, orders);
            }
            return status;
        }

        private HaspBssStatus GetProductData(int inProductID, out Product outProduct)
        {
            outProduct = new Product();
            IProduct fdbProduct;
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetProductData(inProductID, out fdbProduct));
            if ((HaspBssStatus.HASP_BA_OK == status) && (null != fdbProduct))
            {
                TranslateFdbProduct(fdbProduct, ref outProduct);
            }
            return status;
        }

        private HaspBssStatus GetProductData(string inProductName, int inVendorID, int inProductScope, out Product outProduct)
        {
            outProduct = new Product();
            IProduct fdbProduct;
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetProductData(inProductName,
                inVendorID, inProductScope, out fdbProduct));

            if ((HaspBssStatus.HASP_BA_OK == status) && (null != fdbProduct))
            {
                TranslateFdbProduct(fdbProduct, ref outProduct);
            }
            return status;
        }

        private HaspBssStatus GetProductData(int inProductID, out ProductData outProductData)
        {
            outProductData = new ProductData();
            IProduct fdbProduct;
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetProductData(inProductID, true, out fdbProduct));
            if ((HaspBssStatus.HASP_BA_OK == status) && (null != fdbProduct))
            {
                Product product = null;
                TranslateFdbProduct(fdbProduct, ref product);
                Feature[] features = new Feature[fdbProduct.ProductFeatures.Count];
                for (int i = 0; i < fdbProduct.ProductFeatures.Count; i++)
                {
                    LicenseProperties lp = ParseLicenseString(fdbProduct.ProductFeatures[i].License);
                    Feature feature = new Feature((int)fdbProduct.ProductFeatures[i].Feature.Identifier, fdbProduct.ProductFeatures[i].Feature.Name,
                    fdbProduct.ProductFeatures[i].Feature.Description, fdbProduct.ProductFeatures[i].IsExcludable, lp);
                    features[i] = feature;
                }
                MemorySegment[] rwMemorySegments = GetMemorySegments(fdbProduct.Memories, "RW");
                MemorySegment[] roMemorySegments = GetMemorySegments(fdbProduct.Memories, "RO");
                outProductData = new ProductData(product, features, rwMemorySegments, roMemorySegments);
            }
            return status;
        }

        private HaspBssStatus GetExcludableFeatures(int orderID, out ExcludeFeature[] excludeFeatures)
        {
            excludeFeatures = new ExcludeFeature[0];
            List<ExcludableFeature> fdbFeatures;
            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetExcludableFeatures(orderID, out fdbFeatures));
            if (HaspBssStatus.HASP_BA_OK == status && fdbFeatures != null)
            {
                excludeFeatures = new ExcludeFeature[fdbFeatures.Count];
                for (int i = 0; i < fdbFeatures.Count; i++)
                {
                    excludeFeatures[i] = new ExcludeFeature(fdbFeatures[i].ProductID, fdbFeatures[i].ProductName,
                        fdbFeatures[i].FeatureID, fdbFeatures[i].FeatureName, fdbFeatures[i].IsExcluded, 
                        ParseLicenseString(fdbFeatures[i].LicenseStr));
                }
            }
            return status;
        }

        private HaspBssStatus SetExcludableFeatures(int orderID, ExcludeFeature[] excludeFeatures)
        {
            List<ExcludedFeature> currExcludedFeatures;

            HaspBssStatus status = ErrorTranslator.TranslateFdbError(_haspSrm.HaspGetOrderExcludedFeatures(orderID, out currExcludedFeatures));
            if (HaspBssStatus.HASP_BA_OK == status)
            {
                List<ExcludedFeature> newExcludedFeatures = new List<ExcludedFeature>();
                if (currExcludedFeatures == null)
                {
                    currExcludedFeatures = new List<ExcludedFeature>();
                }

                for (int i = 0; i < excludeFeatures.Length; i++)
                {
                    newExcludedFeatures.Add(new ExcludedFeature(excludeFeatures[i].ProductID, excludeFeatures[i].FeatureID));
                }

                status = ErrorTranslator.TranslateFdbError(_haspSrm.UpdateOrderExcludedFeatures(orderID, currExcludedFeatures, newExcludedFeatures));
            }
            return status;
        }
    }
}
