// The start program of Chambara: does what Unity's player did for the game. It hands the engine stand-in the
// game's tags, layers and scenes (Scenes.cs), loads the boot scene, then runs frames as the commands read from
// standard input tell it. The engine's log (Debug.Log, scene loads, sound events) goes to standard output.
using System;
using System.Globalization;
using System.IO;
using InControl;
using UnityEngine;

namespace Chambara.Example
{
	/// <summary>
	/// Reads one command a line and runs the game's frames only when told:
	/// <code>
	/// press KEY            key down for one frame, then up for one frame (2 frames)
	/// hold KEY             key down (1 frame)
	/// release KEY          key up (1 frame)
	/// mouse DX DY          moves the mouse by DX, DY (1 frame)
	/// connect NAME         connects a pad named NAME and prints its index (1 frame)
	/// disconnect N         disconnects pad N (1 frame)
	/// pad N BUTTON         presses pad N's BUTTON (an InControl InputControlType name) for one frame, then releases it (2 frames)
	/// padhold N BUTTON     holds pad N's BUTTON (1 frame)
	/// padrelease N BUTTON  releases pad N's BUTTON (1 frame)
	/// stick N left|right X Y  sets pad N's stick to X, Y in [-1, 1] (1 frame)
	/// wait N               runs N frames
	/// show                 lists the active objects of the scene: position, text, sprite (no frame)
	/// quit                 ends the program (no frame)
	/// </code>
	/// Every input command is followed by one frame, so that its effect is seen at once; press and pad are a
	/// down frame and an up frame, so the same key can be pressed again by the next command. A frame is
	/// Host.FrameTime (1/60 s). KEY is a UnityEngine.KeyCode name (W, Space, Return, UpArrow, Escape, ...) or a digit.
	/// Empty lines and lines starting with '#' are skipped. The end of the input, "quit" or the game's
	/// Application.Quit end the program.
	/// Arguments: [DATA_FOLDER] [--seed N] [--language English|Spanish|French|other]: DATA_FOLDER is
	/// Application.persistentDataPath (default: the user's local application data folder/Chambara), where
	/// PlayerPrefs are kept; the seed (default 0) makes a run repeatable; the language defaults to the system's.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Chambara");
			int seed = 0;
			SystemLanguage language = SystemLanguageOf(CultureInfo.CurrentUICulture);
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--seed" && i + 1 < args.Length)
				{
					seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
				}
				else if (args[i] == "--language" && i + 1 < args.Length)
				{
					// A language the game has no table for reaches it as one the engine does not know.
					if (!Enum.TryParse(args[++i], true, out language))
					{
						language = SystemLanguage.Unknown;
					}
				}
				else
				{
					dataFolder = args[i];
				}
			}
			Directory.CreateDirectory(dataFolder);
			Host.PersistentDataPath = dataFolder;
			Host.Language = language;
			Host.Seed(seed);

			ChambaraScenes.Register();
			Host.Start(ChambaraScenes.BootScene);

			string line;
			while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				try
				{
					if (!Run(line))
					{
						break;
					}
				}
				catch (Exception e)
				{
					// A mistyped command (unknown key, missing argument, no such pad): say so and go on.
					Console.WriteLine("? " + line + ": " + e.GetType().Name + ": " + e.Message);
				}
			}
			return 0;
		}

		/// <summary>
		/// Runs one command line (the tests drive the game with it too); false for quit.
		/// </summary>
		public static bool Run(string line)
		{
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			switch (w[0].ToLowerInvariant())
			{
				case "press":
					Host.Hold(Key(w[1]));
					Host.Step(1);
					Host.Release(Key(w[1]));
					Host.Step(1);
					break;
				case "hold":
					Host.Hold(Key(w[1]));
					Host.Step(1);
					break;
				case "release":
					Host.Release(Key(w[1]));
					Host.Step(1);
					break;
				case "mouse":
					Host.MoveMouse(Number(w[1]), Number(w[2]));
					Host.Step(1);
					break;
				case "connect":
					string name = line.Substring(w[0].Length).Trim();
					int pad = Host.ConnectPad(name.Length > 0 ? name : "Xbox 360 Controller");
					Console.WriteLine("pad " + pad);
					Host.Step(1);
					break;
				case "disconnect":
					Host.DisconnectPad(Index(w[1]));
					Host.Step(1);
					break;
				case "pad":
					Host.HoldPad(Index(w[1]), Button(w[2]));
					Host.Step(1);
					Host.ReleasePad(Index(w[1]), Button(w[2]));
					Host.Step(1);
					break;
				case "padhold":
					Host.HoldPad(Index(w[1]), Button(w[2]));
					Host.Step(1);
					break;
				case "padrelease":
					Host.ReleasePad(Index(w[1]), Button(w[2]));
					Host.Step(1);
					break;
				case "stick":
					string side = w[2].ToLowerInvariant();
					if (side != "left" && side != "right")
					{
						throw new ArgumentException("stick is left or right");
					}
					Host.SetPadStick(Index(w[1]), side == "right", Number(w[3]), Number(w[4]));
					Host.Step(1);
					break;
				case "wait":
					Host.Step(w.Length > 1 ? Index(w[1]) : 1);
					break;
				case "show":
					foreach (string l in Host.Screen())
					{
						Console.WriteLine(l);
					}
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("? unknown command: " + line);
					break;
			}
			return true;
		}

		/// <summary>
		/// A KeyCode by name; a digit is its key on the top row (9 is Alpha9).
		/// </summary>
		static KeyCode Key(string name)
		{
			return (KeyCode)Enum.Parse(typeof(KeyCode), name.Length == 1 && char.IsDigit(name[0]) ? "Alpha" + name : name, true);
		}

		static InputControlType Button(string name)
		{
			return (InputControlType)Enum.Parse(typeof(InputControlType), name, true);
		}

		static int Index(string s)
		{
			return int.Parse(s, CultureInfo.InvariantCulture);
		}

		static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The system language Unity reports for a culture (the game knows English, Spanish and French).
		/// </summary>
		static SystemLanguage SystemLanguageOf(CultureInfo culture)
		{
			switch (culture.TwoLetterISOLanguageName)
			{
				case "es":
					return SystemLanguage.Spanish;
				case "fr":
					return SystemLanguage.French;
				default:
					return SystemLanguage.English;
			}
		}
	}
}
