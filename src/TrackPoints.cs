using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

[AddComponentMenu("2D Framework/Track/Framework/TrackPoints")]
public class TrackPoints : MonoBehaviour
{
    public List<TrackPoint> controlPoints = new List<TrackPoint>();
	
    public bool bVisualizePaths = false;
	
    private float[] timesTable;
    private float[] lengthsTable;
    public float trackSpeed = 1.0f;
	
    /// <summary>
    /// Maps a local parameter u in the segment chosen by t to an overall time, interpolating
    /// between the cumulative times in timesTable.
    /// </summary>
    public double getSplineTime(double t, double u)
    {
        // For some reason, Unity sometimes passes us a negative t.
        if (t < 0)
            t = 0;
		
        // Four control points give 6 points and 3 sections.
        int numOfPoints = controlPoints.Count + 2; // + 2 to include the extrapolated entry and exit points that we use to draw the spline
        int numSections = numOfPoints - 3;
        int currPt = (int)Math.Floor(t * numSections);
        int pt1 = numSections - 1;
        // Clamps so that t = 1 stays in the last section instead of indexing one past the end.
        if (pt1 > currPt) pt1 = currPt;
		
        float answer = 0;
        if (pt1 == 0)
        {
            // This means it's trying to access the first section, in which case we don't have any time data for the section before it, so instead, 
            // we assume speed is constant, so percent of time passed is the same as percent of track length passed.
            answer += (float)u * timesTable[pt1];
        }
        else
        {
            answer = timesTable[pt1 - 1] + (timesTable[pt1] - timesTable[pt1 - 1]) * (float)u;
        }
        return answer;
    }
	
    public Vector3[] getSegmentControlPoints(double t)
    {
        // For some reason, Unity sometimes passes us a negative t.
        if (t < 0)
            t = 0;
		
        Vector3[] answer = new Vector3[4];
        Vector3[] points = new Vector3[controlPoints.Count + 2]; // + 2 to include the extrapolated entry and exit points that we use to draw the spline
		
        for (int i = 1; i < controlPoints.Count + 1; ++i)
        {
            points[i] = controlPoints[i - 1].transform.position;
        }
		
        // The entry point duplicates the first point. The exit point is extrapolated: last + (last
        // - previous).
        points[0] = points[1];
        points[points.Length - 1] = points[points.Length - 2] + points[points.Length - 2] - points[points.Length - 3];
		
        int numOfPoints = points.Length;
		
        int numSections = numOfPoints - 3;
        int currPt = (int)Math.Floor(t * numSections);
        int pt1 = numSections - 1;
        if (pt1 > currPt) pt1 = currPt;
		
        for (uint i = 0; i < 4; ++i)
        {
            // Returns the four consecutive points around the chosen section, as a Catmull-Rom
            // segment needs.
            answer[i] = points[pt1 + i];
        }
        return answer;
    }
	
    double cbrt(double x)
    {
        // A signed cube root; Math.Pow returns NaN for a negative base with a fractional exponent.
        return x > 0 ? Math.Pow(x, 1 / 3.0) : x < 0 ? -Math.Pow(-x, 1 / 3.0) : 0;
    }
	
    /// <summary>
    /// Cardano's method on the normalized cubic x^3 + Ax^2 + Bx + C, after substituting x = y -
    /// A/3. The sign of the discriminant u selects one, two or three real roots.
    /// </summary>
    public List<double> solveCubicRoots(double C1, double C2, double C3, double C4)
    {
        List<double> roots = new List<double>();
        double A = C2 / C1;
        double B = C3 / C1;
        double C = C4 / C1;
        double oneThird = 1 / 3.0;
        double aa = A * A;
        double a = oneThird * (-oneThird * aa + B);
        double b = 0.5 * (2 / 27.0 * A * aa - oneThird * A * B + C);
        double a3 = a * a * a;
        double u = b * b + a3;
        double epsilon = double.Epsilon;
		
        // double.Epsilon is the smallest positive double, so this branch is taken almost only on
        // an exact zero.
        if (Math.Abs(u) < epsilon)
        {
            if (Math.Abs(b) < epsilon)
            {
                roots.Add(0);
            }
            else
            {
                double uu = cbrt(-b);
                roots.Add(2 * uu);
                roots.Add(-uu);
            }
        }
        else if (u < 0)
        {
            // The trigonometric form for three real roots; it requires a < 0, which u < 0 implies.
            double domTerm = oneThird * Math.Acos(-b / Math.Sqrt(-a3));
            double constTerm = 2 * Math.Sqrt(-a);
            roots.Add(constTerm * Math.Cos(domTerm));
            roots.Add(-constTerm * Math.Cos(domTerm + Math.PI * oneThird));
            roots.Add(-constTerm * Math.Cos(domTerm - Math.PI * oneThird));
        }
        else
        {
            double l = Math.Sqrt(u);
            roots.Add(cbrt(l - b) - cbrt(l + b));
        }
		
        double toBeSubstracted = oneThird * A;
        for (int i = 0; i < roots.Count; ++i)
        {
            roots[i] -= toBeSubstracted;
        }
        return roots;
    }
	
    public List<double> solveQuadraticRoots(double A, double B, double C)
    {
        // If the discriminant is negative, both roots are NaN.
        double root1 = (-B + Math.Sqrt(B * B - 4.0 * A * C)) / (2.0 * A);
        double root2 = (-B - Math.Sqrt(B * B - 4.0 * A * C)) / (2.0 * A);
        return new List<double>() { root1, root2 };
    }
	
    public List<double> solveLinearRoot(double A, double B)
    {
        return new List<double>() { -B / A };
    }
	
    public List<double> getAxisIntersections(double t, int intersectAxis, float offset)
    {
        // We know the current overall alpha and that we're on a line.  Now we need to know the alpha at which the
        // TrackObject will hit (+ or -) X.
		
        intersectAxis = intersectAxis > 1 ? 1 : intersectAxis;
        intersectAxis = intersectAxis < 0 ? 0 : intersectAxis;
        int o = 1 - intersectAxis;
		
        // Get Segment
        Vector3[] controlP = getSegmentControlPoints(t);
		
        List<double> roots = new List<double>();
		
        // For each point in each segment
        for (int cP = 0; cP < 4; ++cP)
        {
            // Get Axis
            controlP[cP][o] += offset;
        }

        // The Catmull-Rom polynomial coefficients in u, matching GetPoint with the factor 0.5
        // applied.
        double A = 0.5 * (-controlP[0][o] + 3.0 * controlP[1][o] - 3.0 * controlP[2][o] + controlP[3][o]);
        double B = 0.5 * (2.0 * controlP[0][o] - 5.0 * controlP[1][o] + 4.0 * controlP[2][o] - controlP[3][o]);
        double C = 0.5 * (-controlP[0][o] + controlP[2][o]);
        double D = controlP[1][o];
		
        if (A != 0)
        {
            roots = solveCubicRoots(A, B, C, D);
        }
        else if (B != 0)
        {
            roots = solveQuadraticRoots(B, C, D);
        }
        else
        {
            roots = solveLinearRoot(C, D);
        }
		
        // Roots off the segment (u outside 0..1) are dropped; the rest are segment-local u values.
        roots.RemoveAll(u => u < 0 || u > 1);

        // Because we're in segment space, have to convert it back
        for (int i = 0; i < roots.Count; ++i)
        {
            roots[i] = getSplineTime(t, roots[i]);
        }
		
        return roots;
    }
	
    #region monobehavior stuff
	
    protected virtual void Awake()
    {
        // The OR means any track asking for path gizmos turns them on globally, and this never
        // turns them off.
        HOTween.showPathGizmos |= bVisualizePaths;
    }
	
    protected virtual void Start()
    {
        CalculateSegmentAlphaPercs();
    }
	
    protected virtual void OnDestroy()
    {
    }
	
    protected virtual void Update()
    {
    }
	
    private void CalculateSegmentAlphaPercs()
    {
        int numOfPoints = controlPoints.Count + 2; // + 2 to include the extrapolated entry and exit points that we use to draw the spline
        int numSections = numOfPoints - 3;
        float totalLength = 0;
        // Samples the spline at each section boundary; with 3 sections, t = 1/3, 2/3, 1.
        float increasePerComp = 1.0f / numSections;
        timesTable = new float[numSections];
        lengthsTable = new float[numSections];
        Vector3 lastP = GetPoint(0);
        for (int i = 1; i < numSections + 1; ++i)
        {
            float t = increasePerComp * i;
            Vector3 curP = GetPoint(t);
            totalLength += Vector3.Distance(curP, lastP); // total length of the currently calculated drawn spline
            lastP = curP;
            // Holds the sample t, not a travel time; lengthsTable holds the cumulative chord
            // length.
            timesTable[i - 1] = t;
            lengthsTable[i - 1] = totalLength;
        }
    }
	
    private Vector3 GetPoint(float t)
    {
        int numOfPoints = controlPoints.Count + 2; // + 2 to include the extrapolated entry and exit points that we use to draw the spline
        int numSections = numOfPoints - 3;
        int currPt = (int)Math.Floor(t * numSections);
        int pt1 = numSections - 1;
        if (pt1 > currPt) pt1 = currPt;
		
        // The section index is clamped, so u = 1 at t = 1 rather than wrapping to 0.
        float u = t * numSections - pt1;
		
        Vector3[] p = getSegmentControlPoints(t);
        Vector3 point = 0.5f * ((-p[0] + 3.0f * p[1] - 3.0f * p[2] + p[3]) * (u * u * u)
            + (2.0f * p[0] - 5.0f * p[1] + 4.0f * p[2] - p[3]) * (u * u)
            + (-p[0] + p[2]) * u
            + 2.0f * p[1]);
		
        return point;
    }
	
    #endregion monobehavior stuff
	
	#region tracksMoved
	

	#endregion
}
