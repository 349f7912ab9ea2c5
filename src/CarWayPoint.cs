/*
 * A node in a hand-built car route graph: each waypoint lists the waypoints that can follow it in
 * list_otm, and GetNext picks one of them at random. In edit mode, gizmos draw every node and
 * every outgoing link, and a context-menu command clones a node and links the clone as its
 * successor so a chain can be laid out step by step.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CarWayPoint : MonoBehaviour
{
    public enum Mark { none, upper, down, left, right };

    public Mark mark = Mark.none;

    public List<CarWayPoint> list_otm = new List<CarWayPoint>();
    public List<CarWayPoint> _previousWaypoints = new List<CarWayPoint>();

    [ContextMenu("Clone")]
    void CloneWaypoint()
    {
        // The clone starts with a copy of this node's lists, so its successor list is cleared to
        // make it a dead end until new links are added.
        CarWayPoint curent = Instantiate(this, transform.position, transform.rotation);
        curent.list_otm.Clear();
        // Linking original to clone gives a one-way edge; the clone does not point back.
        list_otm.Add(curent);
        curent.transform.SetParent(transform.parent);
        curent.gameObject.name = "Waypoint";
    }

	void OnDrawGizmos()
	{
        // Gizmos are drawn only while editing, not in play.
        if (Application.isPlaying) { return; }
        Gizmos.color = new Color(1, 1, 1, 0.5f);
        Gizmos.DrawCube(transform.position, Vector3.one * 5);

        if (list_otm.Count > 0) { 
            for (int i = 0; i < list_otm.Count; i++)
			{
                if (list_otm[i] == null) { continue; }
                Gizmos.color = Color.green;

                // Lines are lifted 1 unit so they show above the ground-level cube.
                Vector3 start = transform.position+Vector3.up;
                Vector3 end = list_otm[i].transform.position+Vector3.up;
                Gizmos.DrawLine(start, end);

                Gizmos.color = Color.blue;
                
                Vector3 dir = end - start;
                float distance = dir.magnitude;
                Vector3 dirOrt = dir / distance;
                // The small blue cube sits 3 units short of the successor, marking which way the
                // link runs.
                Gizmos.DrawCube(end - dirOrt * 3, Vector3.one);
			}
        }
	}

    public CarWayPoint GetNext()
    {
        if (list_otm == null) { return this; }
        // Random.Range with ints excludes the upper bound, so each successor is equally likely;
        // with three links it returns index 0, 1 or 2.
        if (list_otm.Count > 0) { return list_otm[Random.Range(0, list_otm.Count)]; }
        // A waypoint with no successors returns itself, so a follower stays at a dead end.
        return this;
    }
}
