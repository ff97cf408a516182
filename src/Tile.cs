/*
 * A pooled tile whose shown number is looked up in Values by power. Two tiles can merge when
 * neither is a DummyTile, their powers match and neither has upgraded this turn.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{    
    public int value { get { return Values[power]; } }    
    [Range(1, 13)] public byte power = 1;
    public bool upgradedThisTurn = false;
    public Sprite sprite;

    public bool IsSameNumber(Tile target)
    {        
        if (target == null) return false;        
        if (this is DummyTile || target is DummyTile) return false;
        return power == target.power;
    }

    public bool CanUpgrade(Tile target)
    {
        return IsSameNumber(target) && !upgradedThisTurn && !target.upgradedThisTurn;
    }

    public void Despawn(float time)
    {
        // After the delay, PoolDespawn is invoked by name and returns this tile to SimplePool.
        Invoke("PoolDespawn", time);
    }

    void PoolDespawn()
    {
        SimplePool.Despawn(this);
    }

    /// <summary>
    /// Fourteen entries, indexed 0 to 13, so every power allowed by the Range attribute has a
    /// value.
    /// </summary>
    public static readonly int[] Values = new int[] { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 2048, 4096, 8192 };
}
