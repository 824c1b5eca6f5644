/*
 * Keeps two buff pools loaded from JSON. Update fills diceBuffList and turns each weight into a
 * running total, so GetDiceBuff can pick the first entry whose total reaches a roll. UpdateBonus
 * keeps raw weights in bonusBuffList and sums six pool totals. GetRandomBonusBuff rolls within one
 * of those totals and walks the list with matching filters, so UpdateBonus must run before it.
 */
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4 
{
  public class DiceBuffDic : IDiceBuffDic, IUpdateable
  {
    private List<IDiceBuff> _diceBuffList = new List<IDiceBuff>();
    private List<IDiceBuff> _bonusBuffList = new List<IDiceBuff>();

    /// <summary>
    /// Weight totals set by UpdateBonus. The silver totals count every buff and the gold totals
    /// count only rare_type &gt;= GOLD_RARE. The non-"all" totals leave out boss_only buffs, and
    /// the mini totals count only flag == 1 buffs.
    /// </summary>
    int silver_percent;
    int gold_percent;
    int silver_all_percent;
    int gold_all_percent;

    int silver_mini_percent;
    int gold_mini_percent;

    /// <summary>
    /// A bonus buff needs rare_type &gt;= 3 to be in the gold pool. The silver roll takes any
    /// rare_type.
    /// </summary>
    const int GOLD_RARE = 3;

    public DiceBuffDic()
    {
    }

    public List<IDiceBuff> diceBuffList
    {
      get
      {
        return _diceBuffList;
      }
    }

    public List<IDiceBuff> bonusBuffList
    {
      get
      {
        return _bonusBuffList;
      }
    }

    /// <summary>
    /// Relies on the cumulative percents built by Update. For example, weights 10 and 30 become 10
    /// and 40, so percent 25 returns the second buff. A roll above the last total falls back to the
    /// first entry, and an empty list throws.
    /// </summary>
    public IDiceBuff GetDiceBuff(int percent)
    {
      for(int i = 0; i<diceBuffList.Count; i++)
      {
        IDiceBuff buff = diceBuffList[i];
        if(buff.percent >= percent)
        {
          return buff;
        }
      }
      return diceBuffList[0];
    }

    /// <summary>
    /// bonusBuffList keeps raw weights, so this returns the first buff whose own weight is at least
    /// percent, not a cumulative pick.
    /// </summary>
    public IDiceBuff GetBonusBuff(int percent)
    {
      for(int i = 0; i<bonusBuffList.Count; i++)
      {
        IDiceBuff buff = bonusBuffList[i];
        if(buff.percent >= percent)
        {
          return buff;
        }
      }
      return bonusBuffList[0];
    }

    public IDiceBuff GetRandomBonusBuff(bool is_gold, bool hasBoss, bool isMini)
    {
      int randomPercent = 0;
      // With is_gold false this is 0, so no buff is filtered out by rarity.
      int minRareType = is_gold ? GOLD_RARE : 0;

      if(isMini)
      {
        // Random.Range with int bounds excludes the maximum, so the roll falls in [0, total).
        randomPercent = Random.Range(0, is_gold ? gold_mini_percent : silver_mini_percent);
      }
      else
      {
        if(is_gold)
        {
          randomPercent = Random.Range(0, hasBoss ? gold_all_percent : gold_percent);
        }
        else
        {
          randomPercent = Random.Range(0, hasBoss ? silver_all_percent : silver_percent);
        }
      }


      // Walks raw weights with the same filters that built the chosen total. For example, with
      // weights 5 and 10 and roll 7, tempSum goes 5 then 15, and the second buff is returned.
      int tempSum = 0;
      for(int i = 0; i<bonusBuffList.Count; i++)
      {
        IDiceBuff buff = bonusBuffList[i];
        if(buff.rare_type < minRareType)continue;
        if(buff.boss_only && !hasBoss) continue;
        if(isMini && buff.flag != 1) continue; //only select the mini buff(flag==1) for mini bonus
        tempSum += buff.percent;
        if(randomPercent < tempSum)
        {
          return buff;
        }
      }
      // Reached when no filtered running sum passes the roll, for example when the pool total is
      // 0. It then returns the first bonus buff, and an empty list throws.
      Debug.LogWarning("WRONG IN GetRandomBonusBuff");
      return bonusBuffList[0];
    }

    public void Update(JSONNode data)
    {
      diceBuffList.Clear();
      JSONArray _content = data.GetCollection("content");
      int percentSum = 0;
      foreach(JSONNode node in _content)
      {
        IDiceBuff dicebuff = new DiceBuff();
        dicebuff.Update(node);
        percentSum += dicebuff.percent;
        // Overwrites the weight with the running total that GetDiceBuff searches.
        dicebuff.percent = percentSum;
        diceBuffList.Add(dicebuff);
      }
    }

    public void UpdateBonus(JSONNode data)
    {
      bonusBuffList.Clear();
      JSONArray _content = data.GetCollection("content");
      // Resetting every total before summing makes a reload replace the old totals instead of
      // adding to them.
      silver_percent = 0;
      gold_percent = 0;
      gold_all_percent = 0;
      silver_all_percent = 0;

      gold_mini_percent = 0;
      silver_mini_percent = 0;

      foreach(JSONNode node in _content)
      {
        IDiceBuff dicebuff = new DiceBuff();
        dicebuff.Update(node);
        if(!dicebuff.boss_only)
        {
          silver_percent += dicebuff.percent;
        }
        silver_all_percent += dicebuff.percent;

        if(dicebuff.flag == 1)
        {
          silver_mini_percent += dicebuff.percent;
        }


        if(dicebuff.rare_type >= GOLD_RARE)
        {
          if(!dicebuff.boss_only)
          {
            gold_percent += dicebuff.percent;
          }
          gold_all_percent += dicebuff.percent;

          if(dicebuff.flag == 1)
          {
            gold_mini_percent += dicebuff.percent;
          }
        }
        bonusBuffList.Add(dicebuff);
      }
    }
  }
}
