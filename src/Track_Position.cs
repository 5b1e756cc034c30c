using UnityEngine;

[AddComponentMenu("2D Framework/Track/Tracks/Track_Position")]
public class Track_Position : Track
{
    #region MonoBehaviour_Overrides
	
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
    }
	
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }
	
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
	
    protected override void Start()
    {
        base.Start();
    }
	
    #endregion
}
