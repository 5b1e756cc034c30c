using UnityEngine;

/// <summary>
/// Makes droplets from its template at this object's position, thrown with the given velocity and
/// a random spread. With area damage they carry it (as Droplet_AOEStage) for this object's
/// balloon. Spread across the width, they start along this object's collider instead of at one
/// point, like rain.
/// </summary>
public class DropletGenerator : MonoBehaviour
{
	public Droplet dropletTemplate;
	public float spread = 3f;
	public float width = 4f;

	public void Generate(int count, Vector3 velocity, float damage, bool spreadAcrossWidth = false)
	{
		if (dropletTemplate == null)
		{
			Debug.LogWarning(name + ":DropletGenerator: no droplet template.");
			return;
		}
		Balloon balloon = GetComponent<Balloon>();
		for (int i = 0; i < count; i++)
		{
			Vector3 position = transform.position;
			if (spreadAcrossWidth)
			{
				position.x += Random.Range(-width / 2f, width / 2f);
			}
			Droplet droplet = Instantiate(dropletTemplate, position, Quaternion.identity);
			Droplet_AOEStage aoe = droplet as Droplet_AOEStage;
			if (aoe != null)
			{
				aoe.AOEDamage = damage;
				aoe.BalloonID = balloon != null ? balloon.BalloonID : -1;
				aoe.SourceBalloon = balloon;
			}
			Rigidbody body = droplet.GetComponent<Rigidbody>();
			if (body != null)
			{
				body.velocity = velocity + new Vector3(Random.Range(-spread, spread), Random.Range(-spread, spread), 0f);
			}
		}
		GameObject levelControllerObj = GameObject.Find("LevelController");
		LevelController levelController = levelControllerObj != null ? levelControllerObj.GetComponent<LevelController>() : null;
		if (levelController != null)
		{
			levelController.notifyWaterGenerated(count);
		}
	}
}
