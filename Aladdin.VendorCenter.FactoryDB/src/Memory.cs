/*
 * Models the memory layout of a product as a list of segments plus a separate list of pending
 * segment actions (ActionObjects tagged "Add", "Update" or "Delete"). Segments are managed through
 * Add, Remove and Search. Actions build up through AddMemorySegmentAction, which merges entries
 * that share a memory offset, and through SetDeleteActions, which queues a Delete for each current
 * segment. The two lists do not update each other, and both are exposed live through properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class Memory : BaseClass, IMemory
    {
        private bool _editMode;
        /// <summary>
        /// Adding or removing a segment here never queues or drops an entry in _segmentActions.
        /// </summary>
        private readonly List<IMemorySegment> _memorySegments = new List<IMemorySegment>();
        private readonly List<ActionObject> _segmentActions = new List<ActionObject>();
        private int _memoryFileName = -1;
        private int _productID = -1;
        private int _memoryType;

        #region constructors

        public Memory()
        {
        }

        /// <summary>
        /// ID is inherited from BaseClass.
        /// </summary>
        public Memory(int inID)
        {
            this.ID = inID;
        }

        #endregion

        public bool EditMode
        {
            get
            {
                return _editMode;
            }
            set
            {
                _editMode = value;
            }
        }

        /// <summary>
        /// The foreach casts each element to MemorySegment, so every element must be a
        /// MemorySegment or the loop throws InvalidCastException. An empty list returns false.
        /// </summary>
        public bool HasFreeSegments
        {
            get
            {
                bool hasFreeSegments = false;

                foreach (MemorySegment memorySegment in _memorySegments)
                {
                    if (memorySegment.IsFreeMemory)
                    {
                        hasFreeSegments = true;
                        break;               
                    }
                }

                return hasFreeSegments;
            }
        }

        /// <summary>
        /// An empty list gives FDB_NO_MEMORY_SEGMENTS, and a missing ID gives
        /// FDB_MEMORY_SEGMENTS_DOES_NOT_EXIST. A match gives HASPSRMDB_OK and the first segment
        /// with that SegmentID. The out value stays null unless a match is found.
        /// </summary>
        public FdbReturnCode SearchForMemorySegment(int inMemorySegmentID, out IMemorySegment outIMemorySegments)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_NO_MEMORY_SEGMENTS;
            outIMemorySegments = null;

            if (_memorySegments.Count > 0)
            {
                retCode = FdbReturnCode.FDB_MEMORY_SEGMENTS_DOES_NOT_EXIST;

                foreach (IMemorySegment memorySegment in _memorySegments)
                {
                    if (memorySegment.SegmentID == inMemorySegmentID)
                    {
                        outIMemorySegments = memorySegment;
                        retCode = FdbReturnCode.HASPSRMDB_OK;
                        break;
                    }
                }
            }

            return retCode;
        }

        /// <summary>
        /// Add IMemorySegment object to the MemorySegments list
        /// </summary>
        public FdbReturnCode AddMemorySegment(IMemorySegment inIMemorySegment)
        {
            // A segment already in the list, judged by Equals, returns
            // FDB_MEMORY_SEGMENT_ALLREADY_EXIST and leaves the list unchanged.
            FdbReturnCode retCode = FdbReturnCode.FDB_MEMORY_SEGMENT_ALLREADY_EXIST;
            bool contain = _memorySegments.Contains(inIMemorySegment);

            if (!contain)
            {
                _memorySegments.Add(inIMemorySegment);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }

            return retCode;
        }

        /// <summary>
        /// Merges by MemoryOffset; both actions must wrap a MemorySegment. With no queued action at
        /// that offset, the new one is appended. With one, the old action is always removed. The
        /// new action is kept only when some field differs and its action is "Add", in which case
        /// it becomes "Update" with the old SegmentID. Example: "Add" at offset 16, then "Add" at
        /// 16 with new data, leaves one "Update". Identical data, or a second action other than
        /// "Add", leaves nothing at that offset.
        /// </summary>
        public void AddMemorySegmentAction(ActionObject inActionObject)
        {
            bool addActionObject = true;

            foreach (ActionObject actionObject in _segmentActions)
            {
                if (inActionObject.memorySegment.MemoryOffset == actionObject.memorySegment.MemoryOffset)
                {
                    addActionObject = false;
                    if ((actionObject.memorySegment.MemoryData != inActionObject.memorySegment.MemoryData) ||
                        (actionObject.memorySegment.Color != inActionObject.memorySegment.Color) ||
                        (actionObject.memorySegment.MemorySegmentName != inActionObject.memorySegment.MemorySegmentName) ||
                        (actionObject.memorySegment.MemorySegmentDescription != inActionObject.memorySegment.MemorySegmentDescription) ||
                        (actionObject.memorySegment.MemorySize != inActionObject.memorySegment.MemorySize) ||
                        (actionObject.memorySegment.IsFreeMemory != inActionObject.memorySegment.IsFreeMemory))
                    {
                        // Ordinal, case-sensitive comparison, so "add" does not match.
                        if (inActionObject.Action == "Add")
                        {
                            addActionObject = true;
                            inActionObject.Action = "Update";
                            // Carries over the old SegmentID so the Update refers to the same
                            // segment as the entry it replaces.
                            inActionObject.memorySegment.SegmentID = actionObject.memorySegment.SegmentID;
                        }
                    }

                    // The break must follow this Remove, because continuing a foreach over a list
                    // that has just changed throws InvalidOperationException.
                    _segmentActions.Remove(actionObject);
                    break;
                }
            }

            if (addActionObject)
            {
                _segmentActions.Add(inActionObject);
            }
        }

        public void RemoveMemorySegment(IMemorySegment inIMemorySegment)
        {
            _memorySegments.Remove(inIMemorySegment);
        }

        /// <summary>
        /// Wipes both lists. Call SetDeleteActions first if Delete actions are wanted, since it
        /// reads the segments this clears.
        /// </summary>
        public void DeleteMemoryObjects()
        {
            DeleteMemoryActions();
            DeleteMemorySegments();
        }

        public void DeleteMemoryActions()
        {
            _segmentActions.Clear();
        }

        /// <summary>
        /// Clear the MemorySegments collection
        /// </summary>
        public void DeleteMemorySegments()
        {
           _memorySegments.Clear();
        }

        /// <summary>
        /// Appends one Delete per segment without merging through AddMemorySegmentAction, so any
        /// existing action at the same offset stays alongside. The same MemorySegment cast as
        /// HasFreeSegments applies. The method returns HASPSRMDB_OK in every case, including an
        /// empty list.
        /// </summary>
        public FdbReturnCode SetDeleteActions()
        {
            FdbReturnCode returnCode = FdbReturnCode.HASPSRMDB_OK;
            foreach (MemorySegment item in _memorySegments)
            {
                _segmentActions.Add(new ActionObject(item, "Delete"));
                returnCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return returnCode;
        }

        public int ProductID
        {
            get
            {
                return _productID;
            }
            set
            {
                _productID = value;
            }
        }

        public int Type
        {
            get
            {
                return _memoryType;
            }
            set
            {
                _memoryType = value;
            }
        }

        public int MemoryFileName
        {
            get { return _memoryFileName; }
            set { _memoryFileName = value; }
        }


        /// <summary>
        /// Returns the live list, so an Add call made on it skips the duplicate check in
        /// AddMemorySegment.
        /// </summary>
        public List<IMemorySegment> MemorySegments
        {
            get
            {
                return _memorySegments;
            }
        }

        /// <summary>
        /// Returns the live action list, including any entries changed by AddMemorySegmentAction.
        /// </summary>
        public List<ActionObject> MemorySegmentActions
        {
            get
            {
                return _segmentActions;
            }
        }
    }
}
