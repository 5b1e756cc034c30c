/*
 * At Start, instantiates each template in terrainPieces as a child of this object. The pieces form
 * a chain that steps 7.49 units along −x, each offset vertically by an amount chosen from the
 * previous template's name prefix. Update does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Brigade/Components/TerrainConstructor")]
public class TerrainConstructor : MonoBehaviour
{
    public List<Transform> terrainPieces;

    // Returns the height (y) of where the next piece will attach
    private float getNextHeight(Transform piece)
    {
        // A null piece and any unmatched name both give 0; prefixes are checked in order and are
        // case-sensitive.
        if (piece == null)
        {
            return 0;
        }
        if (piece.name.StartsWith("Terrain_A"))
        {
            return -3.8f;
        }
        if (piece.name.StartsWith("Terrain_B"))
        {
            return 3.8f;
        }
        if (piece.name.StartsWith("Terrain_C"))
        {
            return -2f;
        }
        if (piece.name.StartsWith("Terrain_D"))
        {
            return 2f;
        }
        if (piece.name.StartsWith("Terrain_Flat"))
        {
            return 0;
        }
        else
        {
            return 0;
        }
    }

    // Use this for initialization
    protected virtual void Start()
    {
        Vector3 nextPosition = new Vector3(0, 0, 0);
        foreach (Transform pieceTemplate in terrainPieces)
        {
            Transform piece = Instantiate(pieceTemplate, transform.position, transform.rotation);
            // Parenting first and then setting localPosition makes the chain follow this object's
            // transform instead of the spawn position.
            piece.transform.parent = transform;
            piece.localPosition = nextPosition;
            Debug.Log("next height: " + getNextHeight(pieceTemplate));
            // Heights add up: "Terrain_A" then "Terrain_B" places pieces at (0,0,0),
            // (−7.49,−3.8,0) and the next at (−14.98,0,0).
            nextPosition = nextPosition + new Vector3(-7.49f, getNextHeight(pieceTemplate), 0); 
        }
    }
	
    // Update is called once per frame
    protected virtual void Update()
    {
    }
}
