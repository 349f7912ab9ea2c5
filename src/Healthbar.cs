/*
 * Shows a fill bar for the CharLife under the same root object, fading it out after each health
 * change. OnHealthChanged drives UpdateHealthBar, which sets the fill and restarts the fade
 * coroutine. The coroutine keeps every child Image fully visible for showTime, then fades it over
 * disappearingTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Healthbar : MonoBehaviour
{
    public Image healthbar;

    public bool inWorld;
    Image[] healthImages;

    public float showTime;
    public float disappearingTime;

    CharLife dObj;

    IEnumerator coroutine;

    void Awake()
    {
        healthImages = GetComponentsInChildren<Image>();

        // Searches from the root, so the bar can sit anywhere in the character's hierarchy; Awake
        // runs before OnEnable, so the subscription there can use it.
        if (dObj == null)
            dObj = transform.root.GetComponentInChildren<CharLife>();
	}

    void Start()
    {
        // OnEnable has already subscribed when Start runs.
        // The bar starts invisible until the first health change.
        foreach(var i in healthImages)
            i.color = new Color(i.color.r, i.color.g, i.color.b, 0f);
    }
    void FixedUpdate()
    {
        if (inWorld)
            transform.LookAt(Camera.main.transform.position);
    }
    void OnEnable()
    {
        if (dObj != null)
            dObj.OnHealthChanged += UpdateHealthBar;
    }
    void OnDisable()
    {
        if(dObj != null)
            dObj.OnHealthChanged -= UpdateHealthBar;
    }
    void OnDestroy()
    {
        if (dObj != null)
            dObj.OnHealthChanged -= UpdateHealthBar;
    }

    public void UpdateHealthBar(float currentHP, float maxHP)
    {
        // Fill is current over max, so 30 of 120 HP gives 0.25.
        float ratio = currentHP / maxHP;
        healthbar.fillAmount = ratio;

        // Stopping the running fade before starting a new one keeps one coroutine in charge of the
        // alpha, so each change resets the full display time.
        if (coroutine != null)
            StopCoroutine(coroutine);

        coroutine = HealthDisappearer();
        StartCoroutine(coroutine);
    }

    public IEnumerator HealthDisappearer()
    {
        // The colour is kept and only alpha changes, which includes the fill image itself.
        foreach (var i in healthImages)
            i.color = new Color(i.color.r, i.color.g, i.color.b, 1f);

        yield return new WaitForSeconds(showTime);

        float timer = 0f;
        while(timer < disappearingTime)
        {
            foreach(var i in healthImages)
            i.color = new Color(i.color.r, i.color.g, i.color.b, Mathf.Lerp(1f, 0f, timer / disappearingTime));

            yield return new WaitForSeconds(Time.deltaTime);
            timer += Time.deltaTime;
        }
    }
}
