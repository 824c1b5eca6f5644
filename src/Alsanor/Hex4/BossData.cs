/*
 * Data holders filled by GameConfig.UpdateBoss: a boss owns its attacks, and each attack owns ammo
 * entries that carry a spawn type string and a board layer.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
  public class BossData 
  {
    public string name;
    public int hitpoints;
    public int interval;
    public string pattern;
    public List<AttackData> attacks;
    public int stunned_attack_amount;
    public int stunned_attack_interval;
    public string stunned_attack_spawingset;
    /// <summary>
    /// Defaults to four board offsets, starting with NONE; UpdateBoss does not set this field.
    /// </summary>
    public int[] partOffsets = {BoardNeighbors.NONE, BoardNeighbors.SOUTH_WEST, BoardNeighbors.SOUTH, BoardNeighbors.SOUTH_EAST};
  }

  public class AttackData
  {
    public List<AmmoData> ammo;
    public int probability;
  }

  public class AmmoData
  {
    public int hitpoints;
    public int amount;
    public string type;
    public LayerId layer;
  }
}
