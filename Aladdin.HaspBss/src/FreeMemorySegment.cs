/*
 * Describes a free-memory segment, which is a region given by a start offset and a size, together
 * with the sub-segments of Base64 data placed inside it. InitializeSubSegments builds the
 * sub-segment array from a list, and AddSubSegment can then replace its slots one at a time.
 * ValidateSubSegments checks each sub-segment against the segment's bounds and returns a
 * HaspBssStatus. Validation stops at the first failing check of the first failing sub-segment, so
 * a call reports at most one problem.
 */
using System;
using System.Collections.Generic;
using Aladdin.HaspBss;

namespace Aladdin.HaspBss
{
    public class FreeMemorySegment
    {
        #region Private Fields

        private readonly string _description;
        private readonly string _name;
        private int _id;
        private int _offset;
        private int _size;
        /// <summary>
        /// Null until InitializeSubSegments runs or the SubSegments setter assigns an array;
        /// ValidateSubSegments reports a null or empty array as no sub-segments defined.
        /// </summary>
        private FreeMemorySubSegment[] _subSegments;
        private readonly FreeMemoryType _type;

        #endregion

        #region Constructors

        public FreeMemorySegment()
        {
        }

        /// <summary>
        /// Builds a segment with no sub-segments yet; type, name and description are readonly and
        /// keep the values given here.
        /// </summary>
        internal FreeMemorySegment(int inID, FreeMemoryType inType, int inOffset, int inSize, string inName,
                                   string inDescription)
        {
            _id = inID;
            _type = inType;
            _offset = inOffset;
            _size = inSize;
            _name = inName;
            _description = inDescription;
            _subSegments = null;
        }

        #endregion

        #region Properties

        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public FreeMemoryType Type
        {
            get
            {
                return _type;
            }
            set
            {
            }
        }

        public int Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }

        public int Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
            }
        }

        public FreeMemorySubSegment[] SubSegments
        {
            get
            {
                return _subSegments;
            }
            set
            {
                _subSegments = value;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Copies the list's elements into a new array of the same length and replaces any earlier
        /// array; later changes to the list do not reach the array, though the sub-segment objects
        /// themselves are shared.
        /// </summary>
        internal void InitializeSubSegments(List<FreeMemorySubSegment> subSegments)
        {
            _subSegments = new FreeMemorySubSegment[subSegments.Count];
            for (int i = 0; i < subSegments.Count; i++)
            {
                _subSegments[i] = subSegments[i];
            }
        }

        /// <summary>
        /// Replaces the slot at index; when no array exists yet or index is not below its length,
        /// the call does nothing and reports nothing, so InitializeSubSegments has to size the
        /// array first.
        /// </summary>
        internal void AddSubSegment(FreeMemorySubSegment subSegment, int index)
        {
            if (_subSegments != null && _subSegments.Length > index)
            {
                _subSegments[index] = subSegment;
            }
        }

        internal HaspBssStatus ValidateSubSegments()
        {
            if (_subSegments == null || (_subSegments != null && _subSegments.Length == 0))
            {
                return HaspBssStatus.HASP_BA_FREE_MEMORY_NO_SUBSEGMENTS_DEFINED;
            }

            if (_subSegments != null)
            {
                foreach (FreeMemorySubSegment fms in _subSegments)
                {
                    // All conditions are computed up front, but the returns below follow a fixed
                    // priority, so a sub-segment with several problems reports the first one in
                    // that order.
                    bool dataIsEmpty = string.IsNullOrEmpty(fms.Data);
                    bool negativeOffset = fms.Offset < 0;
                    // Sub-segment offsets are absolute, compared with the segment's own offset
                    // rather than counted from zero. Example: a segment at offset 100 with size 50
                    // accepts offsets 100 to 149, and a sub-segment at 140 of size 20 ends at 160,
                    // past the limit of 150, so it fails the bounds check.
                    bool segmentOffsetIsGreaterThanOffset = fms.Offset < _offset;
                    bool subSegmentOffsetOutOfBoundaries = fms.Offset >= _offset + _size;
                    bool subSegmentOutOfBoundaries = fms.Offset + fms.Size > _offset + _size;
                    bool zeroOrNegativeSize = fms.Size <= 0;
                    bool biggerSize = fms.Size > _size;
                    bool dataIsntCorrect = false;
                    bool sizesAreNotEqual = true;
                    // Decoding checks both that the data is Base64 and that its byte length equals
                    // Size; sizesAreNotEqual starts true, so a decode failure can never pass the
                    // size check. Example: 8 Base64 characters without padding decode to 6 bytes,
                    // so Size has to be 6.
                    try
                    {
                        byte[] data = Convert.FromBase64String(fms.Data);
                        sizesAreNotEqual = data.Length != fms.Size;
                    }
                    catch (ArgumentNullException)
                    {
                        dataIsntCorrect = true;
                    }
                    catch (FormatException)
                    {
                        dataIsntCorrect = true;
                    }

                    if (dataIsEmpty)
                    {
                        return HaspBssStatus.HASP_BA_FREE_MEMORY_SUBSEGMENT_DATA_DOESNT_EXIST;
                    }
                    if (negativeOffset)
                    {
                        return HaspBssStatus.HASP_BA_FREE_MEMORY_SUBSEGMENT_OFFSET_IS_NEGATIVE;
                    }
                    if (segmentOffsetIsGreaterThanOffset)
                    {
                        return
                            HaspBssStatus.HASP_BA_FREE_MEMORY_SUBSEGMENT_OFFSET_IS_LESS_THAN_SEGMENT_OFFSET;
                    }
                    if (subSegmentOffsetOutOfBoundaries)
                    {
                        return
                            HaspBssStatus
                                .HASP_BA_SERVER_ORDER_MEMORY_SUBSEGMENT_OFFSET_EXCEEDED_SEGMENT_BOUNDARIES;
                    }
                    if (subSegmentOutOfBoundaries)
                    {
                        return
                            HaspBssStatus
                                .HASP_BA_FREE_MEMORY_SUBSEGMENT_OUT_OF_SEGMENT_BOUNDARIES;
                    }
                    if (zeroOrNegativeSize)
                    {
                        return
                            HaspBssStatus
                                .HASP_BA_FREE_MEMORY_SUBSEGMENT_SIZE_IS_ZERO_OR_NEGATIVE;
                    }
                    if (dataIsntCorrect)
                    {
                        return
                            HaspBssStatus
                                .HASP_BA_FREE_MEMORY_SUBSEGMENT_DATA_ISNT_CORRECT;
                    }
                    if (biggerSize)
                    {
                        return HaspBssStatus.HASP_BA_FREE_MEMORY_SUBSEGMENT_SIZE_IS_GREATER_THAN_SEGMENT_SIZE;
                    }
                    if (sizesAreNotEqual)
                    {
                        return
                            HaspBssStatus
                                .HASP_BA_FREE_MEMORY_SUBSEGMENT_DATA_SIZE_ISNT_EQUAL_TO_SIZE;
                    }
                }
            }

            // Reached only when every sub-segment passed all checks.
            return HaspBssStatus.HASP_BA_OK;
        }

        #endregion
    }
}
