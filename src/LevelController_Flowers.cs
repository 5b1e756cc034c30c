/*
 * A countdown level controller that wins the level once every listed flower is grown. It rechecks
 * all flowers whenever any one of them dances or runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelController_Flowers : LevelController_Countdown
{
    public List<Character_FlowerPlantoid> flowers = new List<Character_FlowerPlantoid>();

    protected override void Start()
    {
        base.Start();

        for (int i = 0; i < flowers.Count; ++i)
        {
            flowers[i].NotifyDance += HandleFlowerDance;
            // Run events use the same handler as dance events, so either one triggers the check.
            flowers[i].NotifyRun += HandleFlowerDance;
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    protected void HandleFlowerDance()
    {
        // Every flower is checked. An empty list counts as all grown, but with no flowers no event
        // ever triggers the check.
        bool all = true;
        for (int i = 0; i < flowers.Count; ++i)
        {
            if (!flowers[i].IsGrown())
            {
                all = false;
            }
        }

        if (all)
        {
            levelEndString = Localizer.GetText("You_win");
            GotoState("victory");
        }
    }
}
