/*
 * Parses boss definitions and named spawning sets from one JSON config and serves lookups by name.
 * Update calls UpdateBoss and then UpdateSpawningSets. Ammo and spawn item type names are mapped
 * to short type codes through two fixed tables, and ammo also gets a board layer. Lookups scan the
 * lists in order and return the first match. Until Update has run, bosses and _spawningSets are
 * null.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
  public class GameConfig : IGameConfig
  {
    private const string BOSSES_KEY = "bosses";
    private const string HITPOINTS_KEY = "hitpoints";
    private const string INTERVAL_KEY = "interval";
    private const string NAME_KEY = "name";
    private const string ATTACK_KEY = "attack";
    /// <summary>
    /// Both this key and STUNNED_ATTACK_INTERVAL are read from the nested stunned-attack node, not
    /// from the boss node.
    /// </summary>
    private const string STUNNED_ATTACK_KEY = "stunedattack";
    private const string STUNNED_ATTACK_INTERVAL = "interval";
    private const string AMMO_KEY = "ammo";
    private const string TYPE_KEY = "type";
    private const string AMOUNT_KEY = "amount";
    private const string PROBABILITY_KEY = "probability";
    private const string PATTERN_KEY = "pattern";
    private const string SPAWNING_SETS_KEY = "spawingSets";
    private const string ITEMS_KEY = "items";
    private IList<SpawingSet> _spawningSets;
    /// <summary>
    /// Maps lowercase ammo names to a type code and a layer. Names are compared after ToLower in
    /// UpdateBoss.
    /// </summary>
    private List<BossType> bossTypes = new List<BossType> 
    {
      new BossType{name = "fishcan", type = "=", layerId = LayerId.Items},
      new BossType{name = "dirt", type = "d", layerId = LayerId.Items},
      new BossType{name = "cheese", type = "V", layerId = LayerId.Items},
      new BossType{name = "cage", type = "#", layerId = LayerId.Covers},
      new BossType{name = "tape", type = "J", layerId = LayerId.Covers},
      new BossType{name = "creator", type = "C", layerId = LayerId.Fields},
      new BossType{name = "ican", type = "i", layerId = LayerId.Items},
      new BossType{name = "question", type = "Q", layerId = LayerId.Items}
    };

    /// <summary>
    /// Maps spawn item display names to type codes. Matching is exact and case-sensitive, and names
    /// not in this table are dropped by GetSpawingItems.
    /// </summary>
    private Dictionary<string, string> _itemTypes = new Dictionary<string, string> 
    {
      { "Line Droid", "s"},
      {"Ring Droid", "b"},
      {"Rainbow Droid", "r"},
      {"Star Droid", "S"},
      {"Tri Droid", "Z"},
      {"Double Ring Droid", "B"},
      {"Three Ring Droid", "h"},
      {"Fish Can", "="},
      {"Cage", "#"},
      {"Tape", "J"},
      {"Cream", "V"},
      {"Dirt", "d"},
      {"Iron Can", "i"},
      {"Cloud", "CC"},
      {"Canon","g"},
      {"Climber","c"}
    };

    public List<BossData> bosses { get; private set; }

    /// <summary>
    /// Each call rebuilds both lists from scratch, so data from an earlier config is discarded.
    /// </summary>
    public void Update(JSONNode data)
    {
      UpdateBoss(data.GetCollection(BOSSES_KEY)); 
      UpdateSpawningSets(data.GetCollection(SPAWNING_SETS_KEY)); 
    }

    private void UpdateSpawningSets(IList<JSONNode> data)
    {
      _spawningSets = new List<SpawingSet>();
      foreach(JSONNode itemData in data)
      {
        JSONArray itemsData = itemData.GetCollection(ITEMS_KEY);
        List<SpawingItem> items = GetSpawingItems(itemsData);
        _spawningSets.Add(new SpawingSet
          {
            name = itemData.GetString(NAME_KEY),
            items = items
          });
      }
    }

    /// <summary>
    /// Builds items with a running probability. Unknown type names are skipped but still add to the
    /// running sum. For example, A=20, unknown=10, B=30 give accumulated values 20 and 60.
    /// </summary>
    private List<SpawingItem> GetSpawingItems( IList<JSONNode> data)
    {
      List<SpawingItem> items = new List<SpawingItem>();
      int accumulatedProbability = 0;
      foreach(JSONNode itemData in data)
      {
        string typestr;
        string itemType = itemData.GetString(TYPE_KEY);
        int probability = itemData.GetInt(PROBABILITY_KEY);
        accumulatedProbability += probability;
        if(_itemTypes.TryGetValue(itemType, out typestr))
        {
          items.Add(new SpawingItem
          {
            type = typestr,
            hitpoints = itemData.GetInt(HITPOINTS_KEY),
            probability = probability,
            accumulatedProbability = accumulatedProbability
          });
        }
      }
      return items;
    }

    /// <summary>
    /// Returns the first set with a matching name, or null. Throws if Update has not populated
    /// _spawningSets.
    /// </summary>
    public SpawingSet GetSpawiningSet(string name)
    {
      SpawingSet spawingSet = null;
      foreach(SpawingSet s in _spawningSets)
      {
        if(s.name == name)
        {
          spawingSet = s;
          break;
        }
      }
      return spawingSet;
    }

    /// <summary>
    /// Builds a fresh list of names on every read, so callers can change it without affecting the
    /// stored sets.
    /// </summary>
    public List<string> availableSpawningSets
    {
      get
      {
        var l = new List<string>();
        foreach(SpawingSet s in _spawningSets)
        {
          l.Add(s.name);
        }
        return l;
      }
    }

    /// <summary>
    /// Missing stunned-attack data leaves the three stunned fields at 0 or null.
    /// </summary>
    public void UpdateBoss(IList<JSONNode> data)
    {
      bosses = new List<BossData>();
      foreach(JSONNode bossData in data)
      {
        BossData boss = new BossData
        {
          hitpoints = bossData.GetInt(HITPOINTS_KEY),
          interval = bossData.GetInt(INTERVAL_KEY),
          name = bossData.GetString(NAME_KEY),
          pattern = bossData.GetString(PATTERN_KEY),
          attacks = new List<AttackData>()
        };

        if(bossData.HasKey(STUNNED_ATTACK_KEY))
        {
          JSONNode stuned_attack = bossData.GetNode(STUNNED_ATTACK_KEY);
          boss.stunned_attack_amount = stuned_attack.GetInt(AMOUNT_KEY);
          boss.stunned_attack_interval = stuned_attack.GetInt(STUNNED_ATTACK_INTERVAL);
          // Holds the name of a spawning set, which can be resolved with GetSpawiningSet.
          boss.stunned_attack_spawingset = stuned_attack.GetString(SPAWNING_SETS_KEY);
        }

        // The boss is added before its attacks are parsed. This works because the attacks are then
        // added to the same object.
        bosses.Add(boss);
        foreach(JSONNode attackData in bossData.GetCollection(ATTACK_KEY)){
          AttackData attack = new AttackData
          {
            probability = attackData.GetInt(PROBABILITY_KEY),
            ammo = new List<AmmoData>()
          };

          boss.attacks.Add(attack);
          foreach(JSONNode ammoData in attackData.GetCollection(AMMO_KEY))
          {
            // Lowercased so that names such as "Cage" match the lowercase bossTypes entries.
            string bossTypeName = ammoData.GetString(TYPE_KEY).ToLower();
            BossType bossType = GetBossTypeFromName(bossTypeName);
            AmmoData boosAttackAmmo = new AmmoData
            {
              amount = ammoData.GetInt(AMOUNT_KEY),
              hitpoints = ammoData.GetInt(HITPOINTS_KEY),
              type = bossType.type,
              layer = bossType.layerId
            };
            attack.ammo.Add(boosAttackAmmo);
          }
        }
      }
    }

    /// <summary>
    /// An unmatched name yields a default BossType, so the ammo type is null and its layer is the
    /// enum default.
    /// </summary>
    private BossType GetBossTypeFromName(string name)
    {
      for(int i=0; i < bossTypes.Count; i++)
      {
        BossType bossType = bossTypes[i];
        if(bossType.name == name)
        {
          return bossType;
        }
      }

      return new BossType();
    }

    /// <summary>
    /// Returns null when no boss has the name, and duplicate names resolve to the first one.
    /// </summary>
    public BossData GetBoss(string name)
    {
      for(int i=0; i < bosses.Count; i++)
      {
        BossData bossData = bosses[i];
        if(bossData.name == name)
        {
          return bossData;
        }
      }

      return null;
    }

    public class SpawingItem
    {
      public string type;
      public int probability;
      public int hitpoints;
      /// <summary>
      /// Running total of probabilities up to and including this item, in list order.
      /// </summary>
      public int accumulatedProbability;
    }

    public class SpawingSet
    {
      public string name;
      public List<SpawingItem> items = new List<SpawingItem>();
    }

    struct BossType
    {
      public string type;
      public LayerId layerId;
      public string name;
    }

  }
}
