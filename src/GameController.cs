using UnityEngine;
using System.Collections;

/// <summary>
/// Runs one world: five bays in order, a shared timer, lives, pause and save, and a database insert
/// of the time on finishing.
/// </summary>
public class GameController : MonoBehaviour {
	
	public int levelNo;

	private GameObject groundL1;
	private GameObject groundL2;
	private GameObject groundL3;
	private GameObject groundL4;
	private GameObject groundL5;

	public Rigidbody suv;

	private string text;
	private string countDownText;

	private bool isParked = false;
	private bool countdownFinished = false;
	public int timer;

	private MouseOrbit mouseOrbit;         //reference to mouse orbit script
	private SmoothFollow smoothFollow;     //reference to smooth Follow script

	public GUISkin customSkin;
	private bool justParked = false;
	public int seconds;

	public System.Collections.ArrayList lives;
	public Texture aTexture;

	// Use this for initialization
	void Start () {
		lives = new System.Collections.ArrayList();//reset lives

		// A resume string comes from the resume scene as "level,time,x,z,lives"; an empty string
		// means a fresh game.
		string resume = PlayerPrefs.GetString("Resume");
		if (!resume.Equals(""))
		{
			string[] resumeArray = resume.Split(","[0]);
			levelNo = int.Parse(resumeArray[0]);
			// The saved time is added back into the displayed time, so a resumed game continues
			// from where it was saved.
			resumeTime = int.Parse(resumeArray[1]);
			Vector3 temp = suv.transform.position;
			// x and z are parsed as floats, so a saved position like 12.7 keeps its fraction.
			temp.x = float.Parse(resumeArray[2]);
			suv.transform.position = temp;
			temp = suv.transform.position;
			temp.z = float.Parse(resumeArray[3]);
			suv.transform.position = temp;

			for (int i=0; i<int.Parse(resumeArray[4]); i++)
				lives.Add(1);

		}

		// A fresh game, or a save with zero lives, starts with three lives.
		if (lives.Count == 0)
		{
			for (int i=0; i<3; i++)
				lives.Add(1);
		}
		//set the time that the level was started(so timer starts to count from 0 properly
		startSceneTime = (int)Time.time;

		// The 3-second countdown drives the "- 3" offset in every time calculation below.
		StartCoroutine(startTimer());

		// Both camera scripts must sit on this same object; pressing C flips each one, so exactly
		// one should start enabled.
		mouseOrbit = GetComponent("MouseOrbit") as MouseOrbit;   
		smoothFollow = GetComponent("SmoothFollow") as SmoothFollow; 

		//get all the ground objects to be used for rotating textures to highlight
		//where to park
		groundL1 = GameObject.FindGameObjectWithTag ("groundL1");
		groundL2 = GameObject.FindGameObjectWithTag ("groundL2");
		groundL3 = GameObject.FindGameObjectWithTag ("groundL3");
		groundL4 = GameObject.FindGameObjectWithTag ("groundL4");
		groundL5 = GameObject.FindGameObjectWithTag ("groundL5");
	}

	private string initTimerText;
	private int startSceneTime;
	private int resumeTime = 0;

	//initial countdown before game starts
	public IEnumerator startTimer () {
		initTimerText = "       3";
		yield return new WaitForSeconds(1);
		initTimerText = "       2";
		yield return new WaitForSeconds(1);
		initTimerText = "       1";
		yield return new WaitForSeconds(1);
		initTimerText = "     Go!";
		yield return new WaitForSeconds(1);
		initTimerText = "";
	}



	public string DatabaseName = "parking.sqdb";  
	public dbAccess db;

	public int sceneNo;

	public bool paused = false;
	public bool pauseRecorded = false;
	private int differenceTime;

	private int startSeconds;
	private int totalSeconds;
	private int time;

	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			paused = !paused;

			if (paused)
			{
				if (!pauseRecorded)
				{
					// On pause, differenceTime briefly holds the time played in this scene (the
					// resumed time left out), not a pause length.
					differenceTime = time - resumeTime;
					pauseRecorded = true;
				}

				initTimerText = "  Paused";
			}
			else
			{
				if (pauseRecorded)
				{
					//do calculation for time since pause
					differenceTime = (int)(Time.time - 3 - startSceneTime - differenceTime);
					pauseRecorded = false;
				}

				initTimerText = "";
			}
		}


		// While paused nothing below runs, so time, parking checks and level changes all freeze.
		if (!paused)
		//only let the game go on if we have lives
		if (lives.Count >= 1)
		{

			//record the current level time for display for use
			time = (int)(Time.time - startSceneTime - 3 - differenceTime + resumeTime);

			if (Input.GetKeyDown(KeyCode.C))
			{
				mouseOrbit.enabled = !mouseOrbit.enabled; //toggle between mouse orbit and smooth follow depending on which is active    
				smoothFollow.enabled = !smoothFollow.enabled; 
			}

			//for each level, enable the 'highlight' texture for that level
			switch (levelNo)
			{
			//level 1
			case 1:
				// Each level marks its own bay active and resets the previous one, so bays must be
				// reached in order 1 to 5.
				groundL1.renderer.material.mainTexture = (Resources.Load("PARKINGactive") as Texture);
				
				checkIfParked ();

				// A level advances only after the car has stayed inside the bay through the full
				// countdown in timerCountdown.
				if (isParked && countdownFinished)
				{
					levelNo = 2;
				}
				
				break;
			//level 2
			case 2:
				groundL1.renderer.material.mainTexture = (Resources.Load("PARKING") as Texture);
				groundL2.renderer.material.mainTexture = (Resources.Load("PARKINGactive") as Texture);

				checkIfParked ();

				if (isParked && countdownFinished)
				{
					levelNo = 3;

				}
				
				break;
			//level 3
			case 3:
				groundL2.renderer.material.mainTexture = (Resources.Load("PARKING") as Texture);
				groundL3.renderer.material.mainTexture = (Resources.Load("PARKINGactive") as Texture);
				
				checkIfParked ();

				if (isParked && countdownFinished)
				{
					levelNo = 4;
				}
				
				break;
			//level 4
			case 4:
				groundL3.renderer.material.mainTexture = (Resources.Load("PARKING") as Texture);
				groundL4.renderer.material.mainTexture = (Resources.Load("PARKINGactive") as Texture);

				checkIfParked ();

				if (isParked && countdownFinished)
				{
					levelNo = 5;
				}
				
				break;
			//level 5
			case 5:
				groundL4.renderer.material.mainTexture = (Resources.Load("PARKING") as Texture);
				groundL5.renderer.material.mainTexture = (Resources.Load("PARKINGactive") as Texture);

				checkIfParked ();

				if (isParked && countdownFinished)
				{
					levelNo = 6;
				}
				
				break;
			//level 6 - finished
			case 6:
				groundL5.renderer.material.mainTexture = (Resources.Load("PARKING") as Texture);

				StartCoroutine(gameWin());
				// Moving past 6 at once makes gameWin start only once instead of every frame.
				levelNo = 7;
				
				break;
			}
		}
		else//when lives are 0, go back to main menu
			StartCoroutine(gameOver());

	}
	
	//when game finished - when all levels are done - show win message
	public IEnumerator gameWin () {
		initTimerText = "YOU WIN";

		// Quotes in the player name are doubled so the name stays a single SQL string literal.
		db = new dbAccess();
		db.OpenDB(DatabaseName);

		UnityScript.Lang.Array values = new UnityScript.Lang.Array(new object[] { 
			"'" + PlayerPrefs.GetString ("playerName").Replace("'", "''") + "'", "'" + time.ToString () + "'" } );

		// sceneNo selects the table; any value outside 1 to 4 saves nothing, yet still returns to
		// the menu.
		switch (sceneNo) {
		case 1:
			db.InsertInto ("highscoresL1", values);
			break;
		case 2:
			db.InsertInto ("highscoresL2", values);
			break;
		case 3:
			db.InsertInto ("highscoresL3", values);
			break;
		case 4:
			db.InsertInto ("highscoresL4", values);
			break;
		}

		db.CloseDB();

		yield return new WaitForSeconds(4);

		Application.LoadLevel (0);
	
	}
	
	//when game is over show lose message
	public IEnumerator gameOver () {
		initTimerText = "GAME OVER";
		
		yield return new WaitForSeconds(4);
		
		Application.LoadLevel (0);
	}


	//check if user has parked properly
	public void checkIfParked () {

		Vector3 position = suv.transform.position;
		Quaternion angle = suv.transform.rotation;
		Vector3 target = new Vector3();
		Quaternion targetAngle = new Quaternion();

		switch (levelNo)
		{
		case 1:
			target = groundL1.transform.position;
			targetAngle = groundL1.transform.rotation;
			break;
		case 2:
			target = groundL2.transform.position;
			targetAngle = groundL2.transform.rotation;
			break;
		case 3:
			target = groundL3.transform.position;
			targetAngle = groundL3.transform.rotation;
			break;
		case 4:
			target = groundL4.transform.position;
			targetAngle = groundL4.transform.rotation;
			break;
		case 5:
			target = groundL5.transform.position;
			targetAngle = groundL5.transform.rotation;

			break;
		}

		// Parked means within 0.6 units of the bay centre in x and z and within 6 degrees of its
		// yaw, measured across 0 degrees, so a bay near 0 degrees matches a car near 359.
		if (position.x <= target.x + 0.6f && position.x >= target.x - 0.6f
		    && position.z <= target.z + 0.6f && position.z >= target.z - 0.6f
		    && Mathf.Abs(Mathf.DeltaAngle(angle.eulerAngles.y, targetAngle.eulerAngles.y)) <= 6)
			isParked = true;
		else
			isParked = false;

		// Started every frame; each call finishes at once unless it reaches the one-second wait
		// after "Level up!".
		StartCoroutine(timerCountdown());
		
	}

	//if parked properly, then, do a countdown before going to the next level
	public IEnumerator timerCountdown () {
		if (isParked)
		{

			// Zero means no countdown is running; a car leaving the bay resets it to zero.
			if (startSeconds == 0)
			{
				startSeconds = (int)Time.time;
			}

			totalSeconds = (int)(Time.time - startSeconds);

			if (totalSeconds == 1)
				countDownText = "      3";
			else if (totalSeconds == 2)
				countDownText = "      2";
			else if (totalSeconds == 3)
				countDownText = "      1";
			else if (totalSeconds > 3)
			{
				// After more than 3 seconds parked, the counters reset and countdownFinished lets
				// Update move to the next level.
				totalSeconds = 0;
				startSeconds = 0;
				countdownFinished = true;
				countDownText = "Level up!";
				justParked = true;

				yield return new WaitForSeconds(1);
				countDownText = "";
				justParked = false;

			}
		}
		else
		{
			startSeconds = 0;
			totalSeconds = 0;
			// Keeps "Level up!" on screen for its full second even once the car is no longer in
			// the next bay.
			if (!justParked)
				countDownText = "";
			countdownFinished = false;
		}
	}

	void OnGUI () {
		var x = Screen.width;
		var y = Screen.height;
		GUI.skin = customSkin;

		GUIStyle labelStyle = GUI.skin.GetStyle("LevelNoText");
		GUIStyle timerStyle = GUI.skin.GetStyle("countdownText");
		GUIStyle gameTitleStyle= GUI.skin.GetStyle ("InGameGameTitleText");

		GUI.Label(new Rect(10, 10, 100, 100), "Level: " + levelNo.ToString(), labelStyle);
		GUI.Label(new Rect(10, 50, 100, 100), "Time: " + time.ToString() + "s", labelStyle);
		GUI.Label(new Rect(x / 2 - x/4 - 200, y / 2 - y/4, 100, 100), countDownText, timerStyle);
		GUI.Label(new Rect(x / 2 - x/4 - 250, y / 2 - y/4, 100, 100), initTimerText, timerStyle);
		// offsets to draw next icon
		var xOffset = 10;
		// show left cars 
		foreach (object life in lives) {
			// One car icon per remaining life, spaced 80 pixels apart.
			GUI.DrawTexture(new Rect(xOffset, 80, 100,100), aTexture, ScaleMode.StretchToFill, true, 10.0F);
			xOffset += 80;
		}

		// The save button only shows while paused, detected by the exact pause text.
		if (initTimerText.Equals ("  Paused")) 
		{

			if (GUI.Button(new Rect((Screen.width / 2) - 150 , Screen.height / 2 + 150,300,50),"Save and Back to Main Menu"))
			{
				db = new dbAccess();
				db.OpenDB(DatabaseName);
				// Column order must match the savedgames table: playerName, scene, level, time, x,
				// z, lives.
				UnityScript.Lang.Array values = new UnityScript.Lang.Array(new object[] { 
					"'" + PlayerPrefs.GetString ("playerName").Replace("'", "''") + "'", "'" + Application.loadedLevel + "'", 
					"'" + levelNo.ToString() + "'", "'" + time.ToString () + "'", "'" + suv.transform.position.x.ToString () + "'",
					"'" + suv.transform.position.z.ToString () + "'", "'" + lives.Count + "'" } );
				db.InsertInto ("savedgames", values);
				db.CloseDB();
				Application.LoadLevel(0);
			}
		}

	}


}
