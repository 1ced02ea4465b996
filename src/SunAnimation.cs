/*
 * Makes the sun wobble and pulse through two independent endless coroutines started in Start. Each
 * picks a random target offset from the starting rotation or scale. It eases out to that target
 * and back over two equal legs of random length, then picks a new target.
 */
using UnityEngine;
using System.Collections;

public class SunAnimation : MonoBehaviour {
    public float _RandomAngleIntensity = 0.05f, _RandomScaleMultiplier = 0.4f;
    public Vector2 _RotationCycleLength = new Vector2(5.0f, 10.0f), _ScaleCycleLength = new Vector2(5.0f, 10.0f);

    /// <summary>
    /// Rest pose that both coroutines leave from and return to.
    /// </summary>
    private Vector3 _StartRot, _StartScale;

    // Use this for initialization
    void Start () {
        _StartRot = transform.localRotation.eulerAngles;
        _StartScale = transform.localScale;

        StartCoroutine(SunRotationSequence());
        StartCoroutine(SunScaleSequence());
    }

    IEnumerator SunRotationSequence() {
        Vector3 currentRot = _StartRot;
        float speedPerCycle = 1f;
        while (true) {
            // Adds a random direction of length _RandomAngleIntensity to the Euler angles, so the
            // default swing is at most 0.05 degrees on any axis.
            Vector3 targetRot = _StartRot + Random.onUnitSphere * _RandomAngleIntensity;
            // Each leg lasts a random 5 to 10 seconds by default; at 5 seconds p rises by 0.2 per
            // second of frame time.
            speedPerCycle = 1f / Random.Range(_RotationCycleLength.x, _RotationCycleLength.y);

            float p = 0f;
            while (p < 1f) {
                p += Time.deltaTime * speedPerCycle;
                currentRot = EaseType.Lerp(_StartRot, targetRot, EaseType.easeInOutSine(p));

                transform.localRotation = Quaternion.Euler(currentRot);

                yield return null;
            }
            p = 0f;
            while (p < 1f) {
                p += Time.deltaTime * speedPerCycle;
                currentRot = EaseType.Lerp(targetRot, _StartRot, EaseType.easeInOutSine(p));

                transform.localRotation = Quaternion.Euler(currentRot);

                yield return null;
            }
        }
    }

    IEnumerator SunScaleSequence() {
        Vector3 currentScale = _StartScale;
        float speedPerCycle = 1f;
        while (true) {
            // Scales every axis by the same factor 1 + r, with r within ±_RandomScaleMultiplier;
            // the default 0.4 gives 0.6 to 1.4 times the start scale.
            Vector3 targetScale = _StartScale + _StartScale * Random.Range(-_RandomScaleMultiplier, _RandomScaleMultiplier);
            speedPerCycle = 1f / Random.Range(_ScaleCycleLength.x, _ScaleCycleLength.y);

            float p = 0f;
            while (p < 1f) {
                p += Time.deltaTime * speedPerCycle;
                currentScale = EaseType.Lerp(_StartScale, targetScale, EaseType.easeInOutSine(p));

                transform.localScale = currentScale;

                yield return null;
            }
            p = 0f;
            while (p < 1f) {
                p += Time.deltaTime * speedPerCycle;
                currentScale = EaseType.Lerp(targetScale, _StartScale, EaseType.easeInOutSine(p));

                transform.localScale = currentScale;

                yield return null;
            }
        }
    }
}
