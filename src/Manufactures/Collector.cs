using System.Collections.Generic;
using System.Linq;
using Acme;
using Acme.Analytics;
using Containers.Models;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Manufactures
{
    /// <summary>
    /// A station that each cycle adds a randomly chosen recipe result to its output, instead of
    /// every result.
    /// </summary>
    public class Collector : IManufacture
    {
        public StationRecipe Recipe { get; set; }
        public Cell[] Input { get; set; }
        public Cell[] Output { get; set; }
        public LongEntry Progress { get; set; }
        /// <summary>
        /// Time left in the current cycle. With no recipe Duration is 0, which makes Percentage a
        /// division by zero.
        /// </summary>
        public long Estimaged => Duration - Progress.Value;
        public float Percentage => (float)Progress.Value / Duration;
        public int Duration => Recipe == null ? 0 : Recipe.Duration;

        private readonly string _name;
        private readonly AnalyticsManager _analitics;
        private readonly System.Random _random;
        private int _oldAmount;

        public Collector(string name, AnalyticsManager analitics)
        {
            _name = name;
            _analitics = analitics;
            _random = new System.Random();
        }

        /// <summary>
        /// Adds collected items to the matching output cell, or to the first empty cell; with
        /// neither available the items are dropped.
        /// </summary>
        public void OnCollect(Item item, int count)
        {
            var cell = GetOutputOrEmpty(item.Uid.Uid);
            if (cell != null)
            {
                if(cell.Quantity==0) cell.Put(item, count);
                else cell.SafeAdd(count);
            }
        }

        /// <summary>
        /// Advances progress by delta and returns the time spent on completed cycles, or delta when
        /// there was no cycle to finish or no room. Example: Duration 10, Progress 4, delta 25,
        /// with room gives 2 wins and Progress 9.
        /// </summary>
        public int Execute(int delta)
        {
            var steps = CalculateSteps();
            if (steps > -1)
            {
                var wins = (int) (delta + Progress.Value) / Recipe.Duration;
                // A win count at or above the room available caps production at steps and resets
                // progress; the remaining time is discarded.
                if (wins >= steps)
                {
                    Produce(steps);
                    Progress.Value = 0;
                    return steps * Recipe.Duration - (int)Progress.Value;
                }

                if (wins > 0)
                {
                    Produce(wins);
                    Progress.Value = (delta + Progress.Value) % (wins * Recipe.Duration);
                    return wins * Recipe.Duration - (int)Progress.Value;
                }

                 Progress.Value += delta;
                
            }


            return delta;
        }

        private void Produce(int count)
        {
            SetOutput(count);
        }

        /// <summary>
        /// Returns -1 when any result has no cell of its own or would overflow its stack. Otherwise
        /// it returns how many draws fit whichever results they pick: the fewest batches that any
        /// result has room for.
        /// </summary>
        public int CalculateSteps()
        {
            var amounts = new int[Recipe.Result.Length];
            var empty = 0;

            for (int i = 0; i < Recipe.Result.Length; i++)
            {
                var ingredient = Recipe.Result[i];
                var output = GetOutputOrEmpty(ingredient.Thing.Uid);

                if (output == null) return -1;
                // Each result without a stack of its own needs an empty cell of its own.
                if (output.IsEmpty() && ++empty > Output.Count(f => f.IsEmpty())) return -1;

                var newAmount = output.Quantity + ingredient.Amount;
                
                if (newAmount > ingredient.Item.StackSize) return -1;
                
                var room = ingredient.Item.StackSize - output.Quantity;
                amounts[i] = room / ingredient.Amount;
            }

            return amounts.Min();
        }

        public void Reset()
        {
            Progress.Value = 0;
        }

        public bool RecipeIsActual()
        {
            return Recipe != null;
        }

        private void SetOutput(int count)
        {
            if (count < 1)
            {
                return;
            }
            
            // Analytics keys are numbered item1, quantity1, item2 and so on, one pair per draw.
            var analitics = new Dictionary<string, object> {{"name", _name}};
            var i = 1;
            for (int j = 0; j < count; j++)
            {
                // Each draw puts the drawn result's amount into the output, so count draws add
                // count amounts in all.
                var drawn = _random.Next(0, Recipe.Result.Length);
                var ingredient = Recipe.Result[drawn];
                var output = GetOutputOrEmpty(ingredient.Thing.Uid);
                var delta = ingredient.Amount;
                
                // Assumes a cell exists; CalculateSteps returned at least 1, which means a
                // matching or empty cell of its own was found for every result, with room for
                // count draws of it.
                if(output.IsEmpty()) output.Set(ingredient.Item, delta, 0);
                else output.Add(delta);
                analitics.Add("item" + i, ingredient.Item.Uid.Uid);
                analitics.Add("quantity" + i, delta.ToString());
                i++;
            }
            _analitics.Event("game.craft.item.station", analitics);
        }

        private Cell GetOutput(string uid)
        {
            return Output.FirstOrDefault(f => !f.IsEmpty() && f.Thing.Uid.Uid == uid);
        }

        /// <summary>
        /// An existing stack of this item is preferred; otherwise the first empty cell is used;
        /// null means the output is full.
        /// </summary>
        private Cell GetOutputOrEmpty(string uid)
        {
            var output = Output.FirstOrDefault(f => !f.IsEmpty() && f.Thing.Uid.Uid == uid);
            return output ?? Output.FirstOrDefault(f => f.IsEmpty());
        }
    }
}
