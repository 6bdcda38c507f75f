using UnityEngine;
using System.Collections;

/// <summary>
/// 摄像机过度变化
/// </summary>
public class SwitchCamera : MonoBehaviour {

    public delegate void CallBackShakeCamerOver();
    public CallBackShakeCamerOver _CallBackShakeCamerOver;

    float _time = 0;
    float _continTime = 2;
    private bool _isShake = false;

    private float _shakeRange = 50;
    private Vector3 deltaPos = Vector3.zero;

    void LateUpdate()
    {
        if (_isShake) {
            // The divisor drops 50 per second and stops at 5, so the shake grows from about 1/50
            // to 1/5 of a unit over about 0.9 seconds.
            _shakeRange -= Time.deltaTime * 50;
            if (_shakeRange <= 5)
            {
                _shakeRange = 5;
            }
            _time += Time.deltaTime;
            if (_time >= _continTime)
            {
                _time = 0;
                _isShake = false;
                if (_CallBackShakeCamerOver != null)
                {
                    _CallBackShakeCamerOver();
                }
            }
            // The last offset is taken away before a new one is added, so the camera does not
            // drift with each frame; once the shake has ended no new offset is added.
            transform.localPosition -= deltaPos;
            // One instance is made per call and this component is never removed, so it stays on
            // the camera after the shake ends.
            deltaPos = _isShake ? Random.insideUnitSphere / _shakeRange : Vector3.zero;
            transform.localPosition += deltaPos;
        }
    }

    /// <summary>
    /// 设置振动摄像机
    /// </summary>
    public void SetShakeCamera(float continTime, float delayTrigger = 0, CallBackShakeCamerOver overCallBack = null)
    {
        // With the default delay of 0 the shake still starts one frame later, after the yield.
        StartCoroutine(delayShake(continTime, delayTrigger, overCallBack));
    }

    IEnumerator delayShake(float continTime, float delayTrigger = 0, CallBackShakeCamerOver overCallBack = null)
    {
        yield return new WaitForSeconds(delayTrigger);
        _CallBackShakeCamerOver = overCallBack;
        _continTime = continTime;
        _shakeRange = 50;
        _isShake = true;
    }
}
