/*
 * Parses per-level settings from JSON. Each level has awards, energy, background, and eight item
 * slots. Slots 1–4 become start items and slots 5–8 in-level items, and each slot sets only
 * item_id. The item info classes find their base item and any discounted cost lazily through
 * ModelInstance. CustomLevelDic builds one CustomLevel per JSON row, keyed by its numid level.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Foundation.Json;
namespace Alsanor.Hex4
{
  public class CustomLevel: ICustomLevel, IUpdateable
  {
    //开始时购买
    private List<StartItemDiscountInfo> _startItems = new List<StartItemDiscountInfo> ();
    //关卡中购买
    private List<LevelItemDiscountInfo> _levelItems = new List<LevelItemDiscountInfo> ();
    public CustomLevel ()
    {
    }

    public int energy {
      get;
      set;
    }

    public string bg {
      get;
      set;
    }

    public int level {
      get;
      set;
    }

    public int energy_award {
      get;
      set;
    }

    public int coin_award {
      get;
      set;
    }
    //关卡首次奖励
    public int first_award {
      get;
      set;
    }

    public int hard_mark {
      get;
      set;
    }

    /// <summary>
    /// Builds a key such as "item2_id" for index 2 and sets only item_id, so item_cost and costtype
    /// stay 0 until assigned elsewhere.
    /// </summary>
    private StartItemDiscountInfo GetStartItemCostInfo (JSONNode data, int index)
    {
      string itemKey = "item" + index + "_id";
      StartItemDiscountInfo itemInfo = new StartItemDiscountInfo {
        item_id = data.GetInt (itemKey)
      };
      return itemInfo;
    }

    private LevelItemDiscountInfo GetLevelItemCostInfo (JSONNode data, int index)
    {
      string itemKey = "item" + index + "_id";
      LevelItemDiscountInfo itemInfo = new LevelItemDiscountInfo {
        item_id = data.GetInt (itemKey)
      };
      return itemInfo;
    }

    public void Update (JSONNode data)
    {
      //data
      coin_award = data.GetInt ("coin_award");
      first_award = data.GetInt ("first_award");
      energy_award = data.GetInt ("energy_award");
      energy = data.GetInt ("energy");
      bg = data.GetString ("background");
      level = data.GetInt ("numid");
      hard_mark = data.GetInt ("hard_mark");
      //item
      _startItems.Clear ();
      _levelItems.Clear ();
      StartItemDiscountInfo startItemInfo = null;
      for (int i = 1; i <= 4; i++) { //关卡开始使用的道具...
        startItemInfo = GetStartItemCostInfo (data, i);
        _startItems.Add (startItemInfo);
      }
      LevelItemDiscountInfo levelItemInfo = null;
      for (int j = 5; j <= 8; j++) { //关卡进行中
        levelItemInfo = GetLevelItemCostInfo (data, j);
        _levelItems.Add (levelItemInfo);
      }
    }

    public List<StartItemDiscountInfo> GetStartItems ()
    {
      return _startItems;
    }

    public List<LevelItemDiscountInfo> GetLevelItems ()
    {
      return _levelItems;
    }

    /// <summary>
    /// Returns the first slot whose item_id matches, or logs an error and returns null.
    /// </summary>
    public StartItemDiscountInfo GetStartItemByPropID (int propID)
    {
      StartItemDiscountInfo itemInfo = null;
      for (int i = 0; i < _startItems.Count; i++) {
        if (_startItems [i].item_id == propID) {
          itemInfo = _startItems [i];
          break;
        }
      }
      if (itemInfo == null) {
        Debug.LogError ("CustomLevel GetStartItemByPropID error: not find item by prop id=" + propID);
      }
      return itemInfo;
    }

    /// <summary>
    /// Same lookup as GetStartItemByPropID, over the in-level slots 5–8.
    /// </summary>
    public LevelItemDiscountInfo GetLevelItemByPropID (int propID)
    {
      LevelItemDiscountInfo itemInfo = null;
      for (int i = 0; i < _levelItems.Count; i++) {
        if (_levelItems [i].item_id == propID) {
          itemInfo = _levelItems [i];
          break;
        }
      }
      if (itemInfo == null) {
        Debug.LogError ("CustomLevel GetLevelItemByPropID error: not find item by prop id=" + propID);
      }
      return itemInfo;
    }
  }

  /// <summary>
  /// Common base for both slot kinds: an item id plus a lazily resolved base item.
  /// </summary>
  public class ItemDiscountInfo
  {
    //使用道具的id
    public int item_id {
      get;
      set;
    }

    public bool canUse {
      get {
        // A slot with id 0 or below counts as empty.
        return item_id > 0;
      }
    }

    private IItem _itemInfo;

    public IItem itemBaseInfo {
      get {
        // Caches only after the model is injected. If the lookup returns null, it is tried again
        // on the next read.
        if (ModelInstance.Instance.IsInjectedModel && _itemInfo == null) {
          _itemInfo = ModelInstance.Instance.itemConfig.GetItemByID (item_id);
        }
        return _itemInfo;
      }
    }
  }

  public class StartItemDiscountInfo : ItemDiscountInfo
  {
    /// <summary>
    /// True only while the model is injected and the start-item discount activity is open.
    /// </summary>
    public bool IsDiscount {
      get {
        if (ModelInstance.Instance.IsInjectedModel
            && ModelInstance.Instance.acitivtyConfigService.IsOpenedActivity (ActivityType.DiscountStartItem))
          return true;
        return false;
      }
    }

    private int _item_cost;

    public int item_cost {
      get {
        if (IsDiscount) {
          // The int product is divided as a float and rounded up. For example, cost 30 with
          // discount 15 gives 30*85=2550, then 25.5, then 26.
          return Mathf.CeilToInt (_item_cost * (100 - ModelInstance.Instance.acitivtyConfigService.discountStartItemNum) / 100f);
        }
        return _item_cost;
      }
      set {
        _item_cost = value;
      }
    }

    //获得道具的花费类型
    public int costtype {
      get;
      set;
    }
  }

  public class LevelItemDiscountInfo : ItemDiscountInfo
  {
    /// <summary>
    /// Same rule as the start-item flag, but checks the level-item discount activity.
    /// </summary>
    public bool IsDiscount {
      get {
        if (ModelInstance.Instance.IsInjectedModel
            && ModelInstance.Instance.acitivtyConfigService.IsOpenedActivity (ActivityType.DiscountLevelItem))
          return true;
        return false;
      }
    }

    private int _item_cost;

    public int item_cost {
      get {
        if (IsDiscount) {
          // Same rounding as the start-item cost, using discountLevelItemNum. For example, cost 7
          // with discount 50 gives 3.5, which rounds up to 4.
          return Mathf.CeilToInt (_item_cost * (100 - ModelInstance.Instance.acitivtyConfigService.discountLevelItemNum) / 100f);
        }
        return _item_cost;
      }
      set {
        _item_cost = value;
      }
    }

    //获得道具的花费类型
    public int costtype {
      get;
      set;
    }
  }

  /// <summary>
  /// Holds parsed levels keyed by level number. A repeated numid in the JSON keeps the last row.
  /// </summary>
  public class CustomLevelDic : ICustomLevelDic, IUpdateable
  {
    private Dictionary<int, ICustomLevel> _customLevels = new Dictionary<int, ICustomLevel> ();

    public CustomLevelDic ()
    {
    }

    [Inject]
    public IBuffDic buffDic { get; set; }

    [Inject]
    public IActivityConfig activityConfig { get; set; }

    public Dictionary<int, ICustomLevel> customLevels {
      get {
        return _customLevels;
      }
    }

    public void Update (JSONNode data)
    {
      // Clears before parsing so that levels missing from new data do not remain.
      customLevels.Clear ();
      JSONArray _content = data.GetCollection ("content");
      foreach (JSONNode node in _content) {
        ICustomLevel cl = new CustomLevel ();
        cl.Update (node);

        customLevels [cl.level] = cl;
      }
    }

    /// <summary>
    /// Returns null and logs an error when the level is not loaded.
    /// </summary>
    public ICustomLevel GetItemByLevel (int level)
    {
      ICustomLevel value = null;
      customLevels.TryGetValue (level, out value);
      if (value == null) {
        Debug.LogError ("GetItemByLevel error: not find level id=" + level + " in custom level dictionary !");
      }
      return value;
    }
  }
}
