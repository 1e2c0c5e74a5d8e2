/*
 * Holds a player's numeric ID, a network flag and a replay username. One constructor sets the ID
 * and network flag, the other sets the ID and username and leaves isNetwork false.
 */
namespace BelvaNo.Player
{
		public class PlayerInfo
		{
				#region Properties

				public int ID
				{
						private set;
						get;
				}

				public bool isNetwork
				{
						private set;
						get;
				}

				// FOR REPLAYS - TEMP
				public string username {
						set;
						get;
				}

				#endregion
				#region Constructors

				public PlayerInfo(int id, bool network)
				{
						ID        = id;
						isNetwork = network;
				}

				// FOR REPLAYS - TEMP
				public PlayerInfo(int id, string user)
				{
						ID = id;
						username = user;
				}

				#endregion
		}
}
