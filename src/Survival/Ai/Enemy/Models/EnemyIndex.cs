namespace Survival.Ai.Enemy.Models
{
    /// <summary>
    /// A creature of an island: its uid and the spot it takes.
    /// </summary>
    [System.Serializable]
    public class EnemyIndex
    {
        public string Uid;
        public int Place;
    }
}
