using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DynamicTextMeshPool : MonoBehaviour
{
    private static DynamicTextMeshPool ms_Instance;
    private  bool _Initialized;
   
    // Character array for loading in the Characters

    public string[] _Character;

    #region InstanceCreation
    public static  DynamicTextMeshPool Instance
    {
        get
        {
            if (ms_Instance == null)
            {
                ms_Instance = FindObjectOfType(typeof(DynamicTextMeshPool)) as DynamicTextMeshPool;
                if (ms_Instance == null)
                {
                    GameObject instanceObject = new GameObject();
                    instanceObject.AddComponent("DynamicTextMeshPool");
                    instanceObject.name = "DynamicTextMeshPool";
                    // Looked up again so the field holds the component just attached.
                    ms_Instance = FindObjectOfType(typeof(DynamicTextMeshPool)) as DynamicTextMeshPool;
                }
            }

            return ms_Instance;
        }
    }
    #endregion
    
    #region Lifecycle

    //called once when the script are loading
    void Start()
    {
        LoadPool();
    }
    
    
    #endregion

    #region Methods

    // this function load all the dynamic text meshes on start
    private void LoadPool()
    {
        // Without this guard a second call would add the same keys again and throw.
        if (_Initialized) { return; }

        // Create all needed Characters
        // and put them in the pool
        for (int i = 0; i < _Character.Length; i++)
        {
            string character = _Character[i];

            Queue<GameObject> queue = new Queue<GameObject>();
            // Each character starts with _PoolEnlarger objects, e.g. 10 characters at 3 each
            // preload 30 inactive objects.
            for (int j = 0; j < _PoolEnlarger; j++)
            {
                GameObject characterObject = (GameObject)Instantiate( Resources.Load( GetResourceString( character ) ) );
                characterObject.transform.parent = this.transform;
                characterObject.SetActive(false);
                queue.Enqueue(characterObject);
            }
            // A character listed twice in _Character throws here, because Dictionary.Add refuses a
            // duplicate key.
            _Pool.Add(character, queue);
        }
        _Initialized = true;
    }

    // This dictionary hold all the pooled GameObject (order in Queues)
    private Dictionary<string, Queue<GameObject>> _Pool = new Dictionary<string, Queue<GameObject>>();
    // Pooler enlargement (how many new "items" we create when the pool run dry)
    private int _PoolEnlarger = 3;
    // Path to our characters
    private string characterPath = "Alphabet/";

    private string GetResourceString(string pCharacter)
    {
        string path = characterPath;
        if (pCharacter == "€")
        {
            path += "euro";
        }
        else if (pCharacter == ":")
        {
            path += "doublepoint";
        }
        else if (pCharacter == ",")
        {
            path += "komma";
        }
        else if (pCharacter == ".")
        {
            // "." loads the same "komma" resource as "," but keeps its own queue, keyed by the
            // character itself.
            path += "komma";
        }
        else
            path += pCharacter;

        return path;
    }

    public void PoolCharacter(GameObject pGo)
    {
        // Objects may come back before Start has run, so the pool is filled here on demand.
        if (!_Initialized) { LoadPool(); }

        //if this object exsist
        if (_Pool.ContainsKey(pGo.name))
        {
            // Only objects whose name is a pool key get here; any other object passed in is left
            // active and where it was.
            pGo.SetActive(false);
            pGo.transform.parent = this.transform;

            _Pool[pGo.name].Enqueue(pGo);
        }
    }

    // This returns the right Character and removes it from the pool
    public GameObject GetCharacter(string pText)
    {
        // chek if we are iitialized
        if (!_Initialized) { LoadPool(); }

        // Ret a char GO
        if (_Pool.ContainsKey(pText))
        {
            // Normal pool get if we have numbers in the pool
            if (_Pool[pText].Count > 0)
            {
                return _Pool[pText].Dequeue();
            }
            // enlarge pool
            else
            {
                // An empty queue grows by _PoolEnlarger objects and one is handed out at once, so
                // with 3 two stay queued.
                for (int j = 0; j < _PoolEnlarger; j++)
                {
                    GameObject characterObject = (GameObject)Instantiate(Resources.Load(GetResourceString(pText)));
                    characterObject.transform.parent = this.transform;
                    characterObject.SetActive(false);

                    _Pool[pText].Enqueue(characterObject);
                }

                return _Pool[pText].Dequeue();
            }
            
        }

        // Text that is not a pool key gets null; nothing new is loaded for it.
        return null;
    }
   
    #endregion

}
