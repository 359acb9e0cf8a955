using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Pop.Host;
using Pop.Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pop.Tests
{
	/// <summary>
	/// Starts the game as the host does, from a clean process state (every static of the game and
	/// the SDK stand-ins back to its initial value, a fresh server and preferences), and plays the
	/// host's commands.
	/// </summary>
	public static unsafe class Play
	{
		public static StandInServer server;
		public static StringWriter log;
		public static string prefsPath;

		/// <summary>Starts at the scene; the default is the real start, the splash. keepPrefs restarts the
		/// game on the same device, and the server on the data it kept.</summary>
		public static void Start(string scene = "Splash", bool keepPrefs = false)
		{
			ResetStatics(typeof(StateManager).Assembly);
			ResetStatics(typeof(Game).Assembly);
			foreach (string setting in new[] { "POP_INSTALLER", "POP_ADS_FILL", "POP_FB_USER" })
				Environment.SetEnvironmentVariable(setting, null);
			if (!keepPrefs || prefsPath == null)
			{
				string run = Guid.NewGuid().ToString("N");
				prefsPath = Path.Combine(Path.GetTempPath(), "pop-prefs-" + run + ".json");
				Environment.SetEnvironmentVariable("POP_SERVER_DATA", Path.Combine(Path.GetTempPath(), "pop-server-" + run + ".json"));
			}
			Environment.SetEnvironmentVariable("POP_PREFS", prefsPath);
			if (server != null)
				server.Dispose();
			server = new StandInServer();
			server.Start();
			log = new StringWriter();
			EngineHost.log = log;
			Game.Start(scene, server);
		}

		/// <summary>From the splash to the main menu, as every run begins.</summary>
		public static void Boot()
		{
			Start();
			Do("wait 6");
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}

		/// <summary>Runs the commands and returns what they printed.</summary>
		public static string Do(params string[] commands)
		{
			StringWriter output = new StringWriter();
			foreach (string command in commands)
				Game.Execute(command, output);
			return output.ToString();
		}

		public static string Show()
		{
			return Game.Show();
		}

		/// <summary>Waits until the scene is loaded, in frames of game time, at most the given seconds.</summary>
		public static void WaitFor(string scene, float seconds = 10f)
		{
			for (float t = 0f; t < seconds && Application.loadedLevelName != scene; t += Time.deltaTime)
				EngineHost.Frame();
			Assert.Equal(scene, Application.loadedLevelName);
		}

		public static T Find<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		/// <summary>The names of the analytics design events queued so far.</summary>
		public static List<string> Events()
		{
			List<string> names = new List<string>();
			foreach (GA_Queue.Item item in GA_Queue.items)
				names.Add((string)item.parameters["event_id"]);
			return names;
		}

		/// <summary>What a fresh process holds: every static field back to its initializer.</summary>
		private static void ResetStatics(Assembly assembly)
		{
			List<Type> types = new List<Type>();
			foreach (Type type in assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition || type.Name.StartsWith("<"))
					continue;
				bool hasState = false;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsLiteral || field.IsInitOnly)
						continue;
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
					hasState = true;
				}
				if (hasState && type.TypeInitializer != null)
					types.Add(type);
			}
			// Reflection will not run a type initializer twice, so its code is called directly.
			foreach (Type type in types)
				((delegate* managed<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
		}
	}
}
