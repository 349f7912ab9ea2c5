/*
 * Activator that starts its tutorial once the car-enter button is active and more than maxTime
 * seconds have passed since updates began, and removes itself once the controller records the
 * tutorial as done.
 */
using UnityEngine;

public class EnterCarShortTutorial : ShortTutorialActivator
{
    private float time = 0;
    [SerializeField] private float maxTime = 5;

    protected override void Awake()
    {

        // This replaces the base Awake, so there is no level-up subscription and the activator is
        // ready at once.
        FEC = FindObjectOfType<FirstExpirienceController>();
        ready = true;
    }

    protected override void Update()
    {
        // The timer keeps counting every frame, even after activation.
        time += Time.deltaTime;
        if (FEC.GetProgress(_tutorialType))
        {
            Destroy(this);
        }

        if (ready && !activated)
        {
            if (Condition())
            {
                activated = FEC.StartTutorial(_tutorialType);
            }
        }
    }

    protected override bool Condition()
    {
        bool condition = false;

        if((GTAUIManager.Instance.UIElementToButton(UIElement.carEnterButton) != null)) 
        {
            condition = GTAUIManager.Instance.UIElementToButton(UIElement.carEnterButton).gameObject.activeSelf&&time>maxTime;
        }
        
        return condition;
    }
}
