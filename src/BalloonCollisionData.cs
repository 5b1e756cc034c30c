/*
 * Sits on objects a balloon can hit: each hit raises NotifyBalloonImpact, then reports how much
 * resilience the balloon loses.
 */
using UnityEngine;

public class BalloonCollisionData : MonoBehaviour
{
    public delegate void BalloonImpactDelegate(Balloon balloon);
    public event BalloonImpactDelegate NotifyBalloonImpact;

    public int minLevelToPop;
    public bool popsBalloon = true;
    public float balloonResilienceDecay = 10.0f;

    public float handleCollisionWithBalloon(Balloon balloon)
    {
        if (NotifyBalloonImpact != null)
        {
            NotifyBalloonImpact(balloon);
        }

        // When popsBalloon is false, listeners are still notified but the hit costs no resilience.
        return popsBalloon ? balloonResilienceDecay : 0.0f;
    }
}
