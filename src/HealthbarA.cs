/*
 * Shows a character's health as a filled image that turns fully opaque whenever CharLife reports a
 * change, stays for showTime seconds, then fades out over disappearingTime. Each change sets the
 * fill from the current-to-maximum ratio and restarts one tracked fade coroutine, so the bar stays
 * visible while changes keep arriving. Enabling or disabling hides all cached images by alpha
 * alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthbarA : MonoBehaviour {
    public Image healthbar;
    
    public bool inWorld;

    public float showTime;
    public float disappearingTime;
    
    public CharLife dObj;
    IEnumerator coroutine;
    /// <summary>
    /// Collected once in Awake, including any Image on this object itself, so images added later
    /// are not faded.
    /// </summary>
    Image[] healthImages;

    Transform _mainCamera;

    
    void Awake() {
        healthImages = GetComponentsInChildren<Image>();
    }

    void Start() {
        foreach (Image im in healthImages)
            im.color = new Color(im.color.r, im.color.g, im.color.b, 0f);
    }

    void Update() {
        if (_mainCamera == null) {
            // The main camera is looked up each frame until one exists, then cached.
            if (Camera.main) {
                _mainCamera = Camera.main.transform;
            }
            else {
                return;
            }
        }
        if (_mainCamera == null)
            return;
        
        if (inWorld)
            transform.LookAt(_mainCamera.position);
    }

    void OnEnable() {
        if (dObj != null) dObj.OnHealthChanged += UpdateHealthBar;
        SetActive( false);
    }

    void OnDisable() {
        if (dObj != null) dObj.OnHealthChanged -= UpdateHealthBar;
        if (coroutine != null) {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        SetActive(false);
    }
    
    public void UpdateHealthBar(float currentHP, float maxHP) {
        // For 30 of 120 HP the ratio is 0.25, so a quarter of the bar is filled.
        float hratio = currentHP / maxHP;
        healthbar.fillAmount = hratio*1;
      
        if (coroutine != null) {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        coroutine = HealthDisappearer();
        
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        StartCoroutine(coroutine);
    }

    void Check() {
        if (!gameObject.activeSelf && coroutine != null) {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    public IEnumerator HealthDisappearer() {
        Check();
        foreach (Image im in healthImages)
            im.color = new Color(im.color.r, im.color.g, im.color.b, 1f);

        yield return new WaitForSeconds(showTime);
        Check();
        
        float t = 0;
        // Alpha drops linearly, so with disappearingTime 2 the alpha at t 0.5 is 0.75.
        while (t < disappearingTime) {
            foreach (Image im in healthImages)
                im.color = new Color(im.color.r, im.color.g, im.color.b, 
                    Mathf.Lerp(1f, 0f, t/disappearingTime));
            yield return new WaitForSeconds(Time.deltaTime);
            Check();
            t += Time.deltaTime;
        }
    }
    
    /// <summary>
    /// Changes only the images' alpha, not the GameObject's active state.
    /// </summary>
    public void SetActive(bool value) {
        if (coroutine != null)
            StopCoroutine(coroutine);
        
        foreach (Image im in healthImages) {
            if (value)
                im.color = new Color(im.color.r, im.color.g, im.color.b, 1f);
            else
                im.color = new Color(im.color.r, im.color.g, im.color.b, 0f);
        }
    }
}
