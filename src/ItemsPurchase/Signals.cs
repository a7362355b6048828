/*
 * Zenject signals carrying ItemsPurchaseManager's ingredient and status requests, which that
 * manager handles until the level unloads.
 */
using Zenject;
using static ItemsPurchase.ItemsPurchaseManager;

namespace ItemsPurchase
{
    namespace Signals
    {
        public class TryRemoveItems : Signal<IngredientData, TryRemoveItems>
        {
        }
        
        public class TryRemoveStatus : Signal<StatusData, TryRemoveStatus>
        {
        }
    }
}
