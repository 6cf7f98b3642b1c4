using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ItemSlotCategory : MonoBehaviour,IPointerDownHandler
{
    [SerializeField]
    EquipmentType ShopCategory;
    public event Func<EquipmentType, bool> OnCategoryClick;
    // Start is called before the first frame update
    void Start()
    {
	}

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Raised without a null check, so a listener must be subscribed before the first tap.
        OnCategoryClick(ShopCategory);
    }




}
