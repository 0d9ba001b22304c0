/*
 * Shows the high-score screen. Each of four buttons loads one of the highscoresL1 to highscoresL4
 * tables into databaseData through dbAccess. Every GUI pass then draws up to ten stored rows as
 * name and time columns. The database is opened and closed around each read, so a table is only
 * fetched again when a button is pressed.
 */
using UnityEngine;
using System.Collections;

public class HighScoreSceneController : MonoBehaviour {

	public GUISkin skin;  


	private string DatabaseName = "parking.sqdb";  
	private dbAccess db;
	System.Collections.ArrayList databaseData;
	public Vector2 scrollPosition = Vector2.zero;

	void OnGUI () {
		GUI.skin = skin;  
		
		GUI.Label(new Rect(Screen.width/2 / 2,Screen.height/2 - 250,400,300), "3D Parking", "GameText");

		scrollPosition = GUI.BeginScrollView(new Rect(Screen.width/2 - 150,Screen.height/2 + 100,350,200), scrollPosition, new Rect(0, 0, 0, 500));
		if (GUI.Button(new Rect(0,0,300,50),"Back to Main Menu"))
			Application.LoadLevel(0);
	
		if (GUI.Button(new Rect(0,50,300,50),"Town"))
		{
			db = new dbAccess();
			db.OpenDB(DatabaseName);
			databaseData = ReadFullTable ("highscoresL1");
			db.CloseDB();
		}

		if (GUI.Button(new Rect(0,100,300,50),"Dark Forest"))
		{
			db = new dbAccess();
			db.OpenDB(DatabaseName);
			databaseData = ReadFullTable ("highscoresL2");
			db.CloseDB();
		}
		
		if (GUI.Button(new Rect(0,150,300,50),"Business Park"))
		{
			db = new dbAccess();
			db.OpenDB(DatabaseName);
			databaseData = ReadFullTable ("highscoresL3");
			db.CloseDB();
		}

		if (GUI.Button(new Rect(0,200,300,50),"Cyber World"))
		{
			db = new dbAccess();
			db.OpenDB(DatabaseName);
			databaseData = ReadFullTable ("highscoresL4");
			db.CloseDB();
		}

		GUI.EndScrollView();

		GUI.Label (new Rect (Screen.width/2-50, Screen.height/2 - 130, 100,30), "High Scores");
		GUI.Label (new Rect (Screen.width/2-50, Screen.height/2 - 100, 100,30), "Name | Time");

		// Rows are drawn in the order ReadFullTable returns them: sorted by time, quickest first.
		int i = 1;
		int y = 0;
		int x = 0;
		foreach (object _row in databaseData) {
			System.Collections.ArrayList row = _row as System.Collections.ArrayList;
			foreach (object value in row) {

				// i counts rows from 1, so only the first ten rows get labels, though y still
				// advances for every row.
				if (i < 11)
				{
					GUI.Label (new Rect (Screen.width/2-50 + x, Screen.height/2 - 80 + y, 100,30), value.ToString ());

					// Each value sits 50 pixels right of the previous one, putting name and time
					// side by side.
					x += 50;
				}

			}

			y += 15;
			x = 0;
			i++;
		}


	}

	// Use this for initialization
	void Start () {
		// Starts empty, so the row loop in OnGUI draws nothing until a table is chosen.
		databaseData = new System.Collections.ArrayList();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Needs db already opened, as each button handler does just before calling it.
	/// </summary>
	public System.Collections.ArrayList ReadFullTable (string tableName) {
		return db.ReadFullTable(tableName);
	}
	
}
