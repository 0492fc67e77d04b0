// Stand-in for the game client: its general data tables and TableManager's look-ups (rows from data/tables/<ClassName>.json,
// loaded on first use; TableLoader.ResetStandIn forgets them). A look-up of a missing row gives null, as the client does.
using System.Collections.Generic;
using System.Linq;

public class TableManager
{
    public static TableManager Instance = new TableManager();

    static Dictionary<K, T> Rows<K, T>(string name, System.Func<T, K> key) => TableLoader.Cached(name, key);
    static T Find<K, T>(Dictionary<K, T> rows, K key) where T : class => rows.TryGetValue(key, out var row) ? row : null;

    public static TablePropData.tData GetPropDataInfo(int id) => Find(Rows<int, TablePropData.tData>(nameof(TablePropData), r => r.ID), id);
    public static TableRecharge.tData GetRechargeData(int id) => Find(Rows<int, TableRecharge.tData>(nameof(TableRecharge), r => r.ID), id);
    public static ProtoTable.ItemTable GetItem(uint id) => Find(Rows<int, ProtoTable.ItemTable>("ProtoTable.ItemTable", r => r.ID), (int)id);
    public static TableGlobal.tData GetGlobalValue(string key) => Find(Rows<string, TableGlobal.tData>(nameof(TableGlobal), r => r.Key), key);
    public static TableGundam.tData GetGundam(int id, int level) => Find(Gundams(), (id, level));
    /// <summary>By the unit's name key (Info); the first row listed wins.</summary>
    public static TableGundam.tData GetGundam(string name) => Gundams().Values.FirstOrDefault(r => r.Info == name);
    public static TableGundamPrefab.tData GetGundamPrefab(int id, int level) => Find(Rows<(int, int), TableGundamPrefab.tData>(nameof(TableGundamPrefab), r => (r.id, r.Level)), (id, level));
    public static TableDriver.tData GetDriverByFragmentId(int fragmentId) => Find(Rows<int, TableDriver.tData>(nameof(TableDriver), r => r.FragmentId), fragmentId);
    public static TableDriverSale.tData GetDriverSale(int id) => Find(Rows<int, TableDriverSale.tData>(nameof(TableDriverSale), r => r.id), id);
    public static TableDiscountPackage.tData GetDiscountPackage(int id) => Find(Rows<int, TableDiscountPackage.tData>(nameof(TableDiscountPackage), r => r.ID), id);
    public static TableAllRewardPackage.tData GetAllRewardPackage(int id) => Find(Rows<int, TableAllRewardPackage.tData>(nameof(TableAllRewardPackage), r => r.ID), id);
    public TableActivityGundam.tData GetActivityGundam(int id) => Find(Rows<int, TableActivityGundam.tData>(nameof(TableActivityGundam), r => r.id), id);

    static Dictionary<(int, int), TableGundam.tData> Gundams() => Rows<(int, int), TableGundam.tData>(nameof(TableGundam), r => (r.id, r.Level));
}

public class TablePropData { public class tData { public int ID, type, SpecialTips; public bool RarityDis; public string Icon, SIcon, CornerIcon, Info, Rarity; } }
public class TableRecharge { public class tData { public int ID, Price, AmountWithoutGift; public string Info; } }
// Key columns the code looks rows up by but never reads: TableGlobal.Key, TableGundam(Prefab).Level, TableGundamPrefab.id,
// TableDriver.FragmentId, TableDriverSale.id, TableActivityGundam.id, TableDiscountPackage.ID, TableAllRewardPackage.ID.
public class TableGlobal { public class tData { public string Key, TextValue; } }
public class TableGundam { public class tData { public int id, Level, CardId, Style; public string Info; } }
public class TableGundamPrefab { public class tData { public int id, Level; public string UiIcon; } }
public class TableDriver { public class tData { public int id, FragmentId, Style; public string CardPortrait; } }
public class TableDriverSale { public class tData { public int id; public string Begin; } }
public class TableActivityGundam { public class tData { public int id; public string Begin; } }
public class TableDiscountPackage
{
    public class tData
    {
        public int ID, Type, Reward1, Reward2, Reward3, Reward4, Reward5, Reward6, Reward7, Reward8;
        public int Num1, Num2, Num3, Num4, Num5, Num6, Num7, Num8;
    }
}
public class TableAllRewardPackage { public class tData { public int ID; public string Content, Count; } }
/// <summary>Its row is read field by field (string fields named Content*/Count*); the code never loads the table.</summary>
public class TableRandomOneReward { public class tData { public int ID; public string Content1, Count1, Content2, Count2, Content3, Count3; } }

namespace ProtoTable
{
    /// <summary>Item rows (TableManager.GetItem), from data/tables/ProtoTable.ItemTable.json.</summary>
    public class ItemTable
    {
        public int ID, RelationID, type;
        public enum eGoodType { }
        public enum eType { }
        public enum eSubType { }
    }
    public class UnitTable { }
}
