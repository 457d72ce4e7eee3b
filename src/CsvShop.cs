/*
 * Row of a shop item table in CsvFileMgr.mShops, found by id or by product id. GetAllItems caches
 * every item sorted by ascending id. RefreshAllItems removes from that cache any item whose
 * product id is not in the given list.
 */
using System;
using System.Collections.Generic;

public class CsvShop : CsvFile
{
    public int id;
    public string icon_name;
    public int ink_num;
    public float price;
    public string product_id;
    public string ios_product_id;

    public string ProductId
    {
        get
        {
            return product_id;
        }
    }

    public static CsvShop GetCsvData(int id)
    {
        if (CsvFileMgr.mShops.ContainsKey(id))
        {
            return CsvFileMgr.mShops[id];
        }
        return null;
    }

    /// <summary>
    /// Linear scan: returns the first item whose product_id matches, otherwise null.
    /// </summary>
    public static CsvShop GetCsvData(string product_id)
    {
        foreach (var item in CsvFileMgr.mShops.Values)
        {
            if (item.ProductId == product_id)
            {
                return item;
            }
        }
        return null;
    }

    private static List<CsvShop> mAllItems = null;

    public static List<CsvShop> GetAllItems()
    {
        if (mAllItems == null)
        {
            mAllItems = new List<CsvShop>();
            foreach (var item in CsvFileMgr.mShops)
            {
                mAllItems.Add(item.Value);
            }
            // Sorted once, when the cache is built: ids 3, 1, 2 become 1, 2, 3.
            mAllItems.Sort((s1, s2) =>
            {
                if (s1.id > s2.id)
                {
                    return 1;
                }
                else if (s1.id < s2.id)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            });
        }
        return mAllItems;
    }

    /// <summary>
    /// mAllItems stays null until GetAllItems has run, so that call must come first. Removed items
    /// do not come back, because the cache is built only once.
    /// </summary>
    public static void RefreshAllItems(List<string> avaliableProducts)
    {
        mAllItems.RemoveAll((item) =>
        {
            if (avaliableProducts.IndexOf(item.ProductId) == -1)
            {
                return true;
            }
            return false;
        });
    }
}
