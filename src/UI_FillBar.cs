/*
 * A progress bar with no behaviour beyond UI_ProgressBar's.
 */
using UnityEngine;

[AddComponentMenu("2D Framework/UI/FillBar")]
public class UI_FillBar : UI_ProgressBar
{
	#region MonoBehaviour_Overrides
	
	#endregion	
}
