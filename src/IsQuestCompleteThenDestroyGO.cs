using UnityEngine;

/// <summary>
/// Destroys its object when the current quest ends, even while the object is hidden.
/// </summary>
public class IsQuestCompleteThenDestroyGO : MonoBehaviour
{
    void Awake()
    {
        GTAQuestSystem.OnQuestCompleted += OnQuestCompleted;
    }

    void OnDestroy()
    {
        GTAQuestSystem.OnQuestCompleted -= OnQuestCompleted;
    }

    private void OnQuestCompleted(bool success)
    {
        Destroy(gameObject);
    }
}
