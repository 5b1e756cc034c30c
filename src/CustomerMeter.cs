using UnityEngine;

/// <summary>
/// Patience meter that drains one unit per second after any grace time and sends the customer away
/// at zero.
/// </summary>
public class CustomerMeter : MonoBehaviour {

	protected float value;
	protected float maxValue;
	protected Customer customer;
	protected StarMeter starMeter;
	protected float graceTime;

	public float getValue(){
		return value;
	}

	public void setValue(float newValue){
		if (starMeter == null){
			starMeter = transform.Find("StarMeter").GetComponent<StarMeter>();
		}

		value = newValue;

		//notice that this goes up to 5 without checking, so if something makes the value bigger than 25,
		//you won't be able to see it in the display.
		//this is not critical, since it will probably never get that high
		starMeter.displayStars(value * 0.2f);

		// This fires on every set at or below zero, so the customer may be sent to "leave" more
		// than once.
		if(value <= 0){
			customer.notifyMeterEmpty();
		}
	}

	public void addValue(float amount){
		setValue(value + amount);
	}

	public void addGraceTime(float amount){
		graceTime += amount;
	}

	// Use this for initialization
	protected virtual void Start () {
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		if(graceTime > 0){
			graceTime -= Time.deltaTime;
			// Grace overshoot is taken from the value, so a frame that ends grace 0.02 s early
			// still drains 0.02.
			if(graceTime < 0){
				setValue(value + graceTime);
				graceTime = 0;
			}
		}
		else{
			setValue(value - Time.deltaTime);
		}
	}

	public void init(Customer customer, float startValue, float startGraceTime){
		this.customer = customer;
		maxValue = 100;
		// Set before graceTime, so graceTime is still at its old value during this first update.
		setValue(startValue);
		this.graceTime = startGraceTime;
	}
}
