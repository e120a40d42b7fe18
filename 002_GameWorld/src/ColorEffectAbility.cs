/*
 * Activation applies color and deactivation writes white back, both through Tint. Tint sets the
 * shader's _Color entry on every renderer under the owner, including the owner's own.
 */
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using UnityEngine;

/// <summary>
/// While active, tints the character's renderers with color through their property blocks.
/// </summary>
public class ColorEffectAbility : Ability<Character>
{
    private static readonly int colorPropertyID = Shader.PropertyToID("_Color");

    public Color color = Color.white;

    protected override void OnActivated()
    {
        Tint(color);
    }

    protected override void OnDeactivated()
    {
        Tint(Color.white);
    }

    private void Tint(Color tint)
    {
        var block = new MaterialPropertyBlock();
        foreach (var target in Owner.GetComponentsInChildren<Renderer>())
        {
            // Reading each renderer's block into the shared one before setting the color keeps
            // that renderer's other overrides.
            target.GetPropertyBlock(block);
            block.SetColor(colorPropertyID, tint);
            target.SetPropertyBlock(block);
        }
    }
}
