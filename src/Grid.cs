/*
 * Holds a level's tiles keyed by integer cell coordinates and answers connection queries over
 * them. BeginLevel snaps and mirrors the child tiles, builds the "x_y" lookup that the other
 * methods read, picks the level colours and staggers the intro. PathBetween then searches
 * breadth-first through tiles whose entrances face each other. GetGridAsStringForHintSystem
 * records a route into Solution; Hint parses that string to turn part of the route into place, and
 * HintMemory frees pairs of frozen memory blockers. The lookup is only built in BeginLevel, so
 * every query needs BeginLevel to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Grid : MonoBehaviour 
{
	/// <summary>
	/// The flip flags mirror positions and tile orientation in AlignChildren and AlignTransform,
	/// and mirror the coordinates read back in Hint.
	/// </summary>
	public bool				VerticalFlip;
	public bool				HorizontalFlip;

	/// <summary>
	/// World size of one cell; a position divided by it gives cell coordinates.
	/// </summary>
	public Vector2			TileSpacing;
	
    /// <summary>
    /// Route string made of "|x_y:rotations" entries, written by GetGridAsStringForHintSystem and
    /// read by Hint.
    /// </summary>
    public string Solution;
    public Vector3 GoalHSBColor;
    public Vector3 StartHSBColor;
    
	/// <summary>
	/// Maps the cell key "x_y" to its tile; it is null until updateGrid runs.
	/// </summary>
	private Dictionary<string, Tile> TileGrid;

    private void generateRandomColor()
    {
        // Picks one of four goal hues and sets the start hue 60 above it, copying saturation and
        // brightness. A goal of 27 gives a start of 87.
        switch(UnityEngine.Random.Range(0,4))
        {
            case 0:
                GoalHSBColor = new Vector3 (318, 0.8f, 1f);
            break;
            case 1:
                GoalHSBColor = new Vector3 (27f, 0.8f, 1f);
            break;
            case 2:
                GoalHSBColor = new Vector3 (100f, 0.8f, 1f);
            break;
            case 3:
                GoalHSBColor = new Vector3 (60f, 0.8f, 1f);
            break;
        }
        
        StartHSBColor = new Vector3 (GoalHSBColor.x + 60, GoalHSBColor.y, GoalHSBColor.z);

		
    }
	
	void Update () 
	{
		
	}

	public void BeginLevel(Vector2 center = new Vector2())
	{
		// Alignment comes before updateGrid so the keys are built from snapped, mirrored
		// positions.
		AlignChildren();
		updateGrid();

        generateRandomColor();
		
		foreach (string key in TileGrid.Keys)
		{
			Vector2 tileCoord = keyToCoordinate(key);
			Tile tile = TileGrid[key];

			// The delay is 0.15 s plus 0.08 s for each unit of Manhattan distance from center,
			// measured in spacings. With unit spacing, a tile 3 across and 2 up waits 0.15 + 5 ×
			// 0.08 = 0.55 s, and from 24 steps away the 2 s cap applies.
			float delay = 0.15f + (Mathf.Abs((tileCoord.x - center.x) / TileSpacing.x) +
									Mathf.Abs((tileCoord.y - center.y) / TileSpacing.y)) * 0.08f;

			delay = Mathf.Min(delay, 2.0f);

			tile.IntroAnimation(delay);
			// Each tile is handed its own key.
			tile.Initialize(key);
		}
	}
	
	public void EndLevel(Vector2 center = new Vector2())
	{
		foreach (string key in TileGrid.Keys)
		{
			Vector2 tileCoord = keyToCoordinate(key);
			Tile tile = TileGrid[key];
			
			// The outro wave starts at 0.05 s and adds 0.05 s per step, so a tile 5 steps away
			// starts at 0.3 s; it is also capped at 2 s.
			float delay = 0.05f + (Mathf.Abs((tileCoord.x - center.x) / TileSpacing.x) +
									Mathf.Abs((tileCoord.y - center.y) / TileSpacing.y)) * 0.05f;
			
			delay = Mathf.Min(delay, 2.0f);
			
			tile.OutroAnimation(delay);
		}
	}
	
	public void AlignChildren()
	{
		foreach (Transform t in transform)
		{
			Vector3 localPos = t.localPosition;

			Tile tile = t.GetComponent<Tile>();
			// ConvertWorldRotation runs before the flips and the re-rotation below.
			tile.ConvertWorldRotation();
			
			// Rounds to the nearest multiple of the spacing. With spacing 1.2, x = 2.5 gives
			// Round(2.08) = 2, so 2.4, and a horizontal flip then makes it -2.4.
			localPos.x = Mathf.Round(localPos.x / TileSpacing.x) * TileSpacing.x;
			localPos.y = Mathf.Round(localPos.y / TileSpacing.y) * TileSpacing.y;

			if (HorizontalFlip)
			{
				localPos.x *= -1;
				tile.FlipHorizontal();
			}

			if (VerticalFlip)
			{
				localPos.y *= -1;
				tile.FlipVertical();
			}

			// Maps the tile's rotation count through both flips and applies it with false, where
			// Hint makes the same call with true.
			tile.RotateTo(tile.GetFlippedRotation(tile.Rotations, HorizontalFlip, VerticalFlip), false);

			tile.transform.localPosition = localPos;
        }
    }
	
	public void AlignTransform(Transform newTransform)
	{
		// Takes the marker's world position minus the grid's local position, snaps and mirrors it,
		// and stores the result as the marker's local position.
		Vector3 testPos = newTransform.position - transform.localPosition;
		testPos.x = Mathf.Round(testPos.x / TileSpacing.x) * TileSpacing.x;
		testPos.y = Mathf.Round(testPos.y / TileSpacing.y) * TileSpacing.y;

		if (HorizontalFlip)
		{
			testPos.x *= -1;
		}
		
		if (VerticalFlip)
		{
			testPos.y *= -1;
		}

		newTransform.localPosition = testPos;
	}
	
	private void updateGrid()
	{
		// Rebuilt from scratch on each call; every child must carry a Tile.
		this.TileGrid = new Dictionary<string, Tile>();
		
		foreach (Transform t in transform)
		{
			Vector2 coord = new Vector2();
			coord.x = t.localPosition.x / TileSpacing.x;
			coord.y = t.localPosition.y / TileSpacing.y;

			string key = coordinateToKey(coord);

			// A duplicate is only logged, and the later child overwrites the earlier one in the
			// dictionary.
			if (TileGrid.ContainsKey(key))
			{
				Debug.LogError("Attempting to assign two tiles to the same location! " + key, t);
			}

			Tile tile = t.GetComponent<Tile>();
			 
			TileGrid[coordinateToKey(coord)] = tile;
		}
	}
	
	public void DehighlightAll()
	{
		foreach(string key in TileGrid.Keys)
		{
			Vector2 coord = keyToCoordinate(key);
			Tile t = getTile(coord);
			t.DeHighlightTile(0);
		}
	}
	
	/// <summary>
	/// Tiles whose coordinate is in the list light up in list order, 0.1 s apart, and all others
	/// are dimmed at once. A list from PathBetween starts at the end marker, so the wave runs from
	/// end to start.
	/// </summary>
	public void HighlightTiles(List<Vector2> tiles)
	{
		foreach(string key in TileGrid.Keys)
		{
			Vector2 coord = keyToCoordinate(key);
			Tile t = getTile(coord);

			int index = tiles.IndexOf(coord);

			if (index == -1)
			{
				t.DeHighlightTile(0);
			}
			else
			{
				t.HighlightTile(index * 0.1f);
			}
		}
	}

	/// <summary>
	/// On success PointsOnPath lists the route; on failure it lists the tiles explored by both
	/// floods.
	/// </summary>
	public class PathResults
	{
		public List<Vector2> PointsOnPath;
		public bool PathFound;

		public PathResults()
		{
			PointsOnPath = new List<Vector2>();
			PathFound = false;
		}

		public void AddPoints(List<Vector2> points)
		{
			PointsOnPath.AddRange(points);
		}
	}

	/// <summary>
	/// Linked list whose first node is the newest step. Each branch gets a copy, so every queued
	/// path keeps its own history.
	/// </summary>
	private class Path
	{
		private LinkedList<Vector2> PathList;
		
		public Path()
		{
			PathList = new LinkedList<Vector2>();
		}
		
		public Path(Vector2 head)
		{
			PathList = new LinkedList<Vector2>();
			PathList.AddFirst(head);
		}
		
		public Path(Path path)
		{
			PathList = new LinkedList<Vector2>(path.PathList);
		}
		
		public void Add(Vector2 head)
		{
			// AddFirst makes the new tile the head, so ToList yields it first and the starting
			// tile last.
			PathList.AddFirst(head);
		}
		
		public List<Vector2> ToList()
		{
			List<Vector2> newList = new List<Vector2>();
			
			foreach (var item in PathList)
			{
				newList.Add(item);
			}
			
			return newList;
		}
		
		public Vector2 Head { get { return PathList.First.Value; } }
	}

	public PathResults PathBetween(Vector2 start, Vector2 end)
	{
		PathResults results = new PathResults();
		
		// Used as a first-in first-out queue, so paths are expanded in order of length and the
		// first to reach end has the fewest steps.
		List<Path> paths = new List<Path>();
		paths.Add(new Path(start));

		List<Vector2> exploredTiles = new List<Vector2>();
		
		while (paths.Count > 0)
		{
			Path currentPath = paths[0];
			Vector2 currentTile = currentPath.Head;
			paths.RemoveAt(0);
			
			// A tile is marked when it is taken from the queue, not when it is queued, so it can
			// be queued more than once before it is expanded.
			exploredTiles.Add(currentTile);
			
			if (currentTile == end)
			{
				results.PointsOnPath = currentPath.ToList();
				results.PathFound = true;
				return results;
			}

			List<Vector2> neighbors = getNeighboringConnectedTiles(currentTile);

			foreach (Vector2 neighbor in neighbors)
			{
				// Can't go backward on a path.
				if (exploredTiles.IndexOf(neighbor) == -1)
				{
					Path newPath = new Path(currentPath);
					newPath.Add(neighbor);
					paths.Add(newPath);
				}
			}
		}

		// When there is no route, this keeps every tile reached from start, then floods from end
		// the same way with no goal check and adds those tiles too. End is added before that loop
		// and again when dequeued, so it appears twice.
		results.AddPoints(exploredTiles);		

		paths.Clear();
		exploredTiles.Clear();
		
		paths.Add(new Path(end));
		exploredTiles.Add(end);
		
		while (paths.Count > 0)
		{
			Path currentPath = paths[0];
			Vector2 currentTile = currentPath.Head;
			paths.RemoveAt(0);
			
			exploredTiles.Add(currentTile);
			
			List<Vector2> neighbors = getNeighboringConnectedTiles(currentTile);
			
			foreach (Vector2 neighbor in neighbors)
			{
				// Can't go backward on a path.
				if (exploredTiles.IndexOf(neighbor) == -1)
				{
					Path newPath = new Path(currentPath);
					newPath.Add(neighbor);
					paths.Add(newPath);
				}
			}
		}
		
		results.AddPoints(exploredTiles);		
		
		return results;
	}

	
	private List<Vector2> getNeighboringConnectedTiles(Vector2 position)
	{
		// A neighbour counts only when both sides open toward each other, for example this tile
		// has North and the tile at y + 1 has South. The position itself must be in the lookup,
		// because getTile indexes the dictionary directly and throws KeyNotFoundException for a
		// missing key.
		List<Vector2> result = new List<Vector2>();

		Vector2 northPosition = new Vector2(position.x, position.y + 1);
		Vector2 southPosition = new Vector2(position.x, position.y - 1);
		Vector2 eastPosition = new Vector2(position.x + 1, position.y);
		Vector2 westPosition = new Vector2(position.x - 1, position.y);

		string nKey = coordinateToKey(northPosition);
		string sKey = coordinateToKey(southPosition);
		string eKey = coordinateToKey(eastPosition);
		string wKey = coordinateToKey(westPosition);
		
		List<Tile.Direction> directions = getTile(position).GetEntrances();

		if (directions.Contains(Tile.Direction.North) &&
		    TileGrid.ContainsKey(nKey) &&
		    TileGrid[nKey].GetEntrances().Contains(Tile.Direction.South))
		{
			result.Add(northPosition);
		}
		
		if (directions.Contains(Tile.Direction.South) &&
		    TileGrid.ContainsKey(sKey) &&
		    TileGrid[sKey].GetEntrances().Contains(Tile.Direction.North))
		{
			result.Add(southPosition);
		}
		
		if (directions.Contains(Tile.Direction.East) &&
		    TileGrid.ContainsKey(eKey) &&
		    TileGrid[eKey].GetEntrances().Contains(Tile.Direction.West))
		{
			result.Add(eastPosition);
		}
		
		if (directions.Contains(Tile.Direction.West) &&
		    TileGrid.ContainsKey(wKey) &&
		    TileGrid[wKey].GetEntrances().Contains(Tile.Direction.East))
		{
			result.Add(westPosition);
		}

		return result;
	}
	
	
	private Tile getTile(int x , int y)
	{
		return TileGrid[coordinateToKey(x, y)];
	}

	private Tile getTile(Vector2 coord)
	{
		return TileGrid[coordinateToKey(coord)];
	}
	
	private string coordinateToKey(int x, int y)
	{
		return x + "_" + y;
	}
	
	private string coordinateToKey(Vector2 coord)
	{
		// Coordinates are rounded, so a value just under a whole number, such as 1.9999, still
		// goes to its own cell.
		return coordinateToKey(Mathf.RoundToInt(coord.x), Mathf.RoundToInt(coord.y));
	}

	private Vector2 keyToCoordinate(string key)
	{
		// Reverses coordinateToKey: "-2_3" splits into "-2" and "3", which gives (-2, 3).
		string[] split = key.Split('_');
		
		return new Vector2(int.Parse(split[0]), int.Parse(split[1]));
	}

	public Vector2 transformToCoord(Transform transform)
	{
		// World position divided by spacing; it is neither rounded nor mirrored.
		return new Vector2(transform.position.x / TileSpacing.x,
						   transform.position.y / TileSpacing.y);
	}
    
    public  string GetGridAsString( )
    {
        // Builds entries of "key,rotations,type" joined by '|', in dictionary enumeration order.
        string gridString = string.Empty;
        foreach (string key in TileGrid.Keys)
        {
            Tile tile = TileGrid[key];
            if (gridString.Length > 0)
            {
                gridString += "|";
            }
            gridString += key + "," + tile.Rotations + "," + tile.GetTileType();
        }
        
        return gridString;
    }
    
    public void GetGridAsStringForHintSystem(List<Vector2> pointsOnPath)
    {
        // Each entry starts with '|', as in "|0_1:2|1_1:0", so the string begins with an empty
        // field; Hint starts at index 1 for that reason.
        string solution = string.Empty;
        foreach (Vector2 vector in pointsOnPath)
        {
            Tile tile = getTile(vector);
            string key = coordinateToKey(vector);
            
            solution += "|" + key + ":" + tile.Rotations;
        }
    
        Solution = solution;
    }
    
    /// <summary>
    /// Pairs one cell of the stored solution with its rotation count.
    /// </summary>
    private class SolutionPath
    {
        public Vector2 Coord;
        
        public int Rotation;
        
        public SolutionPath(float x, float y, int rotation)
        {
            Coord = new Vector2(x,y);
            
            Rotation = rotation;
        }
        
        public SolutionPath(Vector2 coord, int rotation)
        {
            Coord = coord;
            
            Rotation = rotation;
        }
    }
    
    public string Hint()
    {
        List<SolutionPath> PathArray = new List<SolutionPath>();
        
        string[] SolutionSplit = Solution.Split('|');
        
        for (int i = 1; i < SolutionSplit.Length; i++)
        {
            string[] keyAndRotation = SolutionSplit[i].Split(':');
            
            Vector2 Coord;
            Coord = keyToCoordinate(keyAndRotation[0]);

            // Mirrors the stored coordinate by the current flip flags before the tile is looked
            // up.
            if (HorizontalFlip)
            {
                Coord.x *= -1;
            }

            if (VerticalFlip)
            {
                Coord.y *= -1;
            }
            
            PathArray.Add( new SolutionPath(Coord, int.Parse(keyAndRotation[1])));
        }
        
        
        // Drops the last and first entries; in PathBetween order these are the start and end
        // cells.
        if (PathArray.Count > 1)
        {
            PathArray.RemoveAt(PathArray.Count-1);
        }
            
        if (PathArray.Count > 0)
        {
            PathArray.RemoveAt(0);
        }
        
        Utility.RandomizeArray(PathArray);
        
        string Hint = string.Empty;
        
        float fractionOfTilesToHint = 0.35f;
        
        // Hints the ceiling of 35% of the shuffled inner cells, so 8 cells give ceil(2.8) = 3.
        // Tiles with a LinkedTile child are skipped but still use up a slot.
        for (int i = 0; i < Mathf.CeilToInt(PathArray.Count*fractionOfTilesToHint) ; i++)
        {
            Tile t = getTile(PathArray[i].Coord);
          
            if (t.GetComponentInChildren<LinkedTile>() == null)
            {
            // The stored rotation is mapped through the flips and applied with true, then the tile
            // is marked as a hint.
            t.RotateTo(t.GetFlippedRotation(PathArray[i].Rotation, HorizontalFlip, VerticalFlip), true);
            
            t.SetAsHint(); 
            
            if (Hint.Length > 0)
            {
                Hint += "|";
                
            }
            
            // Rotations is read after RotateTo, so the returned string holds each tile's count
            // after the hint.
            Hint += coordinateToKey(PathArray[i].Coord) + "," + t.Rotations;
            }
        }
        
        return Hint;
    }
    
    public string HintMemory()
    {
        float percentageToHint = 0.5f;
        
        List<MemoryBlocker> allBlockers =  new List<MemoryBlocker> ( FindObjectsOfType<MemoryBlocker>());
        List<MemoryBlocker> frozenBlockers = new List<MemoryBlocker>();
        List<MemoryBlocker> unfrozenBlockers = new List<MemoryBlocker>();
        Dictionary<int, List<MemoryBlocker>> BlockersBySymbol = new Dictionary<int, List<MemoryBlocker>>();
        
        // Only frozen blockers are grouped by SymbolIndex; unfrozen ones are ignored.
        foreach (MemoryBlocker blocker in allBlockers)
        {
            if (blocker.IsFrozen())
            {
                if (BlockersBySymbol.ContainsKey(blocker.SymbolIndex))
                {
                    BlockersBySymbol[blocker.SymbolIndex].Add(blocker);
                }
                else
                {
                    BlockersBySymbol[blocker.SymbolIndex] = new List<MemoryBlocker>();
                    BlockersBySymbol[blocker.SymbolIndex].Add(blocker);
                }
                frozenBlockers.Add(blocker);
            }
        }
    
        // Frees pairs until at least half the frozen blockers are free. With 6 frozen the loop
        // stops at 4 freed (0 < 3, 2 < 3, then 4 ≥ 3), and with 4 frozen it stops at 2.
        for (int i = 0; unfrozenBlockers.Count < frozenBlockers.Count * percentageToHint && i < frozenBlockers.Count; i++)
        {
            MemoryBlocker m1 = frozenBlockers[i];
            if (m1.IsFrozen())
            {
                MemoryBlocker m2;
                // The partner is the first other entry with the same symbol; both are removed from
                // the symbol list so neither is paired through it again.
                List<MemoryBlocker> matchingList = BlockersBySymbol[m1.SymbolIndex];
                matchingList.Remove(m1);
                m2 = matchingList[0];
                matchingList.Remove(m2);
                m1.Unfreeze();
                m2.Unfreeze();
                unfrozenBlockers.Add(m1);
                unfrozenBlockers.Add(m2);
    
            }
        }
        
        string Hint = string.Empty;
        // Returns the parent IDs of all freed blockers, joined by '|'.
        foreach (MemoryBlocker unfrozen in unfrozenBlockers)
        {
            if (Hint.Length > 0)
                Hint += "|";
            Hint += unfrozen.GetParent().GetID();
        }
        return Hint;
    }
    
}
