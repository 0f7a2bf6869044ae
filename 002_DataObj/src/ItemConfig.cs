using System.Collections;
using System.Collections.Generic;
using Common;

/// <summary>
/// The items: ids, the store list, and names, descriptions, sprite names and coin prices read from
/// the config document's item entries ({"type":"item", name, desc, img, coin} under the item id).
/// The oil bought with cups is "ITEM-5.1"; the two exchange entries open the coin and cup exchange
/// windows and have no coin price.
/// </summary>
public static class ItemConfig
{
    public const string ITEM_ID_REFINE_OIL = "ITEM-1";
    public const string ITEM_ID_LAUNCHPOWER = "ITEM-2";
    public const string ITEM_ID_PRECISENAVIGATION = "ITEM-3";
    public const string ITEM_ID_CRAZYGAS = "ITEM-4";
    public const string ITEM_ID_OILTANK = "ITEM-5";
    public const string ITEM_ID_SPEEDRECOVER = "ITEM-6";
    public const string ITEM_ID_CUPEXCHANGE = "ITEM-7";
    public const string ITEM_ID_COINEXCHANGE = "ITEM-8";

    public static readonly IList<string> STORE_ITEMS = new List<string>
    {
        ITEM_ID_REFINE_OIL, ITEM_ID_LAUNCHPOWER, ITEM_ID_PRECISENAVIGATION,
        ITEM_ID_CRAZYGAS, ITEM_ID_OILTANK, ITEM_ID_SPEEDRECOVER,
        ITEM_ID_CUPEXCHANGE, ITEM_ID_COINEXCHANGE
    };

    public static IDictionary<string, string> ITEMS_NAME { get { return ItemTable<string>("name"); } }

    public static IDictionary<string, string> ITEMS_DESC { get { return ItemTable<string>("desc"); } }

    public static IDictionary<string, string> ITEMS_IMGNAME { get { return ItemTable<string>("img"); } }

    public static IDictionary<string, int> ITEMS_PRICE { get { return ItemTable<int>("coin"); } }

    /// <summary>
    /// One field of every item entry of the loaded config, by item id.
    /// </summary>
    private static IDictionary<string, T> ItemTable<T>(string field)
    {
        IDictionary<string, T> table = new Dictionary<string, T>();
        foreach (KeyValuePair<string, object> entry in ConfigUtil.Instance.Config)
        {
            IDictionary item = entry.Value as IDictionary;
            if (item != null && "item".Equals(item.GetValue<string>("type")))
            {
                table[entry.Key] = item.GetValue<T>(field);
            }
        }
        return table;
    }
}
