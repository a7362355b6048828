// Replacement for the maker's market and merchant (Acme.Market, Acme.Merchant): the goods on sale come from the
// asset "GoodsList" (Resources/GoodsList.json: {"_goods": [{"Uid": "...", "Reward": [{"Product": {"Uid": "..."},
// "Amount": 100}]}]}); an in-app purchase answers that nothing was bought, unless a test sets MarketController.Approve.
using System;
using System.Collections.Generic;
using Acme.Merchant;
using UnityEngine;

namespace Acme.Merchant
{
    public class Product
    {
        public string Uid;
    }

    public class Reward
    {
        public Product Product = new Product();
        public int Amount;
    }

    public class Goods
    {
        public string Uid;
        public List<Reward> Reward = new List<Reward>();
    }

    public class GoodsList : ScriptableObject
    {
        [SerializeField]
        private List<Goods> _goods = new List<Goods>();

        public IEnumerable<Goods> All => _goods;
    }
}

namespace Acme.Market
{
    public class MarketController
    {
        /// Stand-in-only: when true the store reports every purchase as bought (a test sets it).
        public static bool Approve { get; set; }

        public void Buy(Goods goods, Action<Goods> onDone, Action onFail)
        {
            Debug.Log("[Market] buy " + goods.Uid + (Approve ? ": bought" : ": not bought"));
            if (Approve)
            {
                onDone(goods);
            }
            else
            {
                onFail();
            }
        }
    }
}
