/*
 * Manages player slots on PC from InControl's attach and detach events. Attaching asks the
 * platform manager for a username and fills the lowest free slot, while detaching clears the slot.
 * Each slot has two flags, the user's connected and the device's connected. PadIsConnected
 * reconciles the two on every query and calls GameManager's reconnect or disconnect outside menus.
 * InitControllers must run first, because it subscribes the handlers and allocates users.
 */
using UnityEngine;
using InControl;
using ChambaraInput;

public class PCControllerManager : ControllerManager
{
	public PCControllerManager ()
	{
	}

	public override void InitControllers(){
		// Get controller local instance
		GM = GameManager.Instance;
		numDevices = 0;

		InputManager.OnDeviceAttached += OnUserAttached;
		InputManager.OnDeviceDetached += OnUserDetached;


		// initiailize devices and users
		devices = new ChambaraInput.ChambaraDevice[maxDevices];
		users = new User[maxDevices];
		for (int i = 0; i < maxDevices; i++) {
			users [i].device = null;
		}
	}

	public override void CheckForAttachedControllers(){
		// Runs the attach path for each existing InControl device whose matching slot has neither
		// a device nor a connected user.
		for (int i = 0; i < maxDevices && i < InputManager.Devices.Count; ++i) {
			if (users[i].device == null && users[i].connected == false) {
				OnUserAttached (InputManager.Devices [i]);
			}
		}
	}

	/// <summary>
	/// Querying has side effects: a named user whose device flag is off has it switched on through
	/// AddDevice, and a device flag left on for a user who is no longer connected is switched off
	/// through RemoveDevice.
	/// </summary>
	public override bool PadIsConnected(int id){
		if (users[id].connected && users[id].device != null) {
			if (!users [id].device.connected) {
				AddDevice (id);
			}
			return true;
		} else {
			if (users [id].device != null && users [id].device.connected) {
				RemoveDevice (id, users [id].username);
			}
			return false;
		}
	}

	public override string GetUsernameByID(int id){
		if (id >= users.Length || !PadIsConnected (id)) {
			return null;
		}
		return users [id].username;
	}

	public override string GetXthUsername(int x){
		int xthUser = GetXthUser (x);
		string username = null;
		if (xthUser > -1) {
			username = users [xthUser].username;
		}
		return username;
	}

	/// <summary>
	/// Linear search; passing null matches the first slot whose username is null, such as a cleared
	/// one.
	/// </summary>
	public override int GetIDByUsername(string username){
		int index = -1;
		for (int i = 0; i < users.Length; ++i) {
			User user = users [i];
			if (user.username == username) {
				index = i;
				break;
			}
		}
		return index;
	}

	public override ChambaraDevice GetDeviceByStickID(int id){
		ChambaraDevice device = null;
		if (-1 < id && id < users.Length) {
			device = users [id].device;
		}
		return device;
	}

	public override ChambaraDevice GetXthDevice(int x){
		int xthDevice = GetXthUser (x);
		ChambaraDevice device = null;
		if (xthDevice > -1) {
			device = users [xthDevice].device;
		}
		return device;
	}

	//=================================================================
	private void AddUser(InputDevice device) {
		// A new user goes to slot numUsers unless an earlier slot is disconnected, in which case
		// the lowest such slot is reused; nothing is added when all slots are taken.
		int id = numUsers;
		if (id >= users.Length) {
			return;
		}

		ChambaraDeviceInControl newDevice = new ChambaraInput.ChambaraDeviceInControl (device.Name, (id));

		// check to see whether we should add a new device or insert it
		for (int user = 0; user < numUsers; user++) {
			if (users [user].connected == false) {
				id = Mathf.Min (id, user);
				numUsers++;
				break;
			}
		}

		// Fill in user info
		users[id] = new User ();
		users[id].username = GM.platformManager.GetUsername (id);
		// A slot counts as connected only when the platform manager returned a username for it.
		if (users [id].username != null) {
			users [id].connected = true;
		}

		// Fill in device info
		newDevice.device = device;

		// Add the device
		users[id].device = newDevice;
		users [id].device.connected = false; // set to true after press start

		if (id == numUsers) {
			numUsers++;
		}
	}

	private void RemoveUser(InputDevice device) {
		// find id by username
		int id = FindChambaraUserIndexForDevice (device);
		
		if (id > -1 && users [id].connected) {
			// The username is saved before it is cleared so the disconnect calls can still report
			// it.
			string username = users[id].username;

			// disconnect device and clear username
			users [id].connected = false;
			users [id].username = null;
			numUsers--;

			if (users [id].device.connected) {
				RemoveDevice (id, username);
			}

			if (!GM.isMenu) { 
				GM.controllerDisconnect (username); 
			}
		}
	}

	private void AddDevice(int id) {
		users [id].device.connected = true;
		numDevices++;
		if (!GM.isMenu) { 
			GM.controllerReconnect (); 
		}
	}

	private void RemoveDevice(int id, string disconnectedUsername) {

		users [id].device.connected = false;
		numDevices--;
		users [id].username = null;

		if (!GM.isMenu) { GM.controllerDisconnect (disconnectedUsername); }
	}


	public void OnUserAttached(InputDevice device){
		// The platform user must be initialized before AddUser asks the platform manager for that
		// slot's username.
		GM.platformManager.InitializeUser (InputManager.Devices.IndexOf (device));
		AddUser (device);
	}

	public void OnUserDetached(InputDevice device){
		RemoveUser (device);
	}


	private int FindChambaraUserIndexForDevice(InputDevice device){
		int id = -1;
		for (int user = 0; user < users.Length; user++){
			if (users[user].device != null && users[user].device.device == device) {
				id = user;
				break;
			}
		}
		return id;
	}
}
