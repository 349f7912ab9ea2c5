/// <summary>
/// Implemented by things that take fire damage; RangedWeapon's hitscan passes its damage straight
/// to DealFireDamage.
/// </summary>
public interface IFire
{
    void DealFireDamage(float damage);
}
