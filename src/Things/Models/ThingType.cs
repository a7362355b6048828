using System;

namespace Things.Models
{
    /// <summary>
    /// Names a kind of thing by its uid; items, ingredients and containers refer to things through it.
    /// </summary>
    [Serializable]
    public class ThingType
    {
        public string Uid;

        public ThingType()
        {
        }

        public ThingType(string uid)
        {
            Uid = uid;
        }

        public ThingType(ThingType other)
        {
            Uid = other.Uid;
        }

        public override string ToString()
        {
            return Uid;
        }
    }
}
