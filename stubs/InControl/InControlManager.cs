// Stand-in for InControl.InControlManager (InControl input library): the scene component that starts InputManager
// with the game's custom device profiles.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// When enabled, sets up InputManager with the custom profiles named here (if no other manager already did);
	/// when the one that set it up is disabled or destroyed, InputManager stops.
	/// </summary>
	public class InControlManager : MonoBehaviour
	{
		/// <summary>Full type names of the custom profiles, e.g. "ChambaraCustomProfile.ChambaraKeyboardMouse".</summary>
		public List<string> customProfiles = new List<string>();

		/// <summary>Whether this manager set InputManager up.</summary>
		[NonSerialized]
		bool owner;

		/// <summary>
		/// Unlike InControl's, this manager has no Update driving InputManager.
		/// </summary>
		void OnEnable()
		{
			Host.HookInput();
			if (!InputManager.IsSetUp)
			{
				InputManager.SetUp(customProfiles);
				owner = true;
			}
		}

		void OnDisable()
		{
			if (owner)
			{
				owner = false;
				InputManager.TearDown();
			}
		}
	}
}
