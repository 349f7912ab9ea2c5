using UnityEngine;

/// <summary>
/// Finishes the first BaseQuest found in the scene; does nothing if there is none.
/// </summary>
public class CompleteBaseQuest : MonoBehaviour
{
    /// <summary>
    /// Действия над быстробыстроквестом
    /// </summary>
    /// <param name="_success">Задание успешно пройдено?</param>
	public void Complete(bool _success)
    {
        BaseQuest bq = FindObjectOfType<BaseQuest>();

        if(bq != null)
        {
            bq.Completed(_success);
        }
    }
}
