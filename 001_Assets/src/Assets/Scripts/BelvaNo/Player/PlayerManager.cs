/*
 * Spawns one character per configured player and stores the spawned objects in an array that other
 * scripts reach through the static Instance. Spawning happens in Awake, so the array is filled
 * before any Start runs. Start then gives each player a modifier and, if a stealth manager exists,
 * copies the objects into it by index. OnDestroy clears the static reference.
 */
using UnityEngine;
using System.Linq;

namespace BelvaNo.Player
{
		public class PlayerManager : MonoBehaviour
		{
				#region Fields
				
				const string message = "PlayerManager: Incorrect amount of players in scene than expected based on the GameSettings.\n"
						+ "Is a player active in the scene when others are automatically generated?";
				
				/* I really don't like calling the singleton 'instance', but it's been difficult to change over time */
				private static PlayerManager instance;

				[SerializeField]
				private CharacterControllerChambara spawnObjectTemplate;

				private StealthManager SM;
				#endregion

				#region Properties

				public static PlayerManager Instance
				{
						get { return instance; }
				}

				public GameObject[] playerObjects
				{
						private set;
						get;
				}

				#endregion
				#region MonoBehaviour Methods
				
				private void Awake()
				{
		// Overwrites the global maximum player count each time a manager wakes, before the array
		// is sized from PlayerCount.
		GameSettings.MaxPlayerCount.value = 4;
						instance = this;

						playerObjects = new GameObject[GameSettings.PlayerCount.value];

						SpawnPlayers();
				}

				private void Start()
				{
						ApplyModifiers();

						SM = StealthManager.Instance;

						if (SM != null) {
								for (int i = 0; i < playerObjects.Length; ++i) {
										// Copies slot by slot, so SM.playerCharacter must have at
										// least as many slots as playerObjects.
										SM.playerCharacter [i] = playerObjects [i];
								}
						}
				}

				private void OnDestroy()
				{
						instance = null;
				}

				#endregion
				#region Private Methods

				private void SpawnPlayers()
				{
						for (int i = 0; i < GameSettings.PlayerCount.value; ++i) {

								// Each spawn is a fresh copy of the serialized template; its
								// colours and respawn position are set before it is stored.
								var player = Instantiate(spawnObjectTemplate);
								
								player.GetComponent<CharacterControllerChambara>().StartColors();
								player.transform.position = player.GetComponent<CharacterControllerChambara>().StartRespawn();
								playerObjects[i] = player.gameObject;
						}
				}

				/// <summary>
				/// Gives each player that has a ModifierManager the modifier at its own index in
				/// GameManager's list. A player gets an all-Default modifier when the list is null
				/// or shorter; players without a ModifierManager get nothing. Example: with 4
				/// players and 2 modifiers, players 2 and 3 get defaults.
				/// </summary>
				private void ApplyModifiers()
				{
	GameManager GM = GameManager.Instance;
						var modifiers = GM.modifiers;

						for (int i = 0; i < playerObjects.Length; ++i) {
								CharacterControllerChambara controller = playerObjects[i].GetComponent<CharacterControllerChambara>();

								if (playerObjects[i].GetComponent<ModifierManager>() != null) {
										ModifierManager modMan = playerObjects[i].GetComponent<ModifierManager>();

										if (modifiers != null && 
												(-1 < i && i < modifiers.Count)) {
												modMan.SetModifier(modifiers[i], controller.playerInfo);
												controller.SetDeathModifiers (modifiers[i]);
										} else {
												Modifiers.Modifier defaultModifier =
														new Modifiers.Modifier(
																Modifiers.Plumage.Default,
																Modifiers.FeatherBurst.Default,
																Modifiers.Sword.Default);
												modMan.SetModifier(defaultModifier, controller.playerInfo);
						controller.SetDeathModifiers (defaultModifier);
										}
								}
						}
				}

				#endregion
		}
}
