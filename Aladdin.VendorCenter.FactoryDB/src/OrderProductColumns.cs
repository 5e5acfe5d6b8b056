/*
 * Columns of an order's product row: product, sequence and ACTION, numbered 0 to 2.
 */
using Aladdin.VendorCenter.FactoryDB;
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    [Flags]
    public enum OrderProductColumns
    {
        PRODUCT_ID = 0,
        SEQUENCE = 1,
        ACTION = 2
    }
}
