using UnityEngine;

/// <summary>
/// A drop of water in flight. The first water absorber it touches that takes the water uses it
/// up; a drop nothing takes evaporates after its lifetime.
/// </summary>
public class Droplet : MonoBehaviour
{
	public int waterAmount = 1;
	public float lifetime = 3f;

	protected bool paused;
	private float age;
	private bool used;

	protected virtual void Update()
	{
		if (paused)
		{
			return;
		}
		age += Time.deltaTime;
		if (age >= lifetime)
		{
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		HitObject(other.gameObject);
	}

	void OnCollisionEnter(Collision collision)
	{
		HitObject(collision.gameObject);
	}

	protected virtual void HitObject(GameObject other)
	{
		if (used)
		{
			return;
		}
		WaterAbsorber absorber = other.GetComponentInParent<WaterAbsorber>();
		if (absorber != null && absorber.Absorb(waterAmount, this))
		{
			used = true;
			Destroy(gameObject);
		}
	}

	public virtual void OnPause()
	{
		paused = true;
	}

	public virtual void OnResume()
	{
		paused = false;
	}
}
