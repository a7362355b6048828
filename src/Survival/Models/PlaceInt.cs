namespace Survival.Models
{
    /// <summary>
    /// An anchor or region of the sea map: its number, whether it is open, how often it was
    /// visited.
    /// </summary>
    [System.Serializable]
    public class PlaceInt
    {
        public int Index;
        public bool Open;
        public int VisitCount;

        public PlaceInt()
        {
        }

        public PlaceInt(int index, bool open, int visitCount)
        {
            Index = index;
            Open = open;
            VisitCount = visitCount;
        }
    }
}
