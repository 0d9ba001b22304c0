/*
 * Runs the main menu. On start it tries to create the four high-score tables and the savedgames
 * table in the database file. Each GUI pass then edits the stored player name and offers buttons
 * that load scenes by build index. The play buttons empty the Resume preference first, so
 * GameController.Start skips its resume branch and begins fresh. Only the resume screen fills that
 * preference.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

	public string DatabaseName = "parking.sqdb";  
	public dbAccess db;

	public GUISkin skin;  

	public Vector2 scrollPosition = Vector2.zero;

	// Use this for initialization
	void Start () {
		
		//open the database or create it if it doesn't exist yet
		db = new dbAccess();
		db.OpenDB(DatabaseName);
		
		string tableName = "highscoresL1";
		var columnNames = new UnityScript.Lang.Array(new object[] {"playerName", "time"} );
		var columnTypes = new UnityScript.Lang.Array(new object[] {"text", "int"} );
		
		// Any exception is swallowed, so one failed create does not stop the remaining tables or
		// the CloseDB call.
		try {
			db.CreateTable (tableName, columnNames, columnTypes);
		} catch (System.Exception e){
			
		}


		tableName = "highscoresL2";
		columnNames = new UnityScript.Lang.Array(new object[] {"playerName", "time"} );
		columnTypes = new UnityScript.Lang.Array(new object[] {"text", "int"} );
		
		try {
			db.CreateTable (tableName, columnNames, columnTypes);
		} catch (System.Exception e){
			
		}

		tableName = "highscoresL3";
		columnNames = new UnityScript.Lang.Array(new object[] {"playerName", "time"} );
		columnTypes = new UnityScript.Lang.Array(new object[] {"text", "int"} );
		
		try {
			db.CreateTable (tableName, columnNames, columnTypes);
		} catch (System.Exception e){
			
		}

		tableName = "highscoresL4";
		columnNames = new UnityScript.Lang.Array(new object[] {"playerName", "time"} );
		columnTypes = new UnityScript.Lang.Array(new object[] {"text", "int"} );
		
		try {
			db.CreateTable (tableName, columnNames, columnTypes);
		} catch (System.Exception e){
			
		}

		tableName = "savedgames";
		// This column order is the one the pause menu inserts and the resume screen reads back by
		// index: row[1] scene, row[2] level, through row[6] lives.
		columnNames = new UnityScript.Lang.Array(new object[] {"playerName", "scene", "level", "time", "x", "z", "lives"} );
		columnTypes = new UnityScript.Lang.Array(new object[] {"text", "int", "int", "int", "float", "float", "int"} );
		
		try {
			db.CreateTable (tableName, columnNames, columnTypes);
		} catch (System.Exception e){
			
		}

		db.CloseDB();


	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI () {
		GUI.skin = skin;  

		GUI.Label(new Rect(Screen.width/2 / 2,Screen.height/2 - 250,400,300), "3D Parking", "GameText");

		GUI.Label(new Rect(Screen.width/2 - 135,Screen.height/2 - 90,400,300), "Enter your name:");
		// Puts the stored name in the field and writes the edited text straight back on every GUI
		// pass, so the name persists without a save button.
		PlayerPrefs.SetString("playerName",GUI.TextField(new Rect(Screen.width/2 - 150,Screen.height/2 - 60,300,23),PlayerPrefs.GetString("playerName")));

		scrollPosition = GUI.BeginScrollView(new Rect(Screen.width/2 - 150,Screen.height/2,350,200), scrollPosition, new Rect(0, 0, 0, 500));
		// Indices 1 to 4 are the playable scenes, the same scene numbers the resume screen maps to
		// names; 5 and 6 are the score and resume screens.
		if (GUI.Button(new Rect(0,50,300,50),"Play Town"))
		{
			PlayerPrefs.SetString("Resume", "");
			Application.LoadLevel (1);
		}

		if (GUI.Button(new Rect(0,100,300,50),"Play Dark Forest"))
		{
			PlayerPrefs.SetString("Resume", "");
			Application.LoadLevel (2);
		}

		if (GUI.Button(new Rect(0,150,300,50),"Play Business Park"))
		{
			PlayerPrefs.SetString("Resume", "");
			Application.LoadLevel (3);
		}

		if (GUI.Button(new Rect(0,200,300,50),"Play Cyber World"))
		{
			PlayerPrefs.SetString("Resume", "");
			Application.LoadLevel (4);
		}

		if (GUI.Button(new Rect(0,250,300,50),"High Scores"))
			Application.LoadLevel (5);

		if (GUI.Button(new Rect(0,300,300,50),"Resume Games"))
			Application.LoadLevel (6);

		if (GUI.Button(new Rect(0,350,300,50),"Quit Game"))
			Application.Quit ();

		GUI.EndScrollView();
	}

	/// <summary>
	/// Values are wrapped in single quotes here, as every caller of InsertInto in these files does.
	/// </summary>
	public void testDB()
	{

		db = new dbAccess();
		db.OpenDB(DatabaseName);
		
		
		UnityScript.Lang.Array insertValues = new UnityScript.Lang.Array(new object[] {
			"\'test\'", "\'23\'"} );
		
		db.InsertInto ("highscoresL1", insertValues);
		
		db.CloseDB();
	}
}
