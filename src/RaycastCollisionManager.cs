/*
 * Detects hits by casting physics rays between the child points of moving collision grids, then
 * reports them to receiver components. Start builds per-grid state keyed by grid name. Each
 * eligible Update ticks down rest timers and, once the global hit rest is over, moves every grid's
 * points, stepping between the last and current positions. It then casts rays and passes each hit
 * through a duplicate filter and a per-object rest timer before every receiver gets it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// CollisionGrids is read again only at a reset and by the gizmo drawing, while the other settings
/// are read as each pass runs.
/// </summary>
[System.Serializable]
public class RayCollisionManagerData
{
    public bool ShowDebugMessages = true;
    public bool ShowRayLines = true;
    public bool ShowGridLines = true;
    public float DebugRayLineLife = .5f;
    public bool RotateGrids = true;
    /// <summary>
    /// Used as the global rest after any hit; zero or below leaves the next pass unpaused.
    /// </summary>
    public float TimeBetweenHits = -1;
    public bool SingleHitPerObject = true;
    public float TimeBeteewnSameObjectHit = 10;
    /// <summary>
    /// Extra sub-steps between the last and current grid positions: 0 gives one set of points per
    /// grid, and 2 gives three sets.
    /// </summary>
    public int InterpolationSteps = 0;
    public LayerMask TargetLayer;
    public Transform[] CollisionGrids;
    public List<string> DisabledGridNames;
    public RaycastCollisionReceiver[] Receivers;
    public bool CheckForCollisions = false;
    /// <summary>
    /// Frames skipped between passes; for example, 2 runs a pass every third frame.
    /// </summary>
    public int SkipUpdates = 0;
    public bool HasToResetGrids = false;
}
public class RaycastCollisionManager : MonoBehaviour 
{
    public RayCollisionManagerData Data = new RayCollisionManagerData();

    [HideInInspector]
    public int UpdatesLeft = 0;

    private bool IsActive = false;

    private List<string> GridNames = new List<string>();
    private Dictionary<string, Transform> NamedCollisionGrids = new Dictionary<string, Transform>();
    /// <summary>
    /// The grid's direct child transforms as captured at reset; index cp in the point lists below
    /// refers to the same child.
    /// </summary>
    private Dictionary<string, Transform[]> CollisionGridPoints = new Dictionary<string, Transform[]>();

    private Dictionary<string, Vector3> LastPositions = new Dictionary<string, Vector3>();
    private Dictionary<string, Vector3> CurrentPositions = new Dictionary<string, Vector3>();
    private Dictionary<string, Vector3> Directions = new Dictionary<string, Vector3>();

    /// <summary>
    /// Point positions from the previous pass, null right after a reset until the first pass copies
    /// the current list in.
    /// </summary>
    private Dictionary<string, List<Vector3>> LastPositionGridPoints = new Dictionary<string, List<Vector3>>();
    private Dictionary<string, List<Vector3>> CurrentPositionGridPoints = new Dictionary<string, List<Vector3>>();
    private Dictionary<string, List<Vector3>> InterpolatedCollisionGridPoints = new Dictionary<string, List<Vector3>>();

    private bool IsFirstFrame = true;
    /// <summary>
    /// Global rest, counted down on each pass; while it is above zero, no grid is moved or checked.
    /// </summary>
    private float LoopRestRemainingTime = -1;

    /// <summary>
    /// Per grid, the instance ids already reported for the current cast source point; the list is
    /// null until that grid's first check.
    /// </summary>
    private Dictionary<string, List<int>> HitObjectIdList = new Dictionary<string, List<int>>();
    /// <summary>
    /// Maps a collider instance id to its remaining rest and is shared by all grids, so a collider
    /// hit by one grid also rests for the others.
    /// </summary>
    private Dictionary<int, float> HitObjectRestList = new Dictionary<int, float>();

    /// <summary>
    /// Only flags the reset; the rebuild happens at the start of the next pass that is not resting.
    /// </summary>
    public void ResetGrid()
    {
        Data.HasToResetGrids = true;
    }

    /// <summary>
    /// Rebuilds all grid state from the configured grids and captures each grid's current point
    /// positions, which the next UpdatePositionGrids shifts into the last positions.
    /// HitObjectRestList and the global rest are kept.
    /// </summary>
    private void ResetAllGrids()
    {
        GridNames.Clear();
        GridNames.TrimExcess();

        CollisionGridPoints.Clear();

        LastPositions.Clear();
        CurrentPositions.Clear();
        Directions.Clear();

        LastPositionGridPoints.Clear();
        CurrentPositionGridPoints.Clear();
        InterpolatedCollisionGridPoints.Clear();

        HitObjectIdList.Clear();

        // Disabled grids are dropped here, and Distinct keeps one entry per transform; of two
        // different grids sharing a name, only the first is kept.
        NamedCollisionGrids = (
            from t in Data.CollisionGrids.Distinct()
            where !Data.DisabledGridNames.Contains(t.gameObject.name)
            select t
            ).GroupBy(t => t.gameObject.name).ToDictionary(k => k.Key, v => v.First());

        if (Data.ShowDebugMessages) PanelData<DataGame>.i.Log(string.Format("Found [{0}] grids:\n{1}", NamedCollisionGrids.Count, string.Join(", ", NamedCollisionGrids.Keys.Select(g => "[" + g + "]"))));
        // With no grids, the per-grid dictionaries stay empty and Update skips every pass.
        if (NamedCollisionGrids == null || NamedCollisionGrids.Count == 0) return;

        if (Data.Receivers.Length == 0) PanelData<DataGame>.i.Log("Receivers not found. Collisions will occur but wont be reported.");
        else if (Data.ShowDebugMessages) PanelData<DataGame>.i.Log(string.Format("Found [{0}] receivers", Data.Receivers.Length));

        for (int i = 0; i < NamedCollisionGrids.Count; i++)
        {
            var g = NamedCollisionGrids.Keys.ElementAt(i);
            CollisionGridPoints[g] =  NamedCollisionGrids[g].Cast<Transform>().ToArray();
            if (Data.ShowDebugMessages) PanelData<DataGame>.i.Log(string.Format("Grid[{0}] --> [{1}] points loaded", g, CollisionGridPoints[g].Length));

            if (GridNames.Contains(g))
            {
                PanelData<DataGame>.i.Log(string.Format("Grid [{0}] ignored: there is already a collision grid with that name", g));
                continue;
            }
            GridNames.Add(g);
          
            CurrentPositions[g] = NamedCollisionGrids[g].position;
            // These last values are placeholders; UpdatePositionGrids overwrites them from the
            // current values before anything reads them.
            LastPositions[g] = Vector3.zero;

            CurrentPositionGridPoints[g] = CollisionGridPoints[g].Select(cgp => cgp.position).ToList<Vector3>();
            if (Data.ShowDebugMessages) PanelData<DataGame>.i.Log(string.Format("Grid [{0}] --> [{1}] points loaded", g, CurrentPositionGridPoints[g].Count));
            LastPositionGridPoints[g] = null;

            if (!InterpolatedCollisionGridPoints.ContainsKey(g)) InterpolatedCollisionGridPoints.Add(g, new List<Vector3>());
            else
            {
                InterpolatedCollisionGridPoints[g].Clear();
                InterpolatedCollisionGridPoints[g].TrimExcess();
            }

            HitObjectIdList.Add(g, null);
        }
    }

    /// <summary>
    /// Moves each grid's point sets forward one pass. For example, with InterpolationSteps 1 and a
    /// grid moved from (0,0,0) to (2,0,0), steps is 2 and stepV is (1,0,0). Without rotation each
    /// point yields last+(1,0,0), then last+(2,0,0). With rotation the Lerp factor is 0.5, then 0.
    /// </summary>
    private void UpdatePositionGrids()
    {
        var c = GridNames.Count;
        for (int i = 0; i < c; i++)
        {
            LastPositions[GridNames[i]] = CurrentPositions[GridNames[i]];
            CurrentPositions[GridNames[i]] = NamedCollisionGrids[GridNames[i]].position;
            Directions[GridNames[i]] = CurrentPositions[GridNames[i]] - LastPositions[GridNames[i]];
            if (Data.ShowDebugMessages) PanelData<DataGame>.i.Log(string.Format("Grid[{3}] --> Last: [{0}] - Current: [{1}] - Direction: [{2}]", LastPositions[GridNames[i]], CurrentPositions[GridNames[i]], Directions[GridNames[i]],GridNames[i]));

            LastPositionGridPoints[GridNames[i]] = CurrentPositionGridPoints[GridNames[i]];

            var steps = 1 + Data.InterpolationSteps;
            var stepV = Directions[GridNames[i]] / steps;
            InterpolatedCollisionGridPoints[GridNames[i]].Clear();
            InterpolatedCollisionGridPoints[GridNames[i]].TrimExcess();

            //Create a new list with the same size as the items in LastPositionGridPoints to save some time
            CurrentPositionGridPoints[GridNames[i]] = new Vector3[LastPositionGridPoints[GridNames[i]].Count].ToList();

            for (int s = 0; s < steps; s++)
            {
                // Without rotation, points are moved by the translation steps only; with rotation,
                // each step moves the points from their last positions toward the live child
                // positions, reaching them on the last step.
                if (!Data.RotateGrids)
                {
                    var p = LastPositionGridPoints[GridNames[i]].Count;
                    for (int cp = 0; cp < p; cp++)
                    {
                        CurrentPositionGridPoints[GridNames[i]][cp] = (LastPositionGridPoints[GridNames[i]][cp] + stepV * (s + 1));
                    }
                }
                else if(CurrentPositionGridPoints[GridNames[i]].Count == CollisionGridPoints[GridNames[i]].Length)
                {
                    var p = CollisionGridPoints[GridNames[i]].Length;
                    for (int cp = 0; cp < p; cp++)
                    {
                        CurrentPositionGridPoints[GridNames[i]][cp] = Vector3.Lerp(CollisionGridPoints[GridNames[i]][cp].position, LastPositionGridPoints[GridNames[i]][cp], (float)(steps - 1 - s) / steps);
                    }
                }
                else
                {
                    CurrentPositionGridPoints[GridNames[i]] = CollisionGridPoints[GridNames[i]].Select(cgp => cgp.position).ToList();
                }

                // Appends one block of point-count entries per step, so the interpolated list
                // holds steps times the point count.
                InterpolatedCollisionGridPoints[GridNames[i]].AddRange(CurrentPositionGridPoints[GridNames[i]]);
            }

            if (Data.ShowDebugMessages && LastPositionGridPoints[GridNames[i]].Count > 0)
            {
                PanelData<DataGame>.i.Log(string.Format("Grid [{1}] --> Last frame point[0].....: [{0}]", LastPositionGridPoints[GridNames[i]][0], GridNames[i]));
                PanelData<DataGame>.i.Log(string.Format("Grid [{1}] --> Current frame point[0]..: [{0}]", CurrentPositionGridPoints[GridNames[i]][0], GridNames[i]));
                PanelData<DataGame>.i.Log(string.Format("Grid [{1}] --> Interpolated points.....: [{0}]", InterpolatedCollisionGridPoints[GridNames[i]].Count, GridNames[i]));

            }
        }

    }

    private void Start()
    {
        ResetAllGrids();
        IsActive = true;
    }

    private void OnDestroy()
    {
        IsActive = false;
    }

    /// <summary>
    /// Runs a pass every SkipUpdates+1 frames; the skip counter restarts even when the pass is
    /// inactive or resting.
    /// </summary>
    void Update () 
    {
        if (UpdatesLeft <= 0)
        {
            UpdatesLeft = Data.SkipUpdates;
            if (IsActive && Data.CheckForCollisions && NamedCollisionGrids.Count() > 0)
            {
                if (IsFirstFrame)
                {
                    IsFirstFrame = false;
                    return;
                }

                UpdateRestingTimes();

                if (LoopRestRemainingTime <= 0)
                {
                    bool colDetected = false;
                    if (Data.HasToResetGrids)
                    {
                        Data.HasToResetGrids = false;
                        ResetAllGrids();
                    }
                    // Grids are moved once a pass, before any grid is checked, so each grid's
                    // sweep covers its movement since the previous pass.
                    UpdatePositionGrids();

                    for (int i = 0; i < GridNames.Count; i++)
                    {
                        // A grid whose name was disabled after the last reset is still moved above
                        // but has no rays cast for it.
                        if (Data.DisabledGridNames.Contains(GridNames[i])) continue;

                        // A hit on any grid starts the global hit rest.
                        colDetected |= CheckForGridCollisions(GridNames[i]);
                    }
                    // Any ray hit sets the rest, even one that the duplicate or rest filters keep
                    // from being reported.
                    if (colDetected) LoopRestRemainingTime = Data.TimeBetweenHits;
                }
            }
        }
        else UpdatesLeft--;
    }

    /// <summary>
    /// Draws a sphere at every child of each enabled configured grid and a line between every pair
    /// of children, reading Data.CollisionGrids directly rather than the state built at reset.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (Data.ShowGridLines)
        {
            for (int i = 0; i < Data.CollisionGrids.Length; i++)
            {
                if (Data.DisabledGridNames.Contains(Data.CollisionGrids[i].name)) continue;

                foreach (Transform point in Data.CollisionGrids[i])
                {
                    Gizmos.DrawWireSphere(point.position, .3f);
                    foreach (Transform p2 in Data.CollisionGrids[i])
                    {
                        Gizmos.DrawLine(point.position, p2.position);
                    }
                }
            }
        }
    }

    private void UpdateRestingTimes()
    {
        newHORL.Clear();
        foreach (var item in HitObjectRestList)
        {
            // All rest timers count down by the stage's elapsed time; entries at zero or below are
            // restarted only when that object is hit again.
            newHORL[item.Key] = item.Value - PanelData<DataStage>.i.ElapsedTime;
        }

        // Writes go to the second dictionary, which is then swapped in, so the dictionary being
        // enumerated is never changed and both dictionaries are reused on each pass.
        tempHORL = HitObjectRestList;
        HitObjectRestList = newHORL;
        newHORL = tempHORL;

        if (LoopRestRemainingTime > 0) LoopRestRemainingTime -= PanelData<DataStage>.i.ElapsedTime;
    }

    /// <summary>
    /// Returns true for an id already in this grid's list. Otherwise it adds the id and returns
    /// false, so the id counts as reported even if ObjectIsResting then drops the hit. With
    /// SingleHitPerObject off, it always returns false.
    /// </summary>
    private bool ObjectAlreadyReported(string GridName, int HitObjectId)
    {
        if (Data.SingleHitPerObject)
        {
            if (HitObjectIdList[GridName].Contains(HitObjectId))
            {
                return true;
            }
            else
            {
                HitObjectIdList[GridName].Add(HitObjectId);
            }
        }
        return false;
    }

    Dictionary<int, float> tempHORL;
    Dictionary<int, float> newHORL = new Dictionary<int, float>();

    /// <summary>
    /// Returns true only to drop a hit; a TimeBeteewnSameObjectHit of zero or below turns the rest
    /// off, so this then always returns false.
    /// </summary>
    private bool ObjectIsResting(int HitObjectId)
    {
        // The first hit on an object starts its rest timer and is still reported; later hits are
        // ignored until the timer runs out, and the first hit after that starts it again.
        if (Data.TimeBeteewnSameObjectHit > 0)
        {
            if (HitObjectRestList.ContainsKey(HitObjectId))
            {
                if (HitObjectRestList[HitObjectId] <= 0)
                {
                    HitObjectRestList[HitObjectId] = Data.TimeBeteewnSameObjectHit;
                }
                else
                {
                    return true;
                }
            }
            else
            {

                HitObjectRestList.Add(HitObjectId, Data.TimeBeteewnSameObjectHit);
            }

        }
        return false;
    }

    /// <summary>
    /// Casts in two phases that share one hits buffer sized to the interpolated list. First every
    /// last-pass point casts to every interpolated point, then every interpolated point casts to
    /// each later one. For example, 4 points with InterpolationSteps 0 give 16 casts, then 3+2+1.
    /// Returns true if any ray hit a collider.
    /// </summary>
    bool CheckForGridCollisions(string GridName)
    {
        bool collisionFound = false;

        RaycastHit[] hits;
		List<Vector3> gridLoop = null;

		if (HitObjectIdList[GridName] == null)
            HitObjectIdList[GridName] = new List<int>();

        hits = new RaycastHit[InterpolatedCollisionGridPoints[GridName].Count];


        if (LastPositionGridPoints.ContainsKey(GridName))
        {
            gridLoop = LastPositionGridPoints[GridName];
            var cl = gridLoop.Count;
            for (int p1 = 0; p1 < cl; p1++)
            {
                // The id list is cleared for each source point, so SingleHitPerObject limits
                // reports per cast source, not per pass.
                HitObjectIdList[GridName].Clear();
                HitObjectIdList[GridName].TrimExcess();

                CheckOnePointAgainstMany(ref hits, InterpolatedCollisionGridPoints[GridName], gridLoop[p1]);

                // Only a ray that hit a collider counts as a collision.
                if (hits != null && hits.Any(h => h.collider != null))
                {
                    collisionFound = true;
                    ReportHit(GridName, ref hits);
                }
            }
        }

        gridLoop = InterpolatedCollisionGridPoints[GridName];
        var c = gridLoop.Count;
        
        for (int i = 0; i < c; i++)
        {
            HitObjectIdList[GridName].Clear();
            HitObjectIdList[GridName].TrimExcess();


			// StartIndex i+1 skips the point itself and the pairs already cast from earlier
			// points.
			CheckOnePointAgainstMany(ref hits, i+1,InterpolatedCollisionGridPoints[GridName], gridLoop[i]);

            if (hits != null && hits.Any(h => h.collider != null))
            {
                collisionFound = true;
                ReportHit(GridName, ref hits);
            }
        }

        return collisionFound;
    }
        

    void CheckOnePointAgainstMany(ref RaycastHit[] hits, List<Vector3> GridPoints, Vector3 currentPoint)
    {
		CheckOnePointAgainstMany (ref hits, 0, GridPoints, currentPoint);
    }

	/// <summary>
	/// Fills hits from StartIndex up to GridPoints.Count with one ray each from currentPoint to a
	/// grid point, so hits must be at least that long. A miss leaves a default hit whose collider
	/// is null, which callers use to tell misses apart.
	/// </summary>
	void CheckOnePointAgainstMany(ref RaycastHit[] hits, int StartIndex, List<Vector3> GridPoints, Vector3 currentPoint)
	{
        var c = GridPoints.Count;
        // Slots before StartIndex are cleared, so no hit from an earlier cast is reported again.
        System.Array.Clear(hits, 0, StartIndex);
		for (int i = StartIndex; i < c; i++)
        {
            RaycastHit hit = new RaycastHit();
            // The ray length equals the distance, so only colliders on TargetLayer between the two
            // points count.
            Physics.Raycast(currentPoint, (GridPoints[i] - currentPoint).normalized, out hit, (GridPoints[i] - currentPoint).magnitude, Data.TargetLayer.value);
            hits[i] = hit;

            if (Data.ShowRayLines) Debug.DrawRay(currentPoint, GridPoints[i] - currentPoint, Color.red, Data.DebugRayLineLife);
        }
	}

    /// <summary>
    /// With no receivers, hits are neither filtered nor reported, so no rest timers start for them.
    /// </summary>
    void ReportHit(string GridName, ref RaycastHit[] hits)
    {
        if (Data.Receivers.Length > 0)
        {
            var c = hits.Length;
            for (int i = 0; i < c; i++)
            {
                if (hits[i].collider == null) continue;
                var hitId = hits[i].collider.GetInstanceID();

                if (ObjectAlreadyReported(GridName, hitId)) continue;
                if (ObjectIsResting(hitId)) continue;

                ReportToReceivers(GridName, hits[i]);
            }
        }
    }

    void ReportToReceivers(string GridName, RaycastHit Hit)
    {
        for (int i = 0; i < Data.Receivers.Length; i++)
        {
            Data.Receivers[i].CollisionDetected(GridName, Hit.collider, Hit.point);
        }
        if (Data.ShowDebugMessages) PanelData<DataGame>.i.Log(string.Format("Grid [{1}] --> Collision at [{0}]", Hit.point, GridName));
    }
}

/// <summary>
/// Base for components notified of grid hits; ReportToReceivers calls CollisionDetected with the
/// grid name, the hit collider and the hit point.
/// </summary>
public abstract class RaycastCollisionReceiver : SwarmItem
{
    public abstract void CollisionDetected(string GridName, Collider Other,Vector3 HitPoint);

    public virtual void OnCollisionEnter(Collision Collision) { }
}
