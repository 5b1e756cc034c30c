using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The blast of a burst or exploded balloon (or of spit): every track object its trigger reaches
/// takes its damage once. It removes itself after its lifetime.
/// </summary>
public class Explosion : MonoBehaviour
{
	public float damage = 1f;
	public float lifetime = 0.5f;

	private GameObject creator;
	public GameObject Creator
	{
		get { return creator; }
		set { creator = value; }
	}

	private List<TrackObject> hit = new List<TrackObject>();
	private float age;

	protected virtual void Update()
	{
		age += Time.deltaTime;
		if (age >= lifetime)
		{
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		TrackObject trackObject = other.GetComponentInParent<TrackObject>();
		if (trackObject != null && !hit.Contains(trackObject) && trackObject.gameObject != creator)
		{
			hit.Add(trackObject);
			trackObject.ProcessExplosion(this);
		}
	}
}
