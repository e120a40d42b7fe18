/*
 * Each update eases a camera transform's local position and rotation toward the chosen target
 * transform.
 */
using System.Collections.Generic;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using CerealDevelopment.UnitFramework;
using DG.Tweening;
using UnityEngine;

public class TargetLerpAbility : Ability<CameraUnit>, IUpdatable
{
    public float speed;
    private float progress;

    public Transform camera;

    public List<Transform> targets;
    private int currentTarget;

    protected override void Construct()
    {
    }
    public void AddTarget(Transform t)
    {
        this.targets.Add(t);
    }

    public void RemoveTarget(Transform t)
    {
        this.targets.Remove(t);
    }
    /// <summary>
    /// The id is used as an unchecked index into targets.
    /// </summary>
    public void ChangeTarget(int id)
    {
        this.currentTarget = id;
    }
    public void OnUpdate()
    {
        // Using speed times deltaTime as the factor closes that fraction of the remaining gap each
        // frame, so a speed of 6 at 60 frames per second closes ten percent per frame.
        this.camera.localPosition = Vector3.Lerp(this.camera.localPosition, this.targets[currentTarget].localPosition,
            this.speed * Time.deltaTime);
        this.camera.localRotation = Quaternion.Lerp(this.camera.localRotation, this.targets[currentTarget].localRotation,
            this.speed * Time.deltaTime);
    }
}
