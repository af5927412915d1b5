/*
 * Moves the object along a spiral around its parent's origin while spinning it on itself. Distance
 * starts at zero and decreases every frame, and a negative distance places the point on the
 * opposite side of the origin, so the radius grows. Awake picks the turning direction at random.
 */
using UnityEngine;

[AddComponentMenu("⧫ Valrotra Lab ⧫/Spiral Inverse Movement")]
[DisallowMultipleComponent]
public class SpiralInverseMovement : MonoBehaviour
{
    #region Fields

    public float MoveSpeed = 0.5f;
    public float RotationSpeed = 2f;
    public float LocalRotationSpeed = 2f;

    private float _angle = 0f;
    private float _distance = 0f;
    private int _clockwiseFactor = 0;

    #endregion

    #region Private Methods

    private void Awake()
    {
        _clockwiseFactor = Random.value > 0.5f ? 1 : -1;
    }

    private void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            // The angle is in degrees, and RotationSpeed is degrees per second signed by the
            // direction.
            _angle += Time.deltaTime * RotationSpeed * _clockwiseFactor;
            _distance -= Time.deltaTime * MoveSpeed;

            float x = _distance * Mathf.Cos(Mathf.Deg2Rad * _angle);
            float y = _distance * Mathf.Sin(Mathf.Deg2Rad * _angle);
            transform.localPosition = new Vector3(x, y, 0);

            // LocalRotationSpeed is applied in degrees per frame.
            transform.Rotate(0, 0, LocalRotationSpeed);
        }
    }

    #endregion
}
