/*
 * Holds a product's state in memory: its product features, memories and distribution channels,
 * plus pending ActionObject lists that record Add, Update and Delete steps for the server. The Add
 * and Remove methods edit the object lists directly. AddProductFeatureAction and AddMemoryAction
 * instead merge a new action with an earlier one for the same feature or memory type, so a
 * matching pair either cancels out or becomes an Update. Assigning DistributionChannels queues
 * Delete actions for the old channels and Add actions for the new ones. SetDeleteActions queues
 * deletes for every feature and memory, and DeleteProductObjects clears both the objects and the
 * pending actions.
 */
using System;
using System.Collections.Generic;
using PRILEREN.CCF;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class Product : BaseClass, IProduct
    {
        #region Private fields

        private readonly List<IMemory> _memories = new List<IMemory>();
        /// <summary>
        /// Pending memory actions. AddMemoryAction keeps at most one per memory type by merging,
        /// and SetDeleteActions appends a Delete for each memory.
        /// </summary>
        private readonly List<ActionObject> _memoryActions = new List<ActionObject>();
        /// <summary>
        /// Pending product-feature actions. AddProductFeatureAction and SetDeleteActions append
        /// here, and DeleteProductActions empties the list.
        /// </summary>
        private readonly List<ActionObject> _pFeatureActions = new List<ActionObject>();
        private readonly List<ProductFeature> _productFeatures = new List<ProductFeature>();

        #endregion

        private bool _autoCreated;
        private int _cloneProtection = 1;
        /// <summary>
        /// Null until it is assigned, and set back to null by DeleteProductDistributionChannels, so
        /// readers must allow for null.
        /// </summary>
        private List<IDistributionChanel> _distributionChannels;
        /// <summary>
        /// Created on first assignment of DistributionChannels and set back to null by
        /// DeleteProductActions. The other action lists are only ever cleared, never nulled.
        /// </summary>
        private List<ActionObject> _distributionChannelsActions;

        private bool _editMode;


        private bool _forceIntroduced;
        private string _channelsCommaSeperatedNames = String.Empty;
        private string _externalData = String.Empty;
        private int _lockType;

        private ActionObject _orderAction;

        private string _productScopeName = String.Empty;
        private int _productScope;
        private bool _productWasFilled;
        private StatusType _status = StatusType.READY;
        private ProductType _type;
        /// <summary>
        /// -1 until a vendor is assigned.
        /// </summary>
        private int _vendorID = -1;

        #region IProduct Members

        /// <summary>
        /// Read-only here; it changes only through SetEditMode and DeleteProductObjects.
        /// </summary>
        public bool EditMode
        {
            get { return _editMode; }
        }

        public bool ProductWasFilled
        {
            get { return _productWasFilled; }
            set { _productWasFilled = value; }
        }

        public ActionObject OrderAction
        {
            get { return _orderAction; }
            set { _orderAction = value; }
        }

        /// <summary>
        /// Exposes the live list, so callers that add to or remove from it change what is later
        /// sent to the server.
        /// </summary>
        public List<ActionObject> ProductFeatureActions
        {
            get { return _pFeatureActions; }
        }

        public List<ActionObject> DistributionChannelsActions
        {
            get { return _distributionChannelsActions; }
        }

        public List<ActionObject> MemoryActions
        {
            get { return _memoryActions; }
        }

        public int ProductScope
        {
            get { return _productScope; }
            set { _productScope = value; }
        }

        public int CloneProtection
        {
            get { return _cloneProtection; }
            set { _cloneProtection = value; }
        }

        public bool AutoCreated
        {
            get { return _autoCreated; }
            set { _autoCreated = value; }
        }

        public bool ForceIntroduced
        {
            get { return _forceIntroduced; }
            set { _forceIntroduced = value; }
        }

        public string ProductScopeName
        {
            get { return _productScopeName; }
            set { _productScopeName = value; }
        }

        public int ProductFeaturesCount
        {
            get { return _productFeatures.Count; }
        }

        public int VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }

        public int LockType
        {
            get { return _lockType; }
            set { _lockType = value; }
        }

        public StatusType Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public ProductType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Recomputed on every read by scanning the product features, so it always reflects the
        /// current list.
        /// </summary>
        public bool HasFreeParams
        {
            get { return VerifyFreeParams(); }
        }

        public bool HasFreeSegments
        {
            get { return VerifyFreeSegments(); }
        }

        /// <summary>
        /// Builds a new list on each read and skips product features whose Feature is null. Its
        /// count can therefore be lower than ProductFeaturesCount.
        /// </summary>
        public List<IFeature> Features
        {
            get
            {
                var features = new List<IFeature>();
                foreach (ProductFeature current in _productFeatures)
                {
                    if (current.Feature != null)
                        features.Add(current.Feature);
                }
                return features;
            }
        }

        public List<ProductFeature> ProductFeatures
        {
            get { return _productFeatures; }
        }

        public List<IMemory> Memories
        {
            get { return _memories; }
        }

        public string ExternalData
        {
            get { return _externalData; }
            set { _externalData = value; }
        }

        public string ChannelsCommaSeperatedNames
        {
            get { return _channelsCommaSeperatedNames; }
            set { _channelsCommaSeperatedNames = value; }
        }

        /// <summary>
        /// Returns true as soon as one product feature has freeParams other than NONE, and false
        /// for an empty list.
        /// </summary>
        private bool VerifyFreeParams()
        {
            bool freeParams = false;
            foreach (ProductFeature pf in _productFeatures)
            {
                if (pf.freeParams != FreeParam.NONE)
                {
                    freeParams = true;
                    break;
                }
            }

            return freeParams;
        }

        private bool VerifyFreeSegments()
        {
            bool freeSeg = false;
            // The foreach casts every entry to Memory, so each IMemory in the list must be a
            // Memory. The scan stops at the first memory with free segments.
            foreach (Memory mem in _memories)
            {
                if (mem.HasFreeSegments)
                {
                    freeSeg = true;
                    break;
                }
            }

            return freeSeg;
        }

        /// <summary>
        /// Matches on ProductFeature.FeatureID and returns the License of the first match. With no
        /// match, outLicense stays empty and the code is FDB_FEATURE_LICENSE_DOES_NOT_EXIST.
        /// </summary>
        public FdbReturnCode GetFeatureLicense(int inFeatureID, out string outLicense)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_FEATURE_LICENSE_DOES_NOT_EXIST;
            outLicense = string.Empty;
            foreach (var current in _productFeatures)
            {
                if (current.FeatureID == inFeatureID)
                {
                    outLicense = current.License;
                    FDRetCode = FdbReturnCode.HASPSRMDB_OK;
                    break;
                }
            }

            return FDRetCode;
        }

        /// <summary>
        /// Matches on Feature.Identifier rather than FeatureID, so every product feature scanned
        /// before the match must have a non-null Feature. It returns false when nothing matches.
        /// </summary>
        public bool GetFeatureIsExcludable(int inFeatureID)
        {
            foreach (var productFeature in _productFeatures)
            {
                if (productFeature.Feature.Identifier == inFeatureID)
                    return productFeature.IsExcludable;
            }

            return false;
        }

        /// <summary>
        /// Uses the same FeatureID scan as GetFeatureLicense but reports only whether a match
        /// exists.
        /// </summary>
        public FdbReturnCode SearchFeature(int inFeatureID)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_FEATURE_DOES_NOT_EXIST;
            foreach (var current in _productFeatures)
            {
                if (current.FeatureID == inFeatureID)
                {
                    FDRetCode = FdbReturnCode.HASPSRMDB_OK;
                    break;
                }
            }

            return FDRetCode;
        }

        /// <summary>
        /// Search Memories by Memory ID
        /// </summary>
        ///<param name="inMemoryID">in - memory ID</param> 
        /// <returns>
        /// The method returns:
        /// FDB_MEMORY_DOES_NOT_EXIST – Memory doesn’t exist in list. 
        /// HASPSRMDB_OK - The memory was found.
        /// </returns>

        public FdbReturnCode SearchForMemory(int inMemoryID, out IMemory outIMemorys)
        {
            // Matches on ID alone and the first match wins; outIMemorys stays null on a miss.
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_MEMORY_DOES_NOT_EXIST;

            outIMemorys = null;
            foreach (var current in _memories)
            {
                if (current.ID == inMemoryID)
                {
                    outIMemorys = current;
                    FDRetCode = FdbReturnCode.HASPSRMDB_OK;
                    break;
                }
            }

            return FDRetCode;
        }

        public List<IDistributionChanel> DistributionChannels
        {
            get { return _distributionChannels; }
            // The setter first queues a Delete for every old channel, then an Add for every new
            // one. For example, old {A, B} and new {B, C} queue Delete A, Delete B, Add B, Add C.
            // Assigning null queues only the Deletes. Each entry must be a DistributionChanel
            // because of the cast.
            set
            {
                if (_distributionChannelsActions == null)
                    _distributionChannelsActions = new List<ActionObject>();

                if (_distributionChannels != null)
                {
                    foreach (IDistributionChanel current in _distributionChannels)
                    {
                        if (_distributionChannelsActions != null)
                            _distributionChannelsActions.Add(new ActionObject((DistributionChanel)current, "Delete"));
                    }
                }
                _distributionChannels = value;
                if (_distributionChannels != null)
                {
                    foreach (IDistributionChanel current in _distributionChannels)
                    {
                        if (_distributionChannelsActions != null)
                            _distributionChannelsActions.Add(new ActionObject((DistributionChanel)current, "Add"));
                    }
                }
            }
        }

        /// <summary>
        /// Set product edit mode
        /// </summary>
        ///<param name="inValue">in - true or false</param> 
        /// <returns>
        /// The method returns HASPSRMDB_OK - Successful operation.
        /// </returns>
        public FdbReturnCode SetEditMode(bool inValue)
        {
            // The flag is pushed down to every memory; the foreach cast requires each entry to be
            // a Memory.
            _editMode = inValue;

            foreach (Memory memory in _memories)
            {
                memory.EditMode = inValue;
            }
            return FdbReturnCode.HASPSRMDB_OK;
        }

        /// <summary>
        /// Add ProductFeatures actions
        /// </summary>
        ///<param name="inActionObject">in - Actions to be perform on Server</param> 
        public void AddProductFeatureAction(ActionObject inActionObject)
        {
            var isNeeded = true;

            // ProductAction is the earlier action recorded on the feature, such as the Delete
            // queued by SetDeleteActions. When one exists, the new action takes its ProductID and
            // by default cancels against it. inActionObject.productFeature and its Feature must
            // not be null.
            ActionObject FeatureProductAction = inActionObject.productFeature.Feature.ProductAction;
            if (FeatureProductAction != null)
            {
                inActionObject.productFeature.ProductID = FeatureProductAction.productFeature.ProductID;
                isNeeded = false;

                // An Add that follows with a different License or IsExcludable becomes an Update,
                // so the changed values still reach the server. An identical Add is dropped
                // together with the earlier action.
                if (inActionObject.Action == "Add")
                {
                    if (FeatureProductAction.productFeature.License != inActionObject.productFeature.License
                        || FeatureProductAction.productFeature.IsExcludable !=
                        inActionObject.productFeature.IsExcludable)
                    {
                        //Updade action must be done to update the license
                        isNeeded = true;
                        inActionObject.Action = "Update";
                    }
                }

                // For example, after SetDeleteActions queues a Delete for feature F with license
                // L, an Add of F with license L removes that Delete and queues nothing. An Add
                // with license M removes the Delete and queues an Update.
                if (_pFeatureActions.Contains(FeatureProductAction) == true)
                    _pFeatureActions.Remove(FeatureProductAction);
                else
                {
                    //If the order of ProductFeatures action was done
                    //Then the original action must be send separately, because the PF is new.
                    isNeeded = true;
                }
            }

            if (isNeeded == true)
                _pFeatureActions.Add(inActionObject);
        }

        /// <summary>
        /// Add Product Feature
        /// </summary>
        ///<param name="inProductFeature">in - The Product Feature object</param> 
        /// <returns>
        /// The method returns:
        /// FDB_PRODUCT_FEATURE_ALLREADY_EXIST - An attempt to add a product feature object if product features list is already exist.
        /// HASPSRMDB_OK - Successful operation..
        /// </returns>
        public FdbReturnCode AddProductFeature(ProductFeature inProductFeature)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_PRODUCT_FEATURE_ALLREADY_EXIST;

            // The duplicate check goes through List.Contains and therefore depends on
            // ProductFeature's Equals. A rejected duplicate leaves the list unchanged.
            bool exist = _productFeatures.Contains(inProductFeature);
            if (exist == false)
            {
                VerifyFreeParams();
                _productFeatures.Add(inProductFeature);
                FDRetCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return FDRetCode;
        }


        /// <summary>
        /// Add Memory
        /// </summary>
        ///<param name="inIMemory">in - The Memory object</param> 
        /// <returns>
        /// The method returns:
        /// FDB_MEMORY_ALLREADY_EXIST – An attempt to add memory object if the memory list is already exist.
        /// HASPSRMDB_OK - Successful operation..
        /// </returns>
        public FdbReturnCode AddMemory(IMemory inIMemory)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_MEMORY_ALLREADY_EXIST;

            // The duplicate check relies on Equals through List.Contains, just as
            // AddProductFeature does.
            bool exist = _memories.Contains(inIMemory);
            if (exist == false)
            {
                _memories.Add(inIMemory);
                FDRetCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return FDRetCode;
        }

        /// <summary>
        /// Add Memory Action
        /// </summary>
        ///<param name="inActionObject">in - Actions to be perform on Server</param> 
        public void AddMemoryAction(ActionObject inActionObject)
        {
            var isNeeded = true;

            // Only the first pending action with the same memory Type is considered, and it is
            // always removed. The new action is then dropped, unless it is an Add with a different
            // MemoryFileName, which is queued as an Update instead. With no match, the new action
            // is queued unchanged. Example: pending Delete for type T with file a.bin, then an Add
            // for T with b.bin, leaves one Update; the same Add with a.bin leaves nothing.
            foreach (ActionObject action in _memoryActions)
            {
                if (inActionObject.memory.Type == action.memory.Type)
                {
                    isNeeded = false;
                    if ((action.memory.MemoryFileName != inActionObject.memory.MemoryFileName)
                        && (inActionObject.Action == "Add"))
                    {
                        //Ignore "Add Memory" action, because of an existing memory file.
                        //Use "Update Memory" action instead, to avoid errors in DB.
                        isNeeded = true;
                        inActionObject.Action = "Update";
                    }

                    //If the order of products action was done
                    //Then remove the original action, because it's unseccessary.
                    //Original action will be send with create product action.
                    _memoryActions.Remove(action);
                    // Breaking right after Remove is required, because continuing the foreach over
                    // a list that just changed would throw.
                    break;
                }
            }
          
            if (isNeeded)
                _memoryActions.Add(inActionObject);
        }

        /// <summary>
        /// Remove Product Feature
        /// </summary>
        ///<param name="inIFeature">in - The Feature object</param> 
        /// <returns>
        /// The method returns:
        /// FDB_GENERAL_ERROR – Error in Remove Feature Method. 
        /// HASPSRMDB_OK - Successful operation..
        /// </returns>
        public FdbReturnCode RemoveFeature(IFeature inIFeature)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_GENERAL_ERROR;

            // Compares each FeatureID with the feature's ID and removes only the first match.
            // FDB_GENERAL_ERROR means no product feature had that ID.
            foreach (ProductFeature current in _productFeatures)
            {
                if (current.FeatureID == inIFeature.ID)
                {
                    // Removing inside the foreach works only because the loop breaks straight
                    // after.
                    _productFeatures.Remove(current);
                    VerifyFreeParams();
                    FDRetCode = FdbReturnCode.HASPSRMDB_OK;
                    break;
                }
            }

            return FDRetCode;
        }


        /// <summary>
        /// Remove Product Feature
        /// </summary>
        ///<param name="inProductFeature">in - The ProductFeature object</param> 
        /// <returns>
        /// The method returns: HASPSRMDB_OK - Successful operation..
        /// </returns>
        public FdbReturnCode RemoveProductFeature(ProductFeature inProductFeature)
        {
            // List.Remove's false result for an absent item is not checked, so this reports OK
            // even when nothing was removed.
            _productFeatures.Remove(inProductFeature);
            VerifyFreeParams();
            return FdbReturnCode.HASPSRMDB_OK;
        }

        /// <summary>
        /// Remove Memory 
        /// </summary>
        ///<param name="inIMemory">in - The Memory object</param> 
        /// <returns>
        /// The method returns:
        /// FDB_GENERAL_ERROR – Error in Remove Memory Method. 
        /// HASPSRMDB_OK - Successful operation..
        /// </returns>
        public FdbReturnCode RemoveMemory(IMemory inIMemory)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_GENERAL_ERROR;

            // Each entry must be a Memory for the foreach cast. FDB_GENERAL_ERROR means no
            // memory's ID matched, and the loop breaks right after removing so the enumeration is
            // not resumed.
            foreach (Memory current in _memories)
            {
                if (current.ID == inIMemory.ID)
                {
                    _memories.Remove(inIMemory);
                    FDRetCode = FdbReturnCode.HASPSRMDB_OK;
                    break;
                }
            }

            return FDRetCode;
        }


        /// <summary>
        /// Delete Objects
        /// </summary>
        public void DeleteProductObjects()
        {
            // Objects are cleared first, then the pending actions, and the filled and edit flags
            // are reset last. This leaves no features, memories, channels or queued actions.
            DeleteProductFeatures();
            DeleteProductMemories();
            DeleteProductDistributionChannels();
            DeleteProductActions();
            ProductWasFilled = false;
            _editMode = false;
        }

        /// <summary>
        /// Delete Product Actions
        /// </summary>
        public void DeleteProductActions()
        {
            _pFeatureActions.Clear();
            _memoryActions.Clear();
            // The channel action list becomes null rather than empty. DistributionChannelsActions
            // returns null until the DistributionChannels setter recreates the list on its next
            // assignment.
            _distributionChannelsActions = null;
        }


        /// <summary>
        /// Delete ProductFeatures Object
        /// </summary>
        public void DeleteProductFeatures()
        {
            _productFeatures.Clear();
            VerifyFreeParams();
        }

        /// <summary>
        /// Delete Memories Object
        /// </summary>
        public void DeleteProductMemories()
        {
            _memories.Clear();
        }

        /// <summary>
        /// Delete Product Distribution Channels
        /// </summary>
        public void DeleteProductDistributionChannels()
        {
            // Drops the list without queueing any Delete actions, whereas assigning null through
            // DistributionChannels would queue them.
            _distributionChannels = null;
        }

        /// <summary>
        /// Search for Product Features
        /// </summary>
        /// <param name="inProductID">Product ID</param> 
        /// <param name="inFeatureID">Feature ID</param> 
        /// <param name="outProductFeatures">out - Product Features object</param> 
        /// <returns>
        /// The method returns:
        /// FDB_PRODUCT_FEATURE_DOES_NOT_EXIST – Product feature doesn’t exist in list. 
        /// HASPSRMDB_OK - Successful operation.
        /// </returns>
        public FdbReturnCode SearchForProductFeature(int inProductID, int inFeatureID,
                                                     out ProductFeature outProductFeatures)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_PRODUCT_FEATURE_DOES_NOT_EXIST;

            outProductFeatures = null;
            foreach (var current in _productFeatures)
            {
                // Both ProductID and Feature.Identifier must match, so every product feature
                // checked needs a non-null Feature.
                if ((current.ProductID == inProductID)
                    && (current.Feature.Identifier == inFeatureID))
                {
                    outProductFeatures = current;
                    FDRetCode = FdbReturnCode.HASPSRMDB_OK;
                    break;
                }
            }

            return FDRetCode;
        }

        /// <summary>
        /// Search for Product Features by feature id
        /// </summary>
        /// <param name="inFeatureID">Feature ID</param> 
        /// <param name="outProductFeatures">out - Product Features object</param> 
        /// <returns>
        /// The method returns:
        /// FDB_PRODUCT_FEATURE_DOES_NOT_EXIST – Product feature doesn’t exist in list. 
        /// HASPSRMDB_OK - Successful operation.
        /// </returns>
        public FdbReturnCode SearchProductFeatureByFeatureId(int inFeatureID, out ProductFeature outProductFeatures)
        {
            var fdRetCode = FdbReturnCode.FDB_PRODUCT_FEATURE_DOES_NOT_EXIST;

            outProductFeatures = null;
            foreach (var productFeature in _productFeatures)
            {
                // Matches on FeatureID only, so unlike SearchForProductFeature it can also find a
                // product feature whose Feature is not set.
                if (productFeature.FeatureID == inFeatureID)
                {
                    outProductFeatures = productFeature;
                    fdRetCode = FdbReturnCode.HASPSRMDB_OK;
                    break;
                }
            }

            return fdRetCode;
        }

        /// <summary>
        /// Queues a Delete for each product feature and records it as that feature's ProductAction,
        /// which AddProductFeatureAction later uses to cancel a matching Add or turn it into an
        /// Update. A product feature without a Feature stops the loop with
        /// FDB_PRODUCT_FEATURE_CORRUPTED. Deletes already queued for earlier features stay, and no
        /// memory actions are added.
        /// </summary>
        public FdbReturnCode SetDeleteActions()
        {
            FdbReturnCode FDRetCode = FdbReturnCode.HASPSRMDB_OK;
            ActionObject action;

            foreach (var current in _productFeatures)
            {
                action = new ActionObject(current, "Delete");
                if (current.Feature != null)
                {
                    current.Feature.ProductAction = action;
                    _pFeatureActions.Add(action);
                    FDRetCode = FdbReturnCode.HASPSRMDB_OK;
                }
                else
                {
                    FDRetCode = FdbReturnCode.FDB_PRODUCT_FEATURE_CORRUPTED;
                    break;
                }
            }
            if (FDRetCode == FdbReturnCode.HASPSRMDB_OK)
            {
                foreach (Memory memory in _memories)
                {
                    action = new ActionObject(memory, "Delete");
                    _memoryActions.Add(action);
                    // Each memory also queues its own delete actions, and the cast requires every
                    // entry to be a Memory.
                    memory.SetDeleteActions();
                }
            }
            return FDRetCode;
        }

        #endregion
    }
}
