/*
 * Once a second, moves the ball template to a random spot and clones it there.
 */
using UnityEngine;

public class BallCreator : MonoBehaviour {
	
	float x;
	float y;
	float z;
	public Rigidbody ball;
	int initiateTime;

	// Use this for initialization
	void Start () {
	
	}
	
	void Update () {
		generate();
	}
	
	void generate () {
		
		if (Time.time - initiateTime >= 1) {
			x = Random.Range(215,370);
			y = Random.Range(10,40);
			z = Random.Range(178,340);
			ball.transform.position = new Vector3(x,y,z);
			Instantiate(ball);
			// Truncating can make the next spawn come less than a second later.
			initiateTime = (int)Time.time;
		}
	}
}
