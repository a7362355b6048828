/*
 * Runs a station recipe on elapsed time. Each Execute call adds time to Progress and, for each
 * full Duration, produces one batch of every result into the output cells, as far as they have
 * room. CalculateSteps bounds the batches by stack size and free cells, and SetOutput adds the
 * items and reports them to analytics. Time that passes while the output has no room is not kept.
 */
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
    public class Fabric : IManufacture
    {
        public StationRecipe Recipe { get; set; }
        public Cell[] Input { get; set; }
        public Cell[] Output { get; set; }
        public LongEntry Progress { get; set; }
        /// <summary>
        /// Remaining time and completed fraction of the current batch; with no recipe, Duration is
        /// 0.
        /// </summary>
        public long Estimaged => Duration - Progress.Value;
        public float Percentage => (float)Progress.Value / Duration;
        public int Duration => Recipe == null ? 0 : Recipe.Duration;

        private readonly string _name;
        private readonly AnalyticsManager _analitics;
        private int _oldAmount;

        public Fabric(string name, AnalyticsManager analitics)
        {
            _name = name;
            _analitics = analitics;
        }

        public int Execute(int delta)
        {
            var steps = CalculateSteps();
            if (steps > -1)
            {
                // The cast applies to the sum before dividing. Example: Duration 10, Progress 3
                // and delta 25 give 28, so wins is 2.
                var wins = (int) (delta + Progress.Value) / Recipe.Duration;
                // There is room for no more than wins batches, so it produces steps, resets
                // progress and drops the leftover; with steps 2, the example returns 20.
                if (wins >= steps)
                {
                    Produce(steps);
                    Progress.Value = 0;
                    return steps * Recipe.Duration - (int)Progress.Value;
                }

                if (wins > 0)
                {
                    Produce(wins);
                    // With steps 5, the example instead produces 2, keeps 28 % 20 = 8 as progress
                    // and returns 20 - 8 = 12.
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
        /// Returns -1 when any result has no cell of its own or would exceed its stack after one
        /// more batch. Otherwise it returns how many batches fit, the fewest over the results.
        /// </summary>
        public int CalculateSteps()
        {
            // Recipe and a non-empty Result are required, because Min over no amounts throws. One
            // batch must fit, so room is at least Amount and each entry is at least 1 for a
            // positive Amount; steps is therefore -1 or at least 1.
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
                
                // Example: stack size 20, 7 held and Amount 3 give room 13, which fits 4 batches.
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

            var analitics = new Dictionary<string, object> {{"name", _name}};
            var i = 1;
            // Each result gets count times its Amount in one add; the first result to take an
            // empty cell fills it, so the next empty-cell lookup finds a different one.
            foreach (var ingredient in Recipe.Result)
            {
                var output = GetOutputOrEmpty(ingredient.Thing.Uid);
                var delta = count * ingredient.Amount;
                
                if(output.IsEmpty()) output.Set(ingredient.Item, delta, 0);
                else output.Add(delta);
                // Analytics entries are numbered from 1 (item1, quantity1, item2 and so on), one
                // pair per result.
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

        private Cell GetOutputOrEmpty(string uid)
        {
            var output = Output.FirstOrDefault(f => !f.IsEmpty() && f.Thing.Uid.Uid == uid);
            return output ?? Output.FirstOrDefault(f => f.IsEmpty());
        }
    }
}
