namespace DropContainers.Models
{
    /// <summary>
    /// An item drawn from a container and how many.
    /// </summary>
    public class DropEntry
    {
        public string Uid;
        public int Count;

        public DropEntry(string uid, int count)
        {
            Uid = uid;
            Count = count;
        }
    }
}
