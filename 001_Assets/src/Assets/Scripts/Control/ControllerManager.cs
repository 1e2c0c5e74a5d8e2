/*
 * Base class for tracking up to maxDevices player slots, each pairing a platform username with an
 * InControl-backed device. The Any queries and AllDevicesSetVibration walk every slot but consult
 * only slots whose PadIsConnected is true. The subclass's InitControllers must fill users before
 * any of them run.
 */
using UnityEngine;
using ChambaraInput;

public abstract class ControllerManager
{
	protected int maxDevices = 4;
	protected ChambaraDevice[] devices;
	protected User[] users;
	public int numUsers { get; protected set; }
	public int numDevices { get; protected set; }
	protected GameManager GM;

	protected ControllerManager() {}

	public bool AnyDeviceGetKey(InputType input) {
		for (int i = 0; i < maxDevices; ++i) {
			if (PadIsConnected(i) && users[i].device.GetKey(input)) {
				return true;
			}
		}
		return false;
	}

	public bool AnyDeviceGetKeyDown(InputType input) {
		for (int i = 0; i < maxDevices; ++i) {
			if (PadIsConnected(i) && users[i].device.GetKeyDown(input)) {
				return true;
			}
		}
		return false;
	}

	public bool AnyDeviceGetAxis(InputType input) {
		for (int i = 0; i < maxDevices; ++i) {
			if (PadIsConnected(i) && users[i].device.IsAxisFired(input)) {
				return true;
			}
		}
		return false;
	}

	public void AllDevicesSetVibration(float value){
		for (int i = 0; i < maxDevices; ++i) {
			if (PadIsConnected (i) && users [i].device != null) {
				users[i].device.Vibrate (value);
			}
		}
	}

	public abstract void InitControllers ();

	public abstract void CheckForAttachedControllers();

	public abstract string GetUsernameByID (int id);

	public abstract string GetXthUsername (int x);

	public abstract ChambaraDevice GetDeviceByStickID (int id);

	public abstract ChambaraDevice GetXthDevice (int x);

	public abstract int GetIDByUsername (string username);

	public abstract bool PadIsConnected (int id);

	/// <summary>
	/// Maps the x-th connected pad, counted from zero, to its slot index; with slots 0 and 2
	/// connected, x = 1 returns 2 and x = 2 returns -1.
	/// </summary>
	protected int GetXthUser (int x){
		int numCount = 0;
		for (int i = 0; i < maxDevices; ++i) {
			if (PadIsConnected(i)) {
				if (numCount == x) {
					return i;
				}
				++numCount;
			}
		}

		return -1;
	}

	/// <summary>
	/// Because User is a struct, fields must be set through users[i] in place; changing a copied
	/// User does not change the array.
	/// </summary>
	protected struct User
	{
		public string username;
		public bool connected;
		public ChambaraDeviceInControl device;
	}
}
