/*
 * Unit that exposes a camera component and needs no construction work.
 */
using CerealDevelopment.UnitFramework;
using UnityEngine;

public class CameraUnit : Unit<CameraUnit>
{
    public Camera cameraComponent;
    protected override void Construct()
    {
        
    }
}
