/*
 * Holds one buff row read from JSON. Update copies each field by key, stores "weight" in percent,
 * and makes boss_only true only when the value is 1.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
  public class DiceBuff: IDiceBuff, IUpdateable
  {
    public DiceBuff()
    {
    }

    public int item_id{ get; set;}

    public int percent{ get; set;}

    public int rare_type{ get; set;}

    public int flag { get; set;}

    public bool boss_only{ get; set;}


    public void Update(JSONNode data)
    {
      item_id = data.GetInt("buff_id");
      // DiceBuffDic.Update later replaces this weight with a running total for the main dice list.
      percent = data.GetInt("weight");
      rare_type = data.GetInt("rare_type");
      boss_only = data.GetInt("boss_only") == 1;
      flag = data.GetInt("flag");
    }
  }
}
