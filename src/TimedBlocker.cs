/*
 * A blocker the player releases by tapping. The tap starts a countdown, and when it runs out the
 * tile is unfrozen. Only one countdown runs at a time: a tap sets the static BlockOtherTiles,
 * which stops other instances from starting and shows their blocked sprite until the countdown
 * ends and clears the flag. Update eases sprite scales 10% per frame toward their targets.
 */
using UnityEngine;

public class TimedBlocker : Blocker {

    public Transform BlockedSprite;
    public Transform TimerSprite;
    /// <summary>
    /// Measured in scaled game seconds, since Update subtracts Time.deltaTime.
    /// </summary>
    public float Countdown = 8f;

    private float timer;
    private bool timerActive;

    /// <summary>
    /// Static, so it is shared by every instance; each level's blockers clear it when they start.
    /// </summary>
    public static bool BlockOtherTiles = false;

    /// <summary>
    /// The blocked sprite starts hidden at zero scale, and Update grows it only while another
    /// tile's timer runs.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        BlockOtherTiles = false;
        this.BlockedSprite.localScale = Vector3.zero;
    }

    void Update()
    {
        if (this.blocked && this.timerActive)
        {
            this.timer -= Time.deltaTime;
            // Moves the timer sprite 10% of the way toward 0.5 each frame; for example, a scale of
            // 1 becomes 0.95, then 0.905.
            this.TimerSprite.localScale = (this.TimerSprite.localScale * 0.9f) + (Vector3.one * 0.5f) * 0.1f;
            if (timer <= 0)
            {
                GameObject soundObject = GameObject.Find("SoundManager_MM");
                SoundManager_MM soundManager = soundObject != null ? soundObject.GetComponent<SoundManager_MM>() : null;
                if (soundManager != null) {
                    soundManager.PlaySound(SoundManager_MM.SoundType.MultiTileRotate);
                }
                this.Unfreeze();

                // Releases the other timed tiles. timerActive stays true, and it only stops
                // counting because Unfreeze clears blocked.
                BlockOtherTiles = false;
            }
        }
        else if (BlockOtherTiles) {
            this.BlockedSprite.localScale = this.BlockedSprite.localScale * 0.9f + Vector3.one * 0.1f;
            this.TimerSprite.localScale = this.TimerSprite.localScale * 0.9f + Vector3.zero * 0.1f;
        }
        else {
            this.BlockedSprite.localScale = this.BlockedSprite.localScale * 0.9f + Vector3.zero * 0.1f;
            this.TimerSprite.localScale = this.TimerSprite.localScale * 0.9f + Vector3.one * 0.1f;
        }
    }

    protected override void OnMouseUpAsButton()
    {
        // A tap starts the countdown only while the tile is blocked, idle and not held back by
        // another tile's countdown.
        if (!GameController_MM.Instance.Locked && this.blocked && !this.timerActive && !BlockOtherTiles)
        {
            GameObject soundObject = GameObject.Find("SoundManager_MM");
            SoundManager_MM soundManager = soundObject != null ? soundObject.GetComponent<SoundManager_MM>() : null;
            if (soundManager != null) {
                soundManager.PlaySound(SoundManager_MM.SoundType.Match_ALT);
            }

            BlockOtherTiles = true;
            this.timerActive = true;
            this.timer = Countdown;
        }
    }
}
