/*
 * Plays a palm plantoid's root animation on three sprite layers: the controller's own sprite, plus
 * the mid and back planes found as child objects in Awake. Start subscribes to the roots'
 * growth-stage event. Each stage change then plays the matching stage clip on all three layers.
 */
using UnityEngine;

public class AnimController_PalmPlantoid : AnimController
{
    Character_PalmPlantoid roots;

    tk2dAnimatedSprite midPlane;
    tk2dAnimatedSprite backPlane;

    protected override void Awake()
    {
        base.Awake();

        // Both child objects must exist. A missing one leaves temp null and the GetComponent call
        // throws.
        Transform temp = transform.Find("RootsMidPlane");
        midPlane = temp.GetComponent<tk2dAnimatedSprite>();

        temp = transform.Find("RootsBackPlane");
        backPlane = temp.GetComponent<tk2dAnimatedSprite>();
    }

    protected override void Start()
    {
        base.Start();

        roots = GetComponent<Character_PalmPlantoid>();
        roots.NotifyGrowthStageUpdate += handleGrowthStageUpdate;

        Play("FrontSprite_Stage1", handleSpawnAnimComplete);
        midPlane.Play("MidSprite_Stage1");
        backPlane.Play("BackSprite_Stage1");
    }

    protected override void Update()
    {
        base.Update();
    }

    protected void handleGrowthStageUpdate(int newGrowthStage, int oldGrowthStage)
    {
        // Clip names come from roots.GrowthStage. For example, stage 3 plays FrontSprite_Stage3,
        // MidSprite_Stage3 and BackSprite_Stage3.
        Play("FrontSprite_Stage" + roots.GrowthStage, handleGrowAnimComplete);
        midPlane.Play("MidSprite_Stage" + roots.GrowthStage);
        backPlane.Play("BackSprite_Stage" + roots.GrowthStage);
    }

    protected void handleGrowAnimComplete(string animName)
    {
    }

    protected void handleSpawnAnimComplete(string animName)
    {
    }
}
