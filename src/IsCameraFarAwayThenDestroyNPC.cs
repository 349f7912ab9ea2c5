using UnityEngine;

/// <summary>
/// <para> Если расстояние до камера больше чем 40 метров,объект уничтожается.Проверка производится каждые 5 секунд.
/// </para>
/// </summary>
public class IsCameraFarAwayThenDestroyNPC : MonoBehaviour
{
    /// <summary>
    /// While true, the distance check is skipped; a completed quest clears it, and from then on the
    /// check runs.
    /// </summary>
    public bool afterQuestComplete = false;
    private Transform m_transformCamera;
    private float lastTime;
    private void OnEnable()
    {
        if (afterQuestComplete)
        {
            // The subscription is only made when the flag is set on enable; QuestComplete clears
            // the flag and drops it itself, so OnDisable has nothing left to remove then.
            GTAQuestSystem.OnQuestCompleted += QuestComplete;
        }
    }
    private void OnDisable()
    {
        if (afterQuestComplete)
        {
            GTAQuestSystem.OnQuestCompleted -= QuestComplete;
        }
    }
    void Update()
    {
        if (afterQuestComplete)
        {
            return;
        }

        lastTime += Time.deltaTime;
        if (lastTime >= 5)
        {
            lastTime= 0;

            //Берёт камеру при включенном таймере.
            if (m_transformCamera == null)
            {
                m_transformCamera = Camera.main.transform;
                return;
            }
            if (m_transformCamera == null)
            {
                return;
            }
            //Пока действует таймер,слежджщн за тем,чтобы дистанция между камерой и NPC не становилась больше 40ка метоовв
            if (Vector3.Distance(transform.position, m_transformCamera.position) >= 40)
            {
                Destroy(gameObject);
            }
        }
    }
    private void QuestComplete(bool state)
    {
        afterQuestComplete = false;
        GTAQuestSystem.OnQuestCompleted -= QuestComplete;
    }
}
