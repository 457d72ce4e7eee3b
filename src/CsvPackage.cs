/*
 * Row of a purchasable package table in CsvFileMgr.mPackages, found by id or by store product id.
 * GetRankPackage groups packages by rank_type in a static map built on first use. RefreshPackages
 * rebuilds that map with only the packages whose product id is in the given list, so later
 * GetRankPackage calls see only those. GetAllPackages caches every package and ignores that
 * filter.
 */
using System;
using System.Collections.Generic;

public class CsvPackage : CsvFile
{
    public int id;
    public int name_id;
    public int time_limit;
    public int base_ink;
    public int extra_ink;
    public float price;
    public string picture_name;
    public string icon_name;
    public int rank_type;
    public string product_id;
    public string ios_product_id;

    /// <summary>
    /// Returns product_id only; ios_product_id is not read here.
    /// </summary>
    public string ProductId
    {
        get
        {
            return product_id;
        }
    }

    public static CsvPackage GetCsvData(int id)
    {
        if (CsvFileMgr.mPackages.ContainsKey(id))
        {
            return CsvFileMgr.mPackages[id];
        }
        return null;
    }

    /// <summary>
    /// Scans all rows in order: the first matching product id wins, and null is returned when none
    /// matches.
    /// </summary>
    public static CsvPackage GetCsvData(string product_id)
    {
        foreach (var item in CsvFileMgr.mPackages.Values)
        {
            if (item.ProductId == product_id)
            {
                return item;
            }
        }
        return null;
    }

    static Dictionary<int, List<CsvPackage>> mRankToPackages = null;
    public static List<CsvPackage> GetRankPackage(ShopRankType rankType)
    {
        // Built only while no map exists. Once RefreshPackages has run, this is skipped and the
        // filtered map stays in place.
        if (mRankToPackages == null)
        {
            mRankToPackages = new Dictionary<int, List<CsvPackage>>();
            foreach (var item in CsvFileMgr.mPackages.Values)
            {
                if (mRankToPackages.ContainsKey(item.rank_type))
                {
                    mRankToPackages[item.rank_type].Add(item);
                }
                else
                {
                    mRankToPackages.Add(item.rank_type, new List<CsvPackage>() { item });
                }
            }
        }
        if (mRankToPackages.ContainsKey((int)rankType))
        {
            return mRankToPackages[(int)rankType];
        }
        LogMgr.Log(ClientLogType.Error, "不包含rank_type = {0}", rankType);
        // Null for a rank with no packages, including a rank that RefreshPackages emptied.
        return null;
    }

    public static void RefreshPackages(List<string> avaliableProducts)
    {
        if (mRankToPackages != null)
        {
            mRankToPackages.Clear();
        }
        else
        {
            mRankToPackages = new Dictionary<int, List<CsvPackage>>();
        }

        foreach (var item in CsvFileMgr.mPackages)
        {
            // With available products a and b, a package whose product id is c is left out of
            // every rank.
            if (avaliableProducts.IndexOf(item.Value.ProductId) != -1)
            {
                if (mRankToPackages.ContainsKey(item.Value.rank_type))
                {
                    mRankToPackages[item.Value.rank_type].Add(item.Value);
                }
                else
                {
                    mRankToPackages.Add(item.Value.rank_type, new List<CsvPackage>() { item.Value });
                }
            }
        }
    }

    static List<CsvPackage> mAllPackage;
    public static List<CsvPackage> GetAllPackages()
    {
        // The cached list itself is returned, so changes made by callers persist.
        if (mAllPackage == null)
        {
            mAllPackage = new List<CsvPackage>();
            mAllPackage.AddRange(CsvFileMgr.mPackages.Values);
        }
        return mAllPackage;
    }
}
