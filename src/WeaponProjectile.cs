using UnityEngine;

/// <summary>
/// What a weapon fires: thrown from the weapon to land on its target after flightTime. What it
/// does there comes from its other components (a Droplet gives the target the shot's water).
/// </summary>
public class WeaponProjectile : MonoBehaviour
{
	public float flightTime = 1f;
	public float lifetime = 3f;

	private bool paused;
	private float age;

	public bool CanBeFired(Weapon weapon)
	{
		return weapon.GetTargetingInfo().valid;
	}

	public void Launch(Weapon weapon)
	{
		Weapon.WeaponTargetingInfo info = weapon.GetTargetingInfo();
		Droplet droplet = GetComponent<Droplet>();
		if (droplet != null)
		{
			droplet.waterAmount = weapon.shotDamage;
		}
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null)
		{
			Vector3 toTarget = info.location - transform.position;
			float g = body.useGravity ? Physics.gravity.y : 0f;
			body.velocity = new Vector3(toTarget.x / flightTime, toTarget.y / flightTime - 0.5f * g * flightTime, 0f);
		}
	}

	void Update()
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

	public void OnPause()
	{
		paused = true;
	}

	public void OnResume()
	{
		paused = false;
	}
}
