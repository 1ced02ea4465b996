/*
 * Builds and animates one ring of a puzzle. Initialize loads a mesh chosen by radius, adopts one
 * row of orbs and draws outline loops. Rotate and Flip share one coroutine that eases the ring to
 * its target, then resets the ring to identity while its mesh and orbs keep their turned world
 * pose. OnRotateCompleted fires just before _IsFlipping clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public delegate void OnRotateCompletedHandler();

public class GameRing : MonoBehaviour {

	public PANELTYPE PanelType;										// '메인' 링인지 '프레임' 링인지

	public int Radius;

	private GameObject _RingMesh;

	/// <summary>
	/// Set when any animation starts and cleared only after the callback; Flip refuses while it is
	/// true, Rotate does not check it.
	/// </summary>
	public bool _IsFlipping = false;

	public event OnRotateCompletedHandler OnRotateCompleted;

	public GameOrb[] Orbs
	{
		get { return gameObject.GetComponentsInChildren<GameOrb>(); }
	}

	public GameObject GetMeshObject()
	{
		return _RingMesh;
	}



	// 루프 라인을 그림
	private void GenerateWireLine(float wireOffset, bool pOuter, float yOffset, Vector3 pScale, Transform pParent)
	{
		// Halving the bounds gives radii; only x and z shape the loop, height comes from yOffset.
		float scaleX = pScale.x * 0.5f;
		float scaleY = pScale.y * 0.5f;
		float scaleZ = pScale.z * 0.5f;

		if (pOuter)
		{
			scaleX += wireOffset;
			scaleY += wireOffset;
			scaleZ += wireOffset;
		}
		else
		{
			scaleX -= wireOffset;
			scaleY -= wireOffset;
			scaleZ -= wireOffset;
		}
		// 설정
		float lineWidth = 0.12f;
		// 72 points over 71 steps put the last point at angle 2π, on the first, closing the loop.
		int count = 72;

		Vector3[] positions = new Vector3[count];

		// 원을 Count 등분 합니다.
		float step = (Mathf.PI * 2) / (count - 1);

		float angle = 0;
		for (int i = 0; i < count; i++)
		{
			// 원점으로 부터 일정한 오프셋을 가진 점을 찍음
			positions[i] = new Vector3(Mathf.Cos(angle) * scaleX, yOffset, Mathf.Sin(angle) * scaleZ);
			angle += step;
		}

		GameObject lineObject = new GameObject("Line");
		LineRenderer lineRenderer = lineObject.AddComponent<LineRenderer>();

		lineRenderer.SetVertexCount(count);
		lineRenderer.useWorldSpace = false;
		lineRenderer.transform.parent = pParent;
		lineRenderer.transform.localPosition = Vector3.zero;
		lineRenderer.SetWidth(lineWidth, lineWidth);

		Material lineMat = Resources.Load("Materials/LineMaterial") as Material;
		lineRenderer.sharedMaterial = lineMat;
		// Set on the shared material, so every renderer using LineMaterial gets this queue.
		lineRenderer.sharedMaterial.renderQueue = 6000;

		for (int i = 0; i < count; i++)
		{
			// 점을 찍은걸 라인에 연결
			lineRenderer.SetPosition(i, positions[i]);
		}
	}

	public void Initialize(int pRadius, GameOrb[,] pOrbs)
	{
		Radius = pRadius;
		
		// Radius 0 loads Rings/Ring1; without a prefab nothing is built or parented.
		string prefabmeshpath = "Rings/Ring" + (pRadius + 1).ToString();
		UnityEngine.Object prefab = Resources.Load(prefabmeshpath);
		if (prefab != null) {
			_RingMesh = Instantiate(prefab) as GameObject;

			_RingMesh.transform.parent = transform;
			_RingMesh.transform.position = Vector3.zero;

			int cells = pOrbs.GetLength(1);
			for (int j = 0; j < cells; j++)
			{
				pOrbs[pRadius, j].transform.parent = transform;
			}

			//라인생성
			GenerateWireLine(0, false, 0.07f, _RingMesh.renderer.bounds.size, transform);
			// Top and bottom loops (y ±0.07) at the mesh bounds and at bounds shrunk by 2.6 in x
			// and z.
			GenerateWireLine(0, false, 0.07f, _RingMesh.renderer.bounds.size - new Vector3(2.6f, 0f, 2.6f), transform);
			GenerateWireLine(0, false, -0.07f, _RingMesh.renderer.bounds.size, transform);
			GenerateWireLine(0, false, -0.07f, _RingMesh.renderer.bounds.size - new Vector3(2.6f, 0f, 2.6f), transform);
		}
	}

	public void Rotate(float pAngle)
	{
		// Speed 4 ends in about a quarter second; Flip's 2 takes about half.
		StartCoroutine(RotateAnimation(Vector3.up, pAngle, 4f));
	}

	public bool Flip(Vector3 pAxis, float pAngle)
	{
		if (_IsFlipping) return false;
		
		_IsFlipping = true;
		StartCoroutine(RotateAnimation(pAxis, pAngle, 2f));

		return true;
	}

	IEnumerator RotateAnimation(Vector3 pAxis, float pAngle, float pSpeed)
	{
		_IsFlipping = true;

		float step = 0;
		Quaternion startRot = transform.rotation;

		// 목표 각을 구하기 위해서 회전
		transform.Rotate(pAxis, pAngle);
		Quaternion targetRot = transform.rotation;

		// 다시 되돌림
		transform.rotation = startRot;

		while (step < 1)
		{
			step += Time.deltaTime * pSpeed;
			transform.rotation = Quaternion.Lerp(startRot, targetRot, step);
			yield return null;
		}

		// step can pass 1 on the last frame, so the rotation snaps to the exact target.
		transform.rotation = targetRot;

		// 링 메쉬와 구체를 일단 링 계층에서 빼냄
		_RingMesh.transform.parent = null;
		
		// Captured before detaching, since Orbs searches current children and would then find
		// none.
		var orbs = Orbs;
		foreach (GameOrb orb in orbs)
		{
			orb.transform.parent = null;
		}

		// 링을 리셋시킴
		transform.rotation = Quaternion.identity;

		// 계층 다시 되돌림
		_RingMesh.transform.parent = transform;
		
		foreach (GameOrb orb in orbs)
		{
			orb.transform.parent = transform;
		}

		// 콜백
		if (OnRotateCompleted != null)
			OnRotateCompleted();

		_IsFlipping = false;
	}
}
