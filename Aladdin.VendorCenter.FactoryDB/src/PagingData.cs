/*
 * Paging and search settings for a list query, held in a mutable struct. Reading CurrentPage
 * derives the page from StartRow and PageSize when ContainId and PageSize are both positive;
 * otherwise it returns the value last set.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public struct PagingData
    {
        private int _containId;
        private uint _currentPage;
        private int _isDescending;
        private string _orderBy;
        private uint _pageSize;
        private string _searchFields;
        private string _searchString;
        private uint _startRow;
        private uint _totalRows;

        public uint PageSize { get { return _pageSize; } set { _pageSize = value; } }
        public uint StartRow
        {
            get { return _startRow; }
            set
            {
                // Zero is replaced by 1, so setting 0 stores 1. A default struct still holds 0
                // until this setter runs.
                _startRow = 1;
                if (value > 0)
                    _startRow = value;
            }
        }
        public uint TotalRows { get { return _totalRows; } set { _totalRows = value; } }
        public int ContainId { get { return _containId; } set { _containId = value; } }
        public int IsDescending { get { return _isDescending; } set { _isDescending = value; } }
        public string OrderBy { get { return _orderBy; } set { _orderBy = value; } }
        public string SearchString { get { return _searchString; } set { _searchString = value; } }
        public string SearchFields { get { return _searchFields; } set { _searchFields = value; } }
        public uint CurrentPage { get { return FindCurrentPage(_startRow); } set { _currentPage = value; } }

        private uint FindCurrentPage(uint inStartRow)
        {
            // Requiring a positive PageSize also avoids division by zero. The computed page
            // overwrites _currentPage.
            if (_containId > 0 && _pageSize > 0)
            {
                _currentPage = inStartRow/_pageSize;
                // The page number rounds up: start row 21 with page size 10 gives 2 plus 1, which
                // is page 3, while row 20 gives page 2.
                if ((inStartRow%_pageSize) > 0)
                    _currentPage++;
            }
            return _currentPage;
        }
    }
}
