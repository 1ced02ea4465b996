/*
 * Builds a level area from a chain of editor-placed node transforms. Initialize turns the nodes
 * into offsets from this object, and CreateArea uses those offsets to make an area object. The
 * area takes over the hinge, shield, camera target and animation object, gets a box-section path
 * mesh along the offsets, and gets one level node per offset. Segment colours show how many levels
 * are complete, and _MeshesEnabled can hide segments. OnDrawGizmos previews the path and helper
 * objects in the editor.
 */
using UnityEngine;
using System;

public class NewDynamicPath : MonoBehaviour
{
    public AreaHinge _LevelHinge;
    //Array of transforms from first to last node
    public Transform[] _Nodes = new Transform[0];
    public AreaCameraHandler _CamLookAt;
    public AreaShield _AreaShield;
    public GameObject _AreaAnimationObject;

    /// <summary>
    /// Read at every node index, so it must be at least as long as _Nodes.
    /// </summary>
    public bool[] _MeshesEnabled;

    public Transform[] Nodes {
        get { return _Nodes; }
        set { _Nodes = value; }
    }

    /// <summary>
    /// Node positions are taken relative to this transform because the new area is placed at this
    /// transform's position.
    /// </summary>
    public LevelArea Initialize(
        int pAreaIndex,
        bool pLockOpen,
        bool pAreaPlayable,
        int pCompletedLevels,
        bool pCanClickHinge)
    {
        //Area points
        Vector3[] points = new Vector3[_Nodes.Length];
        for (int i = 0; i < _Nodes.Length; i++) {
            points[i] = _Nodes[i].position - transform.position;
        }

        return CreateArea(
            points,
            pAreaIndex,
            pLockOpen,
            pAreaPlayable,
            pCompletedLevels,
            pCanClickHinge);
    }

    /// <summary>
    /// Reparents the shared hinge and shield under the new area and raises the map-wide level
    /// counter once per node. A second call for the same path therefore moves those objects again
    /// and hands out new ids.
    /// </summary>
    private LevelArea CreateArea(Vector3[] pPoints, 
        int pAreaIndex, 
        bool pLockOpen, 
        bool pAreaPlayable, 
        int pCompletedLevels,
        bool pCanClickHinge)
    {
        //Need at least 2 points for a mesh
        if (pPoints.Length < 2) {
            // With fewer than two points there is no segment, so no area, mesh or nodes are made
            // and no shared state changes.
            return null;
        }

        //Creating new area
        LevelArea area = new GameObject("Area_" + pAreaIndex).AddComponent<LevelArea>();
        area.transform.position = transform.position;

        area._Hinge = _LevelHinge;
        area.CamLookAt = _CamLookAt;
        area._Shield = _AreaShield;
        area._AreaAnimationObject = _AreaAnimationObject;
               
        if (pAreaPlayable) {
            _AreaShield.SetTexture(Resources.Load("Textures/shield_magenta") as Texture);
        }
        else {
            _AreaShield.SetTexture(Resources.Load("Textures/shield_grey") as Texture);
        }
        _AreaShield.SetId(pAreaIndex);

        _LevelHinge.transform.parent = area.transform;
        _AreaShield.transform.parent = area.transform;        

        _LevelHinge.SetState(pAreaIndex, pLockOpen, pCanClickHinge);

        //Create GameObject

        GameObject spline = new GameObject("spline");
        spline.layer = gameObject.layer;
        spline.AddComponent<MeshRenderer>().material = MapManager.Instance.SplineMaterial;
        spline.transform.position = area.transform.position;

        spline.transform.parent = area.transform;
        // The spline sits on the first node, so every vertex and node position below is taken
        // relative to pPoints[0].
        spline.transform.localPosition = pPoints[0]; //Move the middle mesh to the first level node position

        //Create Mesh and its properties

        MeshFilter meshFilter = spline.AddComponent<MeshFilter>();
        Mesh mesh = new Mesh();

        //Mesh data
        int num_vertices = pPoints.Length;

        // Each node holds two rings of four corners, each ring stored twice. Slots 0-7 face the
        // incoming segment and slots 8-15 the outgoing one, and the two copies differ only in UVs.
        int total_vertices = num_vertices * 4 * 4; //16 vertices per knot

        // Four quads (24 indices) join each pair of neighbouring nodes, plus a 6-index cap at each
        // end. For 3 nodes that is 48 vertices and 2*24+12 = 60 indices.
        int total_triangles = (num_vertices - 1) * 6 * 4 + 12;

        Vector3[] vertices = new Vector3[total_vertices];
        Color[] colors = new Color[total_vertices];
        Vector2[] uvs = new Vector2[total_vertices];
        int[] triangles = new int[total_triangles];

        Vector3 lastRotation = Vector3.zero, currentRotation = Vector3.zero;
        float width = MapManager.Instance.SplineWidth, height = MapManager.Instance.SplineHeight;

        //Colors for each line node

        Color greenColor = GlobalStaticData.Green, greyColor = GlobalStaticData.Grey, currentColor = greenColor;
        if (pCompletedLevels == 0) {
            currentColor = greyColor;
        }
        Color lineColor = greenColor;

        for (int i = 0; i < num_vertices; i++) {

            // Segment i, from node i to node i+1, is green when more than i levels are complete.
            // For example, with 2 complete, segments 0 and 1 are green and segment 2 is grey.
            if (pCompletedLevels > i) {
                lineColor = greenColor;
            }
            else {
                lineColor = greyColor;
            }

            //Vertices, offset from original positions inside loop

            Vector3[] points = new Vector3[4];
            Vector3[] previousPoints = new Vector3[4];

            //Horizontal col
            points[0] = new Vector3(-width, -height);
            points[1] = new Vector3(-width, +height);
            points[2] = new Vector3(width, +height);
            points[3] = new Vector3(width, -height);

            previousPoints[0] = new Vector3(-width, -height);
            previousPoints[1] = new Vector3(-width, +height);
            previousPoints[2] = new Vector3(width, +height);
            previousPoints[3] = new Vector3(width, -height);

            // When this node and the next are both hidden, the outgoing ring collapses to the node
            // centre; when this node and the previous are both hidden, the incoming ring does.
            // Both end rings of a segment between two hidden nodes collapse, leaving it with no
            // area.
            if (!_MeshesEnabled[i]) {
                if (i < _MeshesEnabled.Length - 1 && !_MeshesEnabled[i + 1]) {
                    previousPoints[0] = Vector3.zero;
                    previousPoints[1] = Vector3.zero;
                    previousPoints[2] = Vector3.zero;
                    previousPoints[3] = Vector3.zero;
                }

                if (i > 0 && !_MeshesEnabled[i - 1]) {
                    points[0] = Vector3.zero;
                    points[1] = Vector3.zero;
                    points[2] = Vector3.zero;
                    points[3] = Vector3.zero;
                }
            }

            //Rotation of points along the path direction

            if (i < num_vertices - 1) {
                currentRotation = Quaternion.LookRotation(pPoints[i+1] - pPoints[i]).eulerAngles;
                if (i == 0) {
                    lastRotation = currentRotation;
                }
            }

            // Each ring is rotated to the direction of the segment it belongs to, so both end
            // rings of a segment are perpendicular to it.
            points = GetRotatedPoints(points, lastRotation);
            previousPoints = GetRotatedPoints(previousPoints, currentRotation);

            lastRotation = currentRotation;

            vertices[i * 16 + 0] = points[0] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 1] = points[1] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 2] = points[2] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 3] = points[3] + pPoints[i] - pPoints[0];

            vertices[i * 16 + 4] = points[0] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 5] = points[1] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 6] = points[2] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 7] = points[3] + pPoints[i] - pPoints[0];

            vertices[i * 16 + 8] = previousPoints[0] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 9] = previousPoints[1] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 10] = previousPoints[2] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 11] = previousPoints[3] + pPoints[i] - pPoints[0];

            vertices[i * 16 + 12] = previousPoints[0] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 13] = previousPoints[1] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 14] = previousPoints[2] + pPoints[i] - pPoints[0];
            vertices[i * 16 + 15] = previousPoints[3] + pPoints[i] - pPoints[0];

            //Colors of all vertices

            colors[i * 16 + 0] = currentColor;
            colors[i * 16 + 1] = currentColor;
            colors[i * 16 + 2] = currentColor;
            colors[i * 16 + 3] = currentColor;

            colors[i * 16 + 4] = currentColor;
            colors[i * 16 + 5] = currentColor;
            colors[i * 16 + 6] = currentColor;
            colors[i * 16 + 7] = currentColor;

            colors[i * 16 + 8] = lineColor;
            colors[i * 16 + 9] = lineColor;
            colors[i * 16 + 10] = lineColor;
            colors[i * 16 + 11] = lineColor;

            colors[i * 16 + 12] = lineColor;
            colors[i * 16 + 13] = lineColor;
            colors[i * 16 + 14] = lineColor;
            colors[i * 16 + 15] = lineColor;

            //UV to make texture appear only horizontally across the vertices

            uvs[i * 16 + 0] = new Vector2(0.0f, 0.0f);
            uvs[i * 16 + 1] = new Vector2(0.0f, 1.0f);
            uvs[i * 16 + 2] = new Vector2(0.0f, 1.0f);
            uvs[i * 16 + 3] = new Vector2(0.0f, 0.0f);

            uvs[i * 16 + 4] = new Vector2(0.0f, 0.0f);
            uvs[i * 16 + 5] = new Vector2(0.0f, 1.0f);
            uvs[i * 16 + 6] = new Vector2(0.0f, 0.0f);
            uvs[i * 16 + 7] = new Vector2(0.0f, 1.0f);

            uvs[i * 16 + 8] = new Vector2(0.0f, 0.0f);
            uvs[i * 16 + 9] = new Vector2(0.0f, 1.0f);
            uvs[i * 16 + 10] = new Vector2(0.0f, 1.0f);
            uvs[i * 16 + 11] = new Vector2(0.0f, 0.0f);

            uvs[i * 16 + 12] = new Vector2(0.0f, 0.0f);
            uvs[i * 16 + 13] = new Vector2(0.0f, 1.0f);
            uvs[i * 16 + 14] = new Vector2(0.0f, 0.0f);
            uvs[i * 16 + 15] = new Vector2(0.0f, 1.0f);

            currentColor = lineColor;
        }

        for (int i = 0; i < total_triangles; i++) {
            triangles[i] = 0;
        }

        //Manual, tedious triangle ordering

        triangles[0] = 4;
        triangles[1] = 1;
        triangles[2] = 2;

        triangles[3] = 2;
        triangles[4] = 3;
        triangles[5] = 4;

        // offset + 0..3 addresses the current node's first outgoing copy. offset + 4 reaches its
        // second outgoing copy, or the next node's first incoming copy once it passes 16. offset +
        // 8 reaches the next node's second incoming copy.
        int offset = 8;

        // Runs once per segment: for n nodes p takes 6, 30, ... up to 6 + 24(n-2), writing four
        // quads between node i's outgoing slots and node i+1's incoming slots.
        for (int p = 6; p <= total_triangles - 24 - 6; p += 24) {

            triangles[0 + p] = 3 + offset;
            triangles[1 + p] = 2 + offset;
            triangles[2 + p] = 6 + offset + 4;

            triangles[3 + p] = 6 + offset + 4;
            triangles[4 + p] = 7 + offset + 4;
            triangles[5 + p] = 3 + offset;

            triangles[6 + p] = 0 + offset;
            triangles[7 + p] = 3 + offset + 4;
            triangles[8 + p] = 7 + offset + 8;

            triangles[9 + p] = 7 + offset + 8;
            triangles[10 + p] = 4 + offset + 4;
            triangles[11 + p] = 0 + offset;

            triangles[12 + p] = 1 + offset;
            triangles[13 + p] = 0 + offset + 4;
            triangles[14 + p] = 4 + offset + 8;

            triangles[15 + p] = 4 + offset + 8;
            triangles[16 + p] = 5 + offset + 4;
            triangles[17 + p] = 1 + offset;

            triangles[18 + p] = 2 + offset + 4;
            triangles[19 + p] = 1 + offset + 4;
            triangles[20 + p] = 5 + offset + 8;

            triangles[21 + p] = 5 + offset + 8;
            triangles[22 + p] = 6 + offset + 8;
            triangles[23 + p] = 2 + offset + 4;

            offset += 16;
        }


        // End cap: a quad over slots 8-11 of the last node, its outgoing ring, which shares the
        // last segment's direction; for 3 nodes these are vertices 40 to 43.
        triangles[total_triangles - 6] = total_vertices - 5;
        triangles[total_triangles - 5] = total_vertices - 6;
        triangles[total_triangles - 4] = total_vertices - 7;

        triangles[total_triangles - 3] = total_vertices - 7;
        triangles[total_triangles - 2] = total_vertices - 8;
        triangles[total_triangles - 1] = total_vertices - 5;

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.colors = colors;
        mesh.uv = uvs;
        mesh.RecalculateNormals();


        meshFilter.mesh = mesh;

        //Make the nodes appear at the proper position in the mountain

        LevelNode[] nodes = new LevelNode[num_vertices];
        for (int i = 0; i < num_vertices; i++) {
            LevelNode node = Instantiate(MapManager.Instance.LevelNodePrefab) as LevelNode;
            node.transform.parent = spline.transform;
            node.transform.localPosition = pPoints[i] + MapManager.Instance.NodeOffset - pPoints[0];
            // The counter is raised before SetId, so ids continue across every area built so far;
            // a counter of 10 gives a three-node path ids 11, 12 and 13.
            MapManager.Instance.TotalLevelCounter++;
            node.gameObject.layer = gameObject.layer;
            node.SetId(MapManager.Instance.TotalLevelCounter, pAreaIndex);

            nodes[i] = node;
        }


        area.SetData(nodes, _CamLookAt, 100.0f, 50.0f, 0.0f);

        spline.transform.parent = area.transform;

        return area;
    }

    /// <summary>
    /// Returns a new array with each point rotated about the origin by the given Euler angles; the
    /// input array is left unchanged.
    /// </summary>
    Vector3[] GetRotatedPoints(Vector3[] pOrigPoints, Vector3 pRotation) {
        int num_vertices = pOrigPoints.Length;

        Vector3[] points = new Vector3[num_vertices];

        for (int i = 0; i < num_vertices; i++) {
            points[i] = Quaternion.Euler(pRotation) * pOrigPoints[i];
        }

        return points;
    }


    //DEBUG PURPOSES - DRAWS NODES TO ASSIST SETTING
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Every entry of _Nodes must be set; draws the path as blue lines between consecutive
        // nodes.
        for (int i = 0; i < _Nodes.Length - 1; i++) {
            Gizmos.DrawLine(_Nodes[i].position, _Nodes[i + 1].position);
        }

        Gizmos.color = Color.yellow;
        if (_LevelHinge != null) {
            Gizmos.DrawWireSphere(_LevelHinge.transform.position, 3);
        }
        Gizmos.color = Color.red;
        if (_CamLookAt != null) {
            Gizmos.DrawWireCube(_CamLookAt.transform.position, Vector3.one * 3);
        }
    }
}
