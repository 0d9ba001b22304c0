/*
 * Drives a Host with the text commands Main reads and checks the screen text Run returns, what
 * look reports and rows read back from parking.sqdb through dbAccess. Each test gets a new empty
 * temporary folder as current directory and a fresh Host, so the relative database path resolves
 * there and no rows carry over between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

// Each test plays the host's own scenes through the commands a player types, in a fresh folder.
public class GameTests
{
	private Host host;

	public GameTests()
	{
		// Must run before the Host is built, since the menu's first frame is expected to make the
		// database in the current directory.
		Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName);
		host = new Host();
	}

	private string Run(params string[] commands)
	{
		string screen = null;
		foreach (string command in commands)
			screen = host.Run(command);
		return screen;
	}

	private static List<string> Query(string sql)
	{
		dbAccess db = new dbAccess();
		db.OpenDB("parking.sqdb");
		SqliteDataReader reader = db.BasicQuery(sql, true);
		List<string> rows = new List<string>();
		while (reader.Read())
			rows.Add(Convert.ToString(reader.GetValue(0)));
		db.CloseDB();
		return rows;
	}

	private static string[] Lines(string screen)
	{
		// Host.Screen trims each line and ends the screen with "--", so tests can match whole
		// lines such as "Go!" or "3" exactly.
		return screen.Split('\n');
	}

	[Fact]
	public void MenuCreatesTablesKeepsRowsAndStartsAWorld()
	{
		Assert.Equal(new[] { "highscoresL1", "highscoresL2", "highscoresL3", "highscoresL4", "savedgames" },
			Query("SELECT name FROM sqlite_master ORDER BY name"));
		new MainMenu().testDB();
		// A new Host resets Engine and reloads the menu, whose first frame the test expects to
		// keep the row testDB wrote.
		host = new Host();
		Assert.Equal(new[] { "test 23" }, Query("SELECT playerName || ' ' || time FROM highscoresL1"));
		Assert.Contains("<Ann>", Lines(Run("type Ann")));
		Assert.Equal("Ann", PlayerPrefs.GetString("playerName"));
		// Quit only sets Engine.quit; Run keeps going, so the menu can still be clicked after it.
		Run("click Quit Game");
		Assert.True(Engine.quit);
		Assert.Contains("Level: 1", Lines(Run("click Play Cyber World")));
		Assert.Equal(4, Application.loadedLevel);
	}

	[Fact]
	public void TownIsPlayedBayByBayToAWinThatIsScoredAndListed()
	{
		Assert.Contains("3", Lines(Run("type O'Brien", "click Play Town")));
		Assert.Contains("Go!", Lines(Run("wait 3")));
		for (int bay = 1; bay <= 5; bay++)
		{
			Assert.Contains("texture PARKINGactive", Run("look groundL" + bay));
			// One second at full throttle, then four standing still, for each bay, which
			// Host.World puts 10 units apart along z.
			string screen = Run("axis Vertical 1", "wait 1", "axis Vertical 0", "wait 4");
			Assert.Contains(bay < 5 ? "Level up!" : "YOU WIN", Lines(screen));
		}
		Assert.Contains("texture PARKING on:", Run("look groundL5"));
		Assert.Equal(new[] { "O'Brien 25" }, Query("SELECT playerName || ' ' || time FROM highscoresL1"));
		Assert.Contains("[Play Town]", Lines(Run("wait 4")));
		Assert.Contains("O'Brien\n25\n", Run("click High Scores", "click Town"));
	}

	[Fact]
	public void LeavingABayBeforeItsCountdownEndsGivesNoLevel()
	{
		Run("click Play Town", "wait 4", "axis Vertical 1", "wait 1", "axis Vertical 0");
		// After 2.5 s standing still the countdown is expected to show 2; then five frames of
		// driving leave the bay before it ends.
		Assert.Contains("2", Lines(Run("wait 2.5")));
		string screen = Run("axis Vertical 1", "wait 0.1", "axis Vertical 0", "wait 5");
		Assert.Contains("Level: 1", Lines(screen));
		Assert.DoesNotContain("Level up!", Lines(screen));
	}

	[Fact]
	public void CarDrivesSteersSwitchesItsLightAndIsPutBackUpright()
	{
		// Look rounds angles and takes them mod 360, so 40 is the wheelAxisTurnLimit Host.World
		// sets, and a turn of -40 shows as 320.
		Assert.Contains("angles (0, 40, 0)", Run("click Play Town", "axis Horizontal 1", "wait 1", "look frontLeftWheel"));
		Assert.Contains("angles (0, 0, 0)", Run("axis Horizontal 0", "wait 1", "look frontRightWheel"));
		Assert.Contains("angles (0, 320, 0)", Run("axis Horizontal 1", "wait 0.78", "axis Horizontal 0", "wait 0.02", "axis Horizontal -1", "wait 2", "look frontLeftWheel"));
		Assert.Contains("angles (0, 335, 0)", Run("axis Horizontal 0", "wait 0.3", "look frontLeftWheel"));
		Run("axis Vertical 1", "wait 0.5", "axis Vertical -1", "wait 0.2", "axis Vertical 0");
		Assert.StartsWith("SUV at (0.0, 0.5, 3.0) angles (0, 0, 0)", Run("look Player"));
		Assert.Contains("angles (0, 25, 0)", Run("axis Horizontal 1", "axis Vertical 1", "wait 1", "axis Vertical 0", "look Player"));
		Assert.Contains("on: Light", Run("look spotLight"));
		// With the light switched off, Look lists no enabled Behaviour, so the text ends right
		// after "on:".
		Assert.Contains("on:\n", Run("key L", "look spotLight"));
		Transform car = GameObject.FindGameObjectWithTag("Player").transform;
		// The car is tipped directly through its Transform, outside any command, to test righting
		// by key and by waiting.
		car.Rotate(0, 0, 120);
		Run("key R");
		Assert.Equal(0, car.localEulerAngles.z);
		// The last argument is the number of decimal places compared, so 3 matches a height
		// rounded to 3.0.
		Assert.Equal(3, car.position.y, 1);
		car.Rotate(0, 0, 120);
		Run("wait 2.9");
		Assert.Equal(120, car.localEulerAngles.z, 1);
		Assert.Contains("angles (0, 0, 0)", Run("wait 0.2", "look Player"));
	}

	[Fact]
	public void EachHitCostsALifeUntilTheGameIsOver()
	{
		Run("click Play Town");
		for (int lives = 2; lives >= 0; lives--)
			Assert.Equal(lives, Lines(Run("axis Vertical -1", "wait 1", "axis Vertical 1", "wait 1")).Count(line => line == "(car)"));
		Assert.Contains("GAME OVER", Lines(Run("wait 1")));
		Assert.Contains("[Play Town]", Lines(Run("wait 3")));
	}

	[Fact]
	public void PauseStopsTheResumedTimeAndSaveStoresTheGame()
	{
		Run("type Ann", "click Play Town", "wait 23");
		Assert.Contains("Paused", Lines(Run("key Escape")));
		Run("click Save and Back to Main Menu");
		// Columns are joined with spaces, so one string checks the whole saved row.
		Assert.Equal(new[] { "Ann 1 1 20 0.0 0.0 3" }, Query("SELECT playerName || ' ' || scene || ' ' || level || ' ' || time || ' ' || x || ' ' || z || ' ' || lives FROM savedgames"));
		Assert.Contains("Time: 25s", Lines(Run("click Resume Games", "click Resume Town", "wait 8")));
		Assert.Contains("Time: 25s", Lines(Run("key Escape", "axis Vertical 1", "wait 5")));
		Assert.StartsWith("SUV at (0.0, 0.5, 0.0)", Run("look Player"));
		Assert.Contains("Time: 26s", Lines(Run("key Escape", "axis Vertical 0", "wait 1")));
	}

	[Fact]
	public void CameraKeySwitchesBetweenOrbitAndFollow()
	{
		// Look lists enabled Behaviours in the order added, and Host.World starts SmoothFollow
		// disabled.
		Assert.Contains("on: GameController MouseOrbit\n", Run("click Play Town", "look MainCamera"));
		Assert.Contains("on: GameController SmoothFollow\n", Run("key C", "look MainCamera"));
	}

	[Fact]
	public void HighScoresListTheTenFastestOfAWorld()
	{
		dbAccess db = new dbAccess();
		db.OpenDB("parking.sqdb");
		// Eleven times in shuffled order; only the ten fastest, 10 to 100, are expected, in rising
		// order. Names carry quotes since the values go into SQL as written.
		foreach (int time in new[] { 50, 10, 110, 40, 20, 100, 30, 90, 60, 80, 70 })
			db.InsertInto("highscoresL2", new UnityScript.Lang.Array("'P" + time + "'", time));
		db.CloseDB();
		string[] lines = Lines(Run("click High Scores", "click Dark Forest"));
		// Keeps the lines between the table header and the "--" that ends each screen.
		string[] rows = lines.SkipWhile(line => line != "Name | Time").Skip(1).TakeWhile(line => line != "--").ToArray();
		Assert.Equal(Enumerable.Range(1, 10).SelectMany(i => new[] { "P" + i * 10, (i * 10).ToString() }), rows.Select(row => row.Trim()));
		Assert.Contains("[Play Town]", Lines(Run("click Back to Main Menu")));
	}

	[Fact]
	public void ResumeListsOnlyThePlayersSavesAndGoesOnWhereItWas()
	{
		Run("type Ann", "click Play Town", "axis Vertical -1", "wait 1", "axis Vertical 1", "wait 2", "axis Vertical 0", "wait 5");
		Run("axis Vertical 1", "wait 0.25", "axis Vertical 0", "key Escape", "click Save and Back to Main Menu");
		Assert.DoesNotContain("[Resume Town]", Lines(Run("type Bob", "click Resume Games")));
		dbAccess db = new dbAccess();
		db.OpenDB("parking.sqdb");
		db.InsertInto("savedgames", new UnityScript.Lang.Array("'Ann'", 2, 1, 0, 0, 0, 3));
		db.CloseDB();
		Run("click Back to Main Menu", "type Ann");
		string screen = Run("click Resume Games", "click Resume Town");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("Level: 2", Lines(screen));
		Assert.Equal(2, Lines(screen).Count(line => line == "(car)"));
		Assert.StartsWith("SUV at (0.0, 0.5, 12.4)", Run("look Player"));
		Assert.Equal(new[] { "2" }, Query("SELECT scene FROM savedgames"));
	}

	[Fact]
	public void CyberWorldDropsABallASecondInItsBoxInOneOfItsColours()
	{
		// Host.World removes the ball template from the scene, so only balls made after it starts
		// carry the ball tag there.
		string[] balls = Lines(Run("click Play Cyber World", "wait 3", "look ball")).Where(line => line.StartsWith("Ball")).ToArray();
		Assert.Equal(3, balls.Length);
		foreach (string ball in balls)
		{
			float[] at = ball.Split('(', ')')[1].Split(',').Select(float.Parse).ToArray();
			Assert.InRange(at[0], 215, 370);
			Assert.InRange(at[2], 178, 340);
			Assert.Matches("colour \\((1, 0, 0|0, 1, 0|0, 0, 1)\\)", ball);
		}
	}

	[Fact]
	public void DatabaseHelperInsertsReadsAndDropsOnTheSameFile()
	{
		dbAccess db = new dbAccess();
		db.OpenDB("parking.sqdb");
		db.InsertIntoSingle("highscoresL3", "playerName", "'Ann'");
		db.InsertIntoSpecific("highscoresL3", new UnityScript.Lang.Array("playerName", "time"), new UnityScript.Lang.Array("'Bob'", "5"));
		UnityScript.Lang.Array names = db.GetData("highscoresL3");
		db.CloseDB();
		// The test expects Bob, inserted second, to come first.
		Assert.Equal(new object[] { "Bob", "Ann" }, new[] { names[0], names[1] });
		Assert.Equal(2, names.length);
		db.OpenDB("parking.sqdb");
		// Afterwards sqlite_master is expected to list nothing, so every table the menu made is
		// gone.
		db.DropTables();
		db.CloseDB();
		Assert.Empty(Query("SELECT name FROM sqlite_master"));
	}
}
