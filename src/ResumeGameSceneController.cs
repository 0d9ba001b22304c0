/*
 * Lists the current player's saved games and resumes one. Each GUI pass reads the whole savedgames
 * table and keeps rows whose first column equals the stored player name. It draws one button per
 * kept row. Pressing a button packs level, time, x, z and lives into the Resume preference,
 * deletes that player's saves for that scene, and loads the scene by its number.
 */
using UnityEngine;
using System.Collections;

public class ResumeGameSceneController : MonoBehaviour {

	public dbAccess db;
	public GUISkin skin;  
	private Vector2 scrollPosition = Vector2.zero;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI () {
		GUI.skin = skin;  
		
		GUI.Label(new Rect(Screen.width/2 / 2,Screen.height/2 - 250,400,300), "3D Parking", "GameText");

		GUI.Label(new Rect(Screen.width/2 / 2,Screen.height/2 - 90,400,300), "Saved Games For " + PlayerPrefs.GetString("playerName"));

		scrollPosition = GUI.BeginScrollView(new Rect(Screen.width/2 - 150,Screen.height/2,350,300), scrollPosition, new Rect(0, 0, 0, 500));
		
		db = new dbAccess();
		db.OpenDB ("parking.sqdb");
		
		System.Collections.ArrayList databaseData = db.ReadFullTable ("savedgames");
		
		db.CloseDB();

		int y = 50;
		foreach (object _row in databaseData) 
		{
			System.Collections.ArrayList row = _row as System.Collections.ArrayList;

			if (row[0].Equals(PlayerPrefs.GetString("playerName")))
			{

				string level = "";

				int scene = System.Convert.ToInt32(row[1]);

				switch (scene)
				{
				case 1:
					level = "Town";
					break;
				case 2:
					level = "Dark Forest";
					break;
				case 3:
					level = "Business Park";
					break;
				case 4:
					level = "Cyber World";
					break;
				}

				// Each matching save gets its own button, one below the other.
				if (GUI.Button(new Rect(0,y,300,50),"Resume " + level))
				{
					// This comma order is the one GameController.Start splits: level, resumed
					// time, x, z, lives.
					PlayerPrefs.SetString("Resume",  row[2] + "," + row[3] + "," + row[4] + "," + row[5] + "," + row[6]);
					

					db = new dbAccess();
					db.OpenDB ("parking.sqdb");
					// Removes every save this player has for this scene, not just the clicked row.
					db.DeleteTableContents("savedgames", "playerName= \'" + row[0].ToString().Replace("'", "''") + "\' AND scene=" + row[1]);
					db.CloseDB();
					Application.LoadLevel(int.Parse(row[1].ToString()));
				}
				y += 50;
			}
		}

		if (GUI.Button(new Rect(0,0,300,50),"Back to Main Menu"))
			Application.LoadLevel(0);

		GUI.EndScrollView();
	}

}
