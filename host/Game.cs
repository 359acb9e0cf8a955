using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Pop.Server;
using UnityEngine;

namespace Pop.Host
{
	/// <summary>
	/// Unity's part: starts the server stand-in, registers a builder for every scene, loads the first
	/// scene and plays the commands a player gives, one a line.
	/// </summary>
	public static class Game
	{
		public static StandInServer server;

		public static void Start(string scene, StandInServer withServer = null)
		{
			if (withServer != null)
				server = withServer;
			if (server == null)
			{
				server = new StandInServer();
				server.Start();
			}
			EngineHost.Reset();
			EngineHost.webRedirect = server.BaseUrl;
			Scenes.RegisterAll();
			EngineHost.LoadScene(scene);
		}

		/// <summary>Runs one command; false once the game has quit.</summary>
		public static bool Execute(string line, TextWriter output)
		{
			string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return !EngineHost.hasQuit;
			switch (words[0])
			{
				case "wait":
					EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "tap":
					string error = Tap(line.Trim().Substring(4).Trim());
					if (error != null)
						output.WriteLine(error);
					break;
				case "drag":
					List<Vector3> points = new List<Vector3>();
					for (int i = 1; i < words.Length; i++)
						points.Add(DragPoint(words[i]));
					Drag(points);
					break;
				case "key":
					EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
					EngineHost.Frame();
					break;
				case "show":
					output.Write(Show());
					break;
				case "quit":
					EngineHost.Quit();
					break;
				case "pause":
				case "resume":
					EngineHost.Pause(words[0] == "pause");
					break;
				default:
					output.WriteLine("unknown command: " + words[0]);
					break;
			}
			return !EngineHost.hasQuit;
		}

		/// <summary>Presses and releases over the named object, as a finger would.</summary>
		public static string Tap(string name)
		{
			Collider2D target = null;
			foreach (Collider2D collider in Tappables())
			{
				if (collider.name == name && (target == null || collider.transform.position.z <= target.transform.position.z))
					target = collider;
			}
			if (target == null)
				return "nothing to tap named " + name;
			Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position + (Vector3)Vector2.Scale(target.center, target.transform.lossyScale));
			Drag(new List<Vector3> { point });
			return null;
		}

		/// <summary>Presses at the first point, moves through the others a frame each, then releases.</summary>
		public static void Drag(List<Vector3> screenPoints)
		{
			foreach (Vector3 point in screenPoints)
			{
				EngineHost.SetMouse(point, true);
				EngineHost.Frame();
				EngineHost.Frame();
			}
			EngineHost.SetMouse(screenPoints[screenPoints.Count - 1], false);
			EngineHost.Frame();
		}

		/// <summary>"X,Y": a board cell (0,0 bottom left) on a board, else a screen point in pixels.</summary>
		private static Vector3 DragPoint(string word)
		{
			string[] xy = word.Split(',');
			float x = float.Parse(xy[0], CultureInfo.InvariantCulture);
			float y = float.Parse(xy[1], CultureInfo.InvariantCulture);
			BalloonSpawner spawner = UnityEngine.Object.FindObjectOfType<BalloonSpawner>();
			if (spawner == null)
				return new Vector3(x, y, 0f);
			Vector3 world = spawner.transform.position + new Vector3(x * spawner.spacing.x, y * spawner.spacing.y, 0f) - spawner.boardOffset;
			return Camera.main.WorldToScreenPoint(world);
		}

		/// <summary>Enabled 2D colliders on active objects that lie on the screen, balloons left out.</summary>
		private static List<Collider2D> Tappables()
		{
			List<Collider2D> tappables = new List<Collider2D>();
			Camera camera = Camera.main;
			foreach (GameObject go in EngineHost.sceneObjects)
			{
				Collider2D collider = go.GetComponent<Collider2D>();
				if (collider == null || !collider.enabled || !go.activeInHierarchy || go.GetComponent<Balloon>() != null)
					continue;
				Vector3 point = camera.WorldToScreenPoint(go.transform.position);
				if (point.x >= 0f && point.x <= Screen.width && point.y >= 0f && point.y <= Screen.height)
					tappables.Add(collider);
			}
			return tappables;
		}

		/// <summary>The screen: scene, active texts, what can be tapped, and on a board the grid.</summary>
		public static string Show()
		{
			StringBuilder text = new StringBuilder();
			text.AppendLine("scene: " + Application.loadedLevelName);
			foreach (GameObject go in EngineHost.sceneObjects)
			{
				TextMesh mesh = go.GetComponent<TextMesh>();
				if (mesh != null && go.activeInHierarchy && !string.IsNullOrEmpty(mesh.text) && Visible(go))
					text.AppendLine("text " + go.name + ": " + mesh.text);
			}
			List<string> names = new List<string>();
			foreach (Collider2D collider in Tappables())
			{
				if (!names.Contains(collider.name))
					names.Add(collider.name);
			}
			text.AppendLine("tap: " + string.Join(", ", names));
			BalloonSpawner spawner = UnityEngine.Object.FindObjectOfType<BalloonSpawner>();
			if (spawner != null && spawner.balloons != null)
				text.Append(Board.Draw(spawner));
			return text.ToString();
		}

		private static bool Visible(GameObject go)
		{
			Renderer renderer = go.GetComponent<Renderer>();
			return renderer == null || renderer.enabled;
		}
	}
}
