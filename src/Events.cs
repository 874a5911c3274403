using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// isPointerOverUI is true while the pointer is over an element carrying this component.
/// </summary>
public class Events : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
    public static bool isPointerOverUI;

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerOverUI = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerOverUI = false;
    }
}
