/// <summary>
/// Contract for anything that takes damage, given as an int amount.
/// </summary>
public interface Idamageable
{
    void TakeDamage(int valueDamage);
}
