/// <summary>
/// Holds one level's progress and balloon counters; the + operator merges two records of the same
/// level by keeping the best score, stars and time and adding the counters.
/// </summary>
[System.Serializable]
public class LevelData
{
    public string name = string.Empty;
    public bool complete = false;
    /// <summary>
    /// A merged record stays locked only when both inputs are locked.
    /// </summary>
    public bool locked = true;
    public bool subObjectiveComplete = false;
	/// <summary>
	/// The large starting value lets any real time win the minimum taken in the + operator.
	/// </summary>
	public float bestTime = 999999f;
	public int score = 0;
	public int stars = 0;
	public int balloonsBurst = 0;
	public int balloonsFlicked = 0;
	public int waterGenerated = 0;
	public int plantoidsSaved = 0;
	public int stage1Balloons = 0;
	public int stage2Balloons = 0;
	public int stage3Balloons = 0;
	public int stage4Balloons = 0;
	public int stage5Balloons = 0;
	
	public LevelData(){}


	public static LevelData operator +(LevelData a, LevelData b)
	{
		// Records for different levels are not merged; the left operand itself is returned, not a
		// new object.
		if (a.name != b.name) {
			return a;	
		}
		
		// The name is kept, and a level is complete, or its subobjective, if either record says so.
		LevelData ans = new LevelData();
		ans.name = a.name;
		ans.complete = (a.complete || b.complete);
		ans.subObjectiveComplete = (a.subObjectiveComplete || b.subObjectiveComplete);
		ans.locked = (a.locked && b.locked);
		ans.score = (a.score > b.score) ? a.score : b.score;
		ans.stars = (a.stars > b.stars) ? a.stars : b.stars;
		// The lower time is kept: 42.5 and 38.0 give 38.0.
		ans.bestTime = (a.bestTime < b.bestTime) ? a.bestTime : b.bestTime;
		// Counters are added, so 3 bursts and 5 bursts give 8.
		ans.balloonsBurst = a.balloonsBurst + b.balloonsBurst;
		ans.balloonsFlicked = a.balloonsFlicked + b.balloonsFlicked;
		ans.waterGenerated = a.waterGenerated + b.waterGenerated;
		ans.plantoidsSaved = a.plantoidsSaved + b.plantoidsSaved;
		ans.stage1Balloons = a.stage1Balloons + b.stage1Balloons;
		ans.stage2Balloons = a.stage2Balloons + b.stage2Balloons;
		ans.stage3Balloons = a.stage3Balloons + b.stage3Balloons;
		ans.stage4Balloons = a.stage4Balloons + b.stage4Balloons;
		ans.stage5Balloons = a.stage5Balloons + b.stage5Balloons;
		
		return ans;
		
	}
	
	/// <summary>
	/// Lists the name, score, stars, best time and counters in order without labels; complete,
	/// locked and subObjectiveComplete are left out.
	/// </summary>
	public string toString(){
		return "LevelData( " + this.name + ", " + this.score + ", " + this.stars + ", " + this.bestTime + ", " + this.balloonsBurst + ", " + this.balloonsFlicked + ", " +
			this.waterGenerated + ", " + this.plantoidsSaved + ", " + this.stage1Balloons + ", " + this.stage2Balloons + ", " + this.stage3Balloons + ", " + this.stage4Balloons + ", " + this.stage5Balloons + ")";
	}
}
