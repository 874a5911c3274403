using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// isClickedUI is true while the pointer is over an element carrying this component.
/// </summary>
public class Events : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
    public static bool isClickedUI;

    public void OnPointerEnter(PointerEventData eventData)
    {
        isClickedUI = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isClickedUI = false;
    }
}
