/*
 * Inspector values for seeding game settings without the menus. CheckFlags can store the player
 * count and split players between two teams, and it always stores the tutorial flag.
 */
using UnityEngine;

namespace BelvaNo.Configuration
{
        public class MockSettingConfigurator : MonoBehaviour {

                [SerializeField]
                bool TutorialOnStart;
                [SerializeField]
                int playerCount = 1;
                [SerializeField]
                int teamCount = 2;
                [SerializeField]
                int scoreLimit = 2;
                [SerializeField]
                Color team1Color = Color.black;
                [SerializeField]
                Color team2Color = Color.white;
                [SerializeField]
                bool setPlayerCount = true;
                [SerializeField]
                bool configureTeams = true;

                void Awake()
                {
                }

                void CheckFlags()
                {
                    if (setPlayerCount)
                    {
                        GameSettings.PlayerCount.value = playerCount;
                    }

                    if (configureTeams)
                    {
                        // The loop reads the count back from storage, so with setPlayerCount off
                        // it uses the count already saved. Even indices join team 0 and odd ones
                        // team 1, so four players give 0 and 2 against 1 and 3. Bits are only ORed
                        // in, so any earlier assignments remain unless the mask is reset first.
                        for(var i=0; i < GameSettings.PlayerCount.value; i++)
                        {
                            var teamID = i%2 == 0 ? 0 : 1;
                            PlayerTeamBitMask.AddPlayer(i,teamID);
                        }
                    }

                    GameSettings.TutorialOnStart.value = TutorialOnStart;
                }
        }
}
