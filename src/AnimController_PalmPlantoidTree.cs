using UnityEngine;

// Heads up - if you are adding animations to this specific tree type,
// don't copy this process - create a new AnimController specific
// to that type of tree and instantiate it in ph_tree_base_02_front.prefab
// That prefab is the default animatedsprite needed for all Palm Trees
// in the game (since they use the same sprites). That prefab currently
// uses this ancestor, but that is because there are no other tree/
// plantoid tree actors at this time

public class AnimController_PalmPlantoidTree : AnimController
{
    Character_PalmPlantoidTree tree;

    protected override void Start()
    {
        base.Start();

        tree = GetComponent<Character_PalmPlantoidTree>();
        tree.NotifyGrowthStageUpdate += handleGrowthStageUpdate;

        Play("stage1", handleSpawnAnimComplete);
    }

    protected override void Update()
    {
        base.Update();
    }

    protected void handleGrowthStageUpdate(int newGrowthStage, int oldGrowthStage)
    {
        // Plays "stage" plus the current stage number, for example "stage2", then replays the same
        // clip when it completes.
        Play("stage" + tree.GrowthStage, handleGrowAnimComplete);
    }

    protected void handleGrowAnimComplete(string animName)
    {
        Play("stage" + tree.GrowthStage, null);
    }

    protected void handleSpawnAnimComplete(string animName)
    {
        Play("stage1", null);
    }
}
