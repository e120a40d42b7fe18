using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using GameWorld.Islands;

/// <summary>
/// Sends the character to buildPart, which it builds there with its BuildAbility; Done when the
/// build ends. A new buildPart retargets the running task: the character leaves the old part and
/// goes to build the new one.
/// </summary>
public class BuildIslandPartTask : TaskAbility
{
    private BuildPartAbility part;

    public BuildPartAbility buildPart
    {
        get => part;
        set
        {
            part = value;
            if (!IsActive)
                return;
            if (builder != null)
            {
                builder.BuildEnded -= OnBuildEnded;
                builder.IsActive = false;
                builder = null;
            }
            OnActivated();
        }
    }

    private BuildAbility builder;

    protected override void OnActivated()
    {
        GetAbility<TasksListAbility>().Target = buildPart.transform.position;
    }

    protected override void OnArrived()
    {
        if (builder != null)
            return;
        builder = GetAbility<BuildAbility>();
        builder.BuildEnded += OnBuildEnded;
        // Reactivated, so a builder already active starts anew on this part.
        builder.IsActive = false;
        builder.target = buildPart;
        builder.IsActive = true;
    }

    private void OnBuildEnded(BuildAbility ability)
    {
        ability.BuildEnded -= OnBuildEnded;
        Complete(Status.Done);
    }
}
