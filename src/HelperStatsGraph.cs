/*
 * Draws three stat levels as one triangle with a colour at each corner. Each level sets how far
 * its corner lies from the local origin, scaled so the highest stat reaches Size. UpdateStats
 * refills one reused mesh and hands it to a MeshFilter that is added on first use.
 */
using UnityEngine;

public class HelperStatsGraph : MonoBehaviour
{
    public Color EngineColor;
    public Color AmmoColor;
    public Color WeaponColor;

    private MeshFilter statMeshFilter;

    private MeshFilter StatMeshFilter 
	{
		get
		{
			if( statMeshFilter == null )
			{
				statMeshFilter = gameObject.AddComponent<MeshFilter>();
				statMeshFilter = GetComponent<MeshFilter>();
			}
			return statMeshFilter;
		}
	}
	private Mesh statMesh;

	public float Size = 7;

	Vector3 RotatePointAroundPoint(Vector3 Point, Vector3 Pivot, Quaternion angle)
	{
	    return angle * ( Point - Pivot ) + Pivot;
	}

	public void UpdateStats(int EngineLevel,int AmmoLevel,int WeaponLevel)
	{
		// Adding one keeps every level above zero, so max is never zero; for example, levels 2, 0,
		// 5 become 3, 1, 6.
		EngineLevel++;
		AmmoLevel++;
		WeaponLevel++;

		float max = EngineLevel;

		if (AmmoLevel > max) { max = AmmoLevel;}
		if (WeaponLevel > max) { max = WeaponLevel;}
		
		// Continuing the example with max 6 and Size 7: engine is 3.5, ammo about 1.17 and weapon
		// 7.
		float EngineValue = Size * (EngineLevel/max);
		float AmmoValue = Size * (AmmoLevel/max);
		float WeaponValue = Size * (WeaponLevel/max);

		// The one mesh is made once and refilled on each update, so no old mesh is left behind.
		if (statMesh == null) { statMesh = new Mesh (); }
		Mesh m = statMesh;

        Vector3[] newVertices = new Vector3[3];
		newVertices [0] = new Vector3 (0, WeaponValue, 0);
	    newVertices [1] =new Vector3 (0, EngineValue, 0);
		newVertices [2] = new Vector3 (0, AmmoValue, 0);
        
		Vector3 pivotPoint = new Vector3(0, 0, 0);
		// Weapon points straight up; rotating by -120 and 120 degrees about Z puts engine at the
		// lower right and ammo at the lower left.
		newVertices [1] = RotatePointAroundPoint (newVertices [1], pivotPoint, Quaternion.Euler(0,0,-120));
		newVertices [2] = RotatePointAroundPoint (newVertices [2], pivotPoint, Quaternion.Euler(0,0,120));

		int[] newTriangles = new int[3] {0, 1, 2};
		
		m.vertices = newVertices;
		m.triangles = newTriangles;
		
		m.RecalculateNormals ();

		Color[] colors = new Color[3];
		colors [0] = WeaponColor;
		colors [1] = EngineColor;
		colors [2] = AmmoColor;

		m.colors = colors;
		StatMeshFilter.mesh = m;
	}
}
