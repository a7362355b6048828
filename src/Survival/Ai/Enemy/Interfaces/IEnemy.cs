namespace Survival.Ai.Enemy.Interfaces
{
    /// <summary>
    /// An island creature.
    /// </summary>
    public interface IEnemy
    {
    }
}
