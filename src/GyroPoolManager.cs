/*
 * Keeps reusable queues of gyro particles, small particles, straight lasers and circular lasers,
 * reached through a lazily created singleton. Start pre-fills the pools, each Get method dequeues
 * an instance and refills if its queue is empty, and each Pool method puts an instance back.
 * Callers must return objects through the matching Pool method, or later requests will create new
 * instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GyroPoolManager : MonoBehaviour 
{
	private static GyroPoolManager ms_Instance;
	
	Queue<GameObject> _GyroParticlePool = new Queue<GameObject>();
	Queue<GameObject> _GyroSmallParticlePool = new Queue<GameObject>();
	Queue<LaserAnimation> _GyroLaserPool = new Queue<LaserAnimation>();
	
	Queue<LaserAnimation> _GyroLaserCircularPool = new Queue<LaserAnimation>();
	
	int _PoolEnlarger = 3;
	
	public static GyroPoolManager Instance
	{
		get
		{
			// Looks for an existing manager in the scene first and only creates a new GameObject
			// when none is found.
			if (ms_Instance == null)
			{
				ms_Instance = FindObjectOfType(typeof(GyroPoolManager)) as GyroPoolManager;    

				if (ms_Instance == null)
				{
					GameObject instanceObject = new GameObject();
					ms_Instance = instanceObject.AddComponent<GyroPoolManager>();
					instanceObject.name = "GyroPoolManager";
				}
			}

			return ms_Instance;
		}
	}
	
	void Start()
	{
		// Each refill adds 3 to every queue, so this loops 17 times and leaves 51 of each kind.
		while(_GyroParticlePool.Count < 50)
		{
			LoadParticlePool();
		}
	}
	
	void LoadParticlePool()
	{
		// A refill always grows all four queues together, even when only one of them ran out.
		for(int i = 0; i < _PoolEnlarger; ++i)
		{
			GameObject particle = Instantiate(Resources.Load("GyroParticle")) as GameObject;
			_GyroParticlePool.Enqueue(particle);
			
			GameObject smallParticle = Instantiate(Resources.Load("GyroSmallParticle")) as GameObject;
			_GyroSmallParticlePool.Enqueue(smallParticle);
			
			LaserAnimation laser = (Instantiate(Resources.Load("Laser")) as GameObject).GetComponent<LaserAnimation>();
			// Lasers are stored inactive; the particles are enqueued in whatever state the prefab
			// has.
			laser.gameObject.SetActive(false);
			_GyroLaserPool.Enqueue(laser);
			
			LaserAnimation laserCircular = (Instantiate(Resources.Load("LaserCircular")) as GameObject).GetComponent<LaserAnimation>();
			laserCircular.gameObject.SetActive(false);
			_GyroLaserCircularPool.Enqueue(laserCircular);
		}
	}
	
	/// <summary>
	/// Returned objects are enqueued as they are, with no reset and no cap on pool size.
	/// </summary>
	public void PoolGyroParticle(GameObject pGo)
	{
		_GyroParticlePool.Enqueue(pGo);
	}
	
	public void PoolSmallGyroParticle(GameObject pGo)
	{
		_GyroSmallParticlePool.Enqueue(pGo);
	}
	
	public void PoolLaserAnimation(LaserAnimation pLaser)
	{
		_GyroLaserPool.Enqueue(pLaser);
	}
	
	public void PoolLaserCircularAnimation(LaserAnimation pLaser)
	{
		_GyroLaserCircularPool.Enqueue(pLaser);
	}
	
	public GameObject GetGyroParticle()
	{
		if(_GyroParticlePool.Count == 0)
		{
			// An empty queue triggers a refill, so a Get never dequeues from an empty queue.
			LoadParticlePool();
		}
		
		return _GyroParticlePool.Dequeue();
	}
	
	public GameObject GetGyroSmallParticle()
	{
		if(_GyroSmallParticlePool.Count == 0)
		{
			LoadParticlePool();
		}
		
		return _GyroSmallParticlePool.Dequeue();
	}
	
	public LaserAnimation GetLaserAnimation()
	{
		if(_GyroLaserPool.Count == 0)
		{
			LoadParticlePool();
		}
		
		return _GyroLaserPool.Dequeue();
	}
	
	public LaserAnimation GetLaserCircularAnimation()
	{
		if(_GyroLaserCircularPool.Count == 0)
		{
			LoadParticlePool();
		}
		
		return _GyroLaserCircularPool.Dequeue();
	}
}
