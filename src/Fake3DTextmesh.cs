/*
 * Shows one string as a stack of TextMesh layers for a fake depth effect, with the first layer at
 * full colour and the rest at half brightness. On first use, Layers takes the TextMeshes already
 * on the object or its children, or creates three child layers when there are none. Text, Color
 * and SetAlignment write to each layer. PlayColorAnimation stores the colour range, timing and
 * ease, then restarts ColorSequence, which sets Color every frame until the end colour is reached.
 */
using UnityEngine;
using System.Collections;

public class Fake3DTextmesh : MonoBehaviour
{
	private const int _LayerCount = 3;
	private const float _LayerDepth = 0.05f;
	private const float _LayerShade = 0.5f;
	
	private TextMesh[] _Layers;
	private string _Text = string.Empty;
	private Color _Color = Color.white;
	
	private Color _From;
	private Color _To;
	private float _Time;
	private float _Delay;
	private DynamicEaseHandler _EaseHandler;
	
	TextMesh[] Layers
	{
		get
		{
			if(_Layers == null)
			{
				_Layers = GetComponentsInChildren<TextMesh>();
				if(_Layers.Length == 0)
				{
					_Layers = new TextMesh[_LayerCount];
					for(int i = 0; i < _LayerCount; ++i)
					{
						GameObject layer = new GameObject("TextLayer" + i);
						layer.layer = gameObject.layer;
						layer.transform.parent = transform;
						// Layer i sits 0.05 * i along local forward: 0, 0.05 and 0.1.
						layer.transform.localPosition = Vector3.forward * _LayerDepth * i;
						layer.transform.localRotation = Quaternion.identity;
						layer.transform.localScale = Vector3.one;
						layer.AddComponent<MeshRenderer>();
						_Layers[i] = layer.AddComponent<TextMesh>();
					}
				}
			}
			return _Layers;
		}
	}
	
	public string Text
	{
		get { return _Text; }
		set
		{
			_Text = value;
			for(int i = 0; i < Layers.Length; ++i)
			{
				Layers[i].text = value;
			}
		}
	}
	
	public Color Color
	{
		get { return _Color; }
		set
		{
			_Color = value;
			for(int i = 0; i < Layers.Length; ++i)
			{
				// Alpha is kept, so white gives (1, 1, 1, 1) on the first layer and (0.5, 0.5,
				// 0.5, 1) on the others.
				float shade = i == 0 ? 1f : _LayerShade;
				Layers[i].renderer.material.color = new Color(value.r * shade, value.g * shade, value.b * shade, value.a);
			}
		}
	}
	
	public void SetAlignment(TextAlignment pAlignment, TextAnchor pAnchor)
	{
		for(int i = 0; i < Layers.Length; ++i)
		{
			Layers[i].alignment = pAlignment;
			Layers[i].anchor = pAnchor;
		}
	}
	
	public void ClearAnimations()
	{
		// Stopping by name only reaches coroutines started by name, which is why ColorSequence is
		// started with a string.
		StopCoroutine("ColorSequence");
	}
	
	public void PlayColorAnimation(Color pFrom, Color pTo, float pTime, float pDelay, ANIMATIONTYPE pAnimType)
	{
		ClearAnimations();
		_From = pFrom;
		_To = pTo;
		_Time = pTime;
		_Delay = pDelay;
		_EaseHandler = EaseType.GetDynamicEaseHandler(pAnimType);
		StartCoroutine("ColorSequence");
	}
	
	IEnumerator ColorSequence()
	{
		if(_Delay != 0)
			yield return new WaitForSeconds(_Delay);
		
		float t = 0f;
		while(t < 1f)
		{
			// t advances by frame time over the duration, capped at 1: a 0.5 second run at 60 fps
			// takes about 30 frames, and a duration of 0 jumps straight to 1.
			t = Mathf.Min(t + Time.deltaTime / _Time, 1f);
			Color = EaseType.Lerp(_From, _To, _EaseHandler(t));
			yield return null;
		}
	}
}
