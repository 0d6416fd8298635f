// Stand-in for Rewired: ReInput.players, the entry point the scripts take their input players from.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>Gives the input players; hooks the players' frame snapshot and reset into the engine.</summary>
    public static class ReInput
    {
        private static readonly PlayerHelper helper = new PlayerHelper();

        static ReInput()
        {
            EngineHost.BeforeFrame += helper.NextFrame;
            EngineHost.OnReset += helper.Clear;
        }

        /// <summary>The players, by id.</summary>
        public static PlayerHelper players
        {
            get { return helper; }
        }

        /// <summary>Holds one Player per id, made on first request.</summary>
        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            internal PlayerHelper()
            {
            }

            /// <summary>The player with this id (the same object every time).</summary>
            public Player GetPlayer(int playerId)
            {
                Player player;
                if (!byId.TryGetValue(playerId, out player))
                {
                    player = new Player();
                    byId[playerId] = player;
                }
                return player;
            }

            internal void NextFrame()
            {
                foreach (Player player in byId.Values)
                {
                    player.NextFrame();
                }
            }

            internal void Clear()
            {
                foreach (Player player in byId.Values)
                {
                    player.Clear();
                }
            }
        }
    }
}
