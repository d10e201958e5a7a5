using JALNERO.Core.Data;
using UnityEngine;

namespace JALNERO.Core.GameState.Stock
{
    /// <summary>A ship in play, counted in the game state's stock, with the model made for it.</summary>
    public class ShipStock
    {
        public ShipPresetData shipPresetData;
        public GameObject createdGameObject;
        /// <summary>Set when the ship was destroyed; it stays in the stock until erased.</summary>
        public bool isDestroyed;

        private readonly State state;

        public ShipStock(State state, ShipPresetData shipPresetData, GameObject createdGameObject)
        {
            this.state = state;
            this.shipPresetData = shipPresetData;
            this.createdGameObject = createdGameObject;
            state.shipStock.Add(this);
        }

        /// <summary>The ship is lost; whoever made its model removes it.</summary>
        public void destroy()
        {
            isDestroyed = true;
        }

        /// <summary>Takes the ship out of the stock, as if it had never been there.</summary>
        public void erase()
        {
            state.shipStock.Remove(this);
        }
    }
}
