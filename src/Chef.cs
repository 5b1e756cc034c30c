/*
 * A chef that stands at a station, plays one cooking animation and, as soon as an animation ends,
 * tells the station it has finished and destroys itself; init starts the whole sequence.
 */
using UnityEngine;

public class Chef : MonoBehaviour {
	protected Station station;
	protected Dish dish;

	public bool isVertical = false;

	// Use this for initialization
	protected virtual void Start () {
	
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	
	}

	public void init(Station initStation, Dish initDish){
		ChefAnimator animator = GetComponent<ChefAnimator>();
		animator.onAnimEnd += handleAnimEnd;

		station = initStation;
		dish = initDish;

		transform.position = station.transform.position;
		animator.playAnim(isVertical? "vertical" : "horizontal");
	}

	protected void handleAnimEnd(string animName){
		station.notifyChefFinished();
		Destroy(gameObject);
	}
}
