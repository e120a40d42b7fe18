using UnityEngine;

/// <summary>
/// Finds the player's colonist: the character with a task list.
/// </summary>
public static class ColonistsProvider
{
    public static TasksListAbility Get() => Object.FindObjectOfType<TasksListAbility>();

    public static bool TryGet(out TasksListAbility colonist)
    {
        colonist = Get();
        return colonist != null;
    }
}
