/*
 * Drives a menu backdrop in which trees, houses and robots ride on a rotating cylinder. Start
 * fills three object pools and prewarms half a turn of scenery by stepping the cylinder from 180
 * to 360 degrees. It then hands off to Update, which spins the cylinder, and to SpawnLoop, which
 * runs UpdateSpawning once per frame. Update and UpdateSpawning share _TreeProgress: rotation adds
 * to it, and each spawned left/right pair takes _DeltaTreeProgress away. Spawned objects are
 * parented to the cylinder and go back to their pool once they pass below and behind it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuAnimationHandler : MonoBehaviour
{
    public GameObject _TreePrefab, _HousePrefab, _RobotPrefab, _Cylinder;

    public Vector2 _LeftXSpawnRange, _RightXSpawnRange;

    public float _TreeRadius, _HouseRadius, _RobotRadius;

    /// <summary>
    /// Inactive instances ready for reuse; the first pooled instance's material copy becomes the
    /// one shared by every instance of that kind.
    /// </summary>
    private Queue<GameObject> _TreePool = new Queue<GameObject>(), _HousePool = new Queue<GameObject>(), _RobotPool = new Queue<GameObject>();

    public float _RotateSpeed = 1;

    /// <summary>
    /// Instances currently placed on the cylinder; UpdateSpawning moves them back to the matching
    /// pool.
    /// </summary>
    private List<GameObject> _ActiveTrees = new List<GameObject>(), _ActiveHouses = new List<GameObject>(), _ActiveRobots = new List<GameObject>();

    /// <summary>
    /// _Progress is the cylinder's roll angle in degrees; _TreeProgress is rotation built up since
    /// the last spawn, in the same units as _DeltaTreeProgress.
    /// </summary>
    private float _Progress, _TreeProgress;

    /// <summary>
    /// Degrees of rotation between spawned pairs.
    /// </summary>
    public float _DeltaTreeProgress = 5;

    private Material _TreeMaterial, _HouseMaterial, _RobotMaterial;

    void Start() {

        CreateTreePool();

        CreateHousePool();

        CreateRobotPool();

        // Prewarm: with _DeltaTreeProgress 5 this runs 36 times (180, 185 ... 355). Each time it
        // poses the cylinder and sets _TreeProgress to exactly one step, so UpdateSpawning spawns
        // one pair and brings it back to 0.
        for (float i = 180; i < 360; i += _DeltaTreeProgress) {

            _Cylinder.transform.rotation = Quaternion.Euler(0, 90, -i);

            _TreeProgress = _DeltaTreeProgress;
            
            UpdateSpawning();
        } 
        // The spin continues from the prewarmed pose; _TreeProgress 0 means the next pair spawns
        // as soon as Update adds any rotation.
        _Progress = 360;
        _TreeProgress = 0;

        StartCoroutine(SpawnLoop());

    }

    /// <summary>
    /// Creates 20 inactive trees; this must run before GetTreeFromPool falls back to new instances,
    /// because that fallback reuses _TreeMaterial.
    /// </summary>
    void CreateTreePool() {
        int minPoolCount = 20;

        for (int i = 0; i < minPoolCount; i++) {
            GameObject g = Instantiate(_TreePrefab) as GameObject;

            // Reading renderer.material makes a per-instance copy in Unity. The first copy is kept
            // and renamed as the shared one, later copies are destroyed, and each instance points
            // its sharedMaterial at the kept one.
            if (_TreeMaterial == null) {
                _TreeMaterial = g.renderer.material;
                _TreeMaterial.name = "Shared Tree Material";
            }
            else {
                Destroy(g.renderer.material);
            }
            g.renderer.sharedMaterial = _TreeMaterial;

            // Gives the scenery this object's layer.
            g.layer = gameObject.layer;
            g.SetActive(false);
            _TreePool.Enqueue(g);
        }
    }

    /// <summary>
    /// Same as CreateTreePool for houses, with 10 instances.
    /// </summary>
    void CreateHousePool() {
        int minPoolCount = 10;

        for (int i = 0; i < minPoolCount; i++) {
            GameObject g = Instantiate(_HousePrefab) as GameObject;
            if (_HouseMaterial == null) {
                _HouseMaterial = g.renderer.material;
                _HouseMaterial.name = "Shared House Material";
            }
            else {
                Destroy(g.renderer.material);
            }
            g.renderer.sharedMaterial = _HouseMaterial;
            g.layer = gameObject.layer;
            g.SetActive(false);
            _HousePool.Enqueue(g);
        }
    }
    
    /// <summary>
    /// Same as CreateTreePool for robots, with 10 instances.
    /// </summary>
    void CreateRobotPool() {
        int minPoolCount = 10;
        
        for (int i = 0; i < minPoolCount; i++) {
            GameObject g = Instantiate(_RobotPrefab) as GameObject;
            if (_RobotMaterial == null) {
                _RobotMaterial = g.renderer.material;
                _RobotMaterial.name = "Shared Robot Material";
            }
            else {
                Destroy(g.renderer.material);
            }
            g.renderer.sharedMaterial = _RobotMaterial;
            g.layer = gameObject.layer;
            g.SetActive(false);
            _RobotPool.Enqueue(g);
        }
    }    

    /// <summary>
    /// Reuses a pooled tree when one is queued. Otherwise it instantiates a fresh one, destroys
    /// that instance's own material copy and attaches the shared tree material.
    /// </summary>
    GameObject GetTreeFromPool() {
        if (_TreePool.Count > 0) {
            GameObject g = _TreePool.Dequeue();
            g.SetActive(true);
            return g;
        }
        else {
            GameObject g = Instantiate(_TreePrefab) as GameObject;
            g.layer = gameObject.layer;
            Destroy(g.renderer.material);
            g.renderer.sharedMaterial = _TreeMaterial;
            return g;
        }
    }

    /// <summary>
    /// House counterpart of GetTreeFromPool.
    /// </summary>
    GameObject GetHouseFromPool() {
        if (_HousePool.Count > 0) {
            GameObject g = _HousePool.Dequeue();
            g.SetActive(true);
            return g;
        }
        else {
            GameObject g = Instantiate(_HousePrefab) as GameObject;
            g.layer = gameObject.layer;
            Destroy(g.renderer.material);
            g.renderer.sharedMaterial = _HouseMaterial;

            return g;
        }
    }
    
    /// <summary>
    /// Robot counterpart of GetTreeFromPool.
    /// </summary>
    GameObject GetRobotFromPool() {
        if (_RobotPool.Count > 0) {
            GameObject g = _RobotPool.Dequeue();
            g.SetActive(true);
            return g;
        }
        else {
            GameObject g = Instantiate(_RobotPrefab) as GameObject;
            g.layer = gameObject.layer;
            Destroy(g.renderer.material);
            g.renderer.sharedMaterial = _RobotMaterial;
            return g;
        }
    }

    /// <summary>
    /// Recycles scenery that has rotated away, then spawns one left and one right object for each
    /// _DeltaTreeProgress of rotation held in _TreeProgress.
    /// </summary>
    void UpdateSpawning() {

        //Turn off and move out objects that are too far away

        for (int i = 0; i < _ActiveTrees.Count; i++) {
            Vector3 p = _ActiveTrees[i].transform.position;
            // An object is recycled when its world y is under the cylinder's y plus 100 and its z
            // is behind the cylinder's centre. It is deactivated and queued here, but it only
            // leaves the active list in the backward passes below.
            if (p.y < _Cylinder.transform.position.y + 100) {
                if (p.z < _Cylinder.transform.position.z) {
                    _ActiveTrees[i].SetActive(false);
                    _TreePool.Enqueue(_ActiveTrees[i]);
                }

            }
        }

        for (int i = 0; i < _ActiveHouses.Count; i++) {
            Vector3 p = _ActiveHouses[i].transform.position;
            if (p.y < _Cylinder.transform.position.y + 100) {
                if (p.z < _Cylinder.transform.position.z) {
                    _ActiveHouses[i].SetActive(false);
                    _HousePool.Enqueue(_ActiveHouses[i]);
                }

            }
        }

        for (int i = 0; i < _ActiveRobots.Count; i++) {
            Vector3 p = _ActiveRobots[i].transform.position;
            if (p.y < _Cylinder.transform.position.y + 100) {
                if (p.z < _Cylinder.transform.position.z) {
                    _ActiveRobots[i].SetActive(false);
                    _RobotPool.Enqueue(_ActiveRobots[i]);
                }

            }
        }

        // Iterating backwards keeps indices valid while RemoveAt shifts later entries; entries
        // deactivated above are dropped here.
        for (int i = _ActiveTrees.Count - 1; i >= 0; i--) {
            if (!_ActiveTrees[i].activeSelf) {
                _ActiveTrees.RemoveAt(i);
            }
        }

        for (int i = _ActiveHouses.Count - 1; i >= 0; i--) {
            if (!_ActiveHouses[i].activeSelf) {
                _ActiveHouses.RemoveAt(i);
            }
        }

        for (int i = _ActiveRobots.Count - 1; i >= 0; i--) {
            if (!_ActiveRobots[i].activeSelf) {
                _ActiveRobots.RemoveAt(i);
            }
        }

        //Spawn in new ones

        while (_TreeProgress > 0) {
            // Example with a step of 5: after 5.2 degrees of rotation, one pass leaves 0.2 and a
            // second leaves -4.8. That spawns two pairs, and the next pair waits for 4.8 more
            // degrees.
            _TreeProgress -= _DeltaTreeProgress;

            Vector3 p;
            GameObject g = null;

            //Randomly choose to spawn in a robot or tree or house

            if (Random.Range(0, 5) == 0) {
                // Starts from the cylinder centre pushed out along z by the kind's radius, so each
                // kind stands at its own distance from the centre; x is replaced below.
                p = _Cylinder.transform.position + Vector3.forward * _RobotRadius;
                g = GetRobotFromPool();
                _ActiveRobots.Add(g);
            }
            else {
                if (Random.Range(0, 5) == 0) {
                    p = _Cylinder.transform.position + Vector3.forward * _HouseRadius;
                    g = GetHouseFromPool();
                    _ActiveHouses.Add(g);
                }
                else {
                    p = _Cylinder.transform.position + Vector3.forward * _TreeRadius;
                    g = GetTreeFromPool();
                    _ActiveTrees.Add(g);
                }
            }

            p.x = Random.Range(_LeftXSpawnRange.x, _LeftXSpawnRange.y);

            g.transform.position = p;

            // Parenting after placing keeps the world position; from then on the object rolls with
            // the cylinder.
            g.transform.parent = _Cylinder.transform;

            // Random spin about world z, applied after parenting.
            g.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-180f, 180f));

            //Right side

            Vector3 p2;
            GameObject g2 = null;

            // The right side spawns no robots: a house 1 time in 5, otherwise a tree.
            if (Random.Range(0, 5) == 0) {
                p2 = _Cylinder.transform.position + Vector3.forward * _HouseRadius;
                g2 = GetHouseFromPool();
                _ActiveHouses.Add(g2);
            }
            else {
                p2 = _Cylinder.transform.position + Vector3.forward * _TreeRadius;
                g2 = GetTreeFromPool();
                _ActiveTrees.Add(g2);
            }



            p2.x = Random.Range(_RightXSpawnRange.x, _RightXSpawnRange.y);

            g2.transform.position = p2;

            g2.transform.parent = _Cylinder.transform;

            g2.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-180f, 180f));


        }
    }

    /// <summary>
    /// Runs UpdateSpawning once per frame for the life of this component.
    /// </summary>
    IEnumerator SpawnLoop() {
        while (true) {
            UpdateSpawning();
            yield return null;
        }
    }

	void Update () {
        // Both counters advance by the same rotation. UpdateSpawning drains _TreeProgress, while
        // _Progress keeps the total angle used for the pose.
        _Progress += Time.deltaTime * _RotateSpeed;
        _TreeProgress += Time.deltaTime * _RotateSpeed;
        
        _Cylinder.transform.rotation = Quaternion.Euler(0, 90, -_Progress);
    }
}
