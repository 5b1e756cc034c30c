/*
 * Shows a target's health as text on a tk2dTextMesh, redrawn each time the target's
 * Attribute_Basic reports a health change. Start picks the target, defaulting to this object,
 * subscribes to the event and draws the first value; OnDestroy unsubscribes.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
[AddComponentMenu("2D Framework/UI/Health")]
public class UI_Health : MonoBehaviour
{
    public GameObject target = null;
    public string label_text = "none: ";
	
    private Attribute_Basic attr_basic;
    private tk2dTextMesh label_health;
	
    #region MonoBehaviour Derrived
	
    protected virtual void Awake()
    {
    }
    /// <summary>
    /// Unsubscribes so the destroyed label no longer receives health updates.
    /// </summary>
    protected virtual void OnDestroy()
    {
        attr_basic.NotifyHealthUpdate -= On_HealthUpdate;
    }
    protected virtual void Start()
    {
        if (target == null)
        {
            target = gameObject;
        }

        attr_basic = target.GetComponent<Attribute_Basic>();
        if (attr_basic == null)
        {
            Debug.LogError("UI_Health: Unable to find health target: " + name);
        }

        attr_basic.NotifyHealthUpdate += On_HealthUpdate;

        label_health = GetComponent<tk2dTextMesh>();
        if (label_health == null)
        {
            Debug.LogError("UI_Health: Could not find attached text mesh: " + name);
        }

        UpdateHealthText(attr_basic.Health);
    }
    protected virtual void Update()
    {
    }
	
    #endregion
	
	
    /// <summary>
    /// A sender other than the tracked attribute only draws a warning; its health value is still
    /// shown.
    /// </summary>
    public void On_HealthUpdate(Attribute_Basic sender, float health, float healthDelta)
    {
        if (sender!= attr_basic)
        {
            Debug.LogWarning("UI_Health:On_HealthUpdate: Received message from untrack object.  Tracked:" + attr_basic.name + " Sender: " + sender.name);
        }
        UpdateHealthText(health);
    }
    /// <summary>
    /// Joins the prefix and the number, so "HP: " and 7.5 give "HP: 7.5"; Commit then rebuilds the
    /// mesh so the change shows.
    /// </summary>
    public void UpdateHealthText(float health)
    {
        label_health.text = label_text + health;
        label_health.Commit();
    }
}
