using System;
using Things.Models;
using UnityEngine;

namespace Containers.Models
{
    /// <summary>
    /// One slot of a storage: a thing and how many of it lie there.
    /// </summary>
    [Serializable]
    public class Cell
    {
        public Item Thing;
        public int Quantity;
        public int SpeedUpTime;

        public bool IsEmpty()
        {
            return Thing == null || Quantity <= 0;
        }

        public void Put(Item thing, int quantity)
        {
            Thing = thing;
            Quantity = quantity;
        }

        public void Set(Item thing, int quantity)
        {
            Put(thing, quantity);
        }

        public void Set(Item thing, int quantity, int speedUpTime)
        {
            Put(thing, quantity);
            SpeedUpTime = speedUpTime;
        }

        public void Add(int quantity)
        {
            Quantity += quantity;
        }

        /// <summary>
        /// Adds no more than the stack holds.
        /// </summary>
        public void SafeAdd(int quantity)
        {
            Quantity = Mathf.Min(Quantity + quantity, Thing.StackSize);
        }

        public void Reset()
        {
            Thing = null;
            Quantity = 0;
            SpeedUpTime = 0;
        }
    }
}
