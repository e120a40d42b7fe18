/*
 * Zooms a camera unit's camera with the mouse wheel: each PassiveUpdate reads the wheel and steps
 * the field of view, which is kept between zoomOutMin and zoomOutMax.
 */
using CerealDevelopment.UnitFramework;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class PanZoomAbility : Ability<CameraUnit>, IPassiveAbility
{
    private Vector3 touchStart;

    public float panSpeed;
    public float zoomSpeed;
    private float currentZoom;
    public float zoomOutMin;
    public float zoomOutMax;
    public Vector3 minimum;
    public Vector3 maximum;
    public Transform t;
    private bool isZooming;
    private bool isPan;

    public RectTransform spellGroup;


    protected override void OnDeactivated()
    {
        base.OnDeactivated();
    }


    void IPassiveAbility.PassiveUpdate()
    {
        HandleScrollZoom();
    }

    private void HandleScrollZoom()
    {
        // Only the sign of the wheel axis counts, so any scroll moves one fixed step of 0.5 per
        // update.
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            Zoom(0.5f);
        }

        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            Zoom(-0.5f);
        }
    }

    /// <summary>
    /// A positive step zooms in, narrowing the camera's view.
    /// </summary>
    private void Zoom(float v)
    {
        var camera = Owner.cameraComponent;
        // With zoomSpeed 10 and a 60° view, scrolling up gives 60 - 0.5 × 10 = 55 before the
        // clamp.
        camera.fieldOfView = Mathf.Clamp(camera.fieldOfView - v * zoomSpeed, zoomOutMin, zoomOutMax);
    }
}
