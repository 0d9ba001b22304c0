/*
 * Gives the ball a random color from colors when it starts, and a new random color on every
 * collision.
 */
using System;
using UnityEngine;

[Serializable]
public class ballController : MonoBehaviour
{
	public Color[] colors;

	public virtual void Start()
	{
		// Random.Range with int arguments excludes the maximum, so every index in colors can be
		// chosen.
		renderer.material.color = colors[UnityEngine.Random.Range(0, colors.Length)];
	}

	public virtual void Update()
	{
	}

	public virtual void OnCollisionEnter()
	{
		renderer.material.color = colors[UnityEngine.Random.Range(0, colors.Length)];
	}
}
