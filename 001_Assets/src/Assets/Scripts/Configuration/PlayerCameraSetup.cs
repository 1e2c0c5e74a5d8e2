/*
 * Splits the screen between local players by giving every listed camera the same viewport rect,
 * derived from the ID passed to InitWithID. With one player the rects are left as they are.
 */
using UnityEngine;
using BelvaNo.Player;

namespace BelvaNo.Configuration {
	[RequireComponent(typeof(Camera))]
	public class PlayerCameraSetup : MonoBehaviour, IPlayerInfo
	{
		public PlayerInfo playerInfo;
		[SerializeField] Camera[] cameras;
		[SerializeField] int weaponCameraIndex;


		public int ID {get; private set;}

		public void InitWithID (int id) {
			ID = id;

			if (GameSettings.PlayerCount.value > 1)
				ConfigureCameras();
		}

		void ConfigureCameras () {

			for (int i = 0; i < cameras.Length; i++) {
				SetCameraDimensions(cameras[i], GetPosition(ID, GameSettings.PlayerCount.value), 
				                    GetSize(ID, GameSettings.PlayerCount.value));
			}
		}

		Vector2 GetPosition (int section, int playerCount) {
			float x, y;
			int teamIndex = PlayerTeamBitMask.GetTeamIndex(section);
			int mate = PlayerTeamBitMask.GetTeammateID(section);
			
			int index;
			// Team 1 gets the right column and the other team the left. With over two players, the
			// lower-ID teammate gets the top cell: for example, 4 players, team 1, lower ID gives
			// section 1, which maps to (0.5, 0.5).
			if (teamIndex == 1){
				index = (GameSettings.PlayerCount.value > 2) ? 3 : 1;
				section = (section < mate) ? 1 : index;
			}else{
				index = (GameSettings.PlayerCount.value > 2) ? 2 : 0;
				section = (section < mate) ? 0 : index;
			}
			
			if (playerCount > 2) {
				x = (section % 2 == 0)? 0f : 0.5f; 
				y = (section < 2)? 0.5f : 0; 
			} else {
				x = (section % 2 == 0)? 0f : 0.5f; 
				y = 0; 
			}
			
			return new Vector2(x, y);
		}

		Vector2 GetSize (int section, int playerCount) {
			float x, y;
			

			// With more than two players each view is a quarter of the screen; otherwise each is a
			// full-height vertical half.
			if (playerCount > 2) {
				x = y = 0.5f; 
			} else {
				x = 0.5f; 
				y = 1f; 
			}

			return new Vector2(x, y);
		}

		void SetCameraDimensions (Camera camera, Vector2 position, Vector2 size) {
			Rect rect = camera.rect;
			rect.width = size.x;
			rect.height = size.y;
			rect.position = position;
			camera.rect = rect;
		}

		public void SetPlayerInfo( PlayerInfo info)
		{
			this.playerInfo = info;
		}
	}
}
