/*
 * On Escape, asks Controller to go back from this activity and then fires callbackOpzionale. This
 * happens only when input is allowed, the activities canvas raycaster is enabled and this object
 * is Controller's lastActivity.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BackButton : MonoBehaviour{
    public UnityEvent callbackOpzionale;
    GraphicRaycaster graphicRaycasterCanvas;

    void Start() {
      graphicRaycasterCanvas = Singleton<Controller>.Instance.containerActivities.GetComponent<GraphicRaycaster>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && Singleton<Controller>.Instance.canInput && graphicRaycasterCanvas.enabled && (Singleton<Controller>.Instance.lastActivity == gameObject))
        {
            Singleton<Controller>.Instance.BackButtonActivity(gameObject);
            callbackOpzionale.Invoke();
        }
    }

    
}
