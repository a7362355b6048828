namespace DropContainers.Models
{
    /// <summary>
    /// One item of a drop table: its weight among the others and the amount it drops.
    /// </summary>
    [System.Serializable]
    public class DropItem
    {
        public string Uid;
        public float Chance;
        public int Min = 1;
        public int Max = 1;
    }
}
