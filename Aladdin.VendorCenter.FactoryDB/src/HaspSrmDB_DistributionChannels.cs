/*
 * Wraps server commands of a partial database-management class: SMTP setup, distribution channels,
 * product keys, device fingerprints, key history and report metadata. Each method builds a Hash
 * request, passes it with a module and command name to InvokeCommand, and maps the response back
 * into out or ref values and entity objects. Tabular data travels both ways as DataSet objects
 * whose header Hash maps column names to column indices. Responses are walked row by row with
 * Rows, Eof and MoveNext, stopping at whichever ends first. Many methods start from
 * FDB_INVALID_INPUT and return it without any server call when a local input check fails. Static
 * helpers fetch plain HTTP pages to read a server version or session status, switching
 * process-wide network settings for the request and putting them back once the response is read.
 */
#region Using directives

using System;
using System.Text;
using System.Collections;
using System.Net;
using System.Security;
using System.Net.Security;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Reflection;
using PRILEREN.CCF;

#endregion

namespace Aladdin.VendorCenter.FactoryDB
{

	///<summary>
	/// FDB Management class description
	///</summary>
	public partial class HaspSrmDB
	{
		#region SMTP

		///<summary>
		/// Update SMTP Server
		///</summary>
		///<param name="refSmtpServer">SMTP Server Name</param>
		///<param name="refSmtpServerUserName">SMTP Server User Name</param>
		///<param name="refSmtpServerPassword">SMTP Server Password</param>
		///<param name="refSender">E-Mail sender</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HASPUpdateSMTPSetup(ref string refSmtpServer, ref string refSmtpServerUserName, ref string refSmtpServerPassword,
			ref string refSender)
		{
			// Stays FDB_INVALID_INPUT when refSmtpServer is null, so nothing is sent and no ref
			// argument is changed.
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			DataSet authenticationDS = null;
			if (refSmtpServer != null)
			{
				request.Add("ServerName", refSmtpServer);
				// Sender is added even when null; only the server name is checked before the call.
				request.Add("Sender", refSender);
				// Credentials go out only when both user name and password are non-empty; with
				// either one missing, the request has no AuthenticationDS at all.
				if (!string.IsNullOrEmpty(refSmtpServerUserName) && !string.IsNullOrEmpty(refSmtpServerPassword))
				{
					ArrayList values = new ArrayList();
					Hash headers = new Hash();
					// Header values are column indices: User is column 0 and Password column 1,
					// matching the order the two values are appended below.
					headers.Add("User", 0u);
					headers.Add("Password", 1u);
					values.Add(refSmtpServerUserName);
					values.Add(refSmtpServerPassword);
					authenticationDS = new DataSet(headers, values);
					request.Add("AuthenticationDS", authenticationDS);
				}
				// On success the server's stored values are echoed back into the caller's ref
				// arguments, so the caller sees what was actually saved.
				res = InvokeCommand("HASPAdmin", "HASPAdminUpdateSMTPSetup", request, out response);
				if (res == FdbReturnCode.FDB_OK)
				{
					refSmtpServer = response.GetValueString("ServerName");
					refSender = response.GetValueString("Sender");
					authenticationDS = response.GetValueDataSet("AuthenticationDS");
					// If the response has no AuthenticationDS, the caller's user name and password
					// are left as they were passed in.
					if (authenticationDS != null)
					{
						refSmtpServerUserName = authenticationDS.GetValueString("User");
						refSmtpServerPassword = authenticationDS.GetValueString("Password");
					}
				}
			}
			return res;
		}


		///<summary>
		/// Test SMTP Server connection
		///</summary>
		///<param name="inRecipient">Message Recipient</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HASPTestSMTPServer(string inRecipient)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			// A null or empty recipient is rejected locally; only the result code is used and the
			// response is discarded.
			if (!string.IsNullOrEmpty(inRecipient))
			{
				request.Add("Recipient", inRecipient);
				res = InvokeCommand("HASPAdmin", "HASPAdminTestSMTPServer", request, out response);
			}
			return res;
		}

		#endregion

		#region Distribution channels

		///<summary>
		/// Create new distribution channel instance
		///</summary>
		///<returns>Distribution channel instance</returns>
		public IDistributionChanel HaspGetNewDistributionChannel()
		{
			// The object exists only in memory until it is passed to
			// HaspInsertDistributionChannel, which fills in ID, status and creation date.
			return new DistributionChanel();
		}


		///<summary>
		/// Insert new distribution channel object into database
		///</summary>
		///<param name="distributionChannel">Distribution channel instance</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HaspInsertDistributionChannel(IDistributionChanel distributionChannel)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			if (distributionChannel != null)
			{
				// An insert is keyed by the owning vendor; the channel ID is assigned by the
				// server and read back after the call.
				request.Add("VendorID", distributionChannel.VendorID.ToString());
				request.Add("ChannelName", distributionChannel.Name);
				request.Add("Description", distributionChannel.Description);
				// The server takes the flag as text: true becomes "1", false becomes "0".
				int auto = 0;
				if (distributionChannel.AddNewProducts)
				{
					auto = 1;
				}
				request.Add("AutoProduct", auto.ToString());
				// A null or empty ProductsAction sends no ProductsDS, so the channel is created
				// with no products listed in the request.
				if ((distributionChannel.ProductsAction != null) && (distributionChannel.ProductsAction.Count > 0))
				{
					ArrayList values = new ArrayList();
					Hash headers = new Hash();
					// Only product IDs are sent on insert; each entry's Action value is ignored
					// here, unlike in the update path.
					headers.Add("ProductID", 0u);
					foreach (ActionObject entry in distributionChannel.ProductsAction)
					{
						Product product = entry.ChannelProduct;
						values.Add(product.ID.ToString());
					}
					DataSet productsDataSet = new DataSet(headers, values);
					request.Add("ProductsDS", productsDataSet);
				}
				res = InvokeCommand("HASPAdmin", "HASPAdminInsertDistributionChannel", request, out response);
				if (res == FdbReturnCode.FDB_OK)
				{
					// The server-assigned ID, status and creation date are written onto the
					// caller's object, which must be the concrete DistributionChanel type for
					// these setters to apply.
					DistributionChanel myDistributionChannel = distributionChannel as DistributionChanel;
					myDistributionChannel.ID = response.GetValueInt("ChannelID");
					int st = response.GetValueInt("StatusID");
					// The integer StatusID is cast straight to StatusType with no range check.
					myDistributionChannel.Status = (StatusType)st;
					myDistributionChannel.CreationDate = response.GetValueString("CreationDate");
				}
			}
			return res;
		}


		///<summary>
		/// Update distribution channel object in database
		///</summary>
		///<param name="distributionChannel">Distribution channel instance</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HaspUpdateDistributionChannel(IDistributionChanel distributionChannel)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			if (distributionChannel != null)
			{
				// An update is keyed by ChannelID, so the object must already carry the ID set by
				// an earlier insert or load.
				request.Add("ChannelID", distributionChannel.ID.ToString());
				request.Add("ChannelName", distributionChannel.Name);
				request.Add("Description", distributionChannel.Description);
				int auto = 0;
				if (distributionChannel.AddNewProducts)
				{
					auto = 1;
				}
				request.Add("AutoProduct", auto.ToString());
				if ((distributionChannel.ProductsAction != null) && (distributionChannel.ProductsAction.Count > 0))
				{
					ArrayList values = new ArrayList();
					Hash headers = new Hash();
					// Two columns per row: for each entry the product ID (column 0) is appended,
					// then its Action (column 1), so values alternate ID, action, ID, action.
					headers.Add("ProductID", 0u);
					headers.Add("Action", 1u);
					foreach (ActionObject entry in distributionChannel.ProductsAction)
					{
						Product product = entry.ChannelProduct;
						values.Add(product.ID.ToString());
						values.Add(entry.Action);
					}
					DataSet productsDataSet = new DataSet(headers, values);
					request.Add("ProductsDS", productsDataSet);
				}
				res = InvokeCommand("HASPAdmin", "HASPAdminUpdateDistributionChannel", request, out response);
				if (res == FdbReturnCode.FDB_OK)
				{
					// Only status and creation date are refreshed after an update; ID and the
					// other fields keep the caller's values.
					DistributionChanel myDistributionChannel = distributionChannel as DistributionChanel;
					int st = response.GetValueInt("StatusID");
					myDistributionChannel.Status = (StatusType)st;
					myDistributionChannel.CreationDate = response.GetValueString("CreationDate");
				}
			}
			return res;
		}


		///<summary>
		/// Returns all existing distribution channels
		///</summary>
		///<param name="outChannelsList">All distribution channels list</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HaspGetDistributionChanels(out List<IDistributionChanel> outChannelsList)
		{
			// Passing no vendors, no hiding and no status filter sends a request without Status or
			// VendorsDS, so the server applies no filter from this side.
			return HaspGetDistributionChanels(null, false, out outChannelsList, null);
		}


		///<summary>
		/// Returns distribution channels for given vendor
		///</summary>
		///<param name="inVendorsList">Vendors list</param>
		///<param name="hideObsolete">If set to true will not return obsolete distribution channels</param>
		///<param name="outChannelsList">Distribution channels list</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HaspGetDistributionChanels(List<IVendor> inVendorsList, bool hideObsolete, out List<IDistributionChanel> outChannelsList)
		{
			// With hideObsolete true and no explicit filter, the four-argument overload builds a
			// READY plus USED filter.
			return HaspGetDistributionChanels(inVendorsList, hideObsolete, out outChannelsList, null);
		}


		///<summary>
		/// Returns distribution channels for given vendor
		///</summary>
		///<param name="inVendorsList">Vendors list</param>
		///<param name="hideObsolete">if set to True will not return obsolete distribution channels</param>
		///<param name="outChannelsList">Distribution channels list</param>
		///<param name="filterStatusList">Status filtering list</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HaspGetDistributionChanels(List<IVendor> inVendorsList, bool hideObsolete, out List<IDistributionChanel> outChannelsList, List<StatusType> filterStatusList)
		{
			Hash request = new Hash();
			Hash response;
			ArrayList values = new ArrayList();
			Hash headers = new Hash();
			// An explicit filter list takes priority; the default READY plus USED list is built
			// only when none is given and hideObsolete is true.
			if (filterStatusList == null)
			{
				if (hideObsolete)
				{
					filterStatusList = new List<StatusType>();
					filterStatusList.Add(StatusType.READY);
					filterStatusList.Add(StatusType.USED);
				}
			}
			if ((filterStatusList != null) && (filterStatusList.Count > 0))
			{
				// This removes one OBSOLETE entry from the caller's own list object, so the change
				// is visible to the caller after the call returns.
				if (hideObsolete && filterStatusList.Contains(StatusType.OBSOLETE))
				{
					filterStatusList.Remove(StatusType.OBSOLETE);
				}
				string filterString = StatusFilterToString(filterStatusList);
				// If StatusFilterToString yields an empty string, no Status key is sent, and the
				// result is unfiltered by status.
				if (filterString != string.Empty)
				{
					request.Add("Status", filterString);
				}
			}
			// Vendor IDs are sent as a single-column set; a null or empty vendor list leaves out
			// VendorsDS.
			if ((inVendorsList != null) && (inVendorsList.Count > 0))
			{
				headers.Add("VendorID", 0u);
				foreach (IVendor vendor in inVendorsList)
				{
					values.Add(vendor.VendorID.ToString());
				}
				DataSet vendorsDataSet = new DataSet(headers, values);
				request.Add("VendorsDS", vendorsDataSet);
			}
			FdbReturnCode res = InvokeCommand("HASPAdmin", "HASPAdminGetDistributionChannelsList", request, out response);
			if (res == FdbReturnCode.FDB_OK)
			{
				// On success the list is always created, even if the response has no ChannelsDS,
				// so callers get an empty list rather than null.
				outChannelsList = new List<IDistributionChanel>();
				DataSet channelsDS = response.GetValueDataSet("ChannelsDS");
				if (channelsDS != null)
				{
					uint rows = channelsDS.Rows();
					// When a ChannelsDS is present, the returned code is replaced by HASPSRMDB_OK
					// instead of the FDB_OK from the call.
					res = FdbReturnCode.HASPSRMDB_OK;
					if (rows > 0)
					{
						// Reading stops at the row count or at end of data, whichever comes first;
						// each pass reads the current row and then advances.
						for (int i = 0; ((i < rows) && channelsDS.Eof() == 0); i++)
						{
							DistributionChanel distributionChannel = new DistributionChanel();
							distributionChannel.ID = PrilerenGetValuePositiveInt("ChannelID", channelsDS);
							distributionChannel.Name = PrilerenGetValueString("ChannelName", channelsDS);
							distributionChannel.Description = PrilerenGetValueString("Description", channelsDS);
							distributionChannel.CreationDate = PrilerenGetValueString("CreationDate", channelsDS);
							distributionChannel.VendorID = PrilerenGetValuePositiveInt("VendorID", channelsDS);
							int intStatus = PrilerenGetValuePositiveInt("StatusID", channelsDS);
							distributionChannel.Status = (StatusType)intStatus;
							int auto = PrilerenGetValuePositiveInt("AutoProduct", channelsDS);
							distributionChannel.AddNewProducts = false;
							// Any positive AutoProduct value turns the flag on; zero leaves it
							// off.
							if (auto > 0)
							{
								distributionChannel.AddNewProducts = true;
							}
							// The product and user counts come from the list row; the product list
							// itself is only loaded by HaspGetDistributionChannelData.
							distributionChannel.AssociatedProductsNumber = PrilerenGetValuePositiveInt("NumberOfProducts", channelsDS);
							distributionChannel.AssociatedUsersNumber = PrilerenGetValuePositiveInt("NumberOfUsers", channelsDS);
							outChannelsList.Add(distributionChannel);
							channelsDS.MoveNext();
						}
					}
				}
			}
			else
			{
				// On a failed call the out list is null, unlike the empty list returned on
				// success.
				outChannelsList = null;
			}
			return res;
		}


		///<summary>
		/// Returns distribution channel object from database
		///</summary>
		///<param name="inChannelId">Distribution channel ID</param>
		///<param name="getSubData">When set to true will return all distribution channel data</param>
		///<param name="outChannel">Distribution channel object</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HaspGetDistributionChannelData(int inChannelId, bool getSubData, out IDistributionChanel outChannel)
		{
			Hash request = new Hash();
			Hash response;
			request.Add("ChannelID", inChannelId.ToString());
			// Products are requested only when getSubData is true; otherwise ReturnSubData is left
			// out entirely rather than sent as "0".
			if (getSubData)
			{
				request.Add("ReturnSubData", "1");
			}
			FdbReturnCode res = InvokeCommand("HASPAdmin", "HASPAdminGetDistributionChannelData", request, out response);
			// Created before the result is checked, so outChannel is never null: on failure the
			// caller gets a fresh object with default values.
			DistributionChanel distributionChannel = new DistributionChanel();
			if (res == FdbReturnCode.FDB_OK)
			{
				DataSet channelsDS = response.GetValueDataSet("ChannelDataDS");
				if (channelsDS != null)
				{
					uint rows = channelsDS.Rows();
					if (rows > 0)
					{
						// Only the first row of ChannelDataDS is read; the cursor is not advanced.
						distributionChannel.ID = PrilerenGetValuePositiveInt("ChannelID", channelsDS);
						distributionChannel.Name = PrilerenGetValueString("ChannelName", channelsDS);
						distributionChannel.Description = PrilerenGetValueString("Description", channelsDS);
						distributionChannel.CreationDate = PrilerenGetValueString("CreationDate", channelsDS);
						distributionChannel.VendorID = PrilerenGetValuePositiveInt("VendorID", channelsDS);
						int intStatus = PrilerenGetValuePositiveInt("StatusID", channelsDS);
						distributionChannel.Status = (StatusType)intStatus;
						int auto = PrilerenGetValuePositiveInt("AutoProduct", channelsDS);
						distributionChannel.AddNewProducts = false;
						if (auto > 0)
						{
							distributionChannel.AddNewProducts = true;
						}
					}
				}
				// ProductsDS is read independently of ChannelDataDS, so products can be filled
				// even if the channel row set was missing.
				DataSet productsDS = response.GetValueDataSet("ProductsDS");
				if (productsDS != null)
				{
					uint rows = productsDS.Rows();
					if (rows > 0)
					{
						// ChannelProducts is assigned only when at least one product row exists;
						// otherwise it keeps its default value.
						distributionChannel.ChannelProducts = new List<IProduct>();
						for (int i = 0; ((i < rows) && (productsDS.Eof() == 0)); i++)
						{
							Product channelProduct = new Product();
							channelProduct.ID = PrilerenGetValuePositiveInt("ProductID", productsDS);
							channelProduct.Name = PrilerenGetValueString("ProductName", productsDS);
							distributionChannel.ChannelProducts.Add(channelProduct);
							productsDS.MoveNext();
						}
					}
				}
			}
			outChannel = distributionChannel;
			return res;
		}


		///<summary>
		/// Obsolete existing distribution channel for given id
		///</summary>
		///<param name="inChannelID">Distribution channel ID</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode ObsoleteDistributionChannel(int inChannelID)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			// Zero and negative IDs are rejected locally; the response of the server call is not
			// used.
			if (inChannelID > 0)
			{
				request.Add("ChannelID", inChannelID.ToString());
				Hash response;
				res = InvokeCommand("HASPAdmin", "HASPAdminObsoleteDistributionChannel", request, out response);
			}
			return res;
		}


		///<summary>
		/// Unobsolete existing distribution channel for given id
		///</summary>
		///<param name="inChannelID">Distribution channel ID</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode UnobsoleteDistributionChannel(int inChannelID)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			// Same local check as for obsoleting: only IDs above zero reach the server.
			if (inChannelID > 0)
			{
				request.Add("ChannelID", inChannelID.ToString());
				Hash response;
				res = InvokeCommand("HASPAdmin", "HASPAdminUnobsoleteDistributionChannel", request, out response);
			}
			return res;
		}


		///<summary>
		/// Get Distribution Channels Ability state
		///</summary>
		///<param name="dcEnabled">True if distribution channels are enabled</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode GetDCAbility(out bool dcEnabled)
		{
			Hash request = new Hash();
			Hash response;
			FdbReturnCode res = InvokeCommand("HASPAdmin", "HASPAdminGetDCAbility", request, out response);
			if (res == FdbReturnCode.FDB_OK)
			{
				// Only an exact value of 1 counts as enabled; any other number reads as disabled.
				dcEnabled = ((response.GetValueInt("Switch") == 1) ? true : false);
			}
			else
			{
				// A failed call reports disabled, so callers cannot tell "off" from "unknown"
				// without checking the return code.
				dcEnabled = false;
			}
			return res;
		}


		///<summary>
		/// Set Distribution Channels Ability state
		///</summary>
		///<param name="dcEnabled">True to enable distribution channels</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode SetDCAbility(bool dcEnabled)
		{
			Hash request = new Hash();
			// The flag is sent as the text "1" or "0".
			request.Add("Switch", (dcEnabled ? "1" : "0"));
			Hash response;
			return InvokeCommand("HASPAdmin", "HASPAdminSetDCAbility", request, out response);
		}

		#endregion

		#region Product Keys

		///<summary>
		/// Returns product key data
		///</summary>
		///<param name="productKey">Product key</param>
		///<param name="enabled">True if product key enabled</param>
		///<param name="customerId">Customer id that product key related to</param>
		///<param name="orderId">Order id with given product key</param>
		///<param name="maxActivations">Maximum allowed activations</param>
		///<param name="activationsLeft">Activations left</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode GetProductKeyData(string productKey, out bool enabled, out int customerId, out int orderId, out int maxActivations, out int activationsLeft)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			Hash response = null;
			// An empty key skips the call, leaving response null, so the else branch below zeroes
			// all outputs.
			if (!string.IsNullOrEmpty(productKey))
			{
				Hash request = new Hash();
				request.Add("ProductKey", productKey);
				res = InvokeCommand("HASPSupport", "HASPSupportGetProductKeyData", request, out response);
			}
			if ((res == FdbReturnCode.FDB_OK) && (response != null))
			{
				// The server reports a lock flag; it is inverted here, so Locked 0 gives enabled
				// true and any non-zero value gives false.
				enabled = ((response.GetValueInt("Locked") != 0) ? false : true);
				// int.MaxValue from the server is mapped to -1; any other value is passed through
				// unchanged.
				customerId = ((response.GetValueInt("CustomerID") == int.MaxValue) ? -1 : response.GetValueInt("CustomerID"));
				orderId = response.GetValueInt("OrderID");
				maxActivations = response.GetValueInt("MaxActivations");
				activationsLeft = response.GetValueInt("ActivationsLeft");
			}
			else
			{
				enabled = false;
				customerId = 0;
				orderId = 0;
				maxActivations = 0;
				activationsLeft = 0;
			}
			// The generic "parameter not in database" code is translated to a product-key-specific
			// code for callers.
			if (res == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB)
			{
				res = FdbReturnCode.FDB_PRODUCT_KEY_DOES_NOT_EXIST;
			}
			return res;
		}


		///<summary>
		/// Increase product key activations count
		///</summary>
		///<param name="productKey">Product key</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode IncreaseProductKeyActivations(string productKey)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			if (!string.IsNullOrEmpty(productKey))
			{
				Hash request = new Hash();
				request.Add("ProductKey", productKey);
				Hash response;
				res = InvokeCommand("HASPSupport", "HASPSupportIncreaseProductKeyActivations", request, out response);
			}
			// Same translation as in GetProductKeyData: a missing database entry means the key
			// does not exist.
			if (res == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB)
			{
				res = FdbReturnCode.FDB_PRODUCT_KEY_DOES_NOT_EXIST;
			}
			return res;
		}


		///<summary>
		/// Enable without regard to range product key for given Order ID
		///</summary>
		///<param name="orderId">Order id to update</param>
		///<param name="productKey">Product key to find</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode EnableProductKey(int orderId, string productKey)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			if ((orderId > 0) && (!string.IsNullOrEmpty(productKey)))
			{
				Hash request = new Hash();
				request.Add("OrderID", orderId.ToString());
				request.Add("ProductKey", productKey);
				Hash response;
				res = InvokeCommand("HASPOrder", "HASPOrderEnableProductKeys", request, out response);
			}
			// Two server codes map to two different domain errors: FDB_SERVER_PARAMETER_DONT_EXIST
			// becomes a missing product key, and FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB becomes a
			// missing order.
			if (res == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST)
			{
				res = FdbReturnCode.FDB_PRODUCT_KEY_DOES_NOT_EXIST;
			}
			else if (res == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB)
			{
				res = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
			}
			return res;
		}


		///<summary>
		/// Disable for given Order ID product key without regard to range
		///</summary>
		///<param name="orderId">Order id</param>
		///<param name="productKey">Product key to disable</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode DisableProductKey(int orderId, string productKey)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			// Both a positive order ID and a non-empty key are required; either failing returns
			// FDB_INVALID_INPUT without a call.
			if ((orderId > 0) && (!string.IsNullOrEmpty(productKey)))
			{
				Hash request = new Hash();
				request.Add("OrderID", orderId.ToString());
				request.Add("ProductKey", productKey);
				Hash response;
				res = InvokeCommand("HASPOrder", "HASPOrderDisableProductKeys", request, out response);
			}
			// Same error mapping as EnableProductKey, so both methods report missing keys and
			// orders the same way.
			if (res == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST)
			{
				res = FdbReturnCode.FDB_PRODUCT_KEY_DOES_NOT_EXIST;
			}
			else if (res == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB)
			{
				res = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
			}
			return res;
		}

		#endregion

		#region Fingerprint

		///<summary>
		/// Extract and returns device fingerprint for given C2V file
		///</summary>
		///<param name="inC2V">C2V file content</param>
		///<param name="outFingerprint">Fingerprint data</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HaspGetFingerprintByC2V(string inC2V, out List<KeyValuePair<DeviceType, long>> outFingerprint)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			// The out list is created up front, so callers always receive a list, empty when input
			// is invalid or the call fails.
			outFingerprint = new List<KeyValuePair<DeviceType, long>>();
			if (!string.IsNullOrEmpty(inC2V))
			{
				request.Add("C2V", inC2V);
				res = InvokeCommand("HASPSupport", "HASPSupportExtractFingerPrintByC2V", request, out response);
				if (res == FdbReturnCode.FDB_OK)
				{
					DataSet deviceTypesDS = null;
					deviceTypesDS = response.GetValueDataSet("DeviceTypesDS");
					if (deviceTypesDS != null)
					{
						uint rows = deviceTypesDS.Rows();
						if (rows > 0)
						{
							for (int i = 0; ((i < rows) && deviceTypesDS.Eof() == 0); i++)
							{
								int deviceTypeID = deviceTypesDS.GetValueInt("DeviceTypeID");
								string hashedValue = deviceTypesDS.GetValueString("HashedValue");
								long hashedvalueInt = 0;
								// HashedValue arrives as text; if it does not parse as a long,
								// TryParse leaves the value at 0.
								long.TryParse(hashedValue, out hashedvalueInt);
								DeviceType deviceType;
								// res is overwritten for every row, so the code returned is the
								// outcome of the last row's device-type lookup, not the server
								// call.
								res = HaspGetDeviceTypeByID(deviceTypeID, out deviceType);
								// An unknown device type ID is not an error here: a bare
								// DeviceType is built from the ID and the row is still added.
								if (res == FdbReturnCode.FDB_NO_DEVICE_TYPES)
								{
									deviceType = new DeviceType(deviceTypeID);
									res = FdbReturnCode.FDB_OK;
								}
								KeyValuePair<DeviceType, long> tempPair = new KeyValuePair<DeviceType, long>(deviceType, hashedvalueInt);
								outFingerprint.Add(tempPair);
								deviceTypesDS.MoveNext();
							}
						}
					}
				}
			}
			return res;
		}


		///<summary>
		/// Extract and returns device fingerprint for given key identifier
		///</summary>
		///<param name="keyIdentifier">Key identifier</param>
		///<param name="outFingerprint">Fingerprint data</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HaspGetFingerprintByKeyID(string keyIdentifier, out List<KeyValuePair<DeviceType, long>> outFingerprint)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			// As in the C2V variant, the out list always exists, even on invalid input or failure.
			outFingerprint = new List<KeyValuePair<DeviceType, long>>();
			if (!string.IsNullOrEmpty(keyIdentifier))
			{
				request.Add("KeyIdentifier", keyIdentifier);
				res = InvokeCommand("HASPSupport", "HASPSupportExtractFingerPrintByKeyID", request, out response);
				if (res == FdbReturnCode.FDB_OK)
				{
					DataSet deviceTypesDS = null;
					deviceTypesDS = response.GetValueDataSet("DeviceTypesDS");
					if (deviceTypesDS != null)
					{
						uint rows = deviceTypesDS.Rows();
						if (rows > 0)
						{
							for (int i = 0; ((i < rows) && deviceTypesDS.Eof() == 0); i++)
							{
								int deviceTypeID = deviceTypesDS.GetValueInt("DeviceTypeID");
								// Unlike the C2V variant, HashedValue is read with GetValueInt
								// here and widened to long, with no string parsing.
								long hashedValue = deviceTypesDS.GetValueInt("HashedValue");
								DeviceType deviceType;
								// As in the C2V variant, res ends up as the last row's lookup
								// result; FDB_NO_DEVICE_TYPES is turned into a placeholder
								// DeviceType.
								res = HaspGetDeviceTypeByID(deviceTypeID, out deviceType);
								if (res == FdbReturnCode.FDB_NO_DEVICE_TYPES)
								{
									deviceType = new DeviceType(deviceTypeID);
									res = FdbReturnCode.FDB_OK;
								}
								KeyValuePair<DeviceType, long> tempPair = new KeyValuePair<DeviceType, long>(deviceType, hashedValue);
								outFingerprint.Add(tempPair);
								deviceTypesDS.MoveNext();
							}
						}
					}
				}
			}
			return res;
		}

		#endregion

		#region Key history

		///<summary>
		/// Returns key information for given key ID
		///</summary>
		///<param name="inKeyIdentifier">Unsigned int64 Key identifier. Acts as a primary key for dispenser records.</param>
		///<param name="inOrderID">Related order ID to include other info in key information</param>
		///<param name="outKeyInfo">Key information object</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HaspGetKeyHistory(UInt64 inKeyIdentifier, int inOrderID, out IKeyInfo outKeyInfo)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			// Set to null first so the out parameter is assigned on every path, including rejected
			// input.
			outKeyInfo = null;
			// For an unsigned identifier, this check only rejects zero.
			if (inKeyIdentifier > 0)
			{
				request.Add("KeyIdentifier", inKeyIdentifier.ToString());
				// The order ID is optional and sent only when positive.
				if (inOrderID > 0)
				{
					request.Add("OrderID", inOrderID.ToString());
				}
				res = InvokeCommand("HASPProduction", "HASPProductionGetKeyInfo", request, out response);
				if (res == FdbReturnCode.FDB_OK)
				{
					// A failure while parsing the key information replaces the success code.
					// outKeyInfo then holds whatever ExtractKeyInfo set.
					FdbReturnCode tempRes = ExtractKeyInfo(response, out outKeyInfo, false);
					if ((tempRes != FdbReturnCode.FDB_OK) && (res == FdbReturnCode.FDB_OK))
					{
						res = tempRes;
					}
				}
			}
			return res;
		}


		///<summary>
		/// Returns all existing orders related to current key ID
		///</summary>
		///<param name="inKeyIdentifier">Unsigned int64 Key identifier</param>
		///<param name="outFormatType">Order format type</param>
		///<param name="outFormatDate">Format date (if format type was set to 'SELECTED' , otherwise will contain empty string)</param>
		///<param name="outOrdersList">Orders list</param>
		///<returns>Zero if success, otherwise error code</returns>
		public FdbReturnCode HaspGetKeyOrdersList(UInt64 inKeyIdentifier, out FormatType outFormatType, out string outFormatDate, out List<IOrder> outOrdersList)
		{
			FdbReturnCode res = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			// All outputs start as null, so on any early failure the caller sees nulls, not empty
			// values.
			outFormatType = null;
			outFormatDate = null;
			outOrdersList = null;
			if (inKeyIdentifier > 0)
			{
				request.Add("KeyIdentifier", inKeyIdentifier.ToString());
				res = InvokeCommand("HASPOrder", "HASPOrderGetKeyOrdersList", request, out response);
				if (res == FdbReturnCode.FDB_OK)
				{
					int formatId = response.GetValueInt("FormatType");
					FormatType formatType;
					// The numeric format ID from the response must resolve through
					// HaspGetFormatTypeByID; if it does not, its error code is returned and no
					// orders are read.
					res = HaspGetFormatTypeByID(formatId, out formatType);
					if (res == FdbReturnCode.FDB_OK)
					{
						outFormatType = formatType;
						// FormatDate is read only for format type IDs above 1; IDs 0 and 1 give an
						// empty string instead of null.
						if ((outFormatType != null) && (outFormatType.ID > 1))
						{
							outFormatDate = PrilerenGetValueString("FormatDate", response);
						}
						else
						{
							outFormatDate = string.Empty;
						}
						DataSet ordersDS = response.GetValueDataSet("OrdersDS");
						if (ordersDS != null)
						{
							// The list is created only when OrdersDS is present; otherwise
							// outOrdersList stays null even though the call succeeded.
							outOrdersList = new List<IOrder>();
							uint rows = ordersDS.Rows();
							if (rows > 0)
							{
								for (int i = 0; ((i < rows) && (ordersDS.Eof() == 0)); i++)
								{
									Order order;
									// If one row fails to parse, the loop stops; orders already
									// added stay in the list, and the error code is returned with
									// them.
									res = ExtractOrderFromDS(out order, ref ordersDS);
									if (res != FdbReturnCode.FDB_OK)
									{
										break;
									}
									outOrdersList.Add(order);
									ordersDS.MoveNext();
								}
							}
						}
					}
				}
			}
			return res;
		}

		#endregion

		#region Remote requests

		/// <summary>
		/// Sends a GET to the URL with "?Version" appended and returns the text between "Version="
		/// and the next "&amp;". For the page "Version=5&amp;x=1" the result is "5". Returns null
		/// when the page is empty or has no "&amp;" after the value.
		/// </summary>
		private static string GetServerVersionHttp(string serverUrl)
		{
			string answer = null;
			string requestUrl = serverUrl + "?" + "Version";

			string webPage = StringGetWebPage(requestUrl);

			if (!string.IsNullOrEmpty(webPage))
			{
				answer = ExtractString(webPage, "Version=", "&");
			}
			return answer;
		}


		private static FdbReturnCode GetValidateServerSessionHttp(string inServerUrl)
		{
			string result = null;
			FdbReturnCode res = FdbReturnCode.FDB_GENERAL_ERROR;
			// The session check goes to the admin endpoint, so any "HASPLogin" in the login URL is
			// swapped for "HASPAdmin" before the query is added.
			string requestUrl = inServerUrl.Replace("HASPLogin", "HASPAdmin");
			requestUrl = requestUrl + "?" + "HASPAdminValidateSession";

			string webPage = StringGetWebPage(requestUrl);

			if (!string.IsNullOrEmpty(webPage))
			{
				// The lazy form needs a trailing "&"; when Status is the last parameter it fails,
				// and the open-ended form below reads to the end of the page.
				result = ExtractString(webPage, "Status=", "&");
				if (string.IsNullOrEmpty(result))
				{
					result = ExtractString(webPage, "Status=");
				}
			}

			// Only the exact status "9995" changes the result, to the restart code; every other
			// status, and an empty or unreadable page, returns FDB_GENERAL_ERROR.
			if (!string.IsNullOrEmpty(result))
			{
				if (result == "9995")
				{
					res = FdbReturnCode.FDB_SERVER_CRITICAL_FAULT_RESTART_SERVER;
				}
			}
			return res;
		}


		/// <summary>
		/// Returns the response body decoded as UTF-8, or an empty string when the request throws
		/// or the header-parsing switch cannot be found.
		/// </summary>
		private static string StringGetWebPage(string uri)
		{
			StringBuilder sb = new StringBuilder();
			int capacity = 8192;

			try
			{
				bool newValue = true;
				bool res = false;
				HttpWebRequest req;
				HttpWebResponse resp;
				// Passes true and receives the previous setting in the same variable, so the later
				// call with newValue writes the original value back.
				res = SetAllowUnsafeHeaderParsing(newValue, out newValue); // in order to avoid obsolete 401 code.
				if (res)
				{
					// The validation callback is process-wide, so the current one is saved here
					// and put back after the read.
					RemoteCertificateValidationCallback certHandler = ServicePointManager.ServerCertificateValidationCallback;
					ServicePointManager.ServerCertificateValidationCallback = CertValidationCb;
					req = (HttpWebRequest)WebRequest.Create(uri);
					resp = (HttpWebResponse)req.GetResponse();

					Stream stream = resp.GetResponseStream();
					// ContentLength is -1 when the length is unknown, which keeps the 8192
					// default. A length of 20000 gives a 20000-byte buffer, and anything over
					// 65536 is capped at 65536.
					int count = (int)resp.ContentLength;
					capacity = 8192;
					if (count > capacity)
					{
						capacity = (count > 65536) ? 65536 : count;
					}

					Byte[] buf = new Byte[capacity];
					sb.Capacity = capacity;
					// Reads until Read returns 0; the buffer size only sets the chunk size, not a
					// limit on the page length.
					while ((count = stream.Read(buf, 0, buf.Length)) != 0)
					{
						sb.Append(Encoding.UTF8.GetString(buf, 0, count));
					}
					resp.Close();
					// Restores the setting saved by the first call; the result of this call is not
					// checked.
					res = SetAllowUnsafeHeaderParsing(newValue, out newValue); // clean
					ServicePointManager.ServerCertificateValidationCallback = certHandler;
				}
			}
			catch (Exception)
			{
				//Request failed or response timeout
			}
			return sb.ToString();
		}


		/// <summary>
		/// Reaches a non-public static Section property and private field of the framework's
		/// internal network settings type through reflection. Returns true only when the assembly,
		/// type, instance and field are all found. Otherwise it returns false with oldValue false
		/// and changes nothing.
		/// </summary>
		public static bool SetAllowUnsafeHeaderParsing(bool newValue, out bool oldValue)
		{
			oldValue = false;
			Assembly assembly = Assembly.GetAssembly(typeof(System.Net.Configuration.SettingsSection));
			if (assembly != null)
			{
				Type settingsSectionType = assembly.GetType("System.Net.Configuration.SettingsSectionInternal");
				if (settingsSectionType != null)
				{
					Object settingsSectionInstance = settingsSectionType.InvokeMember("Section", BindingFlags.GetProperty | BindingFlags.Static | BindingFlags.NonPublic, null, null, new Object[] { });
					if (settingsSectionInstance != null)
					{
						FieldInfo useUnsafeHeaderParsing = settingsSectionType.GetField("useUnsafeHeaderParsing", BindingFlags.NonPublic | BindingFlags.Instance);
						if (useUnsafeHeaderParsing != null)
						{
							// The previous value is read before the new one is written, so callers
							// can restore it later.
							oldValue = (bool)useUnsafeHeaderParsing.GetValue(settingsSectionInstance);
							useUnsafeHeaderParsing.SetValue(settingsSectionInstance, newValue);
							return true;
						}
					}
				}
			}
			return false;
		}


		/// <summary> Certificate handler </summary>
		public static bool CertValidationCb(object sender, X509Certificate certificate,
			X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			// Only a valid, signed certificate is accepted.
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}


		/// <summary>
		/// startString and endString are inserted into the pattern without escaping, so regex
		/// metacharacters in them act as pattern syntax. Singleline lets the match cross line
		/// breaks, and the lazy group takes the shortest text before the first endString.
		/// </summary>
		private static string ExtractString(string content, string startString, string endString)
		{
			string value = null;
			Match matchString = Regex.Match(content, startString + "(.+?)" + endString, RegexOptions.Singleline);
			if (matchString.Success)
			{
				value = matchString.Groups[1].ToString();
			}
			return value;
		}


		private static string ExtractString(string content, string startString)
		{
			string value = null;
			// The greedy group takes everything after the first startString up to the end of the
			// content, including later parameters and line breaks.
			Match matchString = Regex.Match(content, startString + "(.+)", RegexOptions.Singleline);
			if (matchString.Success)
			{
				value = matchString.Groups[1].ToString();
			}
			return value;
		}

		#endregion

		#region Reports

		/// <summary>
		/// Usable key types and activities are loaded first because both lists are passed on to the
		/// parameter-type and report-property loaders. Export format types are loaded last and take
		/// nothing from the response.
		/// </summary>
		private void LoadReportMetaData(Hash response)
		{
			DataSet usableKeyTypesDS = response.GetValueDataSet("UsableKeyTypesDS");
			List<ReportOutputType> usableKeys = LoadUsableKeyTypesFromDS(usableKeyTypesDS);

			DataSet activitiesDS = response.GetValueDataSet("ActivitiesDS");
			List<ReportOutputType> activities = LoadActivitiesFromDS(activitiesDS);

			DataSet reportParameterTypesDS = response.GetValueDataSet("ReportParameterTypesDS");
			LoadReportParametersTypesFromDS(reportParameterTypesDS, usableKeys, activities);

			LoadReportsProperties(response, usableKeys, activities);

			LoadReportExportFormatTypes();
		}


		/// <summary>
		/// multipliableColumns is passed through unchanged to each output loader.
		/// </summary>
		private void LoadReportsProperties(Hash response, params List<ReportOutputType>[] multipliableColumns)
		{
			LoadReportTypes(response);
			LoadReportInputs(response);
			// Each representation has its own response set: table rows build Table outputs, pie
			// rows build Pie outputs, and the graph set builds Bar outputs.
			LoadReportOutputs(response.GetValueDataSet("ReportParameterOutputTableTypesDS"), ReportRepresentationType.Table, multipliableColumns);
			LoadReportOutputs(response.GetValueDataSet("ReportParameterOutputPieTypesDS"), ReportRepresentationType.Pie, multipliableColumns);
			LoadReportOutputs(response.GetValueDataSet("ReportParameterOutputGraphTypesDS"), ReportRepresentationType.Bar, multipliableColumns);
		}


		private void LoadReportOutputs(DataSet data, ReportRepresentationType reportRepresentationType, params List<ReportOutputType>[] multipliableColumns)
		{
			// A missing or empty set leaves saved outputs for this representation untouched, since
			// SaveOutputParameters is never called.
			if (data != null)
			{
				uint rows = data.Rows();
				if (rows > 0)
				{
					// Collects output columns per report type in a sorted dictionary keyed by the
					// integer order read from each row; the capacity from _reportsProperties.Count
					// is only a sizing hint.
					Dictionary<ReportType, SortedDictionary<int, OutputName>> startOutputColumns =
											new Dictionary<ReportType, SortedDictionary<int, OutputName>>(_reportsProperties.Count);
					// Like the other readers, stops at the row count or end of data, whichever
					// comes first.
					for (int i = 0; i < rows && data.Eof() == 0; i++)
					{
						var reportType = Report.GetReportTypeByID(PrilerenGetValuePositiveInt("ReportTypeID", data));
						var columnName = ReportOutputType.GetColumnNameByID(PrilerenGetValuePositiveInt("ReportParameterID", data));
						var order = PrilerenGetValuePositiveInt("ReportOutParameterOrder", data);
												
						AddOutputParameter(startOutputColumns, reportType, columnName, order);
						data.MoveNext();
					}
					// Outputs are saved once, after every row for this representation has been
					// grouped, rather than row by row.
					SaveOutputParameters(startOutputColumns, reportRepresentationType, multipliableColumns);
				}
			}
		}

		#endregion
	}
}
