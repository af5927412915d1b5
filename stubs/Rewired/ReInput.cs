// Stand-in for Rewired's ReInput (Rewired): gives the players; PressAction is a host-only entry
// (not a Rewired member) through which the host feeds actions to player 0.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        private static readonly PlayerHelper _players = new PlayerHelper();

        static ReInput()
        {
            Engine.FrameEnded += _players.EndFrame;
        }

        public static PlayerHelper players
        {
            get { return _players; }
        }

        /// <summary>
        /// Host-only entry: presses the action of player 0 for one frame (GetButtonDown true in the
        /// coming frame, GetButtonUp true in the frame after).
        /// </summary>
        public static void PressAction(string action)
        {
            _players.GetPlayer(0).Press(action);
        }

        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> _players = new Dictionary<int, Player>();

            internal PlayerHelper()
            {
            }

            public Player GetPlayer(int playerId)
            {
                if (!_players.TryGetValue(playerId, out Player player))
                {
                    player = new Player();
                    _players[playerId] = player;
                }
                return player;
            }

            internal void EndFrame()
            {
                foreach (Player player in _players.Values)
                {
                    player.EndFrame();
                }
            }
        }
    }
}
