/*
 * Represents one rotatable grid tile whose open sides (Entrances) turn with it in quarter steps.
 * Rotations, from 0 to 3, is the logical state; the transform shows it at -90 degrees per step,
 * and each rotation asks GameController_MM to queue a path update. GetEntrances turns the base
 * entrances clockwise by Rotations and caches the result keyed by the rotation count, so any
 * change to Entrances or Frozen has to reset cachedRotations to -1. A tap either rotates the tile
 * or plays a refusal shake, and then logs an event whose kind depends on the tile's flags and
 * child components. Initialize colours the tile by its distance to the level's start and end
 * points.
 */
using System.Collections.Generic;
using Prime31.GoKitLite;
using UnityEngine;

public class Tile : MonoBehaviour {
    /// <summary>
    /// The values run clockwise in order, matching rotateClockwise.
    /// </summary>
    public enum Direction {
        North = 0,
        East = 1,
        South = 2,
        West = 3
    };

    public Color BaseColor;
    public Color HighlightColor;
    /// <summary>
    /// highlight records whether the highlight colour is applied, so the same tween is not started
    /// twice. forceHighlight pins the highlight so DeHighlightTile does nothing, and nothing in
    /// this class clears it.
    /// </summary>
    private bool highlight = false;
    private bool forceHighlight = false;

    //base info that must be stored (like rotation and colour)
    public List<Direction> Entrances; //delibrately public, but it really should be private  
    public int Rotations; //delibrately public, but it really should be private 
    /// <summary>
    /// While Frozen, GetEntrances returns an empty list and taps are ignored.
    /// </summary>
    public bool Frozen; //delibrately public, but it really should be private 
    /// <summary>
    /// Set by SetAsHint; a tap then plays a fail sound and a shake instead of rotating.
    /// </summary>
    public bool CannotRotate = false;

    //Helpers
    private int cachedRotations = -1;
    List<Direction> cachedEntrances = null;
    /// <summary>
    /// Id of the last rotation tween, so the next rotation can stop it before starting its own.
    /// </summary>
    private int tweenID;
    private string id;
    /// <summary>
    /// The result of ShuffleSprite. LogTap uses it, along with hintSet, to choose which event to
    /// log.
    /// </summary>
    private bool latentInhibitionSet = false;
    private bool hintSet = false;

    // Use this for initialization
    void Start() {

    }

    public void ConvertWorldRotation() {
        var roundedRotation = Mathf.RoundToInt(transform.localRotation.eulerAngles.z / 90f);
        transform.localRotation = Quaternion.Euler(0, 0, roundedRotation * 90);
        // Reads the snapped transform angle back into Rotations. Visual angle is -90 * Rotations,
        // so a +90 degree turn (rounded 1) gives Rotations 3. The +4 keeps the result non-negative
        // and % 4 keeps it in 0 to 3 (an unturned tile gives 0, as does an angle near 360).
        Rotations = (-roundedRotation + 4) % 4;
        cachedRotations = -1;
    }

    /// <summary>
    /// Tiles past the end point (farther from the start than the start-to-end distance, and closer
    /// to the end than to the start) are blended from white toward the end colour. The blend weight
    /// is startEnd/(3*distToEnd+0.25). With startEnd 4, a distToEnd of 1 gives 4/3.25, clamped to
    /// 1, which is full end colour; a distToEnd of 3 gives 4/9.25, about 0.43. Tiles past the start
    /// point work the same way, and all others lerp in HSB space from start to goal by
    /// distToStart/startEnd.
    /// </summary>
    public void Initialize(string gridID) {
        latentInhibitionSet = GameController_MM.Instance.ShuffleSprite(this);

        id = gridID;
        var distToStart = Vector3.Distance(this.transform.position, GameController_MM.Instance.StartPoint.transform.position);
        var distToEnd = Vector3.Distance(this.transform.position, GameController_MM.Instance.EndPoint.transform.position);
        var startEndDistance = Vector3.Distance(GameController_MM.Instance.StartPoint.transform.position, GameController_MM.Instance.EndPoint.transform.position);

        var renderer = this.GetComponent<SpriteRenderer>();

        Color endColor = HSBColor.ToColor(GameController_MM.Instance.TileGrid.GoalHSBColor);
        Color startColor = HSBColor.ToColor(GameController_MM.Instance.TileGrid.StartHSBColor);

        if ((distToStart > distToEnd) && (distToStart > startEndDistance)) {
            renderer.color = Color.Lerp(Color.white, endColor, Mathf.Clamp01(startEndDistance / (distToEnd * 3f + 0.25f)));
        } else if ((distToEnd > distToStart) && (distToEnd > startEndDistance)) {
            renderer.color = Color.Lerp(Color.white, startColor, Mathf.Clamp01(startEndDistance / (distToStart * 3f + 0.25f)));
        } else {
            // This branch also takes ties. For example, a tile halfway between start and end gets
            // the HSB midpoint.
            renderer.color = HSBColor.ToColor(Vector3.Lerp(GameController_MM.Instance.TileGrid.StartHSBColor, GameController_MM.Instance.TileGrid.GoalHSBColor, Mathf.Clamp01(distToStart / startEndDistance)));
        }
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Grows the tile from zero width and height to its current scale over 0.5 s with an overshoot;
    /// OutroAnimation shrinks it back to zero.
    /// </summary>
    public void IntroAnimation(float delay) {
        GoKitLite.instance.scaleFrom(this.transform, 0.5f, new Vector3(0, 0, 1), delay, GoKitLiteEasing.Back.EaseOut);
    }

    public void OutroAnimation(float delay) {
        GoKitLite.instance.scaleTo(this.transform, 0.5f, new Vector3(0, 0, 1), delay, GoKitLiteEasing.Back.EaseIn);
    }

    /// <summary>
    /// Pins the highlight and blocks rotation. hintSet is then reported in the cannot-rotate log
    /// event.
    /// </summary>
    public void SetAsHint() {
        ForceHighlight(0);
        hintSet = true;
        CannotRotate = true;
    }

    /// <summary>
    /// Pins the highlight even if the tile is already highlighted, without starting a second tween.
    /// </summary>
    public void ForceHighlight(float delay = 0.0f) {
        forceHighlight = true;
        if (!highlight) {
            GoKitLite.instance.colorToSprite(this.transform, 0.5f, HighlightColor, delay);
            highlight = true;
        }
    }

    public void HighlightTile(float delay = 0.0f) {
        if (!highlight) {
            GoKitLite.instance.colorToSprite(this.transform, 0.5f, HighlightColor, delay);
            highlight = true;
        }
    }

    public void DeHighlightTile(float delay = 0.0f) {
        if (highlight && !forceHighlight) {
            GoKitLite.instance.colorToSprite(this.transform, 0.5f, BaseColor, delay);
            highlight = false;
        }
    }

    /// <summary>
    /// Unity calls this when the mouse is released over the same collider it was pressed on. Freeze
    /// disables the collider, and the Frozen check also guards the body. A missing sound manager
    /// only skips the sound. Both branches log the tap.
    /// </summary>
    void OnMouseUpAsButton() {
        if (!GameController_MM.Instance.Locked && !Frozen) {
            if (CannotRotate) {
                GameObject soundObject = GameObject.Find("SoundManager_MM");
                SoundManager_MM soundManager = soundObject != null ? soundObject.GetComponent<SoundManager_MM>() : null;
                if (soundManager != null) {
                    soundManager.PlaySound(SoundManager_MM.SoundType.RotateFail);
                }

                // Punches the angle to 25 degrees and lets it spring back, without changing
                // Rotations.
                GoKitLite.instance.localRotationTo(this.transform, 0.5f, new Vector3(0, 0, 25), 0, GoKitLiteEasing.Elastic.Punch, true);
            } else {
                GameObject soundObject = GameObject.Find("SoundManager_MM");
                SoundManager_MM soundManager = soundObject != null ? soundObject.GetComponent<SoundManager_MM>() : null;
                if (soundManager != null) {
                    soundManager.PlaySound(SoundManager_MM.SoundType.Rotate_01);
                }

                DoRotateAction();
            }

            LogTap();
        }
    }

    /// <summary>
    /// Sets an absolute rotation, stored as given rather than wrapped to 0–3. Any running rotation
    /// tween is stopped first so it cannot overwrite the new angle. The Instance check lets this
    /// run without a controller, unlike Rotate and RotateSnap.
    /// </summary>
    public void RotateTo(int rotation, bool animate = true) {
        this.Rotations = rotation;
        GoKitLite.instance.stopTween(this.tweenID);
        if (animate) {
            this.tweenID = GoKitLite.instance.localRotationTo(this.transform, 0.25f, new Vector3(0, 0, -90 * this.Rotations), 0, GoKitLiteEasing.Cubic.EaseOut).getId();
        } else {
            this.transform.localRotation = Quaternion.Euler(0, 0, -90 * this.Rotations);
        }

        if (GameController_MM.Instance) {
            GameController_MM.Instance.QueuePathUpdate();
        }
    }

    /// <summary>
    /// BroadcastMessage reaches this object and its children; DontRequireReceiver avoids an error
    /// when none of them handles it.
    /// </summary>
    public void DoRotateAction() {
        this.Rotate();
        this.BroadcastMessage("OnRotateAction", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Wraps the count, so for example 3 becomes 0. The previous tween is stopped so rapid taps do
    /// not leave two tweens fighting over the angle.
    /// </summary>
    public void Rotate() {
        this.Rotations++;
        this.Rotations %= 4;

        GoKitLite.instance.stopTween(this.tweenID);
        this.tweenID = GoKitLite.instance.localRotationTo(this.transform, 0.25f, new Vector3(0, 0, -90 * this.Rotations), 0, GoKitLiteEasing.Cubic.EaseOut).getId();

        GameController_MM.Instance.QueuePathUpdate();
    }

    /// <summary>
    /// Jumps the transform straight to the new angle with no tween. For example, Rotations 2 plus 3
    /// gives 5 % 4 = 1.
    /// </summary>
    public void RotateSnap(int rotations = 1) {
        this.Rotations += rotations;
        this.Rotations %= 4;
        this.transform.localRotation = Quaternion.Euler(0, 0, -90 * this.Rotations);

        GameController_MM.Instance.QueuePathUpdate();
    }

    // FLIPPING
    public void FlipHorizontal() {
        // The left and right entrances will need swapping.
        for (int i = 0; i < Entrances.Count; ++i) {
            Direction direction = Entrances[i];
            if (direction == Direction.East) {
                Entrances[i] = Direction.West;
            } else if (direction == Direction.West) {
                Entrances[i] = Direction.East;
            }
        }

        // Now we need to flip it horizontally
        this.transform.localScale = new Vector3(-1f * transform.localScale.x, transform.localScale.y, transform.localScale.z);
        // Entrances changed while Rotations did not, so the cached list would otherwise be
        // returned stale.
        cachedRotations = -1;
    }

    public void FlipVertical() {
        // The top and bottom entrances will need swapping.
        for (int i = 0; i < Entrances.Count; ++i) {
            Direction direction = Entrances[i];
            if (direction == Direction.North) {
                Entrances[i] = Direction.South;
            } else if (direction == Direction.South) {
                Entrances[i] = Direction.North;
            }
        }

        // Now we need to flip it vertically
        this.transform.localScale = new Vector3(transform.localScale.x, -1f * transform.localScale.y, transform.localScale.z);
        // Same reason as in FlipHorizontal: the cache would still match Rotations and return the
        // unflipped entrances.
        cachedRotations = -1;
    }

    /// <summary>
    /// A single mirror reverses the turning direction, so a quarter turn of 1 becomes 3 and 3
    /// becomes 1, while 0 and 2 look the same either way. Flipping both axes equals a half turn,
    /// which keeps the direction, so the rotation is returned unchanged. This method reads and
    /// writes no state.
    /// </summary>
    public int GetFlippedRotation(int originalRotation, bool flipHorizontal, bool flipVertical) {
        if (!flipHorizontal && !flipVertical) {
            return originalRotation;
        }

        if (flipHorizontal && flipVertical) {
            return originalRotation;
        }

        if (originalRotation == 1) {
            return 3;
        }

        if (originalRotation == 3) {
            return 1;
        }

        return originalRotation;
    }

    public void Freeze() {
        this.Frozen = true;
        this.GetComponent<BoxCollider2D>().enabled = false;
        // Entrances read before freezing must not be returned from the cache.
        cachedRotations = -1;
    }

    public void Unfreeze() {
        this.Frozen = false;
        this.GetComponent<BoxCollider2D>().enabled = true;
        cachedRotations = -1;
    }

    /// <summary>
    /// Returns the cached list object itself, so callers share it. While Frozen, a new empty list
    /// is built on each call and nothing is cached. For example, Entrances [North, East] with
    /// Rotations 1 gives [East, South].
    /// </summary>
    public List<Direction> GetEntrances() {
        if (this.Rotations == cachedRotations) {
            return cachedEntrances;
        }

        List<Direction> rotatedEntrances = new List<Direction>();

        if (Frozen) {
            return rotatedEntrances;
        }

        for (int i = 0; i < Entrances.Count; ++i) {
            Direction entrance = Entrances[i];
            entrance = rotateClockwise(entrance, this.Rotations);

            rotatedEntrances.Add(entrance);
        }

        cachedRotations = Rotations;
        cachedEntrances = rotatedEntrances;

        return rotatedEntrances;
    }

    /// <summary>
    /// The count is taken mod 4; a negative count runs no steps and returns the direction
    /// unchanged.
    /// </summary>
    private Direction rotateClockwise(Direction direction, int times) {
        times = times % 4;
        while (times-- > 0) {
            direction = rotateClockwise(direction);
        }

        return direction;
    }

    private Direction rotateClockwise(Direction direction) {
        switch (direction) {
            case Direction.North:
                return Direction.East;
            case Direction.East:
                return Direction.South;
            case Direction.South:
                return Direction.West;
            case Direction.West:
                return Direction.North;
        }

        // Reached only by a value outside the four named directions, such as a cast integer.
        Debug.LogError("Unknown direction passed into rotateCounterClockwise");
        return Direction.North;
    }

    /// <summary>
    /// Snaps the transform the same way as ConvertWorldRotation, but leaves Rotations and the cache
    /// untouched.
    /// </summary>
    public void AlignRotations() {
        var roundedRotation = Mathf.RoundToInt(transform.localRotation.eulerAngles.z / 90f);
        transform.localRotation = Quaternion.Euler(0, 0, roundedRotation * 90);
    }

    private void debugLogRotatedEntrancesAsString() {
        string output = string.Empty;
        List<Direction> rotatedEntrances = GetEntrances();
        for (int i = 0; i < rotatedEntrances.Count; ++i) {
            output += "," + rotatedEntrances[i];
        }

    }

    public string GetID() {
        return this.id;
    }

    /// <summary>
    /// Checks this object and its children in a fixed order, and the first match wins: linked, then
    /// memory, then hidden, otherwise Basic.
    /// </summary>
    public string GetTileType() {
        if (this.GetComponentInChildren<LinkedTile>()) {
            return "LinkedTile_Group_" + this.GetComponentInChildren<LinkedTile>().Group;
        }

        if (this.GetComponentInChildren<MemoryBlocker>()) {
            return "MemoryTile_Symbol_" + this.GetComponentInChildren<MemoryBlocker>().SymbolIndex.ToString();
        }

        if (this.GetComponentInChildren<HiddenBlocker>()) {
            return "HiddenTimedTile";
        }

        return "Basic";
    }

    /// <summary>
    /// The event kind is chosen in priority order: cannot-rotate, latent inhibition, linked, hidden
    /// timer, then basic. Because OnMouseUpAsButton calls this after DoRotateAction, the logged
    /// Rotations is the value after the turn. LevelInfo is found by name on every call.
    /// </summary>
    public void LogTap() {
        if (CannotRotate) {
            LevelInfo LevelInfoRef = GameObject.Find("LevelInfo").GetComponent<LevelInfo>();
            Logger.QuickQueueMessage(new LevelEvent_TileRotate_CannotRotate(Time.time, GameController_MM.Instance.LevelTime, LevelInfoRef.LevelName, LevelInfoRef.LevelID, 0, Time.time, id, Rotations, hintSet));
        } else if (!CannotRotate && latentInhibitionSet) {
            LevelInfo LevelInfoRef = GameObject.Find("LevelInfo").GetComponent<LevelInfo>();
            Logger.QuickQueueMessage(new LevelEvent_TileRotate_LatentInhibitionSetRotate(Time.time, GameController_MM.Instance.LevelTime, LevelInfoRef.LevelName, LevelInfoRef.LevelID, 0, Time.time, id, Rotations));
        } else if (this.GetComponentInChildren<LinkedTile>()) {
            LevelInfo LevelInfoRef = GameObject.Find("LevelInfo").GetComponent<LevelInfo>();
            LinkedTile LinkedTileRef = this.GetComponentInChildren<LinkedTile>();
            Logger.QuickQueueMessage(new LevelEvent_TileRotate_LinkedTile(Time.time, GameController_MM.Instance.LevelTime, LevelInfoRef.LevelName, LevelInfoRef.LevelID, 0, Time.time, id, Rotations, LinkedTileRef.GetLinkedTilesAsString()));
        } else if (this.GetComponentInChildren<HiddenBlocker>()) {
            LevelInfo LevelInfoRef = GameObject.Find("LevelInfo").GetComponent<LevelInfo>();
            Logger.QuickQueueMessage(new LevelEvent_TileRotate_HiddenTimerTile(Time.time, GameController_MM.Instance.LevelTime, LevelInfoRef.LevelName, LevelInfoRef.LevelID, 0, Time.time, id, Rotations));
        } else {
            LevelInfo LevelInfoRef = GameObject.Find("LevelInfo").GetComponent<LevelInfo>();
            Logger.QuickQueueMessage(new LevelEvent_TileRotate(Time.time, GameController_MM.Instance.LevelTime, LevelInfoRef.LevelName, LevelInfoRef.LevelID, 0, Time.time, id, Rotations));
        }
    }
}
