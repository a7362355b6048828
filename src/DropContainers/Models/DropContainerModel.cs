namespace DropContainers.Models
{
    /// <summary>
    /// A chest or box's drop table.
    /// </summary>
    [System.Serializable]
    public class DropContainerModel
    {
        public DropContent Content = new DropContent();
    }
}
