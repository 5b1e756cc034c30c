/*
 * Ends the level based on what happens to the Fire Prince. A health change that arrives while it
 * is in its dying state wins the level. Once its explode state begins, the level is lost as soon
 * as its animated sprite stops playing.
 */
using UnityEngine;
using System.Collections;

public class LevelController_FirePrince : LevelController
{
    private Character_FirePrince firePrince;

    protected override void Start()
    {
        base.Start();
        firePrince = FindObjectOfType(typeof(Character_FirePrince)) as Character_FirePrince;
        firePrince.Attr_character.NotifyHealthUpdate += handleFirePrinceHealthChanged;
        firePrince.Register_OnStateBegan(handleFirePrinceStateBegan);
    }

    private void handleFirePrinceHealthChanged(Attribute_Basic sender, float health, float healthDelta)
    {
        // Victory is checked only when health changes, so the prince must already be dying when an
        // update arrives.
        if (firePrince.IsInState("dying"))
        {
            levelEndString = Localizer.GetText("You_win");
            GotoState("victory");
        }
    }

    private void handleFirePrinceStateBegan(StateMachine.State beginState, StateMachine.State endState)
    {
        if (beginState.Name == "explode")
        {
            StartCoroutine(checkExplodeFinished());
        }
    }

    private IEnumerator checkExplodeFinished()
    {
        // Polls once per frame so that defeat waits for the explosion animation to finish.
        while (firePrince.GetComponent<tk2dAnimatedSprite>().Playing)
        {
            yield return null;
        }
        levelEndString = Localizer.GetText("You_lose");
        GotoState("defeat");
    }
}
