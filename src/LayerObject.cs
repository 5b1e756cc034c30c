using UnityEngine;

/// <summary>
/// An object that lives on a BBLayer: a state machine object that its layer keeps at z 0 inside
/// the layer so the layers sort by depth.
/// </summary>
public class LayerObject : StateMachineObject
{
}
