namespace Survival.Models
{
    /// <summary>
    /// An anchor or region of the sea map: its number, whether it is open, the region it lies in
    /// and how often it was visited. A new place is not visited yet.
    /// </summary>
    [System.Serializable]
    public class PlaceInt
    {
        public int Index;
        public bool Open;
        public int Region;
        public int VisitCount;

        public PlaceInt()
        {
        }

        public PlaceInt(int index, bool open, int region)
        {
            Index = index;
            Open = open;
            Region = region;
        }
    }
}
