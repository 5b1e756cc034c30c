using UnityEngine;
using State = StateMachine.State;

/// <summary>
/// A dish station of one emotion (MAX is the any-mood station). Tapped while the waiter is choosing,
/// it makes a dish: a chef cooks at the station, then the dish waits beside it to be picked up.
/// Stations of emotions the level does not use are closed.
/// </summary>
public class Station : ActionTargetObject
{
	public Customer.Emotion emotion;
	public Chef chefPrefab;
	public Dish dishPrefab;
	public Vector3 dishOffset = new Vector3(0.0f, -1.0f, 0.0f);

	protected Dish cookingDish;

	protected override void InitStates()
	{
		base.InitStates();

		AddState(new State("ready"));
		AddState(new State("closed"));
		AddState(new State("cooking"));
	}

	protected virtual void OnMouseDown()
	{
		GameObject.Find("GameController").GetComponent<GameController>().notifyStationTouched(this);
	}

	/* Type: Action
	 * Description: Starts a dish of this station's emotion.  The dish stays
	 * 				hidden until the chef has finished it.
	 */
	public Dish makeDish()
	{
		cookingDish = GameObject.Instantiate(dishPrefab) as Dish;
		cookingDish.init(emotion, actionWaypoint);
		cookingDish.transform.position = transform.position + dishOffset;
		cookingDish.gameObject.SetActive(false);

		Chef chef = GameObject.Instantiate(chefPrefab) as Chef;
		chef.init(this, cookingDish);
		GotoState("cooking");

		GameDataTracker.Get().onMakeDishBegin(this, cookingDish);
		if (SoundManager_WW != null)
		{
			SoundManager_WW.PlaySound(SoundManager_WW.SoundType.SushiPrep);
		}
		return cookingDish;
	}

	public void notifyChefFinished()
	{
		cookingDish.gameObject.SetActive(true);
		GameDataTracker.Get().onMakeDishEnd(this, cookingDish);
		cookingDish = null;
		GotoState("ready");
	}
}
