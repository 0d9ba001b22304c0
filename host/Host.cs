// The start: a short host that plays the engine's part for the game's scripts. It builds the seven
// scenes in build order with the values the scripts leave to the inspector, then reads one command a
// line from standard input and prints the screen (the GUI lines of the last frame) after each.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public class Host
{
	private static readonly GUISkin skin = new GUISkin();

	public Host()
	{
		Engine.Reset(new Action[] {
			() => new GameObject("Menu").AddComponent<MainMenu>().skin = skin,
			() => World(1), () => World(2), () => World(3), () => World(4),
			() => new GameObject("High Scores").AddComponent<HighScoreSceneController>().skin = skin,
			() => new GameObject("Saved Games").AddComponent<ResumeGameSceneController>().skin = skin });
		Engine.Frame();
	}

	public static void Main()
	{
		Host host = new Host();
		Console.Write(Screen());
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Console.Write(host.Run(line));
	}

	// Terrain under everything; the car at the origin heading +z; bay n at z = 10 n; the obstacle at z = -10.
	private static void World(int sceneNo)
	{
		Box("Terrain", "terrain", new Vector3(0, 0, 0), new Vector3(2000, 1, 2000));
		Box("Obstacle", "obstacle", new Vector3(0, 1, -10), new Vector3(4, 2, 1));
		GameObject car = Box("SUV", "Player", new Vector3(0, 0.5f, 0), new Vector3());
		SUVController suv = car.AddComponent<SUVController>();
		suv.speed = 10;
		suv.wheelSpeed = 200;
		suv.wheelAxisTurnLimit = 40;
		foreach (string wheel in new[] { "frontLeftWheel", "frontRightWheel", "rearLeftWheel", "rearRightWheel" })
			new GameObject(wheel, wheel);
		new GameObject("Spot Light", "spotLight").AddComponent<Light>();
		for (int i = 1; i <= 5; i++)
		{
			GameObject bay = new GameObject("Bay " + i, "groundL" + i);
			bay.transform.position = new Vector3(0, 0.5f, 10 * i);
			bay.AddComponent<Renderer>().material = new Material { mainTexture = Resources.Load("PARKING") as Texture };
		}
		GameObject camera = new GameObject("Main Camera", "MainCamera");
		GameController game = camera.AddComponent<GameController>();
		game.suv = car.AddComponent<Rigidbody>();
		game.levelNo = 1;
		game.sceneNo = sceneNo;
		game.customSkin = skin;
		game.aTexture = new Texture { name = "car" };
		camera.AddComponent<MouseOrbit>();
		camera.AddComponent<SmoothFollow>().enabled = false;
		if (sceneNo == 4)
		{
			GameObject ball = Box("Ball", "ball", new Vector3(), new Vector3(1, 1, 1));
			ball.AddComponent<Renderer>().material = new Material();
			ball.AddComponent<ballController>().colors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
			Engine.objects.Remove(ball);
			new GameObject("Ball Creator").AddComponent<BallCreator>().ball = ball.AddComponent<Rigidbody>();
		}
	}

	private static GameObject Box(string name, string tag, Vector3 position, Vector3 size)
	{
		GameObject box = new GameObject(name, tag);
		box.transform.position = position;
		box.AddComponent<Collider>().size = size;
		return box;
	}

	// One command: type TEXT, click LABEL, key KEYCODE, axis NAME VALUE, wait SECONDS or look TAG.
	public string Run(string command)
	{
		string[] words = command.Trim().Split(new[] { ' ' }, 2);
		string argument = words.Length > 1 ? words[1] : "";
		StringBuilder output = new StringBuilder();
		try
		{
			switch (words[0])
			{
			case "type":
				Engine.typed = argument;
				Step();
				break;
			case "click":
				int index = Engine.buttons.FindIndex(button => button.Key == argument);
				if (index < 0)
					return "not on screen: " + argument + "\n";
				Engine.click = Engine.buttons[index].Value;
				Step();
				break;
			case "key":
				Engine.keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), argument));
				Step();
				break;
			case "axis":
				string[] axis = argument.Split(' ');
				Engine.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
				break;
			case "wait":
				for (double frames = Math.Round(double.Parse(argument, CultureInfo.InvariantCulture) * 50); frames > 0; frames--)
					Engine.Frame();
				break;
			case "look":
				foreach (GameObject found in Engine.objects.FindAll(found => found.tag == argument))
					output.AppendLine(Look(found));
				break;
			default:
				return "unknown command: " + command + "\n";
			}
		}
		catch (Exception e)
		{
			return "mistaken command: " + command + " (" + e.Message + ")\n";
		}
		return output + Screen();
	}

	// A frame that loads a scene is followed by one of the new scene, so that its screen shows.
	private static void Step()
	{
		if (Engine.Frame())
			Engine.Frame();
	}

	private static string Look(GameObject found)
	{
		Vector3 position = found.transform.position, angles = found.transform.rotation.eulerAngles;
		string text = string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0.0}, {2:0.0}, {3:0.0}) angles ({4}, {5}, {6})", found.name,
			position.x, position.y, position.z, Math.Round(angles.x) % 360, Math.Round(angles.y) % 360, Math.Round(angles.z) % 360);
		Renderer renderer = found.renderer;
		if (renderer != null)
			text += renderer.material.mainTexture != null ? " texture " + renderer.material.mainTexture.name
				: string.Format(CultureInfo.InvariantCulture, " colour ({0}, {1}, {2})", renderer.material.color.r, renderer.material.color.g, renderer.material.color.b);
		text += " on:";
		foreach (Component component in found.components)
			if (component is Behaviour && ((Behaviour)component).enabled)
				text += " " + component.GetType().Name;
		return text;
	}

	private static string Screen()
	{
		StringBuilder text = new StringBuilder();
		foreach (string line in Engine.screen)
			if (!string.IsNullOrWhiteSpace(line))
				text.AppendLine(line.Trim());
		return text.AppendLine("--").ToString();
	}
}
